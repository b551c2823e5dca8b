/*
 * At Start, parents this object under the GameObject tagged "MapBackGround" and places it 10 units
 * along local z. If no such object is found, nothing changes.
 */
using UnityEngine;

public class BackGroundAttacher : MonoBehaviour
{
    private string ObjTag = "MapBackGround";
    void Start()
    {
        UnParent();
    }

    void UnParent()
    {
        GameObject mapBackGround = GameObject.FindGameObjectWithTag(ObjTag);
        if (mapBackGround != null)
        {
            transform.parent = mapBackGround.transform;
            transform.localPosition = new Vector3(0, 0, 10);
        }
    }
}
