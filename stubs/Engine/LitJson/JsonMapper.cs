// Stand-in for the LitJson library: JsonMapper reads JSON text into JsonData or into the game's classes (public
// fields and properties by name, lists, arrays and dictionaries included) and writes objects back as JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace LitJson
{
	public class JsonException : Exception { public JsonException(string message) : base(message) { } }

	public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

	/// <summary>A parsed JSON value: object (ordered keys), array, string, number or boolean.</summary>
	public class JsonData : IEnumerable
	{
		internal object value;
		internal List<KeyValuePair<string, JsonData>> members;
		internal List<JsonData> items;

		public JsonType GetJsonType()
		{
			if (members != null) return JsonType.Object;
			if (items != null) return JsonType.Array;
			if (value is string) return JsonType.String;
			if (value is int) return JsonType.Int;
			if (value is long) return JsonType.Long;
			if (value is double) return JsonType.Double;
			if (value is bool) return JsonType.Boolean;
			return JsonType.None;
		}
		public bool IsObject { get { return members != null; } }
		public bool IsArray { get { return items != null; } }
		public int Count { get { return members != null ? members.Count : items != null ? items.Count : 0; } }
		public ICollection<string> Keys { get { return members == null ? new string[0] : members.Select(m => m.Key).ToArray(); } }
		public bool ContainsKey(string key) { return members != null && members.Any(m => m.Key == key); }
		public JsonData this[int index] { get { return items != null ? items[index] : members[index].Value; } }
		public JsonData this[string key]
		{
			get
			{
				foreach (var m in members ?? new List<KeyValuePair<string, JsonData>>()) if (m.Key == key) return m.Value;
				throw new KeyNotFoundException(key);
			}
		}
		public IEnumerator GetEnumerator() { return items != null ? items.GetEnumerator() : (members ?? new List<KeyValuePair<string, JsonData>>()).Select(m => m.Value).GetEnumerator(); }
		/// <summary>
		/// An object or array gives its JSON text here and an empty value gives "", whereas LitJson
		/// returns the fixed words "JsonData object", "JsonData array" or "Uninitialized JsonData".
		/// </summary>
		public override string ToString() { return value == null ? (members != null || items != null ? JsonMapper.ToJson(this) : "") : Convert.ToString(value, CultureInfo.InvariantCulture); }
		/// <summary>
		/// A value that is not a string casts to null here, and the number casts convert strings
		/// and other number kinds (a double 2.7 gives 3 as an int). LitJson throws
		/// InvalidCastException when the data does not hold that kind of value.
		/// </summary>
		public static explicit operator string(JsonData d) { return d.value as string; }
		public static explicit operator int(JsonData d) { return Convert.ToInt32(d.value, CultureInfo.InvariantCulture); }
		public static explicit operator long(JsonData d) { return Convert.ToInt64(d.value, CultureInfo.InvariantCulture); }
		public static explicit operator double(JsonData d) { return Convert.ToDouble(d.value, CultureInfo.InvariantCulture); }
		public static explicit operator bool(JsonData d) { return (bool)d.value; }
	}

	public static class JsonMapper
	{
		public static JsonData ToObject(string json)
		{
			if (json == null) throw new ArgumentNullException("json");
			if (json.Trim().Length == 0) return null;
			var p = new Parser { s = json };
			p.Skip();
			if (p.i == json.Length) return new JsonData(); // empty text: no token, read as null as LitJson does
			var d = p.Value();
			p.Skip();
			if (p.i != json.Length) throw new JsonException("Unexpected text at " + p.i);
			return d;
		}

		public static T ToObject<T>(string json) { var d = ToObject(json); return d == null ? default(T) : (T)Convert(d, typeof(T)); }

		public static object ToObject(string json, Type type) { var d = ToObject(json); return d == null ? null : Convert(d, type); }

		public static string ToJson(object obj)
		{
			var sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		// ---- reading into types ----
		static object Convert(JsonData d, Type t)
		{
			if (t == typeof(JsonData) || t == typeof(object) && (d.IsObject || d.IsArray)) return d;
			var under = Nullable.GetUnderlyingType(t);
			if (d.value == null && d.members == null && d.items == null)
			{
				if (t.IsValueType && under == null) throw new JsonException("Can't assign null to " + t);
				return null;
			}
			if (under != null) t = under;
			if (t == typeof(object)) return d.value;
			if (t == typeof(string))
			{
				if (d.IsObject || d.IsArray) throw new JsonException("Can't assign a JSON " + d.GetJsonType() + " to string");
				return d.ToString();
			}
			if (t.IsEnum) return d.value is string ? Enum.Parse(t, (string)d.value) : Enum.ToObject(t, System.Convert.ToInt64(d.value, CultureInfo.InvariantCulture));
			if (t.IsPrimitive || t == typeof(decimal))
			{
				if (d.IsObject || d.IsArray) throw new JsonException("Can't assign a JSON " + d.GetJsonType() + " to " + t);
				if (t == typeof(bool) && !(d.value is bool)) throw new JsonException("Can't assign " + d.value + " to bool");
				if (t != typeof(bool) && d.value is bool) throw new JsonException("Can't assign a boolean to " + t);
				return System.Convert.ChangeType(d.value, t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray)
			{
				if (!d.IsArray) throw new JsonException("Expected an array for " + t);
				var el = t.GetElementType();
				var arr = Array.CreateInstance(el, d.items.Count);
				for (int k = 0; k < d.items.Count; k++) arr.SetValue(Convert(d.items[k], el), k);
				return arr;
			}
			if (typeof(IDictionary).IsAssignableFrom(t))
			{
				if (!d.IsObject) throw new JsonException("Expected an object for " + t);
				var dict = (IDictionary)Activator.CreateInstance(t);
				var args = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(string), typeof(object) };
				foreach (var m in d.members) dict[ChangeKey(m.Key, args[0])] = Convert(m.Value, args[1]);
				return dict;
			}
			if (typeof(IList).IsAssignableFrom(t))
			{
				if (!d.IsArray) throw new JsonException("Expected an array for " + t);
				var list = (IList)Activator.CreateInstance(t);
				var el = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
				foreach (var item in d.items) list.Add(Convert(item, el));
				return list;
			}
			if (!d.IsObject) throw new JsonException("Expected an object for " + t);
			return FillObject(d, t);
		}

		static object ChangeKey(string key, Type t)
		{
			if (t == typeof(string) || t == typeof(object)) return key;
			if (t.IsEnum) return Enum.Parse(t, key);
			return System.Convert.ChangeType(key, t, CultureInfo.InvariantCulture);
		}

		static object FillObject(JsonData d, Type t)
		{
			const BindingFlags pub = BindingFlags.Public | BindingFlags.Instance;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
			{
				// {"Key": .., "Value": ..} pairs, which the GUI message files hold.
				var a = t.GetGenericArguments();
				var k = Member(d, "Key"); var v = Member(d, "Value");
				return Activator.CreateInstance(t, k == null ? Default(a[0]) : Convert(k, a[0]), v == null ? Default(a[1]) : Convert(v, a[1]));
			}
			var obj = Activator.CreateInstance(t);
			foreach (var m in d.members)
			{
				var f = t.GetField(m.Key, pub);
				if (f != null && !f.IsInitOnly) { f.SetValue(obj, Convert(m.Value, f.FieldType)); continue; }
				var p = t.GetProperty(m.Key, pub);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(obj, Convert(m.Value, p.PropertyType));
			}
			return obj;
		}

		static JsonData Member(JsonData d, string name)
		{
			foreach (var m in d.members) if (string.Equals(m.Key, name, StringComparison.OrdinalIgnoreCase)) return m.Value;
			return null;
		}

		static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		// ---- writing ----
		static void Write(StringBuilder sb, object o)
		{
			if (o == null) { sb.Append("null"); return; }
			var jd = o as JsonData;
			if (jd != null)
			{
				if (jd.members != null) WriteObject(sb, jd.members.Select(m => new KeyValuePair<string, object>(m.Key, m.Value)));
				else if (jd.items != null) WriteArray(sb, jd.items);
				else Write(sb, jd.value);
				return;
			}
			if (o is string || o is char) { WriteString(sb, o.ToString()); return; }
			if (o is bool) { sb.Append((bool)o ? "true" : "false"); return; }
			if (o is Enum) { sb.Append(System.Convert.ToInt64(o, CultureInfo.InvariantCulture)); return; }
			if (o is double || o is float || o is decimal) { sb.Append(System.Convert.ToDouble(o, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (o.GetType().IsPrimitive) { sb.Append(System.Convert.ToString(o, CultureInfo.InvariantCulture)); return; }
			var dict = o as IDictionary;
			if (dict != null)
			{
				var pairs = new List<KeyValuePair<string, object>>();
				foreach (DictionaryEntry e in dict) pairs.Add(new KeyValuePair<string, object>(System.Convert.ToString(e.Key, CultureInfo.InvariantCulture), e.Value));
				WriteObject(sb, pairs);
				return;
			}
			var seq = o as IEnumerable;
			if (seq != null) { WriteArray(sb, seq); return; }
			const BindingFlags pub = BindingFlags.Public | BindingFlags.Instance;
			var t = o.GetType();
			var members = new List<KeyValuePair<string, object>>();
			foreach (var p in t.GetProperties(pub))
				if (p.CanRead && p.GetIndexParameters().Length == 0) members.Add(new KeyValuePair<string, object>(p.Name, p.GetValue(o)));
			foreach (var f in t.GetFields(pub)) members.Add(new KeyValuePair<string, object>(f.Name, f.GetValue(o)));
			WriteObject(sb, members);
		}

		static void WriteObject(StringBuilder sb, IEnumerable<KeyValuePair<string, object>> members)
		{
			sb.Append('{');
			bool first = true;
			foreach (var m in members)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, m.Key);
				sb.Append(':');
				Write(sb, m.Value);
			}
			sb.Append('}');
		}

		static void WriteArray(StringBuilder sb, IEnumerable items)
		{
			sb.Append('[');
			bool first = true;
			foreach (var item in items)
			{
				if (!first) sb.Append(',');
				first = false;
				Write(sb, item);
			}
			sb.Append(']');
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (var c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		// ---- parsing ----
		class Parser
		{
			public string s;
			public int i;

			public void Skip() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

			char Peek() { if (i >= s.Length) throw new JsonException("Unexpected end of JSON"); return s[i]; }

			void Expect(char c) { Skip(); if (Peek() != c) throw new JsonException("Expected '" + c + "' at " + i); i++; }

			public JsonData Value()
			{
				Skip();
				char c = Peek();
				if (c == '{')
				{
					i++;
					var d = new JsonData { members = new List<KeyValuePair<string, JsonData>>() };
					Skip();
					if (Peek() == '}') { i++; return d; }
					while (true)
					{
						Skip();
						if (Peek() != '"') throw new JsonException("Expected a key at " + i);
						var key = String();
						Expect(':');
						d.members.Add(new KeyValuePair<string, JsonData>(key, Value()));
						Skip();
						if (Peek() == ',') { i++; continue; }
						Expect('}');
						return d;
					}
				}
				if (c == '[')
				{
					i++;
					var d = new JsonData { items = new List<JsonData>() };
					Skip();
					if (Peek() == ']') { i++; return d; }
					while (true)
					{
						d.items.Add(Value());
						Skip();
						if (Peek() == ',') { i++; continue; }
						Expect(']');
						return d;
					}
				}
				if (c == '"') return new JsonData { value = String() };
				if (Word("true")) return new JsonData { value = true };
				if (Word("false")) return new JsonData { value = false };
				// JSON null becomes an empty JsonData here rather than the null reference LitJson
				// stores, so a check such as data["x"] == null is false for a member that holds
				// null.
				if (Word("null")) return new JsonData();
				return Number();
			}

			bool Word(string w)
			{
				if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
				i += w.Length;
				return true;
			}

			JsonData Number()
			{
				int start = i;
				// A leading '+' is accepted here, so "+5" reads as 5, while LitJson rejects it as
				// invalid JSON.
				if (i < s.Length && (s[i] == '-' || s[i] == '+')) i++;
				while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || s[i] == 'e' || s[i] == 'E' || s[i] == '-' || s[i] == '+')) i++;
				var text = s.Substring(start, i - start);
				if (text.Length == 0) throw new JsonException("Invalid JSON at " + start);
				int n; long l; double x;
				if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return new JsonData { value = n };
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return new JsonData { value = l };
				if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return new JsonData { value = x };
				throw new JsonException("Invalid number '" + text + "'");
			}

			string String()
			{
				i++;
				var sb = new StringBuilder();
				while (true)
				{
					char c = Peek();
					i++;
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					char e = Peek();
					i++;
					switch (e)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							if (i + 4 > s.Length) throw new JsonException("Bad escape");
							sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
							i += 4;
							break;
						default: sb.Append(e); break;
					}
				}
			}
		}
	}
}
