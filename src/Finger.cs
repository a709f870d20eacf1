using UnityEngine;

namespace UI
{
    /// <summary>The tutorial's pointing finger; its rect is the area that takes the player's taps.</summary>
    public class Finger : MonoBehaviour
    {
        /// <summary>The size of the area that takes taps.</summary>
        public Vector2 BlockSize { set => ((RectTransform)transform).sizeDelta = value; }

        public void MoveTo(Vector3 position) => transform.position = position;

        /// <summary>Makes the whole screen, the root canvas, the area that takes taps.</summary>
        public void FullScreen()
        {
            MoveTo(transform.root.position);
            BlockSize = ((RectTransform)transform.root).sizeDelta;
        }
    }
}
