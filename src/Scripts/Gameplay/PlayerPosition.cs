/*
 * Moves a player's marker along the race progress bar. Start reads the race start and end x from
 * the player's GameManager and the bar endpoints from ComponentsCache, then parents the marker
 * under the bar start. It picks the sprite: "my" for the local player, "myGroup" for group 1 in
 * team games, and "other" otherwise. Each DoUpdate maps the player's world x onto the bar until
 * StopUpdate is called.
 */
using UnityEngine;
using LorvaTo.Server.Shared;

public class PlayerPosition : FrameRateMonoBehaviour
{
    public PlayerController Player;

    public tk2dSprite TheSprite;

    private Transform playerTransform;

    private float EndRacePosition;

    private float StartRacePosition;

    private float RaceDistance;

    private float progressLength;

    private bool doUpdate = true;
    
    private void Awake()
    {
        // Start dereferences Player without a check, so a missing player still fails there after
        // this log.
        if (Player != null)
        {
            playerTransform = Player.transform;
        }
        else
        {
            Debug.LogError("[PlayerPosition] Null player!");
        }
    }

    private void Start()
    {
         EndRacePosition = Player.GameManager.EndRacePosition.position.x;

        StartRacePosition = Player.GameManager.StartRacePosition.position.x;

        RaceDistance = EndRacePosition - StartRacePosition;


        Transform ProgressStart = Player.GameManager.ComponentsCache.StartPoint;
        Vector3 ProgressStartPosition =Player.GameManager.ComponentsCache.StartPoint.localPosition;
        Vector3 ProgressEndPosition = Player.GameManager.ComponentsCache.EndPoint.localPosition;
        tk2dSlicedSprite PlayerProgressBar = Player.GameManager.ComponentsCache.PlayerProgressBar;

        if(GameManager.Instance.IsNewbie)
        {
            // Only the bar is hidden for newbies; the marker keeps updating.
            PlayerProgressBar.gameObject.SetActive(false);
        }

        transform.parent = ProgressStart;
        transform.localPosition = Vector3.zero;

        progressLength = ProgressEndPosition.x - ProgressStartPosition.x;

        if (Player.IsMine)
        {
            TheSprite.SetSprite("my");
            // Raises the local player's marker one order so it draws above the others.
            TheSprite.SortingOrder +=1;
        }
        else
        {
            if(Global.CurrentRoom.GameType == GameType.Team)
            {
                if(Player.Player.Group == 1)
                {
                    TheSprite.SetSprite("myGroup");
                }
                else
                {
                    TheSprite.SetSprite("other");
                }
            }
            else
            {
                TheSprite.SetSprite("other");
            }
        }
    }

    public void StopUpdate()
    {
        doUpdate = false;
        // DoUpdate checks doUpdate before touching playerTransform, so clearing the reference here
        // is safe to follow.
        playerTransform = null;
    }

    protected override void DoUpdate()
    {
        if (doUpdate)
        {
            // Uses the player's raw world x, so x = 0 maps to the bar start. With a bar length of
            // 400 and a race distance of 2000, x = 500 gives a local x of 100.
            transform.localPosition =new Vector3((progressLength * playerTransform.position.x / RaceDistance), 0, 0); 
        }
    }
}
