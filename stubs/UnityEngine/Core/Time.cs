// Stands in for the Unity engine: Time, kept by EngineLoop's frames.
namespace UnityEngine
{
	public static class Time
	{
		internal static double scaledTime;
		internal static double unscaledTimeValue;
		internal static double fixedTimeValue;
		internal static float frameDeltaTime;
		internal static float frameUnscaledDeltaTime;
		internal static bool inFixedStep;
		internal static int frame;
		static float scale = 1f;

		/// <summary>Scaled time at the start of this frame, in seconds.</summary>
		public static float time { get { return inFixedStep ? (float)fixedTimeValue : (float)scaledTime; } }

		/// <summary>The last frame's scaled length; the fixed step inside FixedUpdate.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; } }

		public static float unscaledDeltaTime { get { return frameUnscaledDeltaTime; } }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return scale; }
			set
			{
				if (value < 0f) { Debug.LogError("Time.timeScale is out of range. The value cannot be negative."); return; }
				scale = value;
			}
		}

		internal static void Reset()
		{
			scaledTime = unscaledTimeValue = fixedTimeValue = 0.0;
			frameDeltaTime = frameUnscaledDeltaTime = 0f;
			inFixedStep = false;
			frame = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
