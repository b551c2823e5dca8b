/*
 * On spawn, sits at the first power button's centre and removes itself after 0.6 seconds.
 */
using UnityEngine;

namespace LorvaTo.Ragerun
{
	public class SpecialSkill07 : MonoBehaviour
	{
		public void OnSpawned()
		{
			transform.parent = ButtonsManager.Instance.PowerButton1._UItem.transform;
			transform.localPosition = Vector3.zero;
			GetComponent<DeadTimeOnFinal>().Dead(0.6f);
		}
	}
}
