// Stand-in for NGUI's widgets: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel and
// UIAtlas. They keep their state (text, sprite name, colour, alpha, size, depth, fill); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	/// <summary>One side of a rect anchored to a target: the target's side (relative 0..1) plus pixels.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public void SetHorizontal(Transform parent, float localPos) { target = parent; relative = 0f; absolute = Mathf.RoundToInt(localPos); }
		public void SetVertical(Transform parent, float localPos) { target = parent; relative = 1f; absolute = Mathf.RoundToInt(localPos); }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }
	public virtual float finalAlpha { get { return alpha; } }
	public virtual void Invalidate(bool includeChildren) { }
	/// <summary>
	/// UpdateAnchors and ResetAnchors have empty bodies in this stub, so setting the anchor points
	/// never moves or resizes the rect. In NGUI they recompute the rect from its anchor targets.
	/// </summary>
	public void UpdateAnchors() { }
	public void ResetAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public int width = 100;
	public int height = 100;
	public bool autoResizeBoxCollider;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	public override float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }
	public override float finalAlpha
	{
		get
		{
			float a = alpha;
			var panel = gameObject.GetComponentInParent<UIPanel>();
			return panel != null ? a * panel.alpha : a;
		}
	}
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public bool isVisible { get { return isActiveAndEnabled && finalAlpha > 0.001f; } }
	public void SetDimensions(int w, int h) { width = w; height = h; }
	/// <summary>
	/// The body is empty in this stub, so width and height stay as they were. NGUI's version
	/// resizes the widget to its content's native pixel size.
	/// </summary>
	public virtual void MakePixelPerfect() { }
	public virtual void MarkAsChanged() { }
	public void SetDirty() { }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Type type = Type.Simple;
	public FillDirection fillDirection = FillDirection.Radial360;
	public Flip flip = Flip.Nothing;
	public bool invert;
	float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();
	public Material spriteMaterial;
	/// <summary>The names of the sprites the atlas holds (an empty list: the atlas takes any name).</summary>
	public List<string> GetListOfSprites() { return new List<string>(spriteNames); }
	public bool HasSprite(string name) { return spriteNames.Count == 0 || spriteNames.Contains(name); }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
	public bool isValid { get { return !string.IsNullOrEmpty(spriteName) && (atlas == null || atlas.HasSprite(spriteName)); } }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;
	public Shader shader;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	string mText = "";
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public Overflow overflowMethod;
	public int fontSize = 16;
	public int maxLineCount;
	public int spacingX, spacingY;
	public bool supportEncoding = true;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
	public bool applyGradient;

	string mAutoString;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	/// <summary>This game's NGUI: the key of the label's text in the string table; the label shows the key.</summary>
	public string AutoString { get { return mAutoString; } set { mAutoString = value; text = value; } }
	public int lineWidth { get { return width; } set { width = value; } }
	public int lineHeight { get { return height; } set { height = value; } }
	/// <summary>
	/// The size is an estimate, not a measurement. For "abc" at fontSize 16 and width 100 it gives
	/// (min(100, 3*16), 16) = (48, 16). NGUI measures the text as printed, with its font, wrapping
	/// and spacing.
	/// </summary>
	public Vector2 printedSize { get { return new Vector2(Mathf.Min(width, mText.Length * fontSize), fontSize); } }
	public void ProcessText() { }
	public void UpdateNGUIText() { }
}

public class UIPanel : UIRect
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	float mAlpha = 1f;
	public int depth;
	public int sortingOrder;
	public Clipping clipping;
	public Vector2 clipOffset;
	public Vector2 clipSoftness;
	public Vector4 baseClipRegion;
	public bool widgetsAreStatic;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector4 finalClipRegion { get { return baseClipRegion; } }
	public void Refresh() { }
	/// <summary>This game's NGUI: lays the panel's content out again after it changed.</summary>
	public void RePosition() { Refresh(); }
	public void SetDirty() { }
	public void RebuildAllDrawCalls() { }
}
