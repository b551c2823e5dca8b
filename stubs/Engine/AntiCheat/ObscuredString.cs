// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredString: keeps a string XOR-ed with a key in memory.
using System.Text;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString
	{
		static string cryptoKey = "4441";
		string hidden;

		ObscuredString(string value) { hidden = Crypt(value); }

		public static void SetNewCryptoKey(string key) { cryptoKey = key; }

		internal static string Crypt(string value)
		{
			if (value == null) return null;
			var b = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++) b.Append((char)(value[i] ^ cryptoKey[i % cryptoKey.Length]));
			return b.ToString();
		}

		/// <summary>Gives the value in its obscured form.</summary>
		public string GetEncrypted() { return hidden; }

		/// <summary>Sets the value from its obscured form.</summary>
		public void SetEncrypted(string encrypted) { hidden = encrypted; }

		public override string ToString() { return Crypt(hidden); }
		public override bool Equals(object obj) { var o = obj as ObscuredString; return o != null && o.hidden == hidden; }
		public override int GetHashCode() { return (hidden ?? "").GetHashCode(); }

		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value == null ? null : value.ToString(); }
	}
}
