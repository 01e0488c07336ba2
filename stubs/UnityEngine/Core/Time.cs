// Stand-in for UnityEngine's Time (engine core): every frame is 0.02 s of game time times timeScale; no wall clock.
namespace UnityEngine
{
	public static class Time
	{
		const float Frame = 0.02f;
		static double _time, _real, _fixedSteps;
		static float _delta = Frame;
		internal static bool _inFixed;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime => _inFixed ? fixedDeltaTime : _delta;
		public static float smoothDeltaTime => _delta;
		public static float unscaledDeltaTime => Frame;
		public static float fixedDeltaTime => Frame;
		public static float time => (float)_time;
		public static float realtimeSinceStartup => (float)_real;
		public static int frameCount { get; private set; }

		/// <summary>Advances the clocks by one frame and returns how many fixed steps of game time fell due (one at timeScale 1).</summary>
		internal static int BeginFrame()
		{
			frameCount++;
			_delta = Frame * timeScale;
			_time += _delta;
			_real += Frame;
			_fixedSteps += timeScale;
			int steps = 0;
			for (; _fixedSteps >= 0.999999 && steps < 10; steps++) _fixedSteps -= 1;
			return steps;
		}

		internal static void Reset()
		{
			_time = _real = _fixedSteps = 0;
			_delta = Frame;
			_inFixed = false;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
