// Stand-in for Anti-Cheat Toolkit's obscured value types: ObscuredInt/Float/Long/Bool/Double keep the value
// XOR-ed with a key in memory and convert to and from the plain type as the originals do.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// A default or never-assigned ObscuredInt has hidden 0, so it reads back as the key itself
	/// (444444), where the toolkit's reads 0; this stub has no cheating check either.
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
	{
		static int cryptoKey = 444444;
		int hidden;
		public ObscuredInt(int value) { hidden = value ^ cryptoKey; }
		public int GetDecrypted() { return hidden ^ cryptoKey; }
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
		public static implicit operator int(ObscuredInt v) { return v.GetDecrypted(); }
		public static ObscuredInt operator ++(ObscuredInt v) { return v.GetDecrypted() + 1; }
		public static ObscuredInt operator --(ObscuredInt v) { return v.GetDecrypted() - 1; }
		public bool Equals(ObscuredInt o) { return hidden == o.hidden; }
		public override bool Equals(object o) { return o is ObscuredInt i && Equals(i); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredInt o) { return GetDecrypted().CompareTo(o.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
	}

	/// <summary>
	/// As with ObscuredInt, a default value reads back as the key (444442), not 0.
	/// </summary>
	[Serializable]
	public struct ObscuredLong : IEquatable<ObscuredLong>
	{
		static long cryptoKey = 444442L;
		long hidden;
		public ObscuredLong(long value) { hidden = value ^ cryptoKey; }
		public long GetDecrypted() { return hidden ^ cryptoKey; }
		public static implicit operator ObscuredLong(long v) { return new ObscuredLong(v); }
		public static implicit operator long(ObscuredLong v) { return v.GetDecrypted(); }
		public bool Equals(ObscuredLong o) { return hidden == o.hidden; }
		public override bool Equals(object o) { return o is ObscuredLong l && Equals(l); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}

	/// <summary>
	/// A default value decrypts the key's own bits into a tiny nonzero float, not the toolkit's 0.
	/// </summary>
	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>
	{
		static int cryptoKey = 230887;
		int hidden;
		public ObscuredFloat(float value) { hidden = BitConverter.SingleToInt32Bits(value) ^ cryptoKey; }
		public float GetDecrypted() { return BitConverter.Int32BitsToSingle(hidden ^ cryptoKey); }
		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
		public static implicit operator float(ObscuredFloat v) { return v.GetDecrypted(); }
		public bool Equals(ObscuredFloat o) { return GetDecrypted().Equals(o.GetDecrypted()); }
		public override bool Equals(object o) { return o is ObscuredFloat f && Equals(f); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredFloat o) { return GetDecrypted().CompareTo(o.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
	}

	/// <summary>
	/// Likewise a default value reads as a tiny nonzero double, not 0.
	/// </summary>
	[Serializable]
	public struct ObscuredDouble : IEquatable<ObscuredDouble>
	{
		static long cryptoKey = 210987L;
		long hidden;
		public ObscuredDouble(double value) { hidden = BitConverter.DoubleToInt64Bits(value) ^ cryptoKey; }
		public double GetDecrypted() { return BitConverter.Int64BitsToDouble(hidden ^ cryptoKey); }
		public static implicit operator ObscuredDouble(double v) { return new ObscuredDouble(v); }
		public static implicit operator double(ObscuredDouble v) { return v.GetDecrypted(); }
		public bool Equals(ObscuredDouble o) { return GetDecrypted().Equals(o.GetDecrypted()); }
		public override bool Equals(object o) { return o is ObscuredDouble d && Equals(d); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		static byte cryptoKey = 215;
		int hidden;
		bool inited;
		public ObscuredBool(bool value) { hidden = (value ? 213 : 181) ^ cryptoKey; inited = true; }
		public bool GetDecrypted() { return inited && (hidden ^ cryptoKey) == 213; }
		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool(v); }
		public static implicit operator bool(ObscuredBool v) { return v.GetDecrypted(); }
		public bool Equals(ObscuredBool o) { return GetDecrypted() == o.GetDecrypted(); }
		public override bool Equals(object o) { return o is ObscuredBool b && Equals(b); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}
}
