/*
 * Tracks which maps the current player owns and which were newly unlocked, and carries per-map
 * data. Owned maps live in MomoClient.CurrentPlayer.maps, keyed by id. SetMapList inserts or
 * replaces entries there, while the AddMapList overloads also record ids in the static unlockMaps
 * list. A map's series is read from Config.Maps on each access, and its description text is split
 * into an activity list. Buying goes through the shared callback table in MomoData.
 */
using System;
using System.Collections.Generic;
using LorvaTo.Server.Configs;

namespace LorvaTo.Client
{
    /// <summary>
    /// 关卡类。
    /// </summary>
    public class MomoMap : MomoData
    {
        /// <summary>
        /// 已解锁的地图
        /// </summary>
        public static List<string> unlockMaps;

        private static NetWorkTransceiver netWork
        {
            get
            {
                return NetWorkTransceiver.netWork;
            }
        }

        static MomoMap()
        {
            // Created once here, and nothing in this class clears it, so entries accumulate across
            // AddMapList calls.
            unlockMaps = new List<string>();
        }

        /// <summary>
        /// 获取购买地图的字符信息。
        /// </summary>
        /// <param name="_type">类型（1金币，2元宝）。</param>
        /// <returns>返回购买类型。</returns>
        public static string GetMapBuyString(int _type)
        {
            // 1 gives "gold", 2 gives "diamond", and any other value gives an empty string.
            switch (_type)
            {
                case 1:
                    return "gold";
                case 2:
                    return "diamond";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取地图
        /// </summary>
        /// <param name="_id">地图ID。</param>
        /// <returns>返回地图实例。</returns>
        public static MomoMap GetMomoMap(string _id)
        {
            // Returns null rather than throwing when the player does not own the id.
            if (MomoClient.CurrentPlayer.maps.ContainsKey(_id))
            {
                return MomoClient.CurrentPlayer.maps[_id];
            }
            return null;
        }

        /// <summary>
        /// 判断是否拥有该地图
        /// </summary>
        public static bool IsHavsMap(string _id)
        {
            return MomoClient.CurrentPlayer.maps.ContainsKey(_id);
        }

        /// <summary>
        /// 添加地图
        /// </summary>
        /// <param name="_maps">地图列表。</param>
        public static void SetMapList(List<MomoMap> _maps)
        {
            for (int i = 0; i < _maps.Count; i++)
            {
                SetMapList(_maps[i]);
            }
        }

        /// <summary>
        /// 添加地图
        /// </summary>
        /// <param name="_map">地图实例。</param>
        public static void SetMapList(MomoMap _map)
        {
            // Null entries are ignored. An id that is already present is overwritten, so the
            // newest MomoMap instance wins.
            if (_map == null)
            {
                return;
            }

            // 如果用户没有
            if (!MomoClient.CurrentPlayer.maps.ContainsKey(_map.id))
            {
                MomoClient.CurrentPlayer.maps.Add(_map.id, _map);
            }
            else
            {
                MomoClient.CurrentPlayer.maps[_map.id] = _map;
            }
        }

        /// <summary>
        /// 判断一个系列是否有地图
        /// </summary>
        /// <param name="_series">系列名字</param>
        public static bool IsNullSeries(string _series)
        {
            if (string.IsNullOrEmpty(_series))
            {
                return true;
            }
            // Each map's series triggers a config lookup, so this scans owned maps until the first
            // match.
            foreach (var m in MomoClient.CurrentPlayer.maps)
            {
                if (m.Value.series.Equals(_series))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 将地图ID和地图数据添加到玩家可选地图中。
        /// </summary>
        /// <param name="_maps">地图列表ID。</param>
        public static void AddMapList(List<MomoMap> _maps)
        {
            for (int i = 0; i < _maps.Count; i++)
            {
                if (_maps[i] == null)
                {
                    continue;
                }
                // Ids are appended here without a duplicate check, unlike in the string-id
                // overload.
                unlockMaps.Add(_maps[i].id);
                SetMapList(_maps[i]);
            }
        }

        /// <summary>
        /// 将地图ID添加到玩家可选地图中。
        /// </summary>
        /// <param name="_ids">地图列表ID。</param>
        public static void AddMapList(List<string> _ids)
        {
            // Converts to an array so that both id overloads share the same filtering.
            AddMapList(_ids.ToArray());
        }

        /// <summary>
        /// 将地图ID添加到玩家可选地图中。
        /// </summary>
        /// <param name="_ids">地图列表ID。</param>
        public static void AddMapList(string[] _ids)
        {
            if (_ids == null || _ids.Length == 0)
            {
                return;
            }

            List<MomoMap> maps = new List<MomoMap>();
            for (int i = 0; i < _ids.Length; i++)
            {
                if (string.IsNullOrEmpty(_ids[i]))
                {
                    continue;
                }
                // Ownership is checked against the maps as they stood before this call, because
                // SetMapList stores the new entries only after the loop. Example: {"a", "", "b"}
                // with "a" already owned creates only map "b" and appends "b" to unlockMaps.
                if (IsHavsMap(_ids[i]))
                {
                    continue;
                }
                maps.Add(new MomoMap(_ids[i]));
                unlockMaps.Add(_ids[i]);
            }
            SetMapList(maps);
        }

        /// <summary>
        /// 购买地图。
        /// </summary>
        /// <param name="_id">地图ID</param>
        /// <param name="_cb">回调方法。</param>
        public static void OnMomoBuyMap(string _id, MomoClientCallBack _cb)
        {
            netWork.StartCoroutine(MomoClient.Instance.BuyOneMap(netWork, _id, OnMomoBuyMapEnd));
            // Stored under OnMomoBuyOneMap so that OnMomoBuyMapEnd can fire it once and remove it.
            MomoData.AddOneClientCallback(MomoClientMessages.OnMomoBuyOneMap, _cb);
        }

        private static void OnMomoBuyMapEnd(MomoRequestResult result)
        {
            MomoData.ExtCallback(MomoClientMessages.OnMomoBuyOneMap, result);
        }


        public MomoMap()
        {

        }

        /// <summary>
        /// 地图构造函数。
        /// </summary>
        /// <param name="_id">地图id。</param>
        public MomoMap(string _id)
        {
            id = _id;
        }

        /// <summary>
        /// 地图id。
        /// </summary>
        public string id;

        /// <summary>
        /// 地图访问的活动名，如果是地图，则此数据为空。
        /// </summary>
        public string activitesName;

        /// <summary>
        /// 系列
        /// </summary>
        public string series
        {
            get
            {
                // Looked up on each access rather than cached, and an id with no config entry
                // reports an empty series.
                MomoMapData _mapData = Config.Maps.GetMap(id);
                if (_mapData == null)
                {
                    return string.Empty;
                }
                return _mapData.Ser;
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string des
        {
            set
            {
                // Write-only: the text is only parsed into the activity array and is not stored
                // itself.
                DepartDescription(value);
            }
        }

        private string[] activites;

        /// <summary>
        /// 获取访问活动的数据集。
        /// </summary>
        /// <returns>活动数据集。</returns>
        public string[] GetActivity()
        {
            return activites;
        }

        /// <summary>
        /// 是否是访问活动的测试服。
        /// </summary>
        public bool IsActivites()
        {
            // Needs both an activity name and at least one parsed entry. For example,
            // activitesName "x" with des never set returns false.
            return !string.IsNullOrEmpty(activitesName) && activites != null && activites.Length > 0;
        }

        private void DepartDescription(string _des)
        {
            if (string.IsNullOrEmpty(_des))
            {
                return;
            }
            // Null or empty text keeps any earlier array, and "a,b" yields {"a", "b"} with no
            // trimming.
            activites = _des.Split(',');
        }
    }
}
