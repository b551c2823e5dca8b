/*
 * Shows short text messages that rise and disappear as a stack of reusable toast items created
 * from the `mode` prefab. StartWork puts each new item one step below the newest active one.
 * Update moves every active item up by `speed` each frame. When the oldest item passes `top` it
 * goes back to the `ready` pool, and the whole object turns itself off once no item is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogWindowSimple : MonoBehaviour
{
    /// <summary>
    /// Vertical gap in local units between stacked items.
    /// </summary>
    const int heigth = 75;
    public GameObject mode;
    public Transform top;
    private Transform last;
    /// <summary>
    /// Idle items kept for reuse, so items are instantiated only when the pool is empty.
    /// </summary>
    private Queue<Transform> ready = new Queue<Transform>();
    /// <summary>
    /// Active items from oldest to newest; all move at the same rate, so index 0 is always the
    /// highest.
    /// </summary>
    private List<Transform> work = new List<Transform>();
    /// <summary>
    /// Local units per frame, so the rise speed depends on frame rate.
    /// </summary>
    private static int speed = 5;

    public static void SetSpeed(int _speed)
    {
        speed = _speed;
    }

    private void Start()
    {
    }

    private void Update()
    {
        CheckWork();
    }

    private void OnDestroy()
    {
        
    }

    /// <summary>
    /// add dialog work
    /// </summary>
    public void StartWork(string _mess, bool shouldOverride)
    {
        this.gameObject.SetActive(true);
        Transform temp = null;
        Vector3 pos = Vector3.zero;
        if (ready.Count > 0)
            temp = ready.Dequeue();
        else
        {
            GameObject go = Instantiate(mode) as GameObject;
            temp = go.transform;
            temp.parent = this.transform;
            temp.localScale = Vector3.one;
        }
        if (shouldOverride)
        {
            temp.name = "OVERRIDE";
            // Ends only the most recent override item, and only if it still exists as an active
            // override.
            if (last != null)
            {
                if (last.name.Equals("OVERRIDE") && work.Contains(last))
                    EndWorkManually(last);
            }
            last = temp;
        }
        else
        {
            temp.name = "NORMAL";
        }
        if (work.Count > 0)
            pos = work[work.Count - 1].localPosition;
        // With no active items the new one starts at y = -75; if the newest sits at y = 40, the
        // new one goes to -35.
        pos.y -= heigth;
        temp.localPosition = pos;
        temp.gameObject.SetActive(true);
        UILabel uil = temp.GetComponentInChildren<UILabel>();
        uil.text = _mess;
        work.Add(temp);
    }

    void EndWorkManually(Transform _t)
    {
        work.Remove(_t);
        EndWork(_t);
    }

    /// <summary>
    /// moving the work and check the logic
    /// </summary>
    void CheckWork()
    {
        for (int i = 0; i < work.Count; i++)
            work[i].localPosition += new Vector3(0f, speed, 0f);
        if (work.Count > 0)
        {
            // At most one item is retired per frame, and only by comparing world positions.
            Transform t = work[0];
            Vector3 v = t.position;
            if (v.y > top.position.y)
            {
                work.RemoveAt(0);
                EndWork(t);
            }
        }
        if (work.Count == 0)
            this.gameObject.SetActive(false);
    }

    void EndWork(Transform _t)
    {
        _t.gameObject.SetActive(false);
        ready.Enqueue(_t);
    }
}
