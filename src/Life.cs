using UnityEngine;

namespace GameClient
{
    /// <summary>The player's lives: a tap costs one, a merge gives one back, up to Max.</summary>
    public class Life : MonoBehaviour
    {
        public const int Max = 5;
        public int Value;
    }
}
