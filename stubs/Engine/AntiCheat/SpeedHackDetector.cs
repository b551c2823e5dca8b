// Stand-in for Anti-Cheat Toolkit's SpeedHackDetector: it compares the game clock with the machine's clock while
// detection runs, and calls the detection callback when the game runs faster than real time would allow.
// The host's frames run on a fixed step, not the wall clock, so the check is off unless a test turns it on.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public class SpeedHackDetector : MonoBehaviour
	{
		static SpeedHackDetector instance;
		Action onDetected;
		float startGameTime;
		DateTime startWallTime;
		public float interval = 1f;
		public byte maxFalsePositives = 3;
		public bool IsRunning { get; private set; }
		/// <summary>The game seconds that may pass per wall second before it counts as a speed hack (0: off).</summary>
		public static float AllowedSpeedFactor = 0f;

		public static SpeedHackDetector Instance { get { return instance; } }

		public static void StartDetection(Action callback)
		{
			if (instance == null)
			{
				var go = new GameObject("Speed Hack Detector");
				instance = go.AddComponent<SpeedHackDetector>();
			}
			instance.onDetected = callback;
			instance.startGameTime = Time.realtimeSinceStartup;
			instance.startWallTime = DateTime.UtcNow;
			instance.IsRunning = true;
		}
		public static void StopDetection() { if (instance != null) { instance.IsRunning = false; instance.onDetected = null; } }
		public static void Dispose() { if (instance != null) Destroy(instance.gameObject); instance = null; }

		void Update()
		{
			if (!IsRunning || AllowedSpeedFactor <= 0f) return;
			double wall = (DateTime.UtcNow - startWallTime).TotalSeconds;
			double game = Time.realtimeSinceStartup - startGameTime;
			if (game > interval && game > wall * AllowedSpeedFactor)
			{
				IsRunning = false;
				if (onDetected != null) onDetected();
			}
		}
		void OnDestroy() { if (instance == this) instance = null; }
	}
}
