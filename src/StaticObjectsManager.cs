/*
 * Keeps static scene objects active only while their x position lies inside a moving window, so
 * off-screen objects cost nothing. StaticObject adds its GameObject on Awake. The manager keeps
 * three parallel lists sorted by x (objects, auto-destroy flags, positions) and tracks the window
 * edges as both list indexes and x values. UpdateInterestingArea moves each edge step by step,
 * turning on or off each object it crosses. Flagged objects that leave the window are queued and
 * destroyed after both edges have moved.
 */
#pragma warning disable 168
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class StaticObject : MonoBehaviour
    {
        /// <summary>
        /// When true, the object is destroyed, not just deactivated, once it leaves the window.
        /// </summary>
        public bool AutoDestroy = false;

        void Awake()
        {
            StaticObjectsManager.Instance.AddObject(this.gameObject, this.AutoDestroy);
        }
    }

    public class StaticObjectsManager
    {
        #region Singleton

        /// <summary>
        /// Objects registered at x ≤ 200 start active and widen the initial window. All others
        /// start inactive.
        /// </summary>
        private const float InitialInterestingAreaRange = 200;

        private static StaticObjectsManager _Instance;

        /// <summary>
        /// Same index in all three lists means the same object, sorted ascending by the x captured
        /// when it was added. Later movement does not re-sort them.
        /// </summary>
        private List<GameObject> objects;
        private List<bool> flags;
        private List<float> objectPositions;
        private Queue<GameObject> destroyQueue;
        private int objectsCount;

        /// <summary>
        /// Edge x values; -1 means no window yet.
        /// </summary>
        private float currentAreaStartingPos = -1;
        private float currentAreaEndingPos = -1;

        public static StaticObjectsManager Instance
        {
            get
            {
                // Created on first use. ReleaseInstance clears it, and the next access builds a
                // fresh one.
                if (_Instance == null)
                {
                    _Instance = new StaticObjectsManager();
                }
                return _Instance;
            }
        }

        public static void ReleaseInstance()
        {
            if (_Instance != null)
            {
                _Instance.Clear();
            }
            _Instance = null;
        }

        #endregion

        /// <summary>
        /// Indexes of the first and last objects inside the window; -1 means none yet.
        /// </summary>
        int currentAreaStartingIndex = -1;
        int currentAreaEndingIndex = -1;

        private StaticObjectsManager()
        {
            this.objects = new List<GameObject>();
            this.flags = new List<bool>();
            this.objectPositions = new List<float>();
            this.destroyQueue = new Queue<GameObject>();
            _Instance = this;
        }

        public void Clear()
        {
            this.objects.Clear();
            this.flags.Clear();
            this.objectPositions.Clear();
            this.objectsCount = 0;
            this.currentAreaStartingIndex = -1;
            this.currentAreaEndingIndex = -1;
        }

        #region Add

        public void AddObject(GameObject go)
        {
            this.AddObject(go, false);
        }

        public void AddObject(GameObject go, bool autoDestroy)
        {
            // An object already added is ignored.
            if (go != null && !this.objects.Contains(go))
            {
                int index = 0;
                float posX = go.transform.position.x;

                // A linear scan finds the first stored x ≥ posX, so an equal x goes before
                // existing ones. For example, positions [10,50,90] and a new 50 give index 1.
                for (; index < this.objectsCount; index++)
                {
                    if (posX <= this.objectPositions[index])
                    {
                        break;
                    }
                }

                if (index < this.objectsCount)
                {
                    this.objects.Insert(index, go);
                    this.flags.Insert(index, autoDestroy);
                    this.objectPositions.Insert(index, posX);
                }
                else
                {
                    this.objects.Add(go);
                    this.flags.Add(autoDestroy);
                    this.objectPositions.Add(posX);
                }

                if (posX <= InitialInterestingAreaRange)
                {
                    if (!go.activeSelf)
                    {
                        go.SetActive(true);
                    }
                    // Within the initial range, the window indexes only grow to include the new
                    // index.
                    if (index < this.currentAreaStartingIndex || this.currentAreaStartingIndex == -1)
                    {
                        this.currentAreaStartingIndex = index;
                        this.currentAreaStartingPos = posX;
                    }
                    if (index > this.currentAreaEndingIndex || this.currentAreaEndingIndex == -1)
                    {
                        this.currentAreaEndingIndex = index;
                        this.currentAreaEndingPos = posX;
                    }
                }
                else
                {
                    go.SetActive(false);
                }

                this.objectsCount = this.objects.Count;
            }
        }

        #endregion

        #region Remove

        public void RemoveObject(GameObject go)
        {
            if (this.objects.Contains(go))
            {
                int index = this.objects.IndexOf(go);
                this.RemoveObject(index);
            }
        }

        public void RemoveObject(int index)
        {
            this.objects.RemoveAt(index);
            this.flags.RemoveAt(index);
            this.objectPositions.RemoveAt(index);

            // Indexes after the removed entry shift down by one, so the window indexes are moved
            // to keep pointing at the same objects.
            if (index < this.currentAreaStartingIndex)
            {
                this.currentAreaStartingIndex--;
            }
            if (index < this.currentAreaEndingIndex)
            {
                this.currentAreaEndingIndex--;
            }

            this.objectsCount = this.objects.Count;
        }

        public void UpdateInterestingArea(float startingPos, float endingPos)
        {
            // A reversed range is ignored.
            if (startingPos > endingPos)
            {
                return;
            }

            int crtIndex;

            if (startingPos != this.currentAreaStartingPos)
            {
                crtIndex = this.currentAreaStartingIndex;

                // Moving the start right turns off every object it passes; moving it left turns
                // objects back on. For example, with positions [0,100,200,300] and the start at
                // index 0, a new start of 150 turns off indexes 0 and 1 and leaves the start at
                // index 2, x 200.
                if (startingPos > this.currentAreaStartingPos)
                {
                    if (crtIndex < 0)
                    {
                        crtIndex = 0;
                    }

                    while (crtIndex < this.objectsCount && this.objectPositions[crtIndex] < startingPos)
                    {
                        this.DeactivateObject(crtIndex);

                        // Past the last object, the stored start x keeps its old value.
                        this.currentAreaStartingIndex = crtIndex = crtIndex + 1;
                        if (this.currentAreaStartingIndex < this.objectsCount)
                        {
                            this.currentAreaStartingPos = this.objectPositions[this.currentAreaStartingIndex];
                        }
                    }
                }
                else
                {
                    if (crtIndex >= this.objectsCount)
                    {
                        crtIndex = this.objectsCount - 1;
                    }

                    while (crtIndex >= 0 && this.objectPositions[crtIndex] > startingPos)
                    {
                        this.ActivateObject(crtIndex);

                        this.currentAreaStartingIndex = crtIndex = crtIndex - 1;
                        if (this.currentAreaStartingIndex >= 0)
                        {
                            this.currentAreaStartingPos = this.objectPositions[this.currentAreaStartingIndex];
                        }
                    }
                }
            }

            if (endingPos != this.currentAreaEndingPos)
            {
                crtIndex = this.currentAreaEndingIndex;

                // Moving the end right turns on objects with x below the new end; moving it left
                // turns off those above it.
                if (endingPos > this.currentAreaEndingPos)
                {
                    if (crtIndex < 0)
                    {
                        crtIndex = 0;
                    }

                    while (crtIndex < this.objectsCount && this.objectPositions[crtIndex] < endingPos)
                    {
                        this.ActivateObject(crtIndex);


                        this.currentAreaEndingIndex = crtIndex = crtIndex + 1;
                        if (this.currentAreaEndingIndex < this.objectsCount)
                        {
                            this.currentAreaEndingPos = this.objectPositions[this.currentAreaEndingIndex];
                        }
                    }
                }
                else
                {
                    if (crtIndex >= this.objectsCount)
                    {
                        crtIndex = this.objectsCount - 1;
                    }

                    while (crtIndex >= 0 && this.objectPositions[crtIndex] > endingPos)
                    {
                        this.DeactivateObject(crtIndex);;

                        this.currentAreaEndingIndex = crtIndex = crtIndex - 1;
                        if (this.currentAreaEndingIndex >= 0)
                        {
                            this.currentAreaEndingPos = this.objectPositions[this.currentAreaEndingIndex];
                        }
                    }
                }
            }

            // Destroying happens after both walks because RemoveObject shifts list indexes, which
            // would break the loops above.
            this.PerformDestroy();
        }

        private void PerformDestroy()
        {
            GameObject go;
            while (this.destroyQueue.Count > 0)
            {
                go = this.destroyQueue.Dequeue();
                // Removes the entry and adjusts the window indexes before destroying. Unity's null
                // check skips objects already destroyed.
                this.RemoveObject(go);
                if (go != null)
                {
                    Object.Destroy(go);
                }
            }
        }

        private void ActivateObject(int index)
        {
            if (this.objects[index] != null)
            {
                this.objects[index].SetActive(true);
            }
        }

        private void DeactivateObject(int index)
        {
            if (this.objects[index] != null)
            {
                this.objects[index].SetActive(false);
                // Only objects added with autoDestroy are queued when they leave the window.
                if (this.flags[index])
                {
                    this.destroyQueue.Enqueue(this.objects[index]);
                }
            }
        }

        #endregion
    }
}
