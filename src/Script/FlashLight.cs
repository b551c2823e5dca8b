/*
 * Gives the attached sprite a random RGB colour at start and then every FlashPerSeconds seconds,
 * by calling Lighting through InvokeRepeating.
 */
using UnityEngine;

public class FlashLight : MonoBehaviour {
	
	tk2dSprite sprite;
	float r, g, b;
	public float FlashPerSeconds = 1f; // 闪烁频率
	void Start () {
		sprite = this.GetComponent <tk2dSprite>();//获取这个效果物体的tk2d精灵属性，因为每个关卡的光灯都是这个tk2d精灵属性
		InvokeRepeating ("Lighting", 0f, FlashPerSeconds);//每秒调用相关方法来分别给RGB赋值道对应的颜色值
		
	}
	
	void Lighting()
	{

		r = Random.Range (0f, 1f);
		g = Random.Range (0f, 1f);
		b = Random.Range (0f, 1f);
		sprite.color = new Color (r, g, b);//颜色变化
	}
}
