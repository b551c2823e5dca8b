// Stand-in for Unity's renderers, camera, text mesh, animator, animation, particles and audio. Nothing is
// drawn or played: they keep their state (enabled, material, sorting, text, playing clip, volume) so the game's
// logic reads back what it set. Also the Unity 4 shortcuts (renderer, collider, audio...) on Component and
// GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		Material materialValue;
		public bool enabled { get; set; } = true;
		public Material material { get { return materialValue ?? (materialValue = new Material((Shader)null)); } set { materialValue = value; } }
		/// <summary>
		/// sharedMaterial and material are the same instance here, whereas Unity's material getter
		/// hands back a copy of the shared material made for this renderer.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return new[] { material }; } set { if (value != null && value.Length > 0) material = value[0]; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		/// <summary>
		/// Unity's isVisible is true only while some camera renders the object; here it only checks
		/// enabled and active in hierarchy.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		/// <summary>
		/// Unity gives the world-space bounds of the drawn mesh; here the box is centred on the
		/// position with the lossy scale as its size.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public partial class MeshRenderer : Renderer { }
	public partial class SkinnedMeshRenderer : Renderer { }
	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}
	public partial class ParticleRenderer : Renderer { }
	public partial class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();
		public void SetVertexCount(int count) { while (points.Count < count) points.Add(Vector3.zero); if (points.Count > count) points.RemoveRange(count, points.Count - count); }
		public void SetPosition(int index, Vector3 p) { SetVertexCount(Math.Max(points.Count, index + 1)); points[index] = p; }
		/// <summary>
		/// SetWidth and SetColors keep nothing here, unlike Unity, which applies them to the line.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
		public bool useWorldSpace { get; set; } = true;
	}
	public partial class TrailRenderer : Renderer { public float time { get; set; } = 5f; }
	public partial class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }
	public partial class Mesh : Object { public Vector3[] vertices { get; set; } = new Vector3[0]; public Color[] colors { get; set; } = new Color[0]; public Vector2[] uv { get; set; } = new Vector2[0]; }

	public partial class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; }
		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public int particleCount { get { return playing ? 1 : 0; } }
		public float time { get; set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; if (withChildren) foreach (var p in Children()) p.playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; if (withChildren) foreach (var p in Children()) p.playing = false; }
		/// <summary>
		/// Pause clears the playing flag, so isStopped reads true after it; in Unity a paused
		/// system is not stopped.
		/// </summary>
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Emit(int count) { }
		/// <summary>
		/// Unity keeps IsAlive true while emitted particles remain, even after Stop; here it only
		/// mirrors the playing flag.
		/// </summary>
		public bool IsAlive() { return playing; }
		public bool IsAlive(bool withChildren) { return playing; }
		IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public partial class Camera : Behaviour
	{
		/// <summary>
		/// Unity gives null when no camera is tagged MainCamera; this stub falls back to any camera
		/// it finds.
		/// </summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")) ?? FindObjectsOfType<Camera>().FirstOrDefault(); } }
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
		/// <summary>
		/// Perspective cameras are projected as orthographic with a half-height of 5 here, unlike
		/// Unity, which uses fieldOfView.
		/// </summary>
		float HalfHeight { get { return orthographic ? orthographicSize : 5f; } }
		/// <summary>Orthographic projection around the camera's position: the screen spans 2*orthographicSize world units high.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var c = transform.position; float h = HalfHeight, w = h * aspect;
			return new Vector3((p.x - c.x) / (2f * w) + 0.5f, (p.y - c.y) / (2f * h) + 0.5f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var c = transform.position; float h = HalfHeight, w = h * aspect;
			return new Vector3(c.x + (v.x - 0.5f) * 2f * w, c.y + (v.y - 0.5f) * 2f * h, c.z + v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		/// <summary>
		/// The ray always points along world forward, whatever the camera's rotation, unlike Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(s), Vector3.forward); }
		public void Render() { }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public partial class Font : Object { }
	public partial class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public FontStyle fontStyle { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Font font { get; set; }
		public float offsetZ { get; set; }
		public bool richText { get; set; } = true;
	}

	public partial class RuntimeAnimatorController : Object { }
	public partial struct AnimatorStateInfo
	{
		internal int hash; internal float time;
		public int nameHash { get { return hash; } }
		public int shortNameHash { get { return hash; } }
		/// <summary>
		/// normalizedTime is seconds since Play here, not the fraction of the state's length that
		/// Unity gives, and length is fixed at 1.
		/// </summary>
		public float normalizedTime { get { return time; } }
		public float length { get { return 1f; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
		public bool IsTag(string tag) { return false; }
	}
	/// <summary>Keeps the parameters the game sets and the state it plays.</summary>
	public partial class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string CurrentState { get; private set; } = "";
		float stateStart;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (var ch in name ?? "") h = h * 31 + ch; return h; } }
		public void Play(string state) { Play(state, -1, 0f); }
		public void Play(string state, int layer) { Play(state, layer, 0f); }
		/// <summary>
		/// Layer and normalizedTime are ignored, and CrossFade switches at once rather than
		/// blending as Unity does.
		/// </summary>
		public void Play(string state, int layer, float normalizedTime) { CurrentState = state; stateStart = Time.time; }
		public void CrossFade(string state, float duration) { Play(state); }
		/// <summary>
		/// Triggers stay set until ResetTrigger here, whereas Unity clears a trigger once a
		/// transition consumes it.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool v) { parameters[name] = v; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
		public void SetFloat(string name, float v) { parameters[name] = v; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
		public void SetInteger(string name, int v) { parameters[name] = v; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { hash = StringToHash(CurrentState), time = Time.time - stateStart }; }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public partial class AnimationClip : Object { public float length { get; set; } = 1f; public WrapMode wrapMode { get; set; } }
	public partial class AnimationState
	{
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get; internal set; } = 1f;
		public float normalizedTime { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
	}
	/// <summary>The legacy Animation component: clips by name, the one playing, and whether it still plays.</summary>
	public partial class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		float startedAt;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return playing != null && IsPlaying(playing); } }
		public AnimationState this[string name] { get { return State(name); } }
		AnimationState State(string name)
		{
			if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
			return s;
		}
		public void AddClip(AnimationClip c, string name) { State(name).clip = c; State(name).length = c.length; }
		public bool Play() { return Play(clip != null ? clip.name : states.Keys.FirstOrDefault()); }
		/// <summary>
		/// Any name plays here and returns true, even one with no clip added, and PlayMode is
		/// ignored; Unity returns false when it cannot play the clip.
		/// </summary>
		public bool Play(string name) { if (name == null) return false; playing = name; startedAt = Time.time; State(name).enabled = true; return true; }
		public bool Play(string name, PlayMode mode) { return Play(name); }
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fade) { Play(name); }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public bool IsPlaying(string name)
		{
			if (playing != name) return false;
			var s = State(name);
			return s.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || Time.time - startedAt < s.length / Math.Max(s.speed, 0.0001f);
		}
		public void Sample() { }
		public int GetClipCount() { return states.Count; }
		public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	/// <summary>Plays nothing: keeps the clip, volume and whether it plays (a clip ends after its length unless it loops).</summary>
	public partial class AudioSource : Behaviour
	{
		float startedAt = -1f;
		bool paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get { return startedAt < 0 ? 0f : Time.time - startedAt; } set { } }
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public AudioClip LastOneShot { get; private set; }
		public bool isPlaying { get { return startedAt >= 0 && !paused && (loop || clip == null || Time.time - startedAt < clip.length); } }
		public void Play() { startedAt = Time.time; paused = false; }
		public void Play(ulong delay) { Play(); }
		/// <summary>
		/// The delay is ignored and playback counts from now, unlike Unity.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { startedAt = -1f; paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void PlayOneShot(AudioClip c) { LastOneShot = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { LastOneShot = c; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
	}
	public partial class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public partial class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1f; }

	public partial class Component
	{
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Light light { get { return GetComponent<Light>(); } }
	}
	public sealed partial class GameObject
	{
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Light light { get { return GetComponent<Light>(); } }
	}
}
