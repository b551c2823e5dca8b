/*
 * Edit-mode helper. Each editor update can log this object's world and local positions as errors
 * and snap it to TargetObj's position plus Offset. In play mode, Start removes the component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameObjectTools : MonoBehaviour
{
    public bool ShowInfo;
    public bool SetMeToTarget;

    public GameObject TargetObj;
    public Vector3 Offset;

	// Use this for initialization
	void Start () 
    {
        if (Application.isPlaying)
        {
            Destroy(this);
        }	
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(ShowInfo)
        {
            Debug.LogError(string.Format("ObjName: {0} ,Position: {1} ",name,transform.position));
            Debug.LogError(string.Format("ObjName: {0} ,LocalPosition: {1} ", name,transform.localPosition));
        }
        if (SetMeToTarget)
        {
            // TargetObj must be assigned whenever SetMeToTarget is ticked.
            transform.position = TargetObj.transform.position + Offset;
        }
	}
}
