using UnityEngine;

/// <summary>
/// Sits on a novice guide prefab: the click on it goes to the node that shows the prefab.
/// </summary>
public class NoviceGuideEventTrigger : MonoBehaviour
{
	public NoviceGuideNode target;

	private void OnClick()
	{
		if(target != null)
		{
			target.OnNGClick();
		}
	}
}
