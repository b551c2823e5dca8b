/*
 * Runs on a trigger collider under a player and sends each trigger contact to a handler chosen by
 * the other object's tag. Prop boxes give the locally controlled player a prop through the shared
 * RandomPropsGenerator, the finish tag ends the race and disables this object, and the other tags
 * pass the player to mechanism components. A stored hash code skips a second entry by the same
 * object that was handled last. Prop boxes also keep their own last-box hash, so the same box
 * cannot grant twice in a row.
 */
using UnityEngine;
using LorvaTo.Server.Shared;
using LorvaTo.Ragerun;

/***
 * 捐赠道具箱盒子碰撞器
 * 道具箱3D碰撞器
 */
public class PropsBoxCollider : MonoBehaviour  {
	[HideInInspector]
	public PropsType CreatedProps;
    public PlayerController PlayerWhoCollided;

    /// <summary>
    /// Hash of the last object that got through the whole tag chain. A new entry with the same hash
    /// is ignored.
    /// </summary>
    public int LastColliderHashcode;
    /// <summary>
    /// Hash of the last prop box handled. It is recorded before the local-player check, so remote
    /// copies track it too.
    /// </summary>
    public int LastCollidedPropxBox;
	
	void Start () {
        // This object must be a child of a transform that carries PlayerController, or
        // PlayerWhoCollided stays null.
        PlayerWhoCollided = ((Transform)this.transform.parent).GetComponent<PlayerController>();
	}

	/***
	 * 通过tag 控制到其他东西
	 */
	void OnTriggerEnter(Collider other)
	{
        int hashcode = other.gameObject.GetHashCode();
        if (hashcode != LastColliderHashcode)
        {
            // A PropsBox contact whose hash equals LastCollidedPropxBox falls through to the other
            // tag tests, matches none of them, and only updates LastColliderHashcode.
            if (other.CompareTag("PropsBox") && hashcode != LastCollidedPropxBox)
            {
                LastCollidedPropxBox = hashcode;
                if (PlayerWhoCollided.IsControlledLocally)
                {
                    // This early return, and the one after the AI check, skip the
                    // LastColliderHashcode update at the end, although the box hash is already
                    // stored.
                    if (Global.IsNoobItem)
                        return;

                    var propsBox = other.gameObject.GetComponent<PropsBox>();

                    if (propsBox != null)
                    {
                        // The box plays its pickup animation before the AI guide check, so it
                        // reacts even when an AI player gets nothing.
                        propsBox.PlayGetAnimation();
                        if (propsBox.IgnoreAI && PlayerWhoCollided.IsAI && GameManager.Instance.NeedPlayerGuide)
                        {
                            return;
                        }

                        // These generator fields are set before getProps is called. Position is
                        // set on every pickup, and the specified type only when the box asks for
                        // one.
                        if (propsBox.GenSpecifyProps)
                        {
                            RandomPropsGenerator.Instance.useSpecifyProps = true;
                            RandomPropsGenerator.Instance.SpecifyProps = propsBox.SpecifyPropsType;
                        }
                        RandomPropsGenerator.Instance.PropsBoxPosition = other.transform.position;

                        RandomPropsGenerator.Instance.getProps(PlayerWhoCollided);
                    }
                }
            }
            else if (other.CompareTag("SupperPotion"))
            {
                // The potion platform acts only when the colliding player is not IsMine. The
                // TrunkShell branch below requires the opposite.
                if (!PlayerWhoCollided.IsMine)
                    other.GetComponent<PropsSupperPotionPlatform>().DoWork(PlayerWhoCollided);
            }
            else if (other.CompareTag("Finish"))
            {
                FlagController flagController = other.GetComponent<FlagController>();
                if (flagController != null)
                {
                    flagController.FlagSpeedUp();
                }

                PlayerWhoCollided.FinishRace();
                // Disabling the collider object stops any further trigger handling for this player
                // after it finishes.
                this.gameObject.SetActive(false);
            }
            else if (other.CompareTag("OrganDoorSwitcher"))
            {
                TriggerOrganDoorSwitcher(other.gameObject);
            }
            else if (other.CompareTag("SpecialSkill04"))
            {
                other.GetComponent<SpecialSkill04Platform>().DoWork(PlayerWhoCollided);
            }
            else if (other.CompareTag("TrunkShell") && PlayerWhoCollided.IsMine)
            {
                other.GetComponent<TrunkShell>().OnTrigger();
            }

            LastColliderHashcode = hashcode;
        }
    }

    /// <summary>
    /// Applies the switcher's prop effect to the player, but only on the instance that controls
    /// that player locally.
    /// </summary>
    private void TriggerOrganDoorSwitcher(GameObject triggerObject)
    {
        var switcher = triggerObject.GetComponent<ObstacleOrganDoorSwitcherPlatform>();
        if (PlayerWhoCollided.IsControlledLocally)
        {
            switcher.Props.ApplyEffect(PlayerWhoCollided);
        }
    }
}
