// Stand-in for Unity's Time: a clock that Host.RunFrame advances by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedTime { get { return time; } }
		public static float fixedDeltaTime { get { return Host.FrameTime; } set { } }
		public static float realtimeSinceStartup { get { return time; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}
}
