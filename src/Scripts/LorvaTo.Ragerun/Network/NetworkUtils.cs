/*
 * Static helpers for Photon matchmaking. The lobby name and TypedLobby are built lazily from
 * system config, and room options carry the creator's level and name as custom properties. Players
 * are split into junior and senior by comparing their level with JuniorLevel, and that split
 * drives both the room-entry check and the SQL filter used for quick join.
 * ClearNetworkMessageHandlers cuts PhotonNetwork.SendMonoMessageTargets down to objects tagged
 * GlobalNetworkHandler, and the remaining members check room state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Server;
using LorvaTo.Server.Configs;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun {
	public class NetworkUtils {
        /// <summary>
        /// Objects with this tag are the only message targets kept by ClearNetworkMessageHandlers.
        /// </summary>
        public const string TagGlobalNetworkHandler = "GlobalNetworkHandler";

		private const string _LobbyNameFormatIOS = "iOS_{0}";
        private const string _LobbyNameFormatAndroid = "Android_{0}";

        /// <summary>
        /// Levels at or below this value count as junior. The static constructor overwrites the -1
        /// with the configured value.
        /// </summary>
        public static int JuniorLevel = -1; // Default is using global config


		// 初始化变量缓存
		static NetworkUtils() {
            // This runs before any static member is first used, so JuniorLevel already holds the
            // config value when the level checks run.
            JuniorLevel = Config.Systems.JuniorLevel;
		}

        // 清理Photon网络消息接收图
        public static void ClearNetworkMessageHandlers() {
            if (PhotonNetwork.SendMonoMessageTargets != null) {
                // A new set is built instead of removing entries while enumerating. Null or
                // destroyed objects are dropped because Unity's null comparison also catches
                // destroyed objects.
                HashSet<GameObject> newTargets = new HashSet<GameObject>();
                
                foreach (GameObject obj in PhotonNetwork.SendMonoMessageTargets) {
                    if (obj != null && obj.tag.Equals(TagGlobalNetworkHandler)) {
                        newTargets.Add(obj);
                    }
                }

                PhotonNetwork.SendMonoMessageTargets = newTargets;
            }
        }

		private static string NetworkConfigKey;
		private	static string _NetworkGameLobbyName;
		public static string NetworkGameLobbyName {
			get {
				// The name is built on first read from the system config (with a fallback),
				// formatted, and cached, so later reads return the cached name even if the config
				// changes.
				if (string.IsNullOrEmpty(_NetworkGameLobbyName)) {
					// 从服务器动态获得大厅的名称
                    string lobbyname = "1.1.4.1";
					if (NetworkConfigKey == null) {
						NetworkConfigKey = string.Format("networkversion_{0}", "1.1.10.1");
					}
					lobbyname = Config.Systems.GetSystemConfig(NetworkConfigKey, "1.1.4.1");
					if (Debug.isDebugBuild) {
						_NetworkGameLobbyName = string.Format(_LobbyNameFormatAndroid, lobbyname);
					} else {
						_NetworkGameLobbyName = string.Format(_LobbyNameFormatAndroid, lobbyname);
					}
				}
				return _NetworkGameLobbyName;
			}
		}

        private static TypedLobby _Lobby;
        public static TypedLobby Lobby {
            get {
                // The lobby is created once, named from NetworkGameLobbyName on first access, and
                // given the SQL lobby type so joins can pass a filter such as the one from
                // GetMyScoreQuery.
                if (_Lobby == null) {	
                    _Lobby = new TypedLobby();
                    _Lobby.Name = NetworkGameLobbyName;
                    _Lobby.Type = LobbyType.SqlLobby;
                }
                return _Lobby;
            }
        }


		/// <summary>
		/// 在Photon Room中存储的数据：
		/// C0: Room Level
		/// c: Create Room Player Level
		/// n: Create Room Player Name
		/// </summary>
		/// <returns>The room options.</returns>
		public static RoomOptions GetRoomOptions() {
            RoomOptions roomOptions = new RoomOptions();
			roomOptions.isOpen = true;
			roomOptions.isVisible = true;
			roomOptions.maxPlayers = (byte)GameSettings.GetMaxPlayers();

			// don't specify any lobby properties
			roomOptions.customRoomPropertiesForLobby = null;

			// Set up room properties
            roomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
			// Level
			roomOptions.customRoomProperties.Add("C0", NetworkUtils.GetMyScore());
			// internal game type
			roomOptions.customRoomProperties.Add("C1", string.Empty);

            // "c" and "C0" both hold the creator's level; GetMyScoreQuery filters on the C0
            // column.
            roomOptions.customRoomProperties.Add("n", MomoClient.CurrentPlayer.Name);
            roomOptions.customRoomProperties.Add("c", NetworkUtils.GetMyScore());
            return roomOptions;
        }

        public static int GetMyScore() {
            return MomoClient.CurrentPlayer.Level;
        }

        public static bool IsAllowedToEnterRoom(GameRoom room) {
			// The room is senior, but we're junior user
			if (NetworkUtils.GetMyTypeByLevel() == GameType.Senior && room.Score <= JuniorLevel) {
				return false;
			}
			return true;
		}

		public static GameType GetMyTypeByLevel() {
			
			// With JuniorLevel 10, level 10 is junior and level 11 is senior.
			if (NetworkUtils.GetMyScore() <= JuniorLevel) {
				return GameType.Junior;
			} else {
				return GameType.Senior;
			}
		}

        /// <summary>
        /// 返回检查是否可以进入房间的SQL Query String
        /// </summary>
        /// <returns>The my score query.</returns>
        public static string GetMyScoreQuery() {
            // When the check is on and JuniorLevel is 10, a junior gets "C0 <= 10" and a senior
            // gets "C0 > 10". When it is off, the result is an empty string.
            if (ConfigSystem.QuickJoinLevelCheck) {
                string columnName = "C0";
                string sqlQuery = null;
                if (GetMyTypeByLevel() == GameType.Junior) {
                    sqlQuery = string.Format("{0} <= {1}", columnName, JuniorLevel);
                } else {
                    sqlQuery = string.Format("{0} > {1}", columnName, JuniorLevel);
                }
                return sqlQuery;
            } else {
                return string.Empty;
            }
        }

        public static bool HasJoinedRoom {
            get {
                // Both a room object and the Joined peer state are required.
                return PhotonNetwork.room != null && PhotonNetwork.connectionStateDetailed == PeerState.Joined;
            }
        }

        public static bool IsInRoom(string roomName) {
            // The room name must match exactly, using string.Equals.
            return PhotonNetwork.room != null && PhotonNetwork.room.name.Equals(roomName);
        }
    }
}
