// Stand-in for NGUI's layout components: UIGrid (lays its children out in cells), UIScrollView,
// UIDragScrollView, UIAnchor and UIStretch. Positions are computed; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layout helpers that set positions and sizes from fields and container widgets, with no drawing
/// or clipping. Most of UIScrollView's movement methods do nothing in this stub.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	public bool sorted;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	bool mReposition;
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	void Start() { Reposition(); }

	void Update()
	{
		if (mReposition) Reposition();
	}

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			var t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic || sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	/// <summary>Puts each shown child in its cell: row by row (horizontal) or column by column (vertical).</summary>
	public void Reposition()
	{
		// NGUI's Reposition also applies pivot, CellSnap, animateSmoothly, keepWithinPanel and
		// Horizontal or Vertical sorting; this stub ignores all of them and lays cells out from
		// the grid's origin.
		mReposition = false;
		int x = 0, y = 0;
		foreach (var t in GetChildList())
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public bool smoothDragStart = true;
	public float momentumAmount = 35f;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public OnDragNotification onDragStarted, onDragFinished, onStoppedMoving;

	Vector2 dragAmount;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public Vector2 DragAmount { get { return dragAmount; } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	/// <summary>Back to the start: the content's first item shown.</summary>
	public void ResetPosition() { SetDragAmount(0f, 0f, false); }
	/// <summary>
	/// In NGUI this moves the panel to that fraction of its scrollable range; this stub only stores
	/// the clamped pair, and Scroll, UpdatePosition and RestrictWithinBounds leave the panel where
	/// it is.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars) { dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y)); }
	public void UpdatePosition() { }
	public void UpdateScrollbars() { }
	public void InvalidateBounds() { }
	public void RestrictWithinBounds(bool instant) { }
	public void MoveRelative(Vector3 relative) { transform.localPosition += relative; }
	public void MoveAbsolute(Vector3 absolute) { MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero)); }
	public void Scroll(float delta) { }
	public void DisableSpring() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	public UIScrollView draggablePanel { get { return scrollView; } set { scrollView = value; } }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center, OnlyLeft, OnlyRight }

	public UIWidget widgetContainer;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset;
	public Vector2 pixelOffset;

	void Start() { Working(); }
	void Update() { if (!runOnlyOnce) Working(); }

	/// <summary>This game's NGUI: places the object once on its side of the container widget (OnlyLeft and
	/// OnlyRight move it sideways only), with the offsets.</summary>
	public void Working()
	{
		var w = widgetContainer != null ? widgetContainer : (container != null ? container.GetComponent<UIWidget>() : null);
		if (w == null) return;
		Vector3 c = w.transform.localPosition;
		float hw = w.width * 0.5f, hh = w.height * 0.5f;
		float x = c.x, y = c.y;
		switch (side)
		{
			case Side.BottomLeft: x -= hw; y -= hh; break;
			case Side.Left: case Side.OnlyLeft: x -= hw; break;
			case Side.TopLeft: x -= hw; y += hh; break;
			case Side.Top: y += hh; break;
			case Side.TopRight: x += hw; y += hh; break;
			case Side.Right: case Side.OnlyRight: x += hw; break;
			case Side.BottomRight: x += hw; y -= hh; break;
			case Side.Bottom: y -= hh; break;
		}
		x += relativeOffset.x * w.width + pixelOffset.x;
		y += relativeOffset.y * w.height + pixelOffset.y;
		var p = transform.localPosition;
		transform.localPosition = side == Side.OnlyLeft || side == Side.OnlyRight ? new Vector3(x, p.y, p.z) : new Vector3(x, y, p.z);
	}
}

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

	public GameObject container;
	public Style style = Style.None;
	public bool runOnlyOnce = true;
	public Vector2 relativeSize = Vector2.one;
	public Vector2 initialSize = Vector2.one;
	public Vector2 borderPadding;
	public UIWidget widgetContainer;

	void Start() { Working(); }
	void Update() { if (!runOnlyOnce) Working(); }

	/// <summary>This game's NGUI: sizes the object's widget once from its container widget.</summary>
	public void Working()
	{
		// Only Horizontal, Vertical and Both are applied here. NGUI also resizes for BasedOnHeight
		// and the two ratio-keeping styles, which this stub leaves unchanged.
		var target = GetComponent<UIWidget>();
		var w = widgetContainer != null ? widgetContainer : (container != null ? container.GetComponent<UIWidget>() : null);
		if (target == null || w == null) return;
		int width = Mathf.RoundToInt(w.width * relativeSize.x - borderPadding.x * 2f);
		int height = Mathf.RoundToInt(w.height * relativeSize.y - borderPadding.y * 2f);
		if (style == Style.Horizontal || style == Style.Both) target.width = width;
		if (style == Style.Vertical || style == Style.Both) target.height = height;
	}
}
