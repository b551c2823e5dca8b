// Stand-in for NGUI's controls: UIEventListener, UIEventTrigger, UIButton and UIInput. Nothing is drawn or
// touched; the game (or a test) sends OnClick/OnPress/OnSubmit as NGUI's UICamera would, and the controls call
// the delegates the game set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls that call the game's delegates when NGUI-style messages such as OnClick, OnPress or
/// OnSubmit reach them. In this stub nothing is drawn and no colliders are read. UIButtonColor only
/// holds its colors and, unlike NGUI's, does no tinting on hover or press.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);
	public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

	public object parameter;
	public VoidDelegate onSubmit, onClick, onDoubleClick, onDragStart, onDragEnd, onDragOver, onDragOut;
	public BoolDelegate onHover, onPress, onSelect;
	public FloatDelegate onScroll;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;
	public KeyCodeDelegate onKey;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
	void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }

	public static UIEventListener Get(GameObject go)
	{
		var listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDoubleClick = new List<EventDelegate>();

	void Fire(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}

	void OnHover(bool isOver) { Fire(isOver ? onHoverOver : onHoverOut); }
	void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }
	void OnSelect(bool selected) { Fire(selected ? onSelect : onDeselect); }
	void OnClick() { Fire(onClick); }
	void OnDoubleClick() { Fire(onDoubleClick); }
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public bool dragHighlight;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool enabledState = true;

	/// <summary>A button that is not enabled ignores clicks; with a collider NGUI turns that off too.</summary>
	public override bool isEnabled
	{
		// NGUI reads this from the button's collider, and its setter turns that collider on or
		// off; this stub keeps a private flag instead and only swaps the sprite.
		get { return enabled && enabledState; }
		set
		{
			enabledState = value;
			var sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
			if (sprite != null && !string.IsNullOrEmpty(value ? normalSprite : disabledSprite)) sprite.spriteName = value ? normalSprite : disabledSprite;
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

	public static UIInput current;

	public UILabel label;
	public InputType inputType;
	public KeyboardType keyboardType;
	public Validation validation;
	public int characterLimit;
	public string savedAs;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText;
	bool selected;

	public string defaultText
	{
		get { return mDefaultText ?? (label != null ? label.text : ""); }
		set { mDefaultText = value; if (string.IsNullOrEmpty(mValue) && label != null) label.text = value; }
	}

	/// <summary>The text typed; setting it shows it on the label and calls onChange as NGUI does.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			if (mDefaultText == null && label != null) mDefaultText = label.text;
			mValue = value;
			if (label != null) label.text = string.IsNullOrEmpty(value) ? mDefaultText : value;
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}
	public string text { get { return value; } set { this.value = value; } }

	/// <summary>
	/// In NGUI, selection goes through UICamera's selected object; here isSelected and RemoveFocus
	/// only set a field, so no focus change reaches anything else.
	/// </summary>
	public bool isSelected { get { return selected; } set { selected = value; } }

	/// <summary>
	/// Unlike NGUI's Submit, this does not save the value to PlayerPrefs under savedAs.
	/// </summary>
	public void Submit()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}
	public void RemoveFocus() { selected = false; }
}
