// Stand-in for the Spine runtime (spine-unity): SkeletonAnimation and its AnimationState with tracks whose
// entries advance with the frames, queued animations, and the Start/End/Complete events; SkeletonGhost.
// Nothing is drawn. The skeleton data (exported from the editor) is not shipped: SetAnimation and
// AddAnimation make the named animation, one second long unless SkeletonData.AddAnimation gave it a length.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public Animation(string name, float duration) { Name = name; Duration = duration; }
		public string Name { get; private set; }
		/// <summary>The runtime's field, read by game code compiled with the runtime.</summary>
		public string name { get { return Name; } }
		public float Duration { get; set; }
		public override string ToString() { return Name; }
	}

	public class SkeletonData
	{
		readonly List<Animation> animations = new List<Animation>();
		public string Name { get; set; }
		public List<Animation> Animations { get { return animations; } }
		public Animation FindAnimation(string name) { return animations.FirstOrDefault(a => a.Name == name); }
		public Animation AddAnimation(string name, float duration)
		{
			var a = FindAnimation(name);
			if (a == null) { a = new Animation(name, duration); animations.Add(a); }
			else a.Duration = duration;
			return a;
		}
	}

	public class AnimationStateData
	{
		public SkeletonData skeletonData;
		public AnimationStateData(SkeletonData data) { skeletonData = data; }
		public SkeletonData SkeletonData { get { return skeletonData; } }
		public float DefaultMix { get; set; }
		/// <summary>
		/// Mix durations are dropped and DefaultMix is never read, so a new entry replaces the old
		/// one with no crossfade; the runtime stores them and blends.
		/// </summary>
		public void SetMix(string from, string to, float duration) { }
	}

	public class TrackEntry
	{
		internal TrackEntry next;
		internal float delay;
		internal int completedLoops;
		public int TrackIndex { get; internal set; }
		public Animation Animation { get; internal set; }
		/// <summary>The runtime's field, read by game code compiled with the runtime.</summary>
		public Animation animation { get { return Animation; } }
		public bool Loop { get; set; }
		public float Time { get; set; }
		public float Delay { get { return delay; } set { delay = value; } }
		public float TimeScale { get; set; } = 1f;
		public float EndTime { get { return Animation == null ? 0f : Animation.Duration; } }
		public float Mix { get; set; } = 1f;
		public TrackEntry Next { get { return next; } }
		public event AnimationState.StartEndDelegate Start;
		public event AnimationState.StartEndDelegate End;
		public event AnimationState.CompleteDelegate Complete;
		internal void OnStart(AnimationState s, int i) { if (Start != null) Start(s, i); }
		internal void OnEnd(AnimationState s, int i) { if (End != null) End(s, i); }
		internal void OnComplete(AnimationState s, int i, int loops) { if (Complete != null) Complete(s, i, loops); }
		public override string ToString() { return Animation == null ? "<none>" : Animation.Name; }
	}

	/// <summary>Tracks of animations: SetAnimation replaces a track's entry, AddAnimation queues one after it.</summary>
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		public AnimationState(AnimationStateData data) { Data = data; }
		public AnimationStateData Data { get; private set; }
		public float TimeScale { get; set; } = 1f;
		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event CompleteDelegate Complete;
		/// <summary>
		/// Event is never raised, as nothing here has event timelines; the runtime raises it for
		/// each key of an animation's event timeline.
		/// </summary>
		public event EventDelegate Event;

		Animation Find(string name)
		{
			var a = Data.SkeletonData.FindAnimation(name);
			// An unknown name makes a one-second animation, where the runtime throws an
			// ArgumentException that the animation was not found.
			return a ?? Data.SkeletonData.AddAnimation(name, 1f);
		}
		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) { return SetAnimation(trackIndex, Find(animationName), loop); }
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			var entry = new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop };
			SetCurrent(trackIndex, entry);
			return entry;
		}
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) { return AddAnimation(trackIndex, Find(animationName), loop, delay); }
		public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
		{
			var entry = new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop, delay = delay };
			var last = GetCurrent(trackIndex);
			if (last == null) { SetCurrent(trackIndex, entry); return entry; }
			while (last.next != null) last = last.next;
			last.next = entry;
			if (delay <= 0f) entry.delay = Math.Max(0f, last.EndTime - last.Time) + delay;
			return entry;
		}
		public void ClearTrack(int trackIndex)
		{
			var current = GetCurrent(trackIndex);
			if (current == null) return;
			tracks[trackIndex] = null;
			current.OnEnd(this, trackIndex);
			if (End != null) End(this, trackIndex);
		}
		public void ClearTracks() { for (int i = 0; i < tracks.Count; i++) ClearTrack(i); }

		void SetCurrent(int index, TrackEntry entry)
		{
			while (tracks.Count <= index) tracks.Add(null);
			var previous = tracks[index];
			if (previous != null)
			{
				previous.OnEnd(this, index);
				if (End != null) End(this, index);
			}
			tracks[index] = entry;
			entry.OnStart(this, index);
			if (Start != null) Start(this, index);
		}

		/// <summary>Advances every track: a finished loop or clip raises Complete; a clip that does not loop then ends
		/// and the queued entry, if any, starts.</summary>
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				var current = tracks[i];
				if (current == null) continue;
				current.Time += delta * current.TimeScale;
				float end = current.EndTime;
				if (end > 0f)
				{
					int loops = (int)(current.Time / end);
					if (loops > current.completedLoops)
					{
						current.completedLoops = loops;
						current.OnComplete(this, i, loops);
						if (Complete != null) Complete(this, i, loops);
					}
				}
				var next = current.next;
				if (next != null)
				{
					if (current.Time >= next.delay)
					{
						next.Time = current.Time - next.delay;
						SetCurrent(i, next);
					}
				}
				else if (!current.Loop && current.Time >= end)
				{
					ClearTrack(i);
				}
			}
		}
	}

	public class Event { public string Name; public int Int; public float Float; public string String; }

	public class Skeleton
	{
		public Skeleton(SkeletonData data) { Data = data; }
		public SkeletonData Data { get; private set; }
		public bool FlipX { get; set; }
		public bool FlipY { get; set; }
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;
		/// <summary>
		/// Any name is kept; the runtime throws when the skeleton data has no skin of that name.
		/// </summary>
		public void SetSkin(string name) { Skin = name; }
		public string Skin { get; private set; }
		/// <summary>
		/// Does nothing, while the runtime puts every bone and slot back to the setup pose.
		/// </summary>
		public void SetToSetupPose() { }
	}
}

