using UnityEngine;

namespace Moon.Gui
{
    /// <summary>
    /// Scales its object by relativeScale, relative to the scale it had at start, every frame.
    /// </summary>
    public class Region : MonoBehaviour
    {
        public float relativeScale = 1f;

        private Vector3 originalScale;

        void Start()
        {
            originalScale = transform.localScale;
        }

        void LateUpdate()
        {
            transform.localScale = originalScale * relativeScale;
        }
    }
}
