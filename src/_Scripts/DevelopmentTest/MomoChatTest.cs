/*
 * Chat service check that disables itself and destroys its GameObject in Start; Update would send
 * one hall message the first frame the service exists, with initialized making it one-shot, and
 * the callbacks only log.
 */
using LorvaTo.Ragerun;
using LorvaTo.Client.Chat;
using UnityEngine;
using LorvaTo.Client;

public class MomoChatTest: MonoBehaviour
{
    private bool initialized;

    private void Start()
    {
        enabled = false;
        Destroy(this.gameObject);
    }

    private void OnMomoRefreshedUser(MomoUser user)
    {
    }

    private void OnMomoRefreshFailed(MomoRequestResult result)
    {
        Debug.LogError("Auto login failed!");
    }

    private void Update()
    {
        if (!initialized && MomoChatService.Instance != null)
        {
            MomoChatService.Instance.SendMessage(MomoChatMessage.NewMessageToHall("Hello world!"));
            initialized = true;
        }

    }

    void OnMessage(MomoChatMessage message)
    {
        Debug.Log(string.Format("[Chat] Received message: {0}", message.ToString()));

    }
}
