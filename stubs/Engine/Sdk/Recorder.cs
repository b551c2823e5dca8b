// Stand-in support for the platform SDKs (Android bridge, Umeng, TalkingData, Unity Analytics, ShareSDK): every call
// the game makes to them is recorded here, for the tests and the start to read. Not part of any vendor's API.
using System.Collections.Generic;
using System.Linq;

namespace Sdk
{
	public static class Recorder
	{
		static readonly List<string> calls = new List<string>();

		/// <summary>Calls in order, as "Library.Method(arg, arg)".</summary>
		public static IList<string> Calls { get { lock (calls) return calls.ToArray(); } }

		public static void Add(string library, string method, params object[] args)
		{
			var text = library + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(Show)) + ")";
			lock (calls) calls.Add(text);
		}

		public static bool Has(string prefix) { return Calls.Any(c => c.StartsWith(prefix)); }

		/// <summary>Forgets the calls and puts the phone's settings back (a fresh device).</summary>
		public static void Reset()
		{
			lock (calls) calls.Clear();
			UnityEngine.AndroidPhone.Reset();
		}

		static string Show(object a)
		{
			if (a == null) return "null";
			if (a is string s) return s;
			if (a is System.Collections.IDictionary d)
				return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Show(k) + ": " + Show(d[k]))) + "}";
			if (a is System.Collections.IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
			return System.Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
