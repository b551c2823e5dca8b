/*
 * Builds a strip of textured quads covering twice the background camera's visible width and lines
 * them up from left to right. SerbaseProperty must supply the two cameras and the bottom transform
 * before CreatRoll runs, since both CreatRoll and AdjustPosition read them. Textures come from
 * MainTextures, either at random or in rotating order.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class BackgroundRollChild : MonoManager
{
    public Texture[] MainTextures;
    public bool UseRandom = true;
    public bool UseFixedBottom;
    public int randomSpace;
    public float adjustSize = 1;//拼接时缩放比重
    public float lerp;
    public float speed;
    public float startLeft = -100;
    public float followGrade;
    public Vector2 offset = Vector2.zero;//偏移量
    private int currentTexture;
    private Camera backgroundCamera;
    private Camera worldCamera;//worldCamera
    private Transform bottomPoint;

    private List<BackgroundRollItem> rollChild = new List<BackgroundRollItem>();

    public void SerbaseProperty(Camera _show, Camera _world, Transform _bottom)
    {
        backgroundCamera = _show;
        worldCamera = _world;
        bottomPoint = _bottom;
    }

    public void CreatRoll()
    {
        float width = 0;
        float allWidth = 0;//对象拥有的宽度
        Vector3 pLeftDown = backgroundCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
        Vector3 pRightDown = backgroundCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
        allWidth = Mathf.Abs(pLeftDown.x - pRightDown.x);
        // Doubled so the strip reaches a full screen past the visible area; for example, a view 20
        // units wide asks for 40 units of quads.
        allWidth *= 2;
        // Ends once the summed quad widths reach allWidth, so the last quad may overshoot it.
        while (width < allWidth)
        {
            Texture tPic = UseRandom ? MainTextures[Random.Range(0, MainTextures.Length)] : MainTextures[currentTexture];
            // The index advances even in random mode and wraps back to zero at the end of the
            // array.
            currentTexture ++;
            if (currentTexture >= MainTextures.Length)
            {
                currentTexture = 0;
            }
            BackgroundRollItem pRollChild = BackgroundRollItem.Creat();
            width += pRollChild.SetTexture(tPic, adjustSize);
            rollChild.Add(pRollChild);
        }
        AdjustPosition();
    }

    public void Rolling()
    {
    }

    private void AdjustPosition()
    {
        Vector3 start = backgroundCamera.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.5f, 0));
        // startLeft is subtracted, so the default of -100 moves the first quad 100 units to the
        // right of the screen's left edge.
        start.x -= startLeft;
        Vector3 startTarget = Vector3.zero;
        if (UseFixedBottom)
        {
            startTarget = worldCamera.WorldToScreenPoint(bottomPoint.position);
            startTarget = backgroundCamera.ScreenToWorldPoint(startTarget);
        }
        for (int i = 0; i < rollChild.Count; i++)
        {
            rollChild[i].transform.position = start;
            // Each following quad starts 2 units before the previous one's right edge, so
            // neighbours overlap slightly.
            start.x += rollChild[i].GetWidth() - 2;
            rollChild[i].transform.position += (Vector3)offset;
            if (UseFixedBottom)
            {
                // With a fixed bottom, y becomes the world-camera bottom point mapped into
                // background-camera space. This replaces the offset's y, x keeps the offset, and z
                // is reset to 0.
                rollChild[i].transform.position = new Vector3(rollChild[i].transform.position.x, startTarget.y, 0);
            }
        }
    }
}
