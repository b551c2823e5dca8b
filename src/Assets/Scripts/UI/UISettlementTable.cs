/*
 * Shows each player's character on the settlement screen with a win or fail animation. Open turns
 * the server results into internal records, ordered winners first in team games or by rank in
 * other games, and then fills preset slot transforms through OpenTeam or OpenMixed. CreatPlayer
 * instantiates each body under its slot, colours the name label by group, and records the body's
 * SkeletonAnimation with the animation to play. PlayerAnimation applies these a tenth of a second
 * later. Exceptions raised while building the records are swallowed, so the screen still opens
 * with whatever was filled.
 */
namespace UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using LorvaTo.Ragerun;
    using LorvaTo.Server.Configs;
    using LorvaTo.Server.Shared;
    using LorvaTo.Client;

    public class UISettlementTable : MonoManager
    {
        /// <summary>
        /// Rank sprite name with the rank appended, e.g. rank 2 gives "Atlas005_072"; it is used
        /// only for ranks 1 to 3.
        /// </summary>
        const string RANK_FORMAT = "Atlas005_07{0}";
        /// <summary>
        /// Per-slot record: group is 0 in mixed games and the room's group in team games, and it
        /// selects the name colour in CreatPlayer.
        /// </summary>
        class GameResult
        {
            public int group;
            public bool isWin;
            public string Name;
            public string character;
        }

        public GameObject mix;
        public GameObject tea;
        public UISprite mixedRank;

        public Transform[] mixed;
        public Transform[] team;

        public UILabel[] mixedName;
        public UILabel[] teamName;
        public GameObject[] teamLose;

        //static color
        static Color RED = new Color(1, 0.19215687f, 0, 1);
        static Color Blue = new Color(0, 0.87058824f, 1, 1);

        /// <summary>
        /// Filled by CreatPlayer with each spawned animation and the name to play, and read by
        /// PlayerAnimation.
        /// </summary>
        private Dictionary<SkeletonAnimation, string> temAni = new Dictionary<SkeletonAnimation, string>();

        public void Open(List<MomoPlayerGameResult> _gameResult)
        {
            // Sized for every player; in team games it is replaced by the list built below, unless
            // an exception is thrown first.
            GameResult[] gameResult = new GameResult[ConfigSystem.MaxPlayers];
            if (Global.CurrentRoom.GameType == GameType.Team)
            {
                try
                {
                    // The group of the first rank-1 result counts as the winning group; if there
                    // is none it stays -1 and every player lands in group2.
                    int winningGroupIndex = -1;
                    for (int i = 0; i < _gameResult.Count; ++i)
                    {
                        if (_gameResult[i] == null)
                            continue;
                        if (_gameResult[i].Rank != 1)
                            continue;
                        winningGroupIndex = Global.CurrentRoom.GetGroup(_gameResult[i].RoleId);
                        break;
                    }

                    List<GameResult> group1 = new List<GameResult>();
                    List<GameResult> group2 = new List<GameResult>();

                    for (int i = 0; i < _gameResult.Count; ++i)
                    {
                        if (_gameResult[i] == null)
                            continue;
                        int group = Global.CurrentRoom.GetGroup(_gameResult[i].RoleId);

                        GameResult gr = new GameResult();
                        gr.group = group;
                        gr.Name = _gameResult[i].Name;
                        gr.character = GetCharacter(_gameResult[i]);

                        if (group == winningGroupIndex)
                        {
                            gr.isWin = true;
                            group1.Add(gr);
                        }
                        else
                        {
                            gr.isWin = false;
                            group2.Add(gr);
                        }
                    }
                    // Pads the winners with nulls to a full team, so losers always start at index
                    // MaxOneTeamPlayers, e.g. 3 winners with a team size of 4 adds one null and
                    // losers fill slots 4 and up; CreatPlayer skips the null slots.
                    while (group1.Count < ConfigSystem.MaxOneTeamPlayers)
                    {
                        group1.Add(null);
                    }

                    // Turns on one lose marker per loser, capped by the number of markers.
                    for (int i = 0; i < group2.Count && i < teamLose.Length; ++i)
                    {
                        teamLose[i].SetActive(true);
                    }

                    List<GameResult> tmp2 = new List<GameResult>();
                    tmp2.AddRange(group1);
                    tmp2.AddRange(group2);

                    gameResult = tmp2.ToArray();

                }
                catch (Exception)
                {

                }
                OpenTeam(gameResult);
            }
            else
            {
                for (int i = 0; i < _gameResult.Count; i++)
                {
                    try
                    {
                        if (_gameResult[i] == null)
                        {
                            DialogWindow.ShowLogError("There is no game result!");
                            continue;
                        }
                        // The rank sprite follows only the local player's rank, and only for the
                        // top three.
                        if (MomoClient.CurrentPlayer.Id.Equals(_gameResult[i].RoleId))
                        {
                            if (_gameResult[i].Rank <= 3)
                            {
                                mixedRank.spriteName = string.Format(RANK_FORMAT, _gameResult[i].Rank);
                            }
                        }

                        GameResult temp = new GameResult();
                        temp.group = 0;
                        temp.Name = _gameResult[i].Name;
                        temp.isWin = _gameResult[i].Rank == 1;
                        temp.character = GetCharacter(_gameResult[i]);
                        // Places results by rank, so rank 1 goes to index 0 and ranks below 1
                        // clamp to 0; a later result with the same rank replaces the earlier one.
                        gameResult[Mathf.Clamp(_gameResult[i].Rank - 1, 0, gameResult.Length)] = temp;
                    }
                    catch (Exception)
                    {

                    }
                }
                OpenMixed(gameResult);
            }

            // Invoke finds the method by its string name, so renaming PlayerAnimation breaks this
            // call without a compile error.
            Invoke("PlayerAnimation", 0.1f);
        }

        /// <summary>
        /// Tries the player cache, then the room, then the global rank list with the matching rank,
        /// where the last match wins; it returns an empty string when nothing is found or result is
        /// null.
        /// </summary>
        private string GetCharacter(MomoPlayerGameResult result)
        {
            string character = string.Empty;

            if (result != null)
            {
                string roleId = result.RoleId;
                if (!string.IsNullOrEmpty(roleId))
                {
                    MomoPlayerInfo info = GameManager.GetCache(roleId);
                    if (info != null)
                    {
                        character = info.Character;
                    }

                    if (string.IsNullOrEmpty(character))
                    {
                        character = Global.CurrentRoom.GetCharacter(roleId);
                    }
                }

                if (string.IsNullOrEmpty(character))
                {
                    for (int c = 0; c < Global.Ranks.Count; c++)
                    {
                        if (Global.Ranks[c].Rank == result.Rank)
                        {
                            character = Global.Ranks[c].Character;
                        }
                    }
                }
            }

            return character;
        }

        private void PlayerAnimation()
        {
            foreach (KeyValuePair<SkeletonAnimation, string> pair in temAni)
            {
                pair.Key.AnimationName = pair.Value;
            }
        }

        private void OpenMixed(GameResult[] _players)
        {
            mix.SetActive(true);

            // mixedName is indexed alongside mixed, so it must be at least as long; the same holds
            // for teamName and team.
            for (int i = 0; i < mixed.Length && i < _players.Length; i++)
            {
                CreatPlayer(mixed[i], mixedName[i], _players[i]);
            }
        }

        private void OpenTeam(GameResult[] _players)
        {
            tea.SetActive(true);

            for (int i = 0; i < team.Length && i < _players.Length; i++)
            {
                CreatPlayer(team[i], teamName[i], _players[i]);
            }
        }

        /// <summary>
        /// Returns early, without a body or a name, when the record or slot is null or the body
        /// resource fails to load.
        /// </summary>
        private void CreatPlayer(Transform _root, UILabel _name, GameResult _player)
        {
            if (_player == null || _root == null)
            {
                DialogWindow.ShowLogError("Can't creat object because the data is null!");
                return;
            }

            UnityEngine.Object male = ResourceLoader.LoadBody(_player.character);
            if (male == null)
            {
                DialogWindow.ShowLogError("Body no find!");
                return;
            }
            GameObject men = Instantiate(male) as GameObject;

            if (_name != null)
            {
                _name.text = _player.Name;
                // Group 1 is blue, group 2 red and group 0 white; any other group keeps the
                // label's existing colour.
                switch (_player.group)
                {
                    case 0:
                        _name.color = Color.white;
                        break;
                    case 1:
                        _name.color = Blue;
                        break;
                    case 2:
                        _name.color = RED;
                        break;
                }
            }

            if (men)
            {
                men.transform.parent = _root;
                men.transform.localScale = new Vector3(30, 30, 0);
                men.transform.localPosition = Vector3.zero;
                men.transform.localRotation = new Quaternion();
                SkeletonAnimation animation = men.GetComponent<SkeletonAnimation>();
                if (animation)
                {
                    // Each body is a fresh instance, so each key added to temAni is new.
                    temAni.Add(animation, (_player.isWin) ? "win" : "fail");
                }
            }
        }
    }
}
