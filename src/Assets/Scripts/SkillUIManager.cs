/*
 * Shows a queued notice of a player's skill on screen. ShowPlayerSkill builds a Message, whose
 * constructor loads a SkillTextItem object, parents it under this manager's transform and sets the
 * head and skill sprites. It then queues the message and starts a coroutine. The coroutine takes
 * the oldest queued item, plays its position tween and despawns it through the props pool after
 * the tween plus a stay time. Start must run before any Message is built, because it publishes
 * this transform in the static resultManager that Draw uses as the parent; OnDestroy clears the
 * statics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SkillUIManager : MonoBehaviour {
    
    public static SkillUIManager.Message message = null;
    public static Transform resultManager = null;
    public float VSpace = 1;
    public List<Message> queue = new List<Message>();
    private SkillTextItem previousSkillTextItem = null;
    private SkillTextItem SkillTextItem = null;
    private float ItemStayTime = 1.5f;
    private float ItemOffsetTime = 0.1f;

    public void ShowPlayerSkill(PlayerController sourcePLayer)
    {
        lock(queue)
        {
            queue.Add(new Message(sourcePLayer));
        }
        StartCoroutine(updateResutLine());
    }

    IEnumerator updatePosition()
    {
        for (int i = queue.Count - 1, j = 1; j < queue.Count; j++, i--)
        {
            queue[j - 1].position.y = i * VSpace;
            if(queue[j-1].SkillTextItemObject)
            {
                queue[j - 1].SkillTextItemObject.transform.localPosition = new Vector3(queue[j - 1].position.x, queue[j - 1].position.y, 0);
            }
        }
        yield return null;
    }

    IEnumerator updateResutLine()
    {
        if (queue.Count != 0)
        {
            SkillTextItem = queue[0].skillTextItem;
            queue.RemoveAt(0);

            // How long the item lives before it is despawned: with a 0.5 s tween this is 0.5 + 1.5
            // = 2 s.
            float delayTime = SkillTextItem.TweenPosition.Duration+ ItemStayTime;
            // The first item ever shown plays at once, and so does one that is the same object as
            // the last. Any other item waits delayTime plus ItemOffsetTime, for example 2.1 s,
            // counted from this call.
            if(previousSkillTextItem == null)
            {
                
            }
            else if(!ReferenceEquals(previousSkillTextItem, SkillTextItem))
            {
                yield return new WaitForSeconds(delayTime + ItemOffsetTime);
            }
            SkillTextItem.TweenPosition.Play();
            GameManager.Instance.PropsPool.Despawn(SkillTextItem.transform,delayTime);
           
            // This is set after the wait, so a call made while another is still waiting compares
            // against the older item.
            previousSkillTextItem = SkillTextItem;
        }
        yield return null;

    }
    // Use this for initialization
    void Start()
    {
        resultManager = this.transform;
    }

    void OnDestroy()
    {
        resultManager = null;
        message = null;
        queue.Clear();
        queue = null;
    }

    #region message class
    public class Message
    {
        public GameObject SkillTextItemObject;
        public Vector2 position;
        public SkillTextItem skillTextItem;
        PlayerController _sourcePlayer;
        string playerHeadName;
        string SkillTextName;
        GameObject lines = null;
        float verticalSpacing = 25;
        public Message(PlayerController sourcePlayer)
        {
            _sourcePlayer = sourcePlayer;
            playerHeadName = _sourcePlayer.Player.Character;
            SkillTextName = _sourcePlayer.StrSkill;
            // Snaps y down to a multiple of verticalSpacing: a start y of 60 gives 60 - 10 = 50,
            // and the current start of (0,0) gives (0,0).
            position = new Vector2(messageStartPosition.x, messageStartPosition.y - (messageStartPosition.y % verticalSpacing));
            Draw();
            SkillUIManager.message = this;
        }

        public void Draw()
        {
            lines = LorvaTo.Ragerun.ResourceLoader.LoadSpecialSkill("SkillTextItem").gameObject;
            SkillTextItemObject = lines;
            SkillTextItemObject.transform.parent = SkillUIManager.resultManager;
            SkillTextItemObject.transform.localPosition = new Vector3(25, -2, 0);
            skillTextItem = SkillTextItemObject.GetComponent<SkillTextItem>();
            if (!string.IsNullOrEmpty(playerHeadName) && playerHeadName.Contains("_"))
            {
                playerHeadName = playerHeadName.Split('_')[0];
            }
            skillTextItem.PlayerHead.SetSprite(playerHeadName);
            skillTextItem.SkillText.SetSprite(SkillTextName);
        }
      

    }
    #endregion
    static Vector2 messageStartPosition = new Vector2(0f, 0f);
}
