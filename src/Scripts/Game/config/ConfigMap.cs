/*
 * Map table loaded from JSON. Load fetches the text named by the config name and deserializes it
 * with LitJson into a list of MomoMapData. It then indexes the list by ID, by series, and as a
 * series-to-name map. Lookups return the stored lists and dictionary themselves, so changes a
 * caller makes alter the index.
 */
using LitJson;
using System.Collections.Generic;
using System.Text;
using System;

namespace LorvaTo.Server.Configs
{
    public class ConfigMap : Config
    {
		#region member

		/// <summary>
		/// data
		/// </summary>
		private List<MomoMapData> datas = new List<MomoMapData>();

		/// <summary>
		/// id
		/// </summary>
		private Dictionary<string, MomoMapData> mapID = new Dictionary<string, MomoMapData>();

		/// <summary>
		/// 地图
		/// </summary>
		private Dictionary<string, List<MomoMapData>> mapSeries = new Dictionary<string, List<MomoMapData>>();

		/// <summary>
		/// 系列
		/// </summary>
		private Dictionary<string, string> series = new Dictionary<string, string>();

		#endregion member
		public enum MomoMapType{Normal=1,Special=2,Activity=3};
		public ConfigMap() : base("MomoMapData")
		{
		}

		protected override void Load()
		{
            string content = LorvaTo.Ragerun.ResourceLoader.LoadConfigValue(Name);
            datas = JsonMapper.ToObject<List<MomoMapData>>(content);
			BuildConfigData();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Config {0} total items count:", datas.Count).AppendLine();
			for (int i = 0; i < datas.Count; i++)
			{
				sb.AppendLine(datas[i].ToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// 配置地图
		/// </summary>
		/// <param name="_series"></param>
		/// <returns></returns>
		public List<MomoMapData> GetMaps(string _series)
		{
			if (mapSeries.ContainsKey(_series))
			{
				return mapSeries[_series];
			}
			return new List<MomoMapData>();
		}

        /// <summary>
        /// Unlike GetMaps, this stores a new empty list under an unknown series and returns it.
        /// </summary>
        public List<MomoMapData> GetSeriesMaps(String series)
        {
            if (!mapSeries.ContainsKey(series))
            {
                mapSeries.Add(series, new List<MomoMapData>());
            }
            return mapSeries[series];
        }

		/// <summary>
		/// 系列
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, string> GetSeries()
		{
			return series;
		}

		public MomoMapData GetMap(string _id)
		{
			if (string.IsNullOrEmpty(_id))
			{
				return null;
			}

			if (mapID.ContainsKey(_id))
			{
				return mapID[_id];
			}

			return null;
		}

		/// <summary>
		/// BuildConfigData
		/// </summary>
		private void BuildConfigData()
		{
			mapSeries.Clear();
			for (int i = 0; i < datas.Count; i++)
			{
				AddSeriesMap(datas[i]);
				// Dictionary.Add throws on a repeated or null ID, so every ID must be set and
				// unique.
				mapID.Add(datas[i].ID, datas[i]);
			}

			foreach (var pair in mapSeries)
			{
				// Each series takes its name from its first entry that has both Ser and SN set:
				// entries with SN empty and then "Forest" give "Forest". Group keys are unique, so
				// series.Add never sees a repeat.
				for (int i = 0; i < pair.Value.Count; i++)
				{
					if (string.IsNullOrEmpty(pair.Value[i].Ser) || string.IsNullOrEmpty(pair.Value[i].SN))
					{
						continue;
					}

					series.Add(pair.Value[i].Ser, pair.Value[i].SN);
					break;
				}
			}
		}

		/// <summary>
		/// 加入
		/// </summary>
		/// <param name="_map"></param>
		private void AddSeriesMap(MomoMapData _map)
        {
			// An entry with a null series is still indexed by ID but belongs to no series.
			if (_map.Ser == null)
			{
				return;
			}
			if (!mapSeries.ContainsKey(_map.Ser))
			{
				mapSeries.Add(_map.Ser, new List<MomoMapData>());
			}
			mapSeries[_map.Ser].Add(_map);
		}
    }
}
