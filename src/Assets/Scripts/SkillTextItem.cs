using UnityEngine;

/// <summary>
/// One line of the skill messages of a race: the head of the player who used the skill, the skill's text,
/// and the tween that moves the line in.
/// </summary>
public class SkillTextItem : MonoBehaviour
{
	public tk2dSprite PlayerHead;
	public tk2dSprite SkillText;
	public Tk2DTweenPosition TweenPosition;
}
