/*
 * Every frame, moves this object to the target's X, Y or both, depending on the two flags, and
 * always sets Z to 0.
 */
using UnityEngine;

//跟随地点可以单独设立X或者Y

public class PositionFollowPro : MonoBehaviour {
	public Transform TargetTransform;
	public bool FollowX;
	public bool FollowY;
	void Update () {
		if(FollowX)
		{
			transform.position=new Vector3(TargetTransform.position.x,transform.position.y,0f);
		}
		if(FollowY)
		{
			// If FollowX is also set, transform.position.x already holds the target's X here, so
			// both axes follow.
			transform.position=new Vector3(transform.position.x,TargetTransform.position.y,0f);
		}
		
	}
}
