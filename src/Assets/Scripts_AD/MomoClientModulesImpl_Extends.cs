/*
 * Represents one achievement record and keeps every known achievement in a static dictionary keyed
 * by id, which UpdateTotalDatas fills or overwrites. Queries filter that cache by category (dp) or
 * type (atype) and keep only entries whose dependency rule allows display. They return claimable
 * entries first, then incomplete, then claimed, each group sorted by id padded to three digits.
 * statu drives every state flag, and reward requests run as coroutines on NetWorkTransceiver,
 * relaying their result to the caller's callback through OnGetAchieveRewardEnd.
 */
using System.Collections.Generic;

using UnityEngine;

namespace LorvaTo.Client
{
    public class MomoAchieve : MomoData, System.IComparable
    {
        public static string [] hasNewAchieve;
        public enum eAchieveType {
            Medal = 1,			// 奖牌成就
            InviteFriend = 4,	// 推荐有奖成就
        }

        /// <summary>
        /// The numbers match dp values; None is -1 and the others count up from 0.
        /// </summary>
        public enum eDepartType{
            None = -1,
            Level,
            Fight,
            Accumulation,
            Funning
        }

        /// <summary>
        /// 成就ID
        /// </summary>
        public string id;

        /// <summary>
        /// 依赖关系（显示依赖）
        /// </summary>
        public string rely;

        /// <summary>
        /// Second dependency id, read by isRelyShow; when it names a known achievement, this one
        /// hides itself once claimed.
        /// </summary>
        public string berely;

        /// <summary>
        /// 成就名称 
        /// </summary>
        public string name;

        /// <summary>
        /// 成就图标 
        /// </summary>
        public string icon;

        /// <summary>
        /// 成就完成后赠送奖励，以分号分隔
        /// </summary>
        public string reward;

        /// <summary>
        /// 成就描述 
        /// </summary>
        public string des;

        /// <summary>
        /// 进度 
        /// </summary>
        public int progress;

        /// <summary>
        /// 总进度 
        /// </summary>
        public int progressTotal;

        /// <summary>
        /// 成就完成的状态 0-未完成，1-已完成未领取，2-已领取
        /// </summary>
        public int statu;

        /// <summary>
        /// 成就类型（见 eAchieveType）
        /// </summary>
        public int atype;

        /// <summary>
        /// 成就分类（见 eDepartType）
        /// </summary>
        public int dp;

        
        /// <summary>
        /// 获取当前成就是否显示
        /// </summary>
        public bool isRelyShow
        {
            get
            {
                // Four cases: with neither dependency found it shows; with only rely found it
                // shows once rely is claimed; with only berely found it shows until this one is
                // claimed; with both found it needs rely claimed and this one unclaimed. berely's
                // own status is never read, only whether it exists.
                MomoAchieve rely1 = GetAchieveById(rely);
                MomoAchieve rely2 = GetAchieveById(berely);

                if (rely1 == null && rely2 == null)
                {
                    return true;
                }

                if (rely1 != null && rely2 == null)
                {
                    return rely1.alreadyGet;
                }

                if (rely1 == null)
                {
                    return !alreadyGet;
                }

                return rely1.alreadyGet && !alreadyGet;
            }
        }

        /// <summary>
        /// 成就是否已经完成，包括 可领取和已领取两种状态
        /// </summary>
        public bool isAlreadyComplete
        {
            // True for statu 1 or 2, and for any other non-zero value.
            get { return statu != 0; }
        }

        public bool noComplete
        {
            get { return statu == 0; }
        }

        public bool canGetReward
        {
            get { return statu == 1; }
            // Setting false is ignored; this setter can only set statu to 1, and alreadyGet's
            // setter can only set it to 2.
            set
            {
                if (value)
                {
                    statu = 1;
                }
            }
        }

        public bool alreadyGet
        {
            get { return statu == 2; }
            set
            {
                if (value)
                {
                    statu = 2;
                }
            }
        }

        public eDepartType dpType
        {
            get { return (eDepartType)dp; }
        }

