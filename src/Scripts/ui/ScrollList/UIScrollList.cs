using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A list of items in a scroll view: one item is built from the item prefab for each data entry, and the
/// items are laid out one after another, each one step (fcItemSelfSize) after the one before.
/// </summary>
public class UIScrollList : MonoManager
{
	public UIScrollItem item;

	public UIScrollView uiScrollView;

	public Transform itemRoot;

	private List<IUIScrollItemData> datas = new List<IUIScrollItemData>();

	private List<UIScrollItem> items = new List<UIScrollItem>();

	private bool cleanOnDisabled = true;

	public bool isTop
	{
		get { return uiScrollView == null || uiScrollView.DragAmount.y <= 0.001f; }
	}

	public bool isChatTop
	{
		get { return uiScrollView == null || uiScrollView.DragAmount.y >= 0.999f || items.Count == 0; }
	}

	private Transform Root
	{
		get { return itemRoot != null ? itemRoot : pTransform; }
	}

	protected override void fcOnDisable()
	{
		if (cleanOnDisabled)
		{
			fcClean();
		}
		base.fcOnDisable();
	}

	public void CleanOnDisabled(bool _clean)
	{
		cleanOnDisabled = _clean;
	}

	public List<UIScrollItem> fcGetListChild()
	{
		return items;
	}

	public List<IUIScrollItemData> fcGetListData()
	{
		return datas;
	}

	public void fcClean()
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				items[i].pTransform.parent = null;
				Destroy(items[i].pGameObject);
			}
		}
		items.Clear();
		datas.Clear();
	}

	public void fcSetListData(List<IUIScrollItemData> _datas)
	{
		datas = new List<IUIScrollItemData>(_datas);
		fcSetListData();
	}

	/// <summary>Builds the items again from the data the list holds, and goes back to the top.</summary>
	public void fcSetListData()
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				items[i].pTransform.parent = null;
				Destroy(items[i].pGameObject);
			}
		}
		items.Clear();
		for (int i = 0; i < datas.Count; i++)
		{
			datas[i].IDScroll = i;
			items.Add(CreateItem(datas[i]));
		}
		Layout();
		if (uiScrollView != null)
		{
			uiScrollView.ResetPosition();
		}
	}

	public void fcUpdataList(List<IUIScrollItemData> _datas)
	{
		RefreshListData(_datas);
	}

	/// <summary>Shows new data in the items already built, building or removing items for the difference.</summary>
	public void RefreshListData(List<IUIScrollItemData> _datas)
	{
		datas = new List<IUIScrollItemData>(_datas);
		while (items.Count > datas.Count)
		{
			UIScrollItem last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			last.pTransform.parent = null;
			Destroy(last.pGameObject);
		}
		for (int i = 0; i < datas.Count; i++)
		{
			datas[i].IDScroll = i;
			if (i < items.Count)
			{
				items[i].fcSetData(datas[i]);
			}
			else
			{
				items.Add(CreateItem(datas[i]));
			}
		}
		Layout();
	}

	/// <summary>Shows changed data in the item that holds the same IDData, or adds it after the others when none does.</summary>
	public void fcUpdataOneData(IUIScrollItemData _data)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].itemData != null && items[i].itemData.IDData == _data.IDData)
			{
				_data.IDScroll = items[i].itemData.IDScroll;
				datas[i] = _data;
				items[i].fcSetData(_data);
				Layout();
				return;
			}
		}
		fcUpdataOneDataInTop(_data);
	}

	/// <summary>Adds one entry after the others (the newest one of a chat).</summary>
	public void fcUpdataOneDataInTop(IUIScrollItemData _data)
	{
		_data.IDScroll = datas.Count;
		datas.Add(_data);
		items.Add(CreateItem(_data));
		Layout();
	}

	/// <summary>Removes the item that shows this data.</summary>
	public void RemoveOne(IUIScrollItemData _data)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].itemData == _data)
			{
				RemoveOne(items[i]);
				return;
			}
		}
	}

	public void RemoveOne(UIScrollItem _item)
	{
		int index = items.IndexOf(_item);
		if (index < 0)
		{
			return;
		}
		items.RemoveAt(index);
		datas.RemoveAt(index);
		for (int i = 0; i < datas.Count; i++)
		{
			datas[i].IDScroll = i;
		}
		_item.pTransform.parent = null;
		Destroy(_item.pGameObject);
		Layout();
	}

	/// <summary>Lays the items out again and shows the newest one.</summary>
	public void RefreshListByChat()
	{
		Layout();
		if (uiScrollView != null)
		{
			uiScrollView.SetDragAmount(0, 1, false);
		}
	}

	private UIScrollItem CreateItem(IUIScrollItemData _data)
	{
		UIScrollItem one = (UIScrollItem)Instantiate(item);
		one.pTransform.parent = Root;
		one.pTransform.localScale = Vector3.one;
		one.pGameObject.SetActive(true);
		one.fcSetData(_data);
		return one;
	}

	private void Layout()
	{
		Vector3 position = Vector3.zero;
		for (int i = 0; i < items.Count; i++)
		{
			items[i].pTransform.localPosition = position + items[i].SelfColliderOffset();
			position += items[i].fcItemSelfSize();
		}
	}
}
