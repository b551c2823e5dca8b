/*
 * Widget references for one result line: two player heads and names, a prop icon and a position
 * tween.
 */
using UnityEngine;

public class ResultLine : MonoBehaviour {

	public tk2dSprite Player1Head;
	public TextMesh Player1Name;
	public tk2dSprite PropsIcon;
	public tk2dSprite Player2Head;
	public TextMesh Player2Name;
	public Tk2DTweenPosition TweenPosition;
}
