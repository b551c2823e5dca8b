// Stand-in for 2D Toolkit (tk2d): sprites, sliced sprites, text meshes, the sprite animator, the camera and the
// UI item. Nothing is drawn: sprites keep their collection, sprite name, colour and scale; the animator plays
// its clips over frames (at their fps) and calls AnimationCompleted at the end of a clip that does not loop;
// tk2dUIItem raises OnDown/OnUp/OnClick when pressed (Press/Release/Click, the host's part, stand for a touch).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] positions = new Vector3[0];
	public Material material;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public string spriteCollectionName;
	public Material[] materials = new Material[0];
	public int Count { get { return spriteDefinitions.Length; } }
	public int GetSpriteIdByName(string name) { return GetSpriteIdByName(name, 0); }
	/// <summary>The sprite's index; a name the collection does not have yet is added (the sheets are not shipped).</summary>
	public int GetSpriteIdByName(string name, int defaultValue)
	{
		// defaultValue is never returned, unlike tk2d, which gives it for a name the collection
		// lacks.
		for (int i = 0; i < spriteDefinitions.Length; i++) if (spriteDefinitions[i].name == name) return i;
		var list = spriteDefinitions.ToList();
		list.Add(new tk2dSpriteDefinition { name = name });
		spriteDefinitions = list.ToArray();
		return list.Count - 1;
	}
	public bool IsValidSpriteId(int id) { return id >= 0 && id < spriteDefinitions.Length; }
	public tk2dSpriteCollectionData inst { get { return this; } }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	int spriteIdValue;
	string spriteNameValue = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder { get; set; }
	public bool FlipX { get; set; }
	public bool FlipY { get; set; }

	public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }
	public int spriteId { get { return spriteIdValue; } set { spriteIdValue = value; if (collection != null && collection.IsValidSpriteId(value)) spriteNameValue = collection.spriteDefinitions[value].name; } }
	public string CurrentSpriteName { get { return spriteNameValue; } }
	/// <summary>
	/// Gives a fresh definition that holds only the name, with no positions or material, unlike
	/// tk2d, which returns the collection's own definition.
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteNameValue }; } }

	/// <summary>
	/// Always returns true, unlike tk2d, which returns false when the collection has no sprite of
	/// that name.
	/// </summary>
	public bool SetSprite(string spriteName)
	{
		spriteNameValue = spriteName ?? "";
		if (collection != null) spriteIdValue = collection.GetSpriteIdByName(spriteNameValue);
		return true;
	}
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName) { collection = newCollection; return SetSprite(spriteName); }
	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) { collection = newCollection; spriteId = newSpriteId; }
	public int GetSpriteIdByName(string name) { return collection == null ? 0 : collection.GetSpriteIdByName(name); }
	public void MakePixelPerfect() { }
	public void Build() { }
	public void ForceBuild() { }
	/// <summary>
	/// The bounds are centred on the position and take scale as their size, not measured from a
	/// mesh as in tk2d.
	/// </summary>
	public Bounds GetBounds() { return new Bounds(transform.position, scale); }
	public Bounds GetUntrimmedBounds() { return GetBounds(); }
}

