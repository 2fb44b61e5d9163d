// Stand-in for Unity's Profiler (UnityEngine.Profiling): only its namespace is imported by the scripts.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
