// Stand-in for Unity's Time (UnityEngine): the frame clock that Host.Step advances; time and deltaTime are
// scaled by timeScale (0 pauses), the unscaled ones are not.
namespace UnityEngine
{
    public static class Time
    {
        internal static double scaledTime;
        static float scale = 1f;

        public static float time => (float)scaledTime;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            scaledTime += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }
}
