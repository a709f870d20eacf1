using UnityEngine;

namespace GameClient
{
    /// <summary>One square of the board and its number.</summary>
    public class Cell : MonoBehaviour
    {
        public int Value;
        public int Row;
        public int Column;
        public Gird Gird;

        public void OnClick() => Gird.Tap(this);
    }
}
