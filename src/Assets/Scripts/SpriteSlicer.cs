/*
 * Editor-only layout helper: on each edit-mode frame it places NextSprite one bounds-width to the
 * right of this sprite along local x. In play mode it removes itself in Start.
 */
using UnityEngine;
[ExecuteInEditMode]
public class SpriteSlicer : MonoBehaviour {

    tk2dSprite image1;
    public tk2dSprite NextSprite;

    void Start ()
    {
        if (Application.isPlaying)
        {
            Destroy(this);
        }
        image1 = GetComponent<tk2dSprite>();
	}

    void Update()
    {
        if (NextSprite)
        {
            CalSpritePos();
        }
    }

    void CalSpritePos()
    {
        float width;
        Vector3 _next_Pos;
        Bounds bounds = image1.GetBounds();
        width = bounds.size.x;
        _next_Pos = new Vector3(image1.transform.localPosition.x + width, image1.transform.localPosition.y, image1.transform.localPosition.z);
        NextSprite.transform.localPosition = _next_Pos;
       
    }
}
