using UnityEngine;

public class ResultTextAutoDestory : MonoBehaviour {

	private Animator anim;
	
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys the object once the layer-0 state reaches the end of its first loop. An
		// Animator must be on the same object.
		if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
		{
			GameObject.Destroy(gameObject);
		}
	}
}
