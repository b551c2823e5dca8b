using UnityEngine;

/// <summary>
/// Added to the GameManager in debug builds: logs the race's set-up (map, players, AI) once the race starts.
/// </summary>
public class CollocationController : MonoBehaviour
{
    void Start()
    {
        // The AI part of the message is added only when Global.HasAI is true.
        Debug.Log("Race on map " + Global.CurrentMapName + (Global.HasAI ? " with " + Global.AICount + " AI players" : string.Empty));
    }
}
