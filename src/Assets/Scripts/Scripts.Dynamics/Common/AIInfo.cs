/*
 * Describes one bot: its ids, display data and difficulty, plus its generated player data.
 */
using System;
using UnityEngine;
using LorvaTo.Server.Configs;
using LorvaTo.Client;

namespace LorvaTo.Ragerun
{
    [Serializable]
    public class AIInfo
    {
        public string Id = null;
        public string Name = null;
        public string Character = null;
        public string Effect = null;
        public int PlayerLevel = 0;
        public GameDifficulty Level = GameDifficulty.Idot;

        /// <summary>
        /// Kept out of serialization. AIManager.BuildAIData fills it from the other fields.
        /// </summary>
        [NonSerialized]
        public MomoPlayerInfo Data = null;
    }
}