public class tk2dSprite : tk2dBaseSprite
{
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData collection, string spriteName)
	{
		var s = go.AddComponent<tk2dSprite>();
		s.SetSprite(collection, spriteName);
		return s;
	}
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
	public float borderLeft, borderRight, borderTop, borderBottom;
	public bool CreateBoxCollider { get; set; }
	public void SetBorder(float left, float bottom, float right, float top) { borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top; }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; } = "";
	public Color color { get; set; } = Color.white;
	public Color color2 { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
	public int maxChars { get; set; } = 16;
	public TextAnchor anchor { get; set; }
	public bool inlineStyling { get; set; }
	/// <summary>
	/// Gives text unchanged, so maxChars does not shorten it, unlike tk2d, which cuts the text to
	/// maxChars.
	/// </summary>
	public string FormattedText { get { return text; } }
	public int SortingOrder { get; set; }
	public void Commit() { }
	public void ForceBuild() { }
}

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent;
	public string eventInfo = "";
	public int eventInt;
	public float eventFloat;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }
	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame() };
	public float fps = 30f;
	public int loopStart;
	public WrapMode wrapMode = WrapMode.Loop;
	public bool Empty { get { return frames == null || frames.Length == 0; } }
	public tk2dSpriteAnimationFrame GetFrame(int i) { return frames[i]; }
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
	public tk2dSpriteAnimationClip GetClipByName(string name) { return clips.FirstOrDefault(c => c != null && c.name == name); }
	public int GetClipIdByName(string name) { return Array.FindIndex(clips, c => c != null && c.name == name); }
	public tk2dSpriteAnimationClip GetClipById(int id) { return id >= 0 && id < clips.Length ? clips[id] : null; }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation library;
	public int defaultClipId;
	public bool playAutomatically;
	tk2dSpriteAnimationClip current;
	float clipTime;
	bool paused;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
	public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
	public tk2dSpriteAnimationClip DefaultClip { get { return library == null ? null : library.GetClipById(defaultClipId); } }
	public bool Playing { get { return current != null && !paused; } }
	public bool Paused { get { return paused; } }
	public float ClipFps { get; set; }
	public float ClipTimeSeconds { get { return clipTime; } }
	/// <summary>
	/// The frame index stops at the last frame and never wraps, so a looping clip reads as its last
	/// frame after one cycle, unlike tk2d.
	/// </summary>
	public int CurrentFrame { get { return current == null ? 0 : Math.Min((int)(clipTime * Fps), current.frames.Length - 1); } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
	float Fps { get { return ClipFps > 0 ? ClipFps : current != null && current.fps > 0 ? current.fps : 30f; } }

	void Start() { if (playAutomatically && DefaultClip != null) Play(DefaultClip); }

	public tk2dSpriteAnimationClip GetClipByName(string name) { return library == null ? null : library.GetClipByName(name); }
	public bool IsPlaying(string name) { return Playing && current.name == name; }
	public bool IsPlaying(tk2dSpriteAnimationClip clip) { return Playing && current == clip; }
	public void Play() { Play(current ?? DefaultClip); }
	/// <summary>Plays the clip of the library; a name the library does not hold plays as a one-frame clip of that name.</summary>
	public void Play(string name) { Play(GetClipByName(name) ?? new tk2dSpriteAnimationClip { name = name, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once }); }
	public void Play(tk2dSpriteAnimationClip clip) { Play(clip, 0f, 0f); }
	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
	{
		current = clip;
		clipTime = clipStartTime;
		paused = false;
		ClipFps = overrideFps;
	}
	public void PlayFromFrame(string name, int frame) { Play(name); clipTime = frame / Fps; }
	public void PlayFromFrame(int frame) { Play(); clipTime = frame / Fps; }
	public void Stop() { current = null; }
	public void StopAndResetFrame() { Stop(); clipTime = 0f; }
	public void Pause() { paused = true; }
	public void Resume() { paused = false; }
	public void SetFrame(int frame) { clipTime = frame / Fps; }

	/// <summary>
	/// Only time advances here: the sprite is never switched to each frame's spriteId and
	/// AnimationEventTriggered is never raised, unlike tk2d, which does both as frames pass.
	/// </summary>
	void Update()
	{
		if (current == null || paused) return;
		clipTime += Time.deltaTime;
		var wrap = current.wrapMode;
		if (wrap == tk2dSpriteAnimationClip.WrapMode.Once || wrap == tk2dSpriteAnimationClip.WrapMode.Single)
		{
			if (clipTime * Fps >= Math.Max(1, current.frames.Length))
			{
				var done = current;
				current = null;
				if (AnimationCompleted != null) AnimationCompleted(this, done);
			}
		}
	}
}

public class tk2dCameraSettings
{
	public enum ProjectionType { Orthographic, Perspective }
	public ProjectionType projection = ProjectionType.Orthographic;
	public float orthographicSize = 10f;
	public float orthographicPixelsPerMeter = 20f;
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	public float ZoomFactor = 1f;
	public static tk2dCamera Instance { get { return FindObjectOfType<tk2dCamera>(); } }
	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }
	public Rect ScreenExtents
	{
		get
		{
			float h = CameraSettings.orthographicSize, w = h * Screen.width / Screen.height;
			return new Rect(-w, -h, 2 * w, 2 * h);
		}
	}
	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnUpUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";
	public bool IsPressed { get; private set; }

	/// <summary>A finger goes down on the item (the host's part: there is no touch screen).</summary>
	public void Press()
	{
		if (!isActiveAndEnabled) return;
		IsPressed = true;
		if (OnDown != null) OnDown();
		if (OnDownUIItem != null) OnDownUIItem(this);
		Notify(SendMessageOnDownMethodName);
	}
	/// <summary>The finger lifts on the item: up, then click.</summary>
	public void Release()
	{
		if (!IsPressed) return;
		IsPressed = false;
		if (OnUp != null) OnUp();
		if (OnUpUIItem != null) OnUpUIItem(this);
		if (OnRelease != null) OnRelease();
		Notify(SendMessageOnUpMethodName);
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		Notify(SendMessageOnClickMethodName);
	}
	public void Click() { Press(); Release(); }
	public void SimulateClick() { Click(); }
	void Notify(string method)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, this, SendMessageOptions.DontRequireReceiver);
	}
}

public class tk2dTileMap : MonoBehaviour
{
	public int width = 1, height = 1;
	public void Build() { }
	public void ForceBuild() { }
}
