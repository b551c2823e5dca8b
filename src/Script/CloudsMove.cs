/*
 * Scrolls this background object left at spd each frame and tiles the scene by cloning it. Update
 * measures the main camera's horizontal speed in CalSppeed, sets spd to 0 while the camera is
 * almost still, then calls LayerMove. LayerMove creates one clone at GeneratedNewPos, parented
 * under the MapBackGround-tagged root, once the object reaches whenToGeneratedPos. It destroys the
 * object once it reaches whenToDestoryPos. The startGenerate and autoDestory flags keep each of
 * these to one action.
 */
using UnityEngine;

public class CloudsMove : MonoBehaviour {
	public float spd;
	float tempspd;
	public GameObject whenToGeneratedPos;//主角进入这个物体坐标下时此经组件开始判断生成新背景
	public GameObject whenToDestoryPos;//用来开始判断是否到达whentogeneratedpos的物体
	public Transform GeneratedNewPos;//位置生成父节点
	Vector3 Pos;

	[HideInInspector]
	public GameObject root;//父节点，用来获取生成位置
	GameObject mainCamera;
	Vector3 previousOfCamera;
	Vector3 velocityOfCamera;
	
	bool startGenerate = true; //防止重复生成
	bool autoDestory = true; //防止重复删除
	// Use this for initialization
	void Start () {
		// tempspd keeps the configured speed so Update can restore it after a pause sets spd to 0.
		tempspd = spd;
		root=GameObject.FindGameObjectWithTag ("MapBackGround");
		mainCamera = Camera.main.gameObject;
		
	}
	
	// Update is called once per frame
	void Update () {
		if (mainCamera == null) {
			mainCamera = Camera.main.gameObject;
		} else {
			if(CalSppeed(mainCamera)==0)
			{
				spd=0;
			}
			else
			{
				spd=tempspd;
			}
			LayerMove ();
		}
	}

	
	int CalSppeed(GameObject obj)
	{
		// Example: the camera moves 0.1 units in a 0.02 s frame, giving 5 units/s; that is within
		// ±10, so 0 is returned and the background stops.
		float speed=(obj.transform.position.x - previousOfCamera.x)/Time.deltaTime;
		previousOfCamera = obj.transform.position;
		if(Mathf.Abs(speed)<=10)
			return 0;
		return (int)speed;
	}

	// 进行背景的无限循环滚动  可复用 脚本
	void LayerMove ()
	{
		//无限循环滚动背景
		if (transform.position.x > whenToDestoryPos.transform.position.x) {
			transform.Translate (new Vector3 (-spd * Time.deltaTime, 0, 0));
			if(transform.position.x <= whenToGeneratedPos.transform.position.x && startGenerate) {
				startGenerate = false;
				autoDestory = true;
				GameObject tempGameObject = Instantiate (gameObject, GeneratedNewPos.position, Quaternion.identity) as GameObject;
				tempGameObject.name="bgAtRuntime";
				tempGameObject.transform.parent = root.transform;
				tempGameObject.transform.localPosition.Set (transform.position.x, 0, 0);
			}
		} else {
			if (transform.position.x <= whenToDestoryPos.transform.position.x && autoDestory) {
				autoDestory = false;
				startGenerate = true;
				Destroy (gameObject);
			}
		}
		
	}




}
