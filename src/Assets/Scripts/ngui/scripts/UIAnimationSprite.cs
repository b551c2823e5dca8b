/*
 * Plays a frame animation on a UISprite by setting its sprite name to sName plus a zero-padded
 * frame number, advancing one frame every SpaceTime seconds after an initial delayTime. At the end
 * it either loops to frame 0 or, when OncePlay is set, hides or destroys the object. Each frame
 * resizes the widget by width, by height, or pixel-perfect when both sizes are zero.
 */
using LorvaTo.Ragerun;
using UnityEngine;

namespace UI
{
	//Max是图片总数量
	//minCountLength是最短的数量长度
	//perfectWidth, perfectHeigth,至少有一个为0 ,如果不为零。{width , height}的有一个必须能够加入「UsePerfect」为真，就是图片的自动调整！
	
	public class UIAnimationSprite:MonoBehaviour
	{	
		public UISprite uis;
		
		public string sName;
		public int Max;
		public int minCountLength = 2;
		
		public int perfectWidth;
		public int perfectHeigth;
		
		public float SpaceTime;
		public float delayTime;
		
		public bool hideOnEnd = true;
		public bool DestroyOnEnd = true;
		public bool UsePerfect = true;
		
		public bool OncePlay = false;
		public bool UseCircle = false;
		public bool IgnoreTimeScale = false;
		
		/// <summary>
		/// Step added to Count on each frame advance.
		/// </summary>
		private int Changed = 1;
		private int Count = 0;
		private float Timer = 0.0f;
		
		public void Play()
		{
			Count = 0;
			// float.MaxValue makes the first scaled-time check pass, and the realtime value is
			// backdated by SpaceTime, so either way the first frame advances without waiting.
			Timer = IgnoreTimeScale ? Time.realtimeSinceStartup - SpaceTime : float.MaxValue;
			gameObject.SetActive(true);
		}
		
		void Update()
		{
			// While delayTime is zero or more, it counts down and nothing shows; the sprite is
			// enabled on every later tick.
			if(delayTime >= 0)
			{
				delayTime -= Time.deltaTime;
				return;
			}
			else
			{
				uis.enabled = true;
				uis.gameObject.SetActive(true);
			}
			
			if(IgnoreTimeScale)
			{
				if((Time.realtimeSinceStartup - Timer) < SpaceTime)
				{
					return; 
				}
				else
				{
					Timer = Time.realtimeSinceStartup;
				}
			}
			else
			{
				Timer += Time.deltaTime;
				if(Timer < SpaceTime)
				{
					return;
				}
				Timer = 0.0f;
			}
			
			// For example, Max 5 with minCountLength 2 shows 01 to 05, then loops to 00 when
			// UseCircle is set.
			if(Count >= Max)
			{
				if(UseCircle)
				{
					Count = 0;
					uis.spriteName = sName + GetCountString(Count);
					
					if(UsePerfect)
					{
						if(perfectWidth != 0 && perfectHeigth == 0)
						{
							LorvaTo.Ragerun.UIUtilities.EnlargeUIWidgetByWidth((UIWidget)this.uis,perfectWidth);
						}
						if(perfectWidth == 0 && perfectHeigth != 0)
						{
							LorvaTo.Ragerun.UIUtilities.EnlargeUIWidgetByHeight((UIWidget)this.uis,perfectHeigth);
						}
						if(perfectWidth == 0 && perfectHeigth == 0)
						{
							uis.MakePixelPerfect();
						}
					}
					return;
				}
				
				if(OncePlay == true)
				{
					if(DestroyOnEnd && !hideOnEnd)
					{
						Destroy(this.gameObject);
					}
					if(hideOnEnd)
					{
						this.gameObject.SetActive(false);
					}
					// Keeps Count at or above Max so that every later tick returns through this
					// branch.
					Count = int.MaxValue;
					uis.spriteName = sName + GetCountString(Count);
					return;
				}
			}
			
			Count += Changed;
			uis.spriteName = sName + GetCountString(Count);
			
			if(UsePerfect)
			{
				if(perfectWidth != 0 && perfectHeigth == 0)
				{
					LorvaTo.Ragerun.UIUtilities.EnlargeUIWidgetByWidth((UIWidget)this.uis,perfectWidth);
				}
				if(perfectWidth == 0 && perfectHeigth != 0)
				{
					LorvaTo.Ragerun.UIUtilities.EnlargeUIWidgetByHeight((UIWidget)this.uis,perfectHeigth);
				}
				if(perfectWidth == 0 && perfectHeigth == 0)
				{
					uis.MakePixelPerfect();
				}
			}
		}
		
		private string GetCountString(int _count)
		{
			string countString = _count.ToString(); 
			return countString.PadLeft(minCountLength, '0');
   		}
	}
}
