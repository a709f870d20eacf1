using UnityEngine;

namespace UI
{
    /// <summary>The tutorial's dark overlay with one screen rectangle left clear.</summary>
    public class QuadMask : MonoBehaviour
    {
        public Camera Camera;
        /// <summary>The screen rectangle left clear, as the renderer reads it.</summary>
        public Rect Clear;

        public void Set(Rect rect) => Clear = rect;
    }
}
