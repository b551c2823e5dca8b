using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

namespace LorvaTo.Client
{
	/// <summary>
	/// Takes care of functions used by all databases, such as save, load, add, find
	/// and delete and exposes a public Objects list for mannual control.
	/// </summary>
	public class MomoLocalObjectListDB<T> where T : MomoObjectWithId
	{
        #region Constructors
        public MomoLocalObjectListDB(String fileName)
        {
            // Keyed by Id, so GetAllItems returns items in ascending id order.
            Objects = new SortedList<int, T>();
            // The file isn't read here; ReadFromFile must be called to load it.
            PersistentFilePath = Path.Combine(Application.persistentDataPath, fileName);
        }
        #endregion


		#region Properties
		/// <summary>
		/// The objects held in this list, keyed by id.
		/// </summary>
		protected SortedList<int, T> Objects { get; private set; }


		/// <summary>
		/// Path of the local database file.
		/// </summary>
		protected String PersistentFilePath { get; private set; }
		#endregion


		#region Class Properties
		/// <summary>
		/// Get whether the list is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
                return (this.Objects.Count == 0);
			}
		}


		/// <summary>
		/// Get the number of items in the list.
		/// </summary>
		public int Count
		{
			get
			{
                return this.Objects.Count;
			}
		}
		#endregion


		#region Class Methods
		/// <summary>
		/// Get all items in the current list.
		/// </summary>
		public IList<T> GetAllItems()
		{
            lock (this.Objects)
            {
				// Values is a live view of this list, not a copy, and the lock covers only
				// fetching it. It does not follow a list replaced later by ReadFromFile.
				return this.Objects.Values;
            }
		}


		/// <summary>
		/// Check if this id exists in the local database.
		/// </summary>
		public bool ContainsId(int id)
		{
            lock (this.Objects)
			{
                return this.Objects.ContainsKey(id);
			}
		}


		/// <summary>
		/// Add a new item if possible else overwrite the old item.
		/// </summary>
		public void Add(T item)
		{
            lock (this.Objects)
            {
				// The indexer overwrites an existing id, where SortedList.Add would throw on a
				// duplicate.
				this.Objects[item.Id] = item;
            }
		}


		/// <summary>
		/// Remove an item from the list by id.
		/// </summary>
		public bool RemoveById(int id)
		{
            lock (this.Objects)
            {
                if (this.Objects.ContainsKey(id))
                {
                    return this.Objects.Remove(id);
                }
                return false;
            }
		}


		/// <summary>
		/// Clear the item in the list.
		/// </summary>
		public void Clear()
		{
            lock (this.Objects)
            {
                this.Objects.Clear();
            }
		}


		/// <summary>
		/// Find item by id.
		/// </summary>
		public T FindById(int id)
		{
            lock (this.Objects)
            {
                if (this.Objects.ContainsKey(id))
                {
                    return this.Objects[id];
                }
				return null;
            }
		}


        /// <summary>
		/// Read from local db into memory from file asset/persistent path/.
		/// </summary>
		public void ReadFromFile()
		{
			lock (this.Objects)
			{
                // With no file, the items already in memory are kept.
                if(File.Exists(PersistentFilePath))
                {
                    // Cleared first, so a file that holds something other than a SortedList<int,
                    // T> leaves the list empty.
                    this.Objects.Clear();

                    bool isBroken = false;
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.OpenRead(PersistentFilePath);
                    try
                    {
                        SortedList<int, T> map = null;
                        map = bf.Deserialize(file) as SortedList<int, T>;
                        if (map != null)
                        {
                            this.Objects = map;
                        }
                    }
                    catch (Exception e)
                    {
                        // An unreadable file is deleted below, so the next start begins empty
                        // instead of failing again.
                        isBroken = true;
                        Debug.LogError("Failed to load database: " + e.Message);
                    }
                    finally
                    {
                        if (file != null)
                        {
							// The stream is closed first so the delete that follows acts on a
							// released file.
							file.Close();
                        }
                        if(isBroken && File.Exists(PersistentFilePath))
                            File.Delete(PersistentFilePath);
                    }
                }
			}
		}


		/// <summary>
		/// Write from memory to local db.
		/// </summary>
		public void WriteToFile()
		{
			lock (this.Objects)
            {
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.OpenWrite(PersistentFilePath);
                bool isBroken = false;
                try
                {
                    bf.Serialize(file, this.Objects);
                }
                catch (Exception e)
                {
                    // A failed save removes the file rather than leaving it half written. The next
                    // ReadFromFile then finds no file and keeps what is in memory.
                    isBroken = true;
                    Debug.LogError("Failed to save database: " + e.Message);
                }
                finally
                {
                    if (file != null)
                    {
                        file.Close();
                    }
                    if (isBroken && File.Exists(PersistentFilePath))
                        File.Delete(PersistentFilePath);
                }
            }
		}
		#endregion
	}
}
