/*
 * Switches the master's start and map-select controls. fcSet enables both colliders and the "can"
 * textures for a master and shows the "can not" textures otherwise. fcSetMap toggles only the
 * map-select collider.
 */
using UnityEngine;

namespace UI
{
	public class UIMultiplayerSetMasterButton : MonoBehaviour
	{
		public UITexture uitCan, uitCanNot, uitCanMap, uitCanNotMap;
		public BoxCollider bcStartBox;
		public BoxCollider bcMapSelect;

		public void fcSet (bool _isMaster)
		{
			bcMapSelect.enabled = _isMaster;
			bcStartBox.enabled = _isMaster;

			uitCan.enabled = _isMaster;
			uitCanNot.enabled = !_isMaster;

			uitCanMap.enabled = _isMaster;
			uitCanNotMap.enabled = !_isMaster;
		}

		public void fcSetMap (bool _map)
		{
			bcMapSelect.enabled = _map;
		}
	}
}
