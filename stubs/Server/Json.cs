// Stand-in for RageRun's game server: a small JSON writer for the replies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RageRun.Server
{
	/// <summary>An ordered JSON object; values are strings, numbers, bools, lists, arrays or other objects.</summary>
	public class JObj : List<KeyValuePair<string, object>>
	{
		public JObj() { }
		public JObj(params object[] pairs) { for (int i = 0; i + 1 < pairs.Length; i += 2) Add((string)pairs[i], pairs[i + 1]); }
		public void Add(string key, object value) { Add(new KeyValuePair<string, object>(key, value)); }
		public override string ToString() { return Json.Write(this); }
	}

	public static class Json
	{
		public static string Write(object value)
		{
			var b = new StringBuilder();
			Write(b, value);
			return b.ToString();
		}

		static void Write(StringBuilder b, object v)
		{
			if (v == null) { b.Append("null"); return; }
			if (v is string) { Quote(b, (string)v); return; }
			if (v is bool) { b.Append((bool)v ? "true" : "false"); return; }
			if (v is int || v is long || v is double || v is float) { b.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if (v is JObj)
			{
				b.Append('{');
				bool first = true;
				foreach (var p in (JObj)v) { if (!first) b.Append(','); first = false; Quote(b, p.Key); b.Append(':'); Write(b, p.Value); }
				b.Append('}');
				return;
			}
			if (v is IEnumerable)
			{
				b.Append('[');
				bool first = true;
				foreach (var e in (IEnumerable)v) { if (!first) b.Append(','); first = false; Write(b, e); }
				b.Append(']');
				return;
			}
			Quote(b, v.ToString());
		}

		static void Quote(StringBuilder b, string s)
		{
			b.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') b.Append('\\').Append(c);
				else if (c < 0x20) b.Append("\\u").Append(((int)c).ToString("x4"));
				else b.Append(c);
			}
			b.Append('"');
		}
	}
}
