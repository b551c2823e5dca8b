/*
 * Logs analytics events twice: once at once through GameAnalytics.PublishEvent, and once through a
 * FIFO queue that uploads to MomoClient one entry at a time. The uploading flag allows only one
 * request in flight. Service starts a send for the head entry. OnMomoLoggedEvent removes that
 * entry on success, and OnMomoLogEventFailed removes it or schedules a retry. Newbie steps are
 * persisted in PlayerPrefs under "BC_LastStep", so a step is sent only while it is newer than the
 * last step that uploaded successfully.
 */
using LorvaTo.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BackgroundCommunicator : MonoManager
{
    #region Fields

    /// <summary>
    /// Newbie event names are "10" followed by the step, e.g. step 5 gives "105".
    /// </summary>
    private const string NewbieEventNameFormat = "10{0}";
    private static BackgroundCommunicator _Instance;

    /// <summary>
    /// Pending uploads. The head entry stays queued while its request runs and is removed only
    /// after the request resolves.
    /// </summary>
    private Queue<ClientEventEntry> EventQueue;
    private System.Text.StringBuilder builder;
    /// <summary>
    /// True from the moment a coroutine is started until a success or failure callback clears it.
    /// While true, Service does nothing.
    /// </summary>
    private bool uploading = false;
    #endregion

    private class ClientEventEntry
    {
        public string Name { get; private set; }
        public DateTime EventTime { get; private set; }
        public int Count { get; private set; }
        public int Step { get; private set; }
        /// <summary>
        /// Counts send attempts. Service increments it on each start and drops the entry once it
        /// exceeds 3, so an entry is sent at most 4 times.
        /// </summary>
        public int RetryCount = 0;
        public ClientEventEntry(string name, int count, int step)
        {
            this.Name = name;
            this.EventTime = DateTime.UtcNow;
            this.Count = count;
            this.Step = step;
        }
    }

    /// <summary>
    /// Lazily creates a GameObject carrying this component when no instance exists, then returns
    /// _Instance, which fcAwake assigns.
    /// </summary>
    public static BackgroundCommunicator Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject go = new GameObject("BackgroundCommunicator");
                go.AddComponent<BackgroundCommunicator>();
            }

            return _Instance;
        }
    }

    #region MonoBehaviour    
    protected override void fcAwake()
    {
        // A second copy destroys its own GameObject and returns before registering, so the first
        // instance keeps the static slot.
        if (_Instance != null)
        {
            Destroy(pGameObject);
            return;
        }

        base.fcAwake();

        // Keeps the queue and any pending uploads alive across scene loads.
        DontDestroyOnLoad(pGameObject);

        EventQueue = new Queue<ClientEventEntry>();

        builder = new StringBuilder();

        _Instance = this;
    }

    protected override void fcOnDestroy()
    {
        base.fcOnDestroy();
        // Clearing the static lets the next Instance access build a fresh communicator.
        _Instance = null;
    }
    #endregion

    #region Public Methods
    public void LogNewbieStepStart(int step)
    {
        try
        {
            // Steps at or below the persisted last step are ignored entirely. They are neither
            // published nor queued.
            if (step > GetLastStep())
            {
                // Resets the shared builder, which is reused for every step name.
                builder.Length = 0;
                builder.AppendFormat(NewbieEventNameFormat, step);

                GameAnalytics.PublishEvent(builder.ToString());

                EventQueue.Enqueue(new ClientEventEntry("NewbieStep", 1, step));

                Service();
            }
        }
        catch (System.Exception e)
        {
            // Exceptions are logged and swallowed, so a logging failure never reaches the caller.
            Debug.LogError("Error logging newbie step " + e.Message);
            Debug.LogException(e);
        }
    }

    public void LogEvent(string customEvent)
    {
        GameAnalytics.PublishEvent(customEvent);

        // Step -1 marks a plain event. Service always sends entries with negative steps, whatever
        // the saved last step is.
        EventQueue.Enqueue(new ClientEventEntry(customEvent, 1,-1));

        Service();
    }

    public void LogNewbieStepComplete(int step)
    {
    }

    private int GetLastStep()
    {
        // Returns -1 when nothing is saved yet, so step 0 passes the first check.
        return PlayerPrefs.GetInt("BC_LastStep", -1);
    }

    #endregion

    #region Momo Events

    /// <summary>
    /// Takes the queue head. If it still qualifies, Service starts the MomoClient coroutine with
    /// this component and marks uploading. If it has used its attempts, or is a step already
    /// passed, Service drops it and recurses to the next entry.
    /// </summary>
    private void Service()
    {
        if (EventQueue.Count > 0 && !uploading)
        {
            ClientEventEntry cb = EventQueue.Peek();
            if (cb != null)
            {
                // RetryCount 0 through 3 pass this check. Step entries are re-checked against the
                // saved step, because an equal or older step may have been saved since they were
                // queued.
                if (cb.RetryCount <= 3
                    && (cb.Step > GetLastStep() || cb.Step < 0))
                {
                    StartCoroutine(MomoClient.Instance.LogEvent(this
                        , cb.Name
                        , cb.EventTime
                        , cb.Count
                        , cb.Step.ToString()
                       ));

                    uploading = true;

                    cb.RetryCount += 1;
                }
                else
                {
                    EventQueue.Dequeue();
                    Service();
                }
            }
        }
    }

    private void OnMomoLoggedEvent()
    {
        // Clears the flag first so that the Service call below can start the next upload.
        uploading = false;

        if (EventQueue.Count > 0)
        {
            ClientEventEntry cb = EventQueue.Dequeue();
            // Only steps above 0 are saved. Step 0 and plain events (step -1) leave "BC_LastStep"
            // unchanged.
            if (cb.Step > 0)
            {
                PlayerPrefs.SetInt("BC_LastStep", cb.Step);
            }
            Service();
        }
    }

    private void OnMomoLogEventFailed(MomoRequestResult result)
    {
        uploading = false;

        // Peek reads the entry that failed, which is still at the head because only success and
        // skip paths dequeue.
        ClientEventEntry cb = EventQueue.Peek();
        if (cb != null)
        {
            if (result.CanRetry)
            {
                // The entry stays at the head. After the delay, Service resends it or drops it
                // once RetryCount exceeds 3.
                StartCoroutine(Retry());
            }
            else
            {
                // Non-retryable failures drop the entry immediately and move on to the next one.
                EventQueue.Dequeue();
                Service();
            }
        }
    }

    private IEnumerator Retry()
    {
        // A one-second pause between attempts.
        yield return new WaitForSeconds(1);
        Service();
    }
    #endregion
}