        public float progressCount
        {
            // Fraction complete, e.g. 3 of 4 gives 0.75; float division means a zero progressTotal
            // yields NaN or infinity instead of throwing.
            get { return (float)progress / (float)progressTotal; }
        }

        public string progressShow
        {
            get { return progress + "/" + progressTotal; }
        }

        /// <summary>
        /// 成就自带的奖励集合
        /// </summary>
        public string[] Rewards
        {
            // Needs reward to be non-null; "a;b" gives two entries and an empty string gives one
            // empty entry.
            get { return reward.Split(';'); }
        }

        /// <summary>
        /// Single cache for all achievements, holding the very objects passed to UpdateTotalDatas,
        /// so CompleteAchieve changes them in place.
        /// </summary>
        private static Dictionary<string, MomoAchieve> achieveData = new Dictionary<string, MomoAchieve>();
        static NetWorkTransceiver netWork
        {
            get { return NetWorkTransceiver.netWork; }
        }
      
        #region 静态方法
        
        /// <summary>
        /// Returns null for a null, empty or unknown id, which isRelyShow treats as a missing
        /// dependency.
        /// </summary>
        public static MomoAchieve GetAchieveById(string _id)
        {
            if(string.IsNullOrEmpty(_id))
            {
                return null;
            }

            if(achieveData.ContainsKey(_id))
            {
                return achieveData[_id];
            }

            return null;
        }

        public static List<MomoAchieve> GetMyAchieveListByDP(eDepartType _dp)
        {
            return GetMyAchieveListByDP((int)_dp);
        }


        public static bool HasCanGetAchieveByType(MomoAchieve.eDepartType type)
        {
            return HasCanGetAchieveByType((int)type);
        }

        /// <summary>
        /// Returns at the first claimable entry in the category.
        /// </summary>
        public static bool HasCanGetAchieveByType(int _dp)
        {
            foreach (var item in achieveData)
            {
                if (item.Value.dp != _dp)
                {
                    continue;
                }
                if (item.Value.canGetReward)
                {
                    return true;
                }
            }
            return false;
        }

        public static List<MomoAchieve> GetMyAchieveListByDP(int _dp)
        {
            List<MomoAchieve> noCompleteList = new List<MomoAchieve>();
            List<MomoAchieve> canGetList = new List<MomoAchieve>();
            List<MomoAchieve> alreadyGetList = new List<MomoAchieve>();
            foreach (var item in achieveData)
            {
                if (item.Value.dp != _dp)
                {
                    continue;
                }
                // When hidden buttons are disabled, entries with atype 4 (InviteFriend) or 6 are
                // left out.
                if (MomoClient.IsHiddenButtonDisabled && (item.Value.atype == 6 || item.Value.atype == 4))
                    continue;
                // statu puts each entry in at most one of the three lists; values outside 0 to 2
                // land in none.
                if (item.Value.noComplete && item.Value.isRelyShow)
                {
                    noCompleteList.Add(item.Value);
                }
                if (item.Value.canGetReward && item.Value.isRelyShow)
                {
                    canGetList.Add(item.Value);
                }
                if (item.Value.alreadyGet && item.Value.isRelyShow)
                {
                    alreadyGetList.Add(item.Value);
                }
            }
            if (noCompleteList.Count > 0)
            {
                noCompleteList.Sort();
            }
            if (canGetList.Count > 0)
            {
                canGetList.Sort();
            }
            if (alreadyGetList.Count > 0)
            {
                alreadyGetList.Sort();
            }
            // Claimable first, then incomplete, then claimed; canGetList becomes the result.
            canGetList.AddRange(noCompleteList);
            canGetList.AddRange(alreadyGetList);
            return canGetList;
        }

        public static List<MomoAchieve> GetMyAchieveListByType(eAchieveType _type)
        {
            return GetMyAchieveListByType((int)_type);
        }

