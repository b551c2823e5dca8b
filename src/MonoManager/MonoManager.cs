/*
 * Base MonoBehaviour that forwards Unity's Awake, Start, OnEnable, OnDisable and OnDestroy to
 * overridable fc methods. It caches its GameObject and Transform behind p properties and adds
 * helpers for loading resources, checking types and walking child objects. Disabling or destroying
 * it cancels pending Invoke calls and stops all coroutines on this behaviour, so overrides call
 * the base method to keep that, as WorldRankVC does.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MonoManager : MonoBehaviour
{
	
	private GameObject pgameObject;
	public GameObject pGameObject
	{
		get{
			// The object is fetched on first use and cached after that.
			if(pgameObject==null)
			{
				pgameObject = this.gameObject;
			}
			return pgameObject;
		}
	}

	private Transform ptransform;
	public Transform pTransform
	{
		get
		{
			if(ptransform==null)
			{
				ptransform = this.transform;
			}
			return ptransform;
		}
	}

	public Vector3 pPosition
	{
		get{
			return pTransform.position;
		}
		
		set{
			pTransform.position = value;
		}

	}

	public Vector3 pLocalPosition
	{
		get{
			return pTransform.localPosition;
		}
		
		set{
			pTransform.localPosition = value;
		}
	}
	
	public Quaternion pRotation
	{
		get{
			return pTransform.rotation;
		}
		
		set{
			pTransform.rotation=value;
		}
	}
	
	public Quaternion pLocalRotation
	{
		get{
			return pTransform.localRotation;
		}
		
		set{
			pTransform.localRotation = value;
		}
	}
	
	public Vector3 pEulerAngles
	{
		get{
			return pTransform.eulerAngles;
		}
		set{
			pTransform.eulerAngles = value;
		}
	}
	public Vector3 pLocalEulerAngles{
		get{
			return pTransform.localEulerAngles;
		}
		set{
			pTransform.localEulerAngles = value;
		}
	}

    public Vector3 pLocalSacel
	{
		get{
			return pTransform.localScale;
		}
		
		set{
			pTransform.localScale = value;
		}

	}


	public virtual void fcSetActive(bool state)
	{
		// SetActive is skipped when the object is already in the requested state.
		if(pGameObject.activeSelf==state)return;
		pGameObject.SetActive(state);
	}

	protected virtual void fcAwake(){}
	protected virtual void fcStart(){}
	protected virtual void fcOnEnable(){}
	protected virtual void fcOnDisable(){
		CancelInvoke();
		StopAllCoroutines();
	}
	protected virtual void fcOnDestroy(){
		CancelInvoke();
		StopAllCoroutines();
	}


	/// <summary>
	/// fcLoadByResources fills these when destroyOnDis is true. This class only adds to them.
	/// </summary>
	protected List<UnityEngine.Object> pListLoadRes = new List<UnityEngine.Object>();
	protected List<GameObject> pListInstantice = new List<GameObject>();



	void Awake(){fcAwake();}
	void Start(){fcStart();}
	void OnEnable(){fcOnEnable();}
	void OnDisable(){fcOnDisable();	}
	void OnDestroy(){fcOnDestroy();}
	
	protected virtual UnityEngine.Object fcLoadByResources(string resName,bool isInstantiate,bool destroyOnDis)
	{
		UnityEngine.Object theLoad =  Resources.Load(resName);
		// A missing resource returns null and records nothing.
		if(theLoad==null)return null;

		if(isInstantiate==false)
		{
			if(destroyOnDis)pListLoadRes.Add(theLoad);
			return theLoad;
		}
		else
		{
			// A loaded object that is not a GameObject yields null here.
			GameObject temGameObject = Instantiate(theLoad) as GameObject;
			if(destroyOnDis)pListInstantice.Add(temGameObject);
			return temGameObject;
		}
	}


	
	/// <summary>
	/// The result is value cast to T when its type is T or derives from it. Otherwise it is
	/// default(T). Interfaces do not match, target only fixes T, and value must not be null.
	/// </summary>
	protected T fcCheckCanTransformToT<T>(object value,T target)
	{
		Type tvalue = value.GetType();
		Type ttarget = typeof(T);
		if(tvalue == ttarget || tvalue.IsSubclassOf(ttarget)){return (T)value;}
		return default(T);
	}


	/// <summary>
	/// The walk is depth-first with children before their parent. Every transform adds one entry,
	/// which is null when it lacks the component.
	/// </summary>
	protected void fcGetChildComponent(Transform _root,string _name,List<Component> _temlc)
	{
		int childCount = _root.childCount;
		for(int i=0;i<childCount;i++)
		{
			fcGetChildComponent(_root.GetChild(i),_name,_temlc);
		}

		_temlc.Add(_root.GetComponent(_name));
	}

	/// <summary>
	/// Destroy takes effect later, so childCount stays fixed during the loop and every index stays
	/// valid.
	/// </summary>
	protected void fcDestroyAllChild(Transform _root)
	{
		for(int i=0;i<_root.childCount;i++)
		{
			Transform _taget = _root.GetChild(i);
			if(!_taget)continue;
			Destroy(_taget.gameObject);
		}
	}
}
