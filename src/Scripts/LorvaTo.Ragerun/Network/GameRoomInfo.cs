/*
 * Keeps one GameRoomList per GameType in a static dictionary and manages paged room lists. Refresh
 * and RetrieveNextPage send requests through UINetworkHelper. UpdatePageData takes a page of
 * protobuf-encoded GameRoom data: page 0 replaces the list and raises Refreshed, while later pages
 * append and raise ReceivedPageData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;

using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public static class GameRoomInfo
    {        
        public static void SetRoomTypes(GameType[] types)
        {
            // Only replaces the array; the dictionary built by the static constructor keeps its
            // original keys.
            RoomTypes = types;
        }

        public static GameRoomList GetRoomsByType(GameType type)
        {
            // A type without an entry in the dictionary makes the indexer throw
            // KeyNotFoundException.
            return list[type];
        }

        static GameRoomInfo()
        {
            list = new Dictionary<GameType,GameRoomList>();
            // Static field initializers run before this body, so RoomTypes already holds its five
            // default types here.
            for(int i = 0; i < RoomTypes.Length; ++i)
            {
                list.Add(RoomTypes[i], new GameRoomList(RoomTypes[i]));
            }
        }
        static GameType[] RoomTypes = new GameType[] {GameType.Individual, GameType.Mixed, GameType.Senior, GameType.Junior, GameType.Team};
        static Dictionary<GameType, GameRoomList> list;
    }



    public class GameRoomList
    {
        public delegate void GameRoomListEventDelegate(GameRoomList sender);
        public event GameRoomListEventDelegate Refreshed;
        public event GameRoomListEventDelegate ReceivedPageData;
        public List<GameRoom> Data { get; private set; }
        public GameType Type { get; private set; }

        public byte TotalPages { get; protected set; }
        public byte CurrentPage { get; protected set; }
        public int ItemsPerPage { get; protected set; }

        /// <summary>
        /// Computed as an int: with TotalPages 3, page 1 gives true and page 2 gives false; with
        /// TotalPages 0, after Refresh, it is always false.
        /// </summary>
        public bool HasMoreData { get { return CurrentPage < TotalPages - 1 ; } }

        public DateTime LastRefreshTime { get; protected set; }

        public GameRoomList(GameType type)
        {
            Data = new List<GameRoom>();
            Type = type;
        }

        public void UpdatePageData(byte currentPage, byte totalPages, int itemsPerPage, byte[] data)
        {
            GameRoom[] result = null;

            bool refresh = false;
            // Page 0 marks a fresh listing, so the earlier pages are dropped and not merged.
            if (currentPage == 0)
            {
                refresh = true;
            }
            using (MemoryStream stream = new MemoryStream(data))
            {
                result = ProtoBuf.Serializer.Deserialize<GameRoom[]>(stream);
            }

            // If deserialization returns null, Data, the paging fields and the events are all left
            // untouched.
            if (result != null)
            {
                if (refresh)
                {
                    LastRefreshTime = DateTime.Now;
                    Data.Clear();
                }

                for (int i = 0; i < result.Length; ++i)
                {
                    Data.Add(result[i]);
                }                
            
                CurrentPage = currentPage;
                TotalPages = totalPages;
                ItemsPerPage = itemsPerPage;

                if (refresh)
                {
                    OnRefreshed();
                }
                else
                {
                    OnReceivedPageData();
                }
            }
        }

        public virtual void RetrieveNextPage()
        {
            if (HasMoreData)
            {
                UINetworkHelper.CurrentInstance.GetGameRoomsPage(Type, (byte)(CurrentPage + 1));
            }
        }

        public virtual void Refresh()
        {
            // Resetting the counters stops RetrieveNextPage from requesting pages until a new
            // response sets TotalPages.
            CurrentPage = 0;
            TotalPages = 0;

            UINetworkHelper.CurrentInstance.RefreshGameRooms(Type);
        }

        protected void OnRefreshed()
        {
            if (Refreshed != null)
            {
                Refreshed(this);
            }
        }

        protected void OnReceivedPageData()
        {
            if (ReceivedPageData != null)
            {
                ReceivedPageData(this);
            }
        }
    }
}
