/*
 * Lazily created singleton that places UI dialogs under the object named tk2dCamera_UI at z = 2:
 * at most one network-wait view at a time, and any number of alert views. Each prefab is loaded
 * from the _UIResources/Prefab cache, instantiated, parented and then set up; alert results reach
 * the caller's delegate as OK_BUTTON_CLICKED or CANCEL_BUTTON_CLICKED.
 */
using System;
using LorvaTo.Ragerun;
using UnityEngine;

public class BZMaskUIManager : MonoBehaviour
{
	
	public const int OK_BUTTON_CLICKED = 1;
	public const int CANCEL_BUTTON_CLICKED = 0;
	
	private const int Z_DIALOGS = 2;
	
	private static BZMaskUIManager sInst;
	
	BZNetWaitViewCtr mCurNetWaitCtr ;
	
	
	public static BZMaskUIManager Instance
	{
		get
		{
			// First access builds a new GameObject carrying this component; once OnDestroy clears
			// sInst, the next access builds another.
			if(sInst == null)
			{
				CreateInstance();
			}
			return sInst;
		}
	}
	
	
	private static void CreateInstance()
	{
		if(sInst == null)
		{
			GameObject g = new GameObject ();
			g.name = "BZMaskUIManager";
			sInst = g.AddComponent<BZMaskUIManager>();
		}
	}
	
	void Start()
	{
	}
	
	void OnDestroy()
	{
		sInst = null;
	}
	
	public void ShowNetWaitingView (string message)
	{
		// A wait view already up keeps its original message; a destroyed one tests false, so a new
		// view is made.
		if(mCurNetWaitCtr)return;
		
		
		UnityEngine.Object prefab = LorvaTo.Ragerun.ResourceLoader.LoadPrefabFromCache ("_UIResources/Prefab","NetWaitView");
		GameObject waitView = UnityEngine.Object.Instantiate(prefab)as GameObject;

		mCurNetWaitCtr = waitView.GetComponent<BZNetWaitViewCtr>();	
		mCurNetWaitCtr.Text = message;
		
		waitView.transform.parent = GetUIRoot().transform;
		waitView.transform.localPosition = new Vector3(0,0,Z_DIALOGS);
	}
	
	public void DisShowNetWaitingView()
	{
		if(mCurNetWaitCtr)
		{
			// Clearing the field lets the next ShowNetWaitingView create a fresh view.
			Destroy(mCurNetWaitCtr.gameObject);
			mCurNetWaitCtr = null;
		}
	}
	
	public void ShowAlertView (string title , string mes, string yes, string no, BZAlertViewCtr.BZAlertViewDelegate del)
	{
		UnityEngine.Object prefab = LorvaTo.Ragerun.ResourceLoader.LoadPrefabFromCache ("_UIResources/Prefab","AlertView");  
		GameObject alertView = UnityEngine.Object.Instantiate(prefab)as GameObject;
		
		var mCurAlertCtr = alertView.GetComponent<BZAlertViewCtr>();
		alertView.transform.parent = GetUIRoot().transform;
		alertView.transform.localPosition = new Vector3(0,0,Z_DIALOGS);
		
		// This overload always gives the two-button layout.
		mCurAlertCtr.InitInfo(title, mes, yes, no,del );	
	}
	
	
	public void ShowAlertView (string title, string mes, bool okCancelLayout, BZAlertViewCtr.BZAlertViewDelegate del)
	{
		UnityEngine.Object prefab = LorvaTo.Ragerun.ResourceLoader.LoadPrefabFromCache ("_UIResources/Prefab","AlertView");
		GameObject alertView = UnityEngine.Object.Instantiate(prefab) as GameObject;

		BZAlertViewCtr mCurAlertCtr = alertView.GetComponent<BZAlertViewCtr>();
		alertView.transform.parent = GetUIRoot().transform;
		alertView.transform.localPosition = new Vector3(0,0,Z_DIALOGS);
		
		mCurAlertCtr.InitInfo(title, mes, okCancelLayout, del );
		
	}

	GameObject GetUIRoot()
	{
		GameObject uiCamera = GameObject.Find("tk2dCamera_UI");
		// A missing camera logs an error and returns null.
		if (null == uiCamera)
		{
			Debug.LogError("Unable to find UI Root!!");
			return null;
		}
		return uiCamera;
	}
}
