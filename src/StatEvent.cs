using UnityEngine;

namespace GameClient
{
    /// <summary>Events counted by the statistics service.</summary>
    public enum StatEvent
    {
        进入新手引导,
        跳过新手引导,
        通过新手引导
    }

    /// <summary>Reports to the statistics service, which is not part of this program: a log line.</summary>
    public static class StatEventExtensions
    {
        public static void Trigger(this StatEvent statEvent) => Debug.Log("stat " + statEvent);
    }
}
