using System.Collections;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Engine
{
	public class FrameLoopTests
	{
		public FrameLoopTests() { Host.Reset(); }

		/// <summary>
		/// Adds one letter per message so the log shows the order they ran in.
		/// </summary>
		class Probe : FrameRateMonoBehaviour
		{
			public string log = "";
			void Awake() { log += "A"; }
			void OnEnable() { log += "E"; }
			void Start() { log += "S"; }
			protected override void DoUpdate() { log += "U"; }
		}

		[Fact]
		public void AwakeStartAndTheBaseClassUpdateRunInOrder()
		{
			var probe = new GameObject("probe").AddComponent<Probe>();
			probe.FrameRate = 2;
			// Awake and OnEnable run inside AddComponent; Start waits for the first frame.
			Assert.Equal("AE", probe.log);
			Host.RunFrames(4);
			// Start runs once. With FrameRate 2, four frames give two DoUpdate calls.
			Assert.Equal("AESUU", probe.log);
		}

		[Fact]
		public void InvokeReenablesAfterTheDelay()
		{
			var go = new GameObject("panel");
			var auto = go.AddComponent<AutoDisable>();
			auto.EnableInDelayedSeconds = 0.5f;
			Host.RunFrames(1);
			// The first frame already disables the panel.
			Assert.False(go.activeSelf);
			Host.RunSeconds(0.3f);
			Assert.False(go.activeSelf);
			// Together the two waits make 0.6 s, which passes the 0.5 s delay; 0.3 s alone did
			// not.
			Host.RunSeconds(0.3f);
			Assert.True(go.activeSelf);
		}

		[Fact]
		public void CoroutineTweenMovesOverFramesToItsEnd()
		{
			var go = new GameObject("tween");
			var tween = go.AddComponent<tk2dTweenPosition>();
			tween.From = Vector3.zero;
			tween.To = new Vector3(10, 0, 0);
			tween.Duraction = 1f;
			Host.RunFrames(2);
			// After two frames the tween is part way, strictly between its ends.
			Assert.InRange(go.transform.localPosition.x, 0.01f, 9.99f);
			Host.RunSeconds(1.5f);
			Assert.Equal(10f, go.transform.localPosition.x, 3);
		}

		[Fact]
		public void InstantiateCopiesTheHierarchyAndPointsInnerReferencesAtTheCopies()
		{
			var root = new GameObject("root");
			var child = new GameObject("child");
			child.transform.parent = root.transform;
			var follow = root.AddComponent<PositionFollow>();
			follow.Target = child.transform;
			var copy = Object.Instantiate(root);
			Assert.Equal("root(Clone)", copy.name);
			var copied = copy.GetComponent<PositionFollow>();
			// The copy's reference points at the copy's own child, not at the original's.
			Assert.Same(copy.transform.Find("child"), copied.Target);
			Object.Destroy(copy);
			// Destroy takes effect at the end of the frame: until then the object still compares
			// non-null, and after one frame == reports it destroyed.
			Assert.True(copy != null);
			Host.RunFrames(1);
			Assert.True(copy == null);
		}

	}
}
