/*
 * Reports the guide trigger named by activiId, with this object's transform, to NoviceGuideManager
 * at the lifecycle and click points that the inspector flags enable.
 */
using UnityEngine;
using UI;
using LorvaTo.Ragerun;

public class NoviceGuideTrigger : MonoBehaviour
{
	[SerializeField]
	private string activiId;
	
	[SerializeField]
	private bool allowEnable;
	[SerializeField]
	private bool allowStart;
	[SerializeField]
	private bool allowUpdate;
	[SerializeField]
	private bool allowDisable;
	[SerializeField]
	private bool allowDestroy;
	
	[SerializeField]
	private bool allowClicked;
	[SerializeField]
	private bool allowDoubleClicked;
	
	private bool isAlreadySend = false;
	
	private void OnEnable()
	{
		if(allowEnable)
		{
			Trigger();
		}
	}
	private void Start()
	{
		if(allowStart)
		{
			Trigger();
		}
	}
	private void Update()
	{
		// With allowUpdate set, the trigger reports every frame, not once.
		if(allowUpdate)
		{
			Trigger();
		}
	}
	private void OnDisable()
	{
		if(allowDisable)
		{
			Trigger();
		}
	}
	private void OnDestroy()
	{
		if(allowDestroy)
		{
			Trigger();
		}
	}
	public void OnClickedTrigger()
	{
		if(allowClicked)
		{
			Trigger();
		}
	}
	public void OnDoubleClickedTrigger()
	{
		if(allowDoubleClicked)
		{
			Trigger();
		}
	}
	
	private void Trigger()
	{
		// Does nothing while UIMainEnterFunction.isCanNG is false. Once the guide is no longer
		// running, the trigger removes itself so later events stop calling in.
		if(UIMainEnterFunction.isCanNG == false)
		{
			return ;
		}
		if(NoviceGuideManager.isInNG == false)
		{
			Destroy(this);
			return ;
		}
		NoviceGuideManager.OnOutsideTrigger(activiId,this.transform);		
	}

}
