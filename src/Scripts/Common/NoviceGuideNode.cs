/*
 * Shows one step of the in-game guide. CreatOneNode makes an empty child named after the step id
 * and adds this component. OnSetNode then puts the step's prefab under it, hidden, and points the
 * prefab's NoviceGuideEventTrigger back here. The step opens when an object tagged NG with the
 * relyObject name exists (checked every frame until open), or when OnOpenMessageCome moves the
 * prefab onto a given transform. OnNGClick ends the step.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using System;

public class NoviceGuideNode : MonoManager
{
	private bool isOpen = false;
	private NoviceGuideData data;

	private GameObject root = null;
	private Transform follow = null;
	
	public static NoviceGuideNode CreatOneNode(Transform _parent,NoviceGuideData _data)
	{
		// Returns null and creates nothing when either argument is missing.
		if(_parent == null || _data == null)
		{
			return null;
		}
		
		GameObject go = new GameObject(_data.id);
		go.transform.parent = _parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		NoviceGuideNode inst = go.AddComponent<NoviceGuideNode>();
		inst.OnSetNode(_data);
		
		return inst;
	}
	
	public void OnOpenMessageCome(Transform _t)
	{
		if(isOpen)
		{
			return;
		}
		
		follow = _t;
		// Moves the prefab under the given transform and zeroes its offset; Update keeps
		// re-zeroing the offset while the step is open.
		root.transform.parent = follow;
		root.transform.localPosition = Vector3.zero;
		root.transform.localScale = Vector3.one;	
		OnOpen();
	}
	
	public void OnSetNode(NoviceGuideData _data)
	{
		if(_data == null)
		{
			GameObject.Destroy(pGameObject);
			return;
		}
		data = _data;
		UnityEngine.Object item = ResourceLoader.LoadNoviceGuideObject(data.prefabId);
		if(item == null)
		{
			GameObject.Destroy(pGameObject);
			return;
		}
		
		root = GameObject.Instantiate(item) as GameObject;
		root.transform.parent = pTransform;
		root.transform.localPosition = Vector3.zero;
		root.transform.localScale = Vector3.one;
		
		// Stays hidden until OnOpen; the OpenCheck just after can open it at once if the relied-on
		// object already exists.
		root.SetActive(false);
		
		NoviceGuideEventTrigger trigger = root.GetComponent<NoviceGuideEventTrigger>();
		trigger.target = this;
		
		OpenCheck();
	}
	
	public void OnNGClick()
	{
		OnNGClick(data.eventId);
	}
	
	public void OnNGClick(int _event)
	{
		// Destroy takes effect at the end of the frame, so this node and the followed object still
		// exist while NoviceGuideManager handles the event.
		GameObject.Destroy(pGameObject);
		if(follow != null)
		{
			GameObject.Destroy(follow.gameObject);
		}
		NoviceGuideManager.OnExecutiveEvent(_event);
	}
	
	private void OpenCheck()
	{
		if(string.IsNullOrEmpty(data.relyObject))
		{
			return;
		}
		
		GameObject[] gos = GameObject.FindGameObjectsWithTag("NG");
		foreach(GameObject go in gos)
		{
			if(go.name.Equals(data.relyObject))
			{
				OnOpen();
				break;
			}
		}
	}
	private void OnOpen()
	{
		if(isOpen == true)
		{
			return;
		}
		isOpen = true;
		
		root.SetActive(true);
	}
	private void Update()
	{
		if(isOpen)
		{
			root.transform.localPosition = Vector3.zero;
		}
		else
		{
			OpenCheck();
		}
	}
}
