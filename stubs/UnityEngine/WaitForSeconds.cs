// Stand-in for Unity's WaitForSeconds (UnityEngine): a coroutine yield that waits this many seconds of
// scaled time (Time.time).
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
