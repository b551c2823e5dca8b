using UnityEngine;

/// <summary>
/// One item of a UIScrollList: shows its itemData (fcSetItem) and says how much room it takes.
/// </summary>
public class UIScrollItem : MonoManager
{
	public IUIScrollItemData itemData;

	/// <summary>The step from this item to the next one when the list lays its items out.</summary>
	public Vector3 itemSize = new Vector3(0, -100, 0);

	public void fcSetData(IUIScrollItemData _data)
	{
		itemData = _data;
		fcSetItem();
	}

	protected virtual void fcSetItem() { }

	public virtual Vector3 SelfColliderOffset()
	{
		return Vector3.zero;
	}

	public virtual Vector3 fcItemSelfSize()
	{
		return itemSize;
	}
}