namespace Spine.Unity
{
	/// <summary>The trail of ghosts behind a character; drawn by nothing, it only keeps whether it is on.</summary>
	public class SkeletonGhost : MonoBehaviour
	{
		public bool ghostingEnabled = true;
		public float spawnRate = 0.05f;
		public Color32 color = new Color32(0xFF, 0xFF, 0xFF, 0x00);
		public int maximumGhosts = 10;
		public float fadeSpeed = 10f;
	}
}

public class SkeletonDataAsset : UnityEngine.Object
{
	public Spine.SkeletonData skeletonData = new Spine.SkeletonData();
	public Spine.SkeletonData GetSkeletonData(bool quiet) { return skeletonData; }
}

[RequireComponent(typeof(MeshRenderer))]
public class SkeletonRenderer : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName;
	public bool calculateNormals;
	public Spine.Skeleton skeleton;
	public bool valid { get { return skeleton != null; } }
	public virtual void Reset() { Initialize(true); }
	public virtual void Initialize(bool overwrite)
	{
		if (skeleton != null && !overwrite) return;
		// A missing asset is replaced by an empty one, so valid becomes true; spine-unity leaves
		// the renderer without a skeleton.
		if (skeletonDataAsset == null) skeletonDataAsset = new SkeletonDataAsset();
		skeleton = new Spine.Skeleton(skeletonDataAsset.GetSkeletonData(false));
	}
	public virtual void Awake() { Initialize(false); }
}

/// <summary>A skeleton that plays its AnimationState as the frames go by (timeScale scales it).</summary>
public class SkeletonAnimation : SkeletonRenderer
{
	public float timeScale = 1f;
	public bool loop;
	Spine.AnimationState stateValue;
	string animationName;

	public Spine.AnimationState state
	{
		get
		{
			if (stateValue == null) Initialize(false);
			return stateValue;
		}
	}
	public string AnimationName
	{
		get { var e = state.GetCurrent(0); return e == null || e.Animation == null ? null : e.Animation.Name; }
		set
		{
			// Setting the name that is already playing restarts it on track 0; spine-unity returns
			// early when the name equals the one set before.
			animationName = value;
			if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
			else state.SetAnimation(0, value, loop);
		}
	}
	public override void Initialize(bool overwrite)
	{
		if (stateValue != null && !overwrite) return;
		base.Initialize(true);
		stateValue = new Spine.AnimationState(new Spine.AnimationStateData(skeleton.Data));
		if (!string.IsNullOrEmpty(animationName)) stateValue.SetAnimation(0, animationName, loop);
	}
	public virtual void Update() { Update(Time.deltaTime); }
	public virtual void Update(float deltaTime)
	{
		if (!valid) return;
		state.Update(deltaTime * timeScale);
	}
}
