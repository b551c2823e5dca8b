/*
 * Records one player's result for a finished race: rank, race time, and the before, added and
 * after values of coins, physical power, level, experience and skill points. It also carries
 * experience thresholds and reward multipliers. Results sort by Rank. Race time is stored in both
 * milliseconds and seconds, and each setter updates the other so the two stay in step.
 */
using System;

namespace LorvaTo.Client
{
    public class MomoPlayerGameResult : IComparable<MomoPlayerGameResult>
    {
        /// <summary>
        /// Multipliers are kept as text; "1" means no boost, and the Has checks need a value above
        /// 1.
        /// </summary>
        public const string DefaultMultiplyingPower = "1";
        private long raceTimeMilliseconds;
        private decimal raceTimeSeconds;

        public MomoPlayerGameResult(string roleId)
        {
            this.RoleId = roleId;
            // Both multipliers start at the neutral value, so HasExpPower and HasCoinsPower are
            // false until a larger value is set.
            this.ExpPower = DefaultMultiplyingPower;
            this.CoinsPower = DefaultMultiplyingPower;
        }

        public string RoleId
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            internal set;
        }

        public int Rank
        {
            get;
            internal set;
        }

        public int CoinsBeforeGame
        {
            get;
            internal set;
        }

        public int PhysicalPowerBeforeGame
        {
            get;
            internal set;
        }

        public int LevelBeforeGame
        {
            get;
            internal set;
        }

        public int ExperienceBeforeGame
        {
            get;
            internal set;
        }

        public int SkillPointsBeforeGame
        {
            get;
            internal set;
        }

        public int CoinsAdded
        {
            get;
            internal set;
        }

        public int PhysicalPowerAdded
        {
            get;
            internal set;
        }

        public int LevelAdded
        {
            get;
            internal set;
        }

        public int ExperienceAdded
        {
            get;
            internal set;
        }

        public int SkillPointsAdded
        {
            get;
            internal set;
        }

        public int CoinsAfterGame
        {
            get;
            internal set;
        }

        public int PhysicalPowerAfterGame
        {
            get;
            internal set;
        }

        public int LevelAfterGame
        {
            get;
            internal set;
        }

        public int ExperienceAfterGame
        {
            get;
            internal set;
        }

        public int SkillPointsAfterGame
        {
            get;
            internal set;
        }

        public int LastGradeExp
        {
            get;
            internal set;
        }

        public int GradeExp
        {
            get;
            internal set;
        }

        public int NextGradeExp
        {
            get;
            internal set;
        }

        public string ExpPower
        {
            get;
            internal set;
        }

        public bool HasExpPower
        {
            get
            {
                // Parsed with the invariant culture so "1.5" reads the same in every locale: "1.5"
                // gives true and "1" gives false. A non-numeric string throws FormatException on
                // every read.
                return !string.IsNullOrEmpty(this.ExpPower) && Convert.ToSingle(this.ExpPower, System.Globalization.CultureInfo.InvariantCulture) > 1.0f;
            }
        }

        public string CoinsPower
        {
            get;
            internal set;
        }

        public bool HasCoinsPower
        {
            get
            {
                return !string.IsNullOrEmpty(this.CoinsPower) && Convert.ToSingle(this.CoinsPower, System.Globalization.CultureInfo.InvariantCulture) > 1.0f;
            }
        }

        public float ExpRateByProps
        {
            get;
            internal set;
        }

        public bool HasExpRateByProps
        {
            get
            {
                // The rate defaults to 0, so it counts as active only once it is set above 1.
                return this.ExpRateByProps > 1.0f;
            }
        }

        public float CoinsRateByProps
        {
            get;
            internal set;
        }

        public bool HasCoinsRateByProps
        {
            get
            {
                return this.CoinsRateByProps > 1.0f;
            }
        }

        public MomoPlayerGameStatus Status
        {
            get;
            internal set;
        }

        public long RaceTime
        {
            get
            {
                return this.raceTimeMilliseconds;
            }

            internal set
            {
                // Keeps seconds in step: 12345 ms gives exactly 12.345 s, since decimal division
                // loses nothing here.
                this.raceTimeMilliseconds = value;
                this.raceTimeSeconds = (decimal)this.raceTimeMilliseconds / 1000;
            }
        }

        public decimal RaceTimeSeconds
        {
            get
            {
                return this.raceTimeSeconds;
            }

            internal set
            {
                this.raceTimeSeconds = value;
                // The cast to long truncates: 12.3456 s stores 12345 ms, not 12346.
                this.raceTimeMilliseconds = (long)(this.raceTimeSeconds * 1000);
            }
        }


        public int CompareTo(MomoPlayerGameResult other)
        {
            // Sorts ascending by Rank, so the lowest rank number comes first.
            return this.Rank.CompareTo(other.Rank);
        }
    }
}
