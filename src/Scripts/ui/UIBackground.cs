/*
 * Scrolls a tiled texture by widening it each frame, and jumps back two base widths once the width
 * reaches triple (base 100: 300 becomes 100).
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using DarkTonic.MasterAudio;

namespace UI
{
	/// <summary>
	/// UI background.
	/// </summary>
	public class UIBackground : UIViewController 
	{
		public UITexture background;
		public int speed;
		private int baseWidth;
				
		protected override void fcAwake()
		{
			base.fcAwake();
			baseWidth = background.width;
			background.type = UIBasicSprite.Type.Tiled;
		}
		
		private void Update()
		{	
			background.width+=speed;
			if(background.width/baseWidth == 3)
			{
				background.width-=baseWidth*2;
			}
		}
	}
}
