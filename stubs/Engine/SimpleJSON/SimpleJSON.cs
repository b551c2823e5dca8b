// Stand-in for the SimpleJSON library: a small JSON tree (JSONNode, JSONArray, JSONClass, JSONData) with real
// parsing and writing. A key or index that is not there reads as an empty node (value "", 0, false), never throws;
// such a node, and a JSON null, compare equal to null, as the game's "node != null" checks expect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode : IEnumerable
	{
		public virtual JSONNode this[string key] { get { return Missing(); } set { } }
		public virtual JSONNode this[int index] { get { return Missing(); } set { } }

		internal static JSONNode Missing() { return new JSONData("") { IsNull = true, IsMissing = true }; }
		internal virtual bool IsNullish { get { return false; } }

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = ReferenceEquals(a, null) || a.IsNullish;
			bool bNull = ReferenceEquals(b, null) || (b is JSONNode && ((JSONNode)b).IsNullish);
			if (aNull || bNull) return aNull && bNull;
			return false;
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } set { } }
		public virtual string GetKey(int index) { return null; }
		public virtual void Add(string key, JSONNode item) { }
		public virtual void Add(JSONNode item) { Add(null, item); }
		public virtual JSONNode Remove(string key) { return null; }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
		public virtual IEnumerator GetEnumerator() { return Childs.GetEnumerator(); }

		public virtual int AsInt
		{
			get
			{
				int i;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual long AsLong
		{
			get { long l; return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)AsDouble; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual double AsDouble
		{
			get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual float AsFloat
		{
			get { return (float)AsDouble; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual bool AsBool
		{
			// Text that is neither true nor false falls back to the number, so "0" and "abc" give
			// false; SimpleJSON gives true for any non-empty text.
			get { bool b; return bool.TryParse(Value, out b) ? b : AsInt != 0; }
			set { Value = value ? "true" : "false"; }
		}
		/// <summary>
		/// A node of another kind gives a new empty array or object here, where SimpleJSON gives
		/// null.
		/// </summary>
		public virtual JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }
		public virtual JSONClass AsObject { get { return this as JSONClass ?? new JSONClass(); } }

		/// <summary>
		/// ToString gives Value, so a string node prints its text without quotes; SimpleJSON's
		/// ToString writes the node as JSON, with a string in quotes.
		/// </summary>
		public override string ToString() { return Value; }
		public virtual string ToJSON() { return Quote(Value); }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode node) { return ReferenceEquals(node, null) ? null : node.Value; }

		internal static string Quote(string s)
		{
			var b = new StringBuilder("\"");
			foreach (char c in s ?? "")
			{
				switch (c)
				{
					case '"': b.Append("\\\""); break;
					case '\\': b.Append("\\\\"); break;
					case '\n': b.Append("\\n"); break;
					case '\r': b.Append("\\r"); break;
					case '\t': b.Append("\\t"); break;
					case '\b': b.Append("\\b"); break;
					case '\f': b.Append("\\f"); break;
					default:
						if (c < 0x20) b.Append("\\u").Append(((int)c).ToString("x4"));
						else b.Append(c);
						break;
				}
			}
			return b.Append('"').ToString();
		}

		public static JSONNode Parse(string text)
		{
			if (text == null) return null;
			int i = 0;
			var node = new Parser(text).ParseValue(ref i);
			return node;
		}

		class Parser
		{
			readonly string s;
			public Parser(string text) { s = text; }

			void Skip(ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

			Exception Error(int i) { return new FormatException("JSON parse error at " + i); }

			public JSONNode ParseValue(ref int i)
			{
				Skip(ref i);
				if (i >= s.Length) throw Error(i);
				char c = s[i];
				if (c == '{')
				{
					var obj = new JSONClass();
					i++;
					Skip(ref i);
					if (i < s.Length && s[i] == '}') { i++; return obj; }
					while (true)
					{
						Skip(ref i);
						if (i >= s.Length || s[i] != '"') throw Error(i);
						string key = ParseString(ref i);
						Skip(ref i);
						if (i >= s.Length || s[i] != ':') throw Error(i);
						i++;
						obj.Add(key, ParseValue(ref i));
						Skip(ref i);
						if (i < s.Length && s[i] == ',') { i++; continue; }
						if (i < s.Length && s[i] == '}') { i++; return obj; }
						throw Error(i);
					}
				}
				if (c == '[')
				{
					var arr = new JSONArray();
					i++;
					Skip(ref i);
					if (i < s.Length && s[i] == ']') { i++; return arr; }
					while (true)
					{
						arr.Add(ParseValue(ref i));
						Skip(ref i);
						if (i < s.Length && s[i] == ',') { i++; continue; }
						if (i < s.Length && s[i] == ']') { i++; return arr; }
						throw Error(i);
					}
				}
				if (c == '"') return new JSONData(ParseString(ref i));
				int start = i;
				while (i < s.Length && ",]} \t\r\n".IndexOf(s[i]) < 0) i++;
				string word = s.Substring(start, i - start);
				if (word == "null") return new JSONData("") { IsNull = true };
				if (word.Length == 0) throw Error(i);
				return new JSONData(word) { IsRaw = true };
			}

			string ParseString(ref int i)
			{
				var b = new StringBuilder();
				i++;
				while (i < s.Length && s[i] != '"')
				{
					char c = s[i++];
					if (c != '\\') { b.Append(c); continue; }
					if (i >= s.Length) throw Error(i);
					char e = s[i++];
					switch (e)
					{
						case 'n': b.Append('\n'); break;
						case 'r': b.Append('\r'); break;
						case 't': b.Append('\t'); break;
						case 'b': b.Append('\b'); break;
						case 'f': b.Append('\f'); break;
						case 'u':
							b.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
							i += 4;
							break;
						default: b.Append(e); break;
					}
				}
				if (i >= s.Length) throw Error(i);
				i++;
				return b.ToString();
			}
		}
	}

	public class JSONData : JSONNode
	{
		string data;
		internal bool IsNull, IsRaw, IsMissing;
		internal override bool IsNullish { get { return IsNull; } }
		public JSONData(string value) { data = value ?? ""; }
		public JSONData(int value) { AsInt = value; IsRaw = true; }
		public JSONData(float value) { AsFloat = value; IsRaw = true; }
		public JSONData(double value) { AsDouble = value; IsRaw = true; }
		public JSONData(bool value) { AsBool = value; IsRaw = true; }
		public override string Value { get { return data; } set { data = value ?? ""; } }
		public override bool Equals(object obj) { return obj is string ? !IsMissing && data == (string)obj : ReferenceEquals(this, obj); }
		public override int GetHashCode() { return data.GetHashCode(); }
		public override string ToJSON()
		{
			if (IsNull) return "null";
			return IsRaw && data.Length > 0 ? data : Quote(data);
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < list.Count ? list[index] : Missing(); }
			set { if (index >= 0 && index < list.Count) list[index] = value; else list.Add(value); }
		}
		public override JSONNode this[string key] { get { return Missing(); } set { list.Add(value); } }
		public override int Count { get { return list.Count; } }
		public override void Add(string key, JSONNode item) { list.Add(item); }
		public override JSONNode Remove(string key) { return null; }
		public override IEnumerable<JSONNode> Childs { get { return list; } }
		/// <summary>
		/// An array's Value is its JSON text here, and so is an object's; in SimpleJSON, Value is
		/// the empty string for both.
		/// </summary>
		public override string Value { get { return ToJSON(); } set { } }
		public override string ToJSON()
		{
			var b = new StringBuilder("[");
			for (int i = 0; i < list.Count; i++) { if (i > 0) b.Append(','); b.Append(list[i].ToJSON()); }
			return b.Append(']').ToString();
		}
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		int IndexOf(string key)
		{
			for (int i = 0; i < items.Count; i++) if (items[i].Key == key) return i;
			return -1;
		}

		public override JSONNode this[string key]
		{
			get { int i = IndexOf(key); return i >= 0 ? items[i].Value : Missing(); }
			set { Add(key, value); }
		}
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index].Value : Missing(); }
			set { if (index >= 0 && index < items.Count) items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value); }
		}
		public override int Count { get { return items.Count; } }
		public override string GetKey(int index) { return index >= 0 && index < items.Count ? items[index].Key : null; }
		public override void Add(string key, JSONNode item)
		{
			if (key == null) key = Guid.NewGuid().ToString();
			int i = IndexOf(key);
			if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, item);
			else items.Add(new KeyValuePair<string, JSONNode>(key, item));
		}
		public override JSONNode Remove(string key)
		{
			int i = IndexOf(key);
			if (i < 0) return null;
			var node = items[i].Value;
			items.RemoveAt(i);
			return node;
		}
		public override IEnumerable<JSONNode> Childs { get { foreach (var p in items) yield return p.Value; } }
		public override string Value { get { return ToJSON(); } set { } }
		public override string ToJSON()
		{
			var b = new StringBuilder("{");
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0) b.Append(',');
				b.Append(Quote(items[i].Key)).Append(':').Append(items[i].Value.ToJSON());
			}
			return b.Append('}').ToString();
		}
	}
}
