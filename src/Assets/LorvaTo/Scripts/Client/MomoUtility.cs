/*
 * Client helpers with no shared state apart from the epoch constant and the shielded-word list.
 * Request signing sorts parameters, joins them and appends the key before MD5Hex hashes the
 * result. Device queries read Unity's SystemInfo and Application, and some return fixed values.
 * Timestamp helpers turn local DateTime values into UTC seconds or milliseconds since 1970 and
 * back. The text helpers mask words, count widths, parse numbers and build NGUI markup, and the
 * file helpers read and write UTF-8 text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LorvaTo.Client
{
    /// <summary>
    /// 客户端工具方法：url签名、设备信息、unix时间戳、文本处理。
    /// </summary>
    public static class MomoUtility
    {
        /// <summary>
        /// Marked as UTC so that subtracting it from ToUniversalTime() values gives true epoch
        /// offsets.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 需要屏蔽的词语；ShieldString会把它们替换为星号。
        /// </summary>
        public static readonly List<string> ShieldWords = new List<string>();

        /// <summary>
        /// 用MD5签名url参数：按参数名排序，拼接为k=v&k=v，末尾加上key，取MD5的十六进制小写。
        /// </summary>
        public static string SignUrlParameters_MD5(KeyValuePair<string, string>[] parameters, string key, string signName, string equals)
        {
            List<KeyValuePair<string, string>> sorted = new List<KeyValuePair<string, string>>();
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                // The parameter that carries the signature itself is left out of the signed text.
                if (!signName.Equals(pair.Key))
                {
                    sorted.Add(pair);
                }
            }
            // Keys are sorted ordinally, and duplicate keys are all kept. Example with signName
            // "sign", equals "=", key "K" and parameters b=2, a=1, sign=x: the signed text is
            // "a=1&b=2K", with the key joined on directly.
            sorted.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < sorted.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append("&");
                }
                builder.Append(sorted[i].Key).Append(equals).Append(sorted[i].Value);
            }
            builder.Append(key);
            return MD5Hex(builder.ToString());
        }

        public static string MD5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // A null text is hashed as the empty string. The 16 hash bytes become 32 lowercase
                // hex characters.
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                StringBuilder builder = new StringBuilder();
                foreach (byte b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// 解码保存在代码中的Base64字符串。
        /// </summary>
        public static string DecodeString(string encoded)
        {
            if (string.IsNullOrEmpty(encoded))
            {
                return string.Empty;
            }
            try
            {
                // Invalid Base64 raises FormatException, and the catch then returns the input
                // unchanged.
                return Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
            }
            catch (FormatException)
            {
                return encoded;
            }
        }

        #region 设备信息

        public static string GetDeviceMac()
        {
            // Returns the same identifier as GetAndroidId.
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static string GetAndroidId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static string GetIOSIdfa()
        {
            return string.Empty;
        }

        public static string GetDeviceName()
        {
            return SystemInfo.deviceModel;
        }

        public static string GetDeviceOSName()
        {
            return Application.platform.ToString();
        }

        public static string GetDeviceOSVersion()
        {
            return SystemInfo.operatingSystem;
        }

        public static string GetDeviceSSID()
        {
            return string.Empty;
        }

        public static bool IsDeviceJailBroken()
        {
            return false;
        }

        public static string GetDeviceInfo()
        {
            // Joins model, platform and OS text with '|'.
            return string.Format("{0}|{1}|{2}", GetDeviceName(), GetDeviceOSName(), GetDeviceOSVersion());
        }

        #endregion

        #region unix时间戳

        public static int GetCurrentUnixTimestampSeconds()
        {
            // DateTime.Now is local, but GetUnixTimestampSeconds converts it to UTC first, so the
            // result does not depend on the time zone.
            return GetUnixTimestampSeconds(DateTime.Now);
        }

        public static long GetCurrentUnixTimestampMilliSeconds()
        {
            return GetUnixTimestampMilliSeconds(DateTime.Now);
        }

        public static int GetUnixTimestampSeconds(DateTime time)
        {
            // Truncates toward zero, so fractions of a second are dropped.
            return (int)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// 天数换算为秒数。
        /// </summary>
        public static int GetUnixTimestampSeconds(int days)
        {
            // Example: 2 days gives 2 × 24 × 3600 = 172800.
            return days * 24 * 3600;
        }

        public static long GetUnixTimestampMilliSeconds(DateTime time)
        {
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        public static DateTime GetDateTimeFromUnixTimestamp(int timestamp)
        {
            // The stored timestamp is UTC, and the result is converted to the device's local time.
            return UnixEpoch.AddSeconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// 距离该时间戳还剩的天数（不足一天按一天算）。
        /// </summary>
        public static int GetSurplusDayFromUnixTimestamp(int timestamp)
        {
            int seconds = timestamp - GetCurrentUnixTimestampSeconds();
            // Timestamps now or in the past give 0 rather than a negative count.
            if (seconds <= 0)
            {
                return 0;
            }
            // Ceiling division. Example: 90000 seconds left gives (90000 + 86399) / 86400 = 2
            // days.
            return (seconds + 24 * 3600 - 1) / (24 * 3600);
        }

        /// <summary>
        /// 距离该时间戳还剩的小时数（不足一小时按一小时算）。
        /// </summary>
        public static int GetSurplusHourFromUnixTimestamp(int timestamp)
        {
            int seconds = timestamp - GetCurrentUnixTimestampSeconds();
            if (seconds <= 0)
            {
                return 0;
            }
            // Example: 3601 seconds left gives (3601 + 3599) / 3600 = 2 hours.
            return (seconds + 3600 - 1) / 3600;
        }

        #endregion

        #region 文本

        public static string ShieldString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            foreach (string word in ShieldWords)
            {
                if (!string.IsNullOrEmpty(word))
                {
                    // Each occurrence becomes as many stars as the word is long, so "abc" with the
                    // word "b" becomes "a*c". Words are applied in list order, so an earlier mask
                    // can break a later word's match.
                    text = text.Replace(word, new string('*', word.Length));
                }
            }
            return text;
        }

        /// <summary>
        /// 字符串的字节长度：ASCII字符算一个字节，其他字符算两个。
        /// </summary>
        public static int GetStringBytesLength(string text)
        {
            int length = 0;
            if (text != null)
            {
                foreach (char c in text)
                {
                    // Counts UTF-16 code units, so "ab中" gives 4, and a surrogate pair counts as
                    // 4.
                    length += c < 128 ? 1 : 2;
                }
            }
            return length;
        }

        /// <summary>
        /// 把以逗号或分号分隔的数字转为float数组。
        /// </summary>
        public static float[] StringToFloatArray(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new float[0];
            }
            // Splits on '|' as well as comma and semicolon, and drops empty pieces.
            string[] parts = text.Split(new char[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
            float[] values = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                // A piece that fails to parse leaves 0, so "1.5,,x;2" gives [1.5, 0, 2].
                float.TryParse(parts[i].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out values[i]);
            }
            return values;
        }

        /// <summary>
        /// 聊天中玩家名字的显示：带颜色，非房间消息在名字后加冒号。
        /// </summary>
        public static string GetPlayerChatName(string color, string name, bool withColon)
        {
            // The color tag is expected to open an NGUI color, which "[-]" then closes. Example:
            // "[ff0000]", "Bob" and true give "[ff0000]Bob:[-]".
            return string.Format(withColon ? "{0}{1}:[-]" : "{0}{1}[-]", color, name);
        }

        /// <summary>
        /// VIP等级数字的精灵名。
        /// </summary>
        public static string GetVIPSpriteName(int vipGrade)
        {
            // The grade is appended as decimal text, so grade 3 gives "Atlas004_113".
            return "Atlas004_11" + vipGrade;
        }

        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // Unity's integer Range excludes its maximum, so j lies in [0, i]. This makes a
                // Fisher–Yates shuffle that draws on Unity's shared random state.
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }

        #endregion

        #region 本地文件

        public static string fcReadTXT(string path)
        {
            // A missing file reads as empty text rather than throwing.
            return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : string.Empty;
        }

        public static void fcCreateTXT(string path, string text)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                // Creates any missing folders first, and WriteAllText then replaces an existing
                // file.
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path, text, Encoding.UTF8);
        }

        #endregion

        /// <summary>
        /// 选中的文字：无阴影、选中颜色；未选中：阴影、白色。
        /// </summary>
        public static void SetTextSelete(UILabel _label, bool _selete)
        {
            if (_label == null)
            {
                return;
            }
            // A null label is ignored. A selected label drops its shadow and takes
            // Global.SELECT_COLOR.
            _label.effectStyle = _selete ? UILabel.Effect.None : UILabel.Effect.Shadow;
            _label.color = _selete ? Global.SELECT_COLOR : Color.white;
        }
    }
}
