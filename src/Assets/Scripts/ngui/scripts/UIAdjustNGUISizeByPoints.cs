/*
 * Sizes this object's UIWidget and BoxCollider to the distance between two marker transforms,
 * measured in this object's local space and multiplied by scale, on the axes chosen by adjust.
 */
using UnityEngine;

namespace UI
{
	[ExecuteInEditMode]
	public class UIAdjustNGUISizeByPoints : UIAdjust 
	{
		public UIAdjust.eAdjustMode adjust;
		public Transform startPoints;
		public Transform endPoints;
		public float scale = 1;

		public override void Working()
		{
			base.Working ();
			// The linked stretches and anchors still run when a marker is missing; only the resize
			// is skipped.
			if(startPoints == null || endPoints == null)
			{
				return;
			}
			
			Vector3 localStartPosition = transform.InverseTransformPoint(startPoints.position);
			Vector3 localEndPosition = transform.InverseTransformPoint(endPoints.position);	
			// For example, local markers at x -50 and 150 with scale 0.5 give a width of 200 and a
			// size of 100, truncated to an int for both the widget and the collider.
			float width = Mathf.Abs(localStartPosition.x - localEndPosition.x);
			float height = Mathf.Abs(localStartPosition.y - localEndPosition.y);
			
			UIWidget uiWidget = gameObject.GetComponent<UIWidget>();
			if(uiWidget != null)
			{
				if(adjust == UIAdjust.eAdjustMode.Horizontal|| adjust == UIAdjust.eAdjustMode.Both)
				{
					uiWidget.width = (int)(width*scale);
				}
				
				if(adjust == UIAdjust.eAdjustMode.Vertical|| adjust == UIAdjust.eAdjustMode.Both)
				{
					uiWidget.height = (int)(height*scale);
				}
			}
			
			BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
			if(boxCollider != null)
			{
				Vector3 colliderSize = boxCollider.size;
				if (adjust == UIAdjust.eAdjustMode.Horizontal|| adjust == UIAdjust.eAdjustMode.Both)
				{
					colliderSize.x =(int)(width*scale);
				}
				if(adjust == UIAdjust.eAdjustMode.Vertical|| adjust == UIAdjust.eAdjustMode.Both)
				{
					colliderSize.y = (int)(height*scale);
				}
				boxCollider.size = colliderSize;
			}
			
		}
	}
}
