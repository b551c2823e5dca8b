/*
 * Holds per-item numeric settings in two parallel lists of float rows, one for single mode and one
 * for team mode. The row index is the PropsType value and the column index is the PropsProperty
 * value. The static constructor fills only the single-mode list with built-in rows and caches each
 * PropsType's name, and Load later replaces both lists with rows from server items.
 * GetPropsProperty picks the list from the current room's game type, while the passive getter and
 * the whole-row getter read only the single-mode list.
 */
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 道具設置
    /// </summary>
    internal class PropsSetting
    {
        /// <summary>
        /// Column positions within a row: EffectiveTime is column 0 and the rank values follow in
        /// order.
        /// </summary>
        internal enum PropsProperty
        {
            EffectiveTime,
            Rank1Probability,
            Rank2Probability,
            Rank3Probability,
            Rank4Probability,
            Rank5Probability,
            Rank6Probability,
            Rank7Probability
        }

        private static PropsSetting _instance;

        //单机状态下的道具属性数据，可通过接口从服务器获得
        private static List<float[]> SingleModelProperties = new List<float[]>();
        //多人状态下的道具属性数据
        private static List<float[]> TeamModelProperties = new List<float[]>();

        /// <summary>
        /// Maps each PropsType to its ToString text and is filled once in the static constructor.
        /// Looking up a value that is not in the enum makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<PropsType, string> PropsNameCache = new Dictionary<PropsType, string>();

        static PropsSetting()
        {
            PropsNameCache.Clear();
            foreach (PropsType pt in Enum.GetValues(typeof(PropsType)))
            {
                PropsNameCache.Add(pt, pt.ToString());
            }

            // Rows are added in order, so this first row lands at index 0 and serves whichever
            // PropsType has value 0. The team-mode list stays empty until Load runs.
            SingleModelProperties.Add(new float[5] { 2f, 15f, 10f, 4f, 0f });
            SingleModelProperties.Add(new float[5] { 2f, 4f, 5f, 6f, 8f });
            SingleModelProperties.Add(new float[5] { 3f, 15f, 10f, 4f, 0f });
            SingleModelProperties.Add(new float[5] { 5f, 3f, 3f, 6f, 10f });
            SingleModelProperties.Add(new float[5] { 2.5f, 2f, 4f, 7f, 8f });
            SingleModelProperties.Add(new float[5] { 6f, 1f, 4f, 4f, 0f });
            SingleModelProperties.Add(new float[5] { 10f, 5f, 6f, 6f, 7f });
            SingleModelProperties.Add(new float[5] { 2f, 5f, 6f, 7f, 8f });
            SingleModelProperties.Add(new float[5] { 7.5f, 5f, 6f, 6f, 7f });
            SingleModelProperties.Add(new float[5] { 6f, 8f, 6f, 5f, 2f });
            SingleModelProperties.Add(new float[5] { 12f, 5f, 5f, 6f, 8f });
            SingleModelProperties.Add(new float[5] { 3f, 1f, 4f, 7f, 0f });
            SingleModelProperties.Add(new float[5] { 4f, 2f, 4f, 4f, 8f });
            SingleModelProperties.Add(new float[5] { 4.5f, 6f, 6f, 7f, 7f });
            SingleModelProperties.Add(new float[5] { 1.5f, 5f, 6f, 7f, 8f });
            SingleModelProperties.Add(new float[5] { 3.3f, 1f, 3f, 5f, 7f });
            SingleModelProperties.Add(new float[5] { 6.5f, 0f, 0f, 1f, 8f });
            SingleModelProperties.Add(new float[5] { 10f, 15f, 10f, 5f, 0f });
            SingleModelProperties.Add(new float[5] { 0f, 2f, 2f, 3f, 4f });
            ////注意这些数据是个道具的buff值，它的缩进目的是跟上个道具区分开来
            SingleModelProperties.Add(new float[1] { 1.5f });
            SingleModelProperties.Add(new float[1] { 1f });
            SingleModelProperties.Add(new float[1] { 1f });
            SingleModelProperties.Add(new float[1] { 3f });
            SingleModelProperties.Add(new float[4] { 3f, 1f, 25f, 20f });
            ////注意D槽的数据不过滤，它只于UI有关
            SingleModelProperties.Add(new float[1] { 0f });

            SingleModelProperties.Add(new float[2] { 4f, 0.7f });
            SingleModelProperties.Add(new float[2] { 1f, 0.5f });
            SingleModelProperties.Add(new float[1] { 20f });
            SingleModelProperties.Add(new float[1] { 15f });
            SingleModelProperties.Add(new float[1] { 2f });
            SingleModelProperties.Add(new float[1] { 1.5f });
            SingleModelProperties.Add(new float[1] { 10f });
        }

        /// <summary>
        /// Lazily created singleton. The instance holds no state of its own because all tables are
        /// static.
        /// </summary>
        public static PropsSetting Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PropsSetting();
                }
                return _instance;
            }
        }

        //以下幾個Props都要根據服務端的數據來決定。
        public int PropsCount { get { return 19; } }//這裡 SupperPotion 兩種情況下都會給人吃, 現在暫時設定是吃了不起作用
        public int GroupPropsCount { get { return 3; } }
        public int LastAddedPropsCount { get { return 6; } }

        public static string GetPropsName(PropsType type)
        {
            return PropsNameCache[type];
        }

        /// <summary>
        /// Sorts items in place, then, for each PropsType in enum order, searches forward from the
        /// previous match for an item with that Id. It adds the item's Data to the single-mode list
        /// and Data4 to the team-mode list. Because each search resumes at the last match, the
        /// items must end up in the same order as the enum values. Example: with ids 0, 1, 2, type
        /// 0 matches at i=0, type 1 matches at i=1 starting from j=0, and type 2 matches at i=2.
        /// </summary>
        public static bool Load(List<MomoItem> items)
        {
            items.Sort();
            // Both lists are cleared before matching. If an Id is missing, false is returned with
            // the lists only partly filled and the built-in rows already gone.
            SingleModelProperties.Clear();
            TeamModelProperties.Clear();

            int j = 0;
            foreach (PropsType pt in Enum.GetValues(typeof(PropsType)))
            {
                int id = (int)pt;
                bool found = false;
                for (int i = j; i < items.Count; i++)
                {
                    if (items[i].Id == id)
                    {
                        SingleModelProperties.Add(items[i].Data);
                        TeamModelProperties.Add(items[i].Data4);
                        j = i;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    Debug.LogError("Unable to find config for " + id);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取道具的属性，属性数据取决于模式
        /// </summary>
        /// <param name="propstype">道具的类型</param>
        /// <param name="propertyType">道具的属性类型，可以查看枚举PropsProperty</param>
        /// <returns>返回指定模式下的道具属性</returns>
        internal float GetPropsProperty(PropsType propstype, PropsProperty propertyType)
        {
            // Both sides are cast to byte before the room's game type is compared with Single. Any
            // other type uses the team-mode list, which is empty unless Load has succeeded.
            if ((byte)Global.CurrentRoom.GameType == (byte)GameTypeInRankBattle.Single)
            {
                return SingleModelProperties[(int)propstype][(int)propertyType];
            }
            else
            {
                return TeamModelProperties[(int)propstype][(int)propertyType];
            }
        }

        /// <summary>
        /// Get a passive props property by type, this value is got from const configuration.
        /// </summary>
        /// <param name="propstype"></param>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        internal float GetPassivePropsProperty(PropsType propstype, PropsProperty propertyType)
        {
            // Only EffectiveTime may be requested; any other property logs an error and throws
            // InvalidOperationException. The value comes from the single-mode list in every game
            // mode.
            if (propertyType != PropsSetting.PropsProperty.EffectiveTime)
            {
                Debug.LogError("Invalid access to props property " + propertyType.ToString() + " for props type " + propstype.ToString());
                throw new System.InvalidOperationException();
            }
            return SingleModelProperties[(int)propstype][(int)propertyType];
        }

        internal float[] GetPropsProperty(PropsType propstype)
        {
            // Returns the stored array itself, so any writes by the caller change the table.
            return SingleModelProperties[(int)propstype];
        }

        internal int GetThePropsProbalityOfRanksPlayer(PropsType propstype, PropsSetting.PropsProperty property)
        {
            // The cast truncates toward zero, so a stored 7.9 becomes 7 and 0.5 becomes 0.
            int probality = (int)GetPropsProperty(propstype, property);
            return probality;
        }
    }
}
