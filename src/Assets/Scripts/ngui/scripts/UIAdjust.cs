/*
 * Base class for layout adjusters. Working first runs every linked UIStretch and UIAnchor, so
 * subclasses compute from settled layout. CompareTo orders adjusters by Index and treats anything
 * that is not a UIAdjust as equal.
 */
using UnityEngine;
using System;


namespace UI
{
	public class UIAdjust : MonoBehaviour,IComparable
	{
		
		public enum eAdjustMode{
			Horizontal,
			Vertical,
			Both
		}
		
		public int Index = 0;
		public UIStretch[] relyOnStrenchs;                         //关联调完UIStretch才调用UIAdjust 
		public UIAnchor[] relyOnAnchors; 

		public virtual void Working()
		{
			for(int i = 0;i < relyOnStrenchs.Length;i++) 
			{
				relyOnStrenchs[i].Working();
			}
			
			for(int i = 0;i < relyOnAnchors.Length;i++) 
			{
				relyOnAnchors[i].Working();
			}		
		}
		
		public int CompareTo(object obj)
		{
			int result = 0;
			UIAdjust other = obj as UIAdjust;
			if (other != null)
			{
				result = Index.CompareTo (other.Index);
			}
			return result;
		}
	}		

}
