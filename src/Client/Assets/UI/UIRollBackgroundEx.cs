/*
 * Moves parallax background layers as this object moves. Start collects the UIRollChildEx
 * components on direct children and has each build its quad against the camera on the RollBack
 * object. After that, every frame each layer receives the horizontal movement since the last frame
 * and the vertical distance below the start height.
 */
namespace UI
{
    using System.Collections.Generic;
    using UnityEngine;

public class UIRollBackgroundEx : MonoBehaviour
{
	private float Bottom;
    private Camera uiCamera;//backgroundEx中的BackCamera
    public List<UIRollChildEx> ListData = new List<UIRollChildEx>();
    private Vector3 pLastTarget = Vector3.zero;//保存相机上一帧的实际坐标值
    private Vector3 StartPosition = Vector3.zero;
	void Start()
	{
		for(int i=0;i<transform.childCount;i++)
		{
			Transform t=transform.GetChild(i);
			UIRollChildEx tItem=t.GetComponent<UIRollChildEx>();
			if(tItem!=null)
			{
				ListData.Add(tItem);		
			}
		}
		OnStart(ListData);
	}
    public void OnStart(List<UIRollChildEx> listData)
    {
        GameObject BackGround = GameObject.Find("RollBack");
        GameObject StartPositions = GameObject.Find("StartPositions");
        GameObject DownPoint = GameObject.Find("DownPoint");
		// The start height is clamped to at least 60 units above the DownPoint object.
		Bottom=DownPoint.transform.position.y+60;

        if (!BackGround )
        {
            return;
        }
        uiCamera= BackGround.GetComponent<Camera>();
        int count = 0;

        for (count=0;count<listData.Count;count++)
        {			
			// Each layer's list index is passed as its depth.
			listData[count].CreatRoll(uiCamera, DownPoint.transform, StartPositions.transform,count);
        }		
		StartPosition = transform.position;
		if(StartPosition.y<Bottom)
		{
			StartPosition.y=Bottom;
		}
    }

    void Update()
    {
        RollChild();//实际的Roll函数
        pLastTarget = transform.position;
    }

    void RollChild()
    {
        Vector3 tPos = transform.position;//相机的当前坐标
        float mMovex = tPos.x - pLastTarget.x;//相机移动的x轴数值
        // Measured from the fixed start height rather than the last frame, so this is an absolute
        // offset.
        float mMovey=StartPosition.y-transform.position.y;//相机移动的y轴数值
		for(int i=0;i<ListData.Count;i++)
		{
			ListData[i].StartRoll(mMovex,mMovey);
		}
    }
}
}
