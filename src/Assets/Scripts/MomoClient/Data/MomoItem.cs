/*
 * Describes one item by Id and name, with effect parameters filled in after construction from
 * comma-separated text, and items sort by Id through CompareTo. The two-argument setters put a
 * leading scalar first in the resulting array, so Data starts with Data2 and Data4 starts with
 * Data3.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client
{
    public class MomoItem :IComparable
    {
        /// <summary>
        /// 获取或设置道具id。
        /// </summary>
        /// <value>道具id。</value>
        public int Id { get; private set; }

        /// <summary>
        /// 获取或设置道具名称。
        /// </summary>
        /// <value>道具名称。</value>
        public string Name { get; private set; }

        /// <summary>
        /// 获取或设置道具效果类型
        /// </summary>
        /// <value>道具效果类型。</value>
        public int EffectType { get; internal set; } // 目前没用

        /// <summary>
        /// 获取或设置道具效果参数2。
        /// </summary>
        /// <value>道具效果参数2。</value>
        public float Data2 { get; internal set; }

        /// <summary>
        /// 获取或设置道具效果参数3。
        /// </summary>
        /// <value>道具效果参数3。</value>
        public float Data3 { get; internal set; }

        /// <summary>
        /// 获取或设置道具效果参数1。
        /// </summary>
        /// <value>道具效果参数1。</value>
        /// <remarks>效果参数1与效果参数2相比，主要用于描述一系列数据，以方便后续可能的拓展。</remarks>
        public float[] Data { get; internal set; }

        /// <summary>
        /// 获取或设置道具效果参数4。
        /// </summary>
        /// <value>道具效果参数4。</value>
        /// 效果参数4与效果参数3相比，主要用于描述一系列数据，以方便后续可能的拓展。
        public float[] Data4 { get; internal set; }

        /// <summary>
        /// 设置道具效果参数。
        /// </summary>
        /// <param name="data2">道具效果参数2。</param>
        /// <param name="data">道具效果参数1。</param>
        /// <remarks>此方法主要提供给外部控制效果参数2，以及在此基础上进行效果参数1的设置，这是因为效果参数2是一个常规值，而效果参数1是一组值。</remarks>
        public void SetData(float data2, string data)
        {
            // Empty segments from doubled or trailing commas are skipped below. A null data string
            // throws here, and a non-numeric segment makes Convert.ToSingle throw. Example:
            // SetData(5, "1,2,") gives Data2 = 5 and Data = {5, 1, 2}.
            string[] strs = data.Split(new char[] { ',' });
            List<float> floats = new List<float>();

            Data2 = data2;
            floats.Add(data2);
            foreach (string str in strs)
            {
                if (!String.IsNullOrEmpty(str))
                {
                    floats.Add(System.Convert.ToSingle(str));
                }
            }

            Data = floats.ToArray();
        }

        public void SetDataTeam(float data3, string data4)
        {
            // Uses the same scheme as SetData, but for Data3 and Data4: SetDataTeam(0.5f, "3")
            // gives Data4 = {0.5, 3}.
            string[] strs = data4.Split(new char[] { ',' });
            List<float> floats = new List<float>();

            Data3 = data3;
            floats.Add(data3);
            foreach (string str in strs)
            {
                if (!String.IsNullOrEmpty(str))
                {
                    floats.Add(System.Convert.ToSingle(str));
                }
            }

            Data4 = floats.ToArray();
        }

        /// <summary>
        /// 设置道具效果参数。
        /// </summary>
        /// <param name="data">道具效果参数1。</param>
        public void SetData(string data)
        {
            // Unlike the two-argument overload, this replaces Data wholesale with whatever
            // MomoUtility parses and leaves Data2 untouched.
            Data = MomoUtility.StringToFloatArray(data);
        }

        public MomoItem(Int32 id, String name)
        {
            Id = id;
            Name = name;
        }

        public int CompareTo(object x)
        {
            // Orders by Id ascending. A non-MomoItem argument throws InvalidCastException, and
            // null throws NullReferenceException.
            return Id.CompareTo(((MomoItem)x).Id);
        }
    }
}
