/*
 * Each frame, measures how far this object has moved since the previous frame and walks the list
 * of roll layers; the position is saved after rolling so the next difference is relative to this
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
public class BackgroundRoll : MonoBehaviour
{
    private Camera uiCamera;
    public List<BackgroundRollChild> ListData = new List<BackgroundRollChild>();
    private Vector3 pLastTarget = Vector3.zero;//保存相机上一帧的实际坐标值
    private Vector3 StartPosition = Vector3.zero;

    public void OnStart(List<BackgroundRollChild> listData)
    {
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
        float mMovey = StartPosition.y - pLastTarget.y;//相机移动的y轴数值
        for (int i = 0; i < ListData.Count; i++)
        {
        }
    }
}
