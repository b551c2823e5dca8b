/*
 * Holds inspector references to scene UI and race objects so that other scripts can reach them
 * through one component. For example, PlayerPosition reads StartPoint, EndPoint and
 * PlayerProgressBar. Start only logs a warning when PlayerProgressBar is unset; it does not stop
 * anything.
 */
using UnityEngine;

public class ComponentsCache : MonoBehaviour 
{
    public tk2dSlicedSprite PlayerProgressBar;

    /// <summary>
    /// PlayerPosition uses the local x distance from StartPoint to EndPoint as the bar length and
    /// parents its marker under StartPoint.
    /// </summary>
    public Transform StartPoint;

    public Transform EndPoint;

    public AudioListener Listener ;

    public ButtonEffctController ButtonEffect;
    public RaceCounter TheRaceCounter;
    public BGMLoader TheBGMLoader;
  
    public LevelConfig LevelConfig;

    public Transform UIMask;//UIMask

    public CircleCollider2D SkillButtonTrigger;

    public GameObject SkillButtonEffect; 

    public Tk2DTweenColor TweenColor;

	[Tooltip("the camera used for rendering UI")]
	public GameObject UICamera;
	[Tooltip("the gameobject used for anchor the power button and jump button")]
	public Tk2DTweenScale PowerButtons;
    public GameObject SkillButton;

	[Tooltip("the gameobject which for settlement")]
	public GameObject Settlement;

	void Start () 
    {
        if(PlayerProgressBar == null)
        {
            Debug.LogWarning("[ComponentsCache] PlayerProgressBar not set!");
        }
    }

}
