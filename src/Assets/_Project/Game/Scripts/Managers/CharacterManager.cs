namespace LorvaTo.Ragerun
{
    using UnityEngine;

    /// <summary>
    /// Responsible for all logics related to characters.
    /// </summary>
    public class CharacterManager
    {
        /// <summary>
        /// The index of Panda.
        /// </summary>
        public static int Panda { get; private set; }
        /// <summary>
        /// The index of Wangnima.
        /// </summary>
        public static int Wangnima { get; private set; }
        /// <summary>
        /// The index of Wangnimei.
        /// </summary>
        public static int Wangnimei { get; private set; }
        /// <summary>
        /// The index of Honey.
        /// </summary>
        public static int Honey { get; private set; }

        /// <summary>
        /// The index of Tutu.
        /// </summary>
        public static int Tutu { get; private set; }
        /// <summary>
        /// The index of Tangmaru.
        /// </summary>
        public static int Tangmaru { get; private set; }
        /// <summary>
        /// The index of Nima78.
        /// </summary>
        public static int Nima78 { get; private set; }
        /// <summary>
        /// The index of FFF.
        /// </summary>
        public static int FFF { get; private set; }

        /// <summary>
        /// All Characters.
        /// </summary>
        public static string[] Characters = {"WhiteMan", "Wangnimei", "Honey"};

        /// <summary>
        /// The newbie's character
        /// </summary>
        public static string NewbieCharacter
        {
            get
            {
                // Wangnima is 0, so this returns Characters[0], which is "WhiteMan".
                return Characters[Wangnima];
            }
        }

        /// <summary>
        /// Get the character's id(not original index)
        /// </summary>
        public static int GetCharacterIndex(string characterName)
        {
            // Returns a 1-based id, so "Honey" gives 3. A result of 0 means the name is not in
            // Characters.
            for (int i = 0; i < Characters.Length; i++)
            {
                if (Characters[i].Equals(characterName))
                {
                    return i + 1;
                }
            }
            return 0;
        }

        private static int lastRand = -1;
        /// <summary>
        /// Get a random character.
        /// </summary>
        /// <returns>The random character.</returns>
        public static string GetRandomCharacter()
        {
            // The previous pick is never repeated, so Characters needs at least two entries. With
            // only one, the second call loops forever.
            var rand = lastRand;
            while (rand == lastRand)
            {
                rand = Random.Range(0, Characters.Length);
            }
            lastRand = rand;
            return Characters[rand];
        }

        /// <summary>
        /// Only these three get indices, 0, 1 and 2. Panda, Tutu, Tangmaru, Nima78 and FFF keep the
        /// default 0, the same as Wangnima.
        /// </summary>
        static CharacterManager()
        {
            int index = 0;

            Wangnima = index++;
            Wangnimei = index++;
            Honey = index++;
        }
    }
}
