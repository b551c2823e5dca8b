/*
 * A background tile. Creat makes an empty GameObject with this component, whose Awake adds a quad
 * child without a collider; SetTexture then sizes that quad from the texture and reports its
 * width.
 */
using UnityEngine;

public class BackgroundRollItem : MonoManager
{
    private float width;
    private Texture texture;
    private Renderer renderer;
    private Transform trans;

    public static BackgroundRollItem Creat()
    {
        GameObject go = new GameObject("BackgroundRollItem");
        return go.AddComponent<BackgroundRollItem>();
    }

    public float GetWidth()
    {
        return width;
    }

    public float SetTexture(Texture _t, float _size)
    {
        texture = _t;
        renderer.material.mainTexture = texture;
        // Ten pixels per unit times _size: a 512-pixel-wide texture at size 1 gives a width of
        // 51.2.
        width = _t.width * 0.1f * _size;
        float height = _t.height * 0.1f * _size;
        trans.localScale = new Vector3(width, height, 1);
        // Raised by half its height so the quad's bottom edge sits on the item's origin.
        trans.localPosition = new Vector3(0, height * 0.5f, 0);
        return width;
    }

    private void Awake()
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
        Collider tCollider = go.GetComponent<Collider>();
        Object.Destroy(tCollider);
        trans = go.transform;
        trans.SetParent(transform, false);
        renderer = trans.GetComponent<Renderer>();
    }
}
