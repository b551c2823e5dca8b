/*
 * Widget i moves by (i + 1) times ceil(BaseLine × width / BaseScreenWidth); a 2048-wide screen
 * gives ceil(-21.33) = -21, so shifts of -21, -42, -63, with both anchors moving together.
 */
using UnityEngine;

/// <summary>
/// 用于自动调整适应ipad4的widget位置
/// </summary>
public class AutoLayout : MonoBehaviour 
{
	public UIWidget[] Widgets;
	public int BaseScreenWidth = 960;
	public int BaseLine = -10;

	void Start () 
	{
		int screenWidth = Screen.width;
		if(screenWidth > BaseScreenWidth)
		{
			float zoomRate = screenWidth * 1.0f / BaseScreenWidth;
			int deltaWido = Mathf.CeilToInt(BaseLine * zoomRate);

			int numCurUsed = deltaWido * 1;
			for(int i =0; i < Widgets.Length; ++i)
			{
				Widgets[i].rightAnchor.absolute += numCurUsed;
				Widgets[i].leftAnchor.absolute += numCurUsed;
				numCurUsed += deltaWido;
			}

		}
	}
}
