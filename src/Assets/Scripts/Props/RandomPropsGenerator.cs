/*
 * Builds weighted, per-rank pools of prop types and gives a random prop to a player who picks one
 * up. Start first runs FillProperty, which fills RPGList with one RandomProps per rank using
 * weights from PropsSetting. Start then expands each rank's weights into an ArrayList in which
 * every prop type appears as many times as its weight. getProps maps the player's individual or
 * team rank to a pool index and draws uniformly from that list, unless a one-shot SpecifyProps
 * override is armed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class RandomPropsGenerator : MonoBehaviour
    {
        /// <summary>
        /// A prop type with an integer weight; the weight is the number of copies it gets in its
        /// rank's pool, so zero or a negative value leaves it out.
        /// </summary>
        [Serializable]
        public class PropsWithProbability
        {
            public PropsType ThePropsType;
            public int TheProbability = 0;
        }

        [Serializable]
        public class RandomProps
        {
            public int playerRank;
            public List<PropsWithProbability> listPropsAndProbability = new List<PropsWithProbability>();
        }

        public static RandomPropsGenerator Instance;

        /// <summary>
        /// Filled by FillProperty in rank order with index 0 for rank 1; Start relies on that order
        /// to send each entry to the same index in RandomPropsPool.
        /// </summary>
        public List<RandomProps> RPGList = new List<RandomProps>();

        //修改随机池，随机池的pool不受排名影响，为常值，从0到pool[0]的个数为不同rank时，rank1随机到1的概率
        //从pool[0]到pool[1]为不同rank时,rank2的概率
        //从pool[1]到最后一个元素结束位置，为不同rank时rank3的概率
        public System.Collections.ArrayList[] RandomPropsPool;

        private Array propsArrary;
        private int PropsCount;
        /// <summary>
        /// Size of the window of PropsType values taken near the end of the enum in FillProperty.
        /// </summary>
        private int GroupPropsCount;
        //最近添加的资源道具，作为随机池随机轮数不够时，用来补齐的defaultProps
        private int LastAddedBehandGroupProps;

        public Vector3 PropsBoxPosition;

        public bool useSpecifyProps = false;
        public PropsType SpecifyProps;

        void Awake()
        {
            Instance = this;
        }


        void Start()
        {
            RPGList.Clear();
            // StartCoroutine runs FillProperty at once up to its only yield, which comes after
            // RPGList is filled, so the pool loop below already sees every rank.
            StartCoroutine(FillProperty());

            // 个人战（5-1），初始化RandomPropsPool
            if (Global.CurrentRoom.GameType == GameType.Individual)
            {
                RandomPropsPool = new System.Collections.ArrayList[4];
            }
            else // 团队战（3vs3.2vs2)（4vs4.5vs5），初始化RandomPropsPool
            {
                RandomPropsPool = new System.Collections.ArrayList[7];
            }

            // new出RandomPropsPool种数的ArrayList
            for (int i = 0; i < RandomPropsPool.Length; i++)
            {
                RandomPropsPool[i] = new System.Collections.ArrayList();
            }

            // 创建随机池
            int rankIndex = 0;
            foreach (RandomProps rp in RPGList)
            {
                foreach (PropsWithProbability pwp in rp.listPropsAndProbability)
                {
                    // 把道具根据不同排名插入不同的随机池
                    for (int j = 0; j < pwp.TheProbability; j++)
                    {
                        if (rankIndex < 7)
                            RandomPropsPool[rankIndex].Add(pwp.ThePropsType);
                    }
                }
                rankIndex++;
            }
        }

        IEnumerator FillProperty()
        {
            ArrayList rankList = new ArrayList();
            if (Global.CurrentRoom.GameType == GameType.Individual)
            {
                rankList.Add(PropsSetting.PropsProperty.Rank1Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank2Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank3Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank4Probability);
            }
            else
            {
                rankList.Add(PropsSetting.PropsProperty.Rank1Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank2Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank3Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank4Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank5Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank6Probability);
                rankList.Add(PropsSetting.PropsProperty.Rank7Probability);
            }

            PropsSetting.PropsProperty prop = PropsSetting.PropsProperty.Rank1Probability;

            PropsCount = PropsSetting.Instance.PropsCount;
            GroupPropsCount = PropsSetting.Instance.GroupPropsCount;

            LastAddedBehandGroupProps = PropsSetting.Instance.LastAddedPropsCount;

            // One RandomProps per rank: four in individual mode, seven otherwise, matching the
            // RandomPropsPool sizes in Start.
            for (int i = 0; i < rankList.Count; i++)
            {
                RandomProps rp = new RandomProps();
                rp.playerRank = i + 1;
                prop = (PropsSetting.PropsProperty)(int)rankList[i];
                propsArrary = Enum.GetValues(typeof(PropsType));
                List<PropsType> propslist = new List<PropsType>();
                for (int j = 0; j < PropsCount; j++)
                {
                    propslist.Add((PropsType)(int)propsArrary.GetValue(j));
                }

                // Enum.GetValues returns values sorted by value. Example: with 20 values,
                // GroupPropsCount 3 and LastAddedBehandGroupProps 2, groupPropsIndex is 15 and
                // indices 15 to 17 are added after the first PropsCount values.
                int groupPropsIndex = propsArrary.Length - GroupPropsCount - LastAddedBehandGroupProps;
                for (int index = groupPropsIndex; index < propsArrary.Length - LastAddedBehandGroupProps; ++index)
                {
                    propslist.Add((PropsType)(int)propsArrary.GetValue(index));
                }


                foreach (PropsType type in propslist)
                {
                    PropsWithProbability pwp = new PropsWithProbability();
                    // The weight depends on both the prop type and the rank's probability column,
                    // so the same prop can have different odds for each rank.
                    pwp.TheProbability = PropsSetting.Instance.GetThePropsProbalityOfRanksPlayer(type, prop);
                    pwp.ThePropsType = type;
                    rp.listPropsAndProbability.Add(pwp);
                }
                RPGList.Add(rp);
            }

            yield return null;
        }


        public void getProps(PlayerController player)
        {
			
            int rankIndex = 0;
            if (Global.CurrentRoom.GameType == GameType.Individual)
            {
                // Individual ranks start at 1; rank 5 gives index 4, which is clamped to 3, so
                // ranks four and five share the last of the four pools.
                rankIndex = player.Player.Rank - 1;
                if (rankIndex >= 4) rankIndex = 3;
            }
            else
            {
                // The team rank is used as the pool index unchanged, so it has to fall within 0 to
                // 6.
                rankIndex = player.TeamRank;
            }
            int index = UnityEngine.Random.Range(0, RandomPropsPool[rankIndex].Count);
            PropsType p = (PropsType)(int)RandomPropsPool[rankIndex][index];
            // A set useSpecifyProps replaces the drawn prop once and clears itself, so the next
            // pickup draws from the pool again.
            if (useSpecifyProps)
            {
                useSpecifyProps = false;
                p = SpecifyProps;
            }
            player.Pickup(p);
        }
    }
}