        /// <summary>
        /// Same ordering as the dp version, but filtered by atype and without the hidden-button
        /// exclusion.
        /// </summary>
        public static List<MomoAchieve> GetMyAchieveListByType(int _type)
        {
            List<MomoAchieve> noCompleteList = new List<MomoAchieve>();
            List<MomoAchieve> canGetList = new List<MomoAchieve>();
            List<MomoAchieve> alreadyGetList = new List<MomoAchieve>();
            foreach (var item in achieveData)
            {
                if (item.Value.atype == _type && item.Value.noComplete && item.Value.isRelyShow)
                {
                    noCompleteList.Add(item.Value);
                }
                if (item.Value.atype == _type && item.Value.canGetReward && item.Value.isRelyShow)
                {
                    canGetList.Add(item.Value);
                }
                if (item.Value.atype == _type && item.Value.alreadyGet && item.Value.isRelyShow)
                {
                    alreadyGetList.Add(item.Value);
                }
            }
            if (noCompleteList.Count > 0)
            {
                noCompleteList.Sort();
            }
            if (canGetList.Count > 0)
            {
                canGetList.Sort();
            }
            if (alreadyGetList.Count > 0)
            {
                alreadyGetList.Sort();
            }
            canGetList.AddRange(noCompleteList);
            canGetList.AddRange(alreadyGetList);
            return canGetList;
        }

       
        /// <summary>
        /// Moves an entry only from incomplete (0) to claimable (1); unknown ids and already
        /// complete entries are left alone.
        /// </summary>
        public static void CompleteAchieve(string _id)
        {
            if(!achieveData.ContainsKey(_id))
            {
                return;
            }

            if(achieveData[_id].noComplete)
            {
                achieveData[_id].canGetReward = true;
            }
        }

        /// <summary>
        /// Replaces by id, so the newest object wins; id must be non-null or the dictionary throws.
        /// </summary>
        public static void UpdateTotalDatas(MomoAchieve _achieve)
        {
            if(_achieve == null)
            {
                return;
            }

            if(achieveData.ContainsKey(_achieve.id))
            {
                achieveData[_achieve.id] = _achieve;
            }
            else
            {
                achieveData.Add(_achieve.id, _achieve);
            }
        }

        /// <summary>
        /// 成就中是否有可领取奖励的
        /// </summary>
        /// <returns></returns>
        public static bool HasCanGetAchieve()
        {
            // Returns false on an empty cache; otherwise returns true at the first claimable
            // entry.
            if (achieveData == null || achieveData.Count == 0)
            {
                return false;
            }

            foreach ( var item in achieveData)
            {
                if(item.Value.canGetReward)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
       
        #region MomoClient中的方法
        public static void OnGetAchieveList()
        {
            // Starts the list request with no callback of its own.
            netWork.StartCoroutine(MomoClient.Instance.GetAchieveList(netWork, null ));
        }
        /// <summary>
        /// The caller's callback is registered under OnMomoGetAchieveReward first, then the
        /// coroutine completes into OnGetAchieveRewardEnd, which passes the result on under the
        /// same key.
        /// </summary>
        public static void OnGetAchieveReward(string _id, MomoClientCallBack _cb)
        {
            AddOneClientCallback(MomoClientMessages.OnMomoGetAchieveReward, _cb);
            netWork.StartCoroutine(MomoClient.Instance.GetAchieveReward(netWork, _id, new MomoClientCallBack(OnGetAchieveRewardEnd)));
        }
        static void OnGetAchieveRewardEnd(MomoRequestResult _result)
        {
            ExtCallback(MomoClientMessages.OnMomoGetAchieveReward, _result);
        }
        #endregion

       
        /// <summary>
        /// Orders by id left-padded to three characters with zeros: "7" against "12" compares "007"
        /// with "012", so numeric order holds up to three digits. Any exception, such as from a
        /// null obj or id, is swallowed and reported as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            try
            {
                MomoAchieve temp = (obj as MomoAchieve);
                string first = this.id.PadLeft(3,'0');
                string two = temp.id.PadLeft(3, '0');
                result = first.CompareTo(two);
            }
            catch
            { 
                
            }
            return result;
        }
    }
}
