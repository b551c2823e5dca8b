/*
 * Moves the object to the average world position of fixPoint, then shifts it by offset in local
 * space. With no fix points, only the linked adjusters run.
 */
using UnityEngine;

namespace UI {
	[ExecuteInEditMode]
	public class UIAdjustPositionOnCenter : UIAdjust 
	{
		
		public Transform[] fixPoint;
		
		public Vector3 offset;
		
		public override void Working()
		{
			base.Working ();
			
			if(fixPoint.Length == 0)
			{
				return;
			}
			
			Vector3 position = Vector3.zero;
			for(int i = 0; i < fixPoint.Length;i++)
			{
				position += fixPoint[i].position;
			}
			
			position = position/fixPoint.Length;
			transform.position =  position;
			transform.localPosition += offset;	
		}
	}
}
