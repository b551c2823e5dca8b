// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: values kept in PlayerPrefs in an obscured form.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		/// <summary>
		/// Keys are stored in clear behind this prefix in this stub, while the toolkit also
		/// obscures the key name itself.
		/// </summary>
		const string Prefix = "ob.";

		static string Encode(string value) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(ObscuredString.Crypt(value))); }

		static string Decode(string stored)
		{
			try { return ObscuredString.Crypt(Encoding.UTF8.GetString(Convert.FromBase64String(stored))); }
			catch (FormatException) { return null; }
		}

		public static void SetString(string key, string value) { PlayerPrefs.SetString(Prefix + key, Encode(value ?? "")); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			if (!PlayerPrefs.HasKey(Prefix + key)) return defaultValue;
			return Decode(PlayerPrefs.GetString(Prefix + key)) ?? defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static bool HasKey(string key) { return PlayerPrefs.HasKey(Prefix + key); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(Prefix + key); }
		public static void Save() { PlayerPrefs.Save(); }
	}
}
