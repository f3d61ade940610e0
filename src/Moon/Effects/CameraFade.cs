using System;
using UnityEngine;
using Moon.Core;

namespace Moon.Effects
{
    /// <summary>
    /// A full-screen overlay of one colour drawn in OnGUI: a fade in goes from opaque to clear, a
    /// fade out from clear to opaque. It is kept across level loads, since the callback usually
    /// loads one.
    /// </summary>
    public class CameraFade : MonoBehaviour
    {
        private static CameraFade instance;

        private Texture2D texture;
        private Color color;
        private float fromAlpha;
        private float toAlpha;
        private TimeRangeVar progress;
        private Action onFadeFinish;

        /// <summary>
        /// Starts after delay seconds and calls onFadeFinish once at the end; a new call replaces the
        /// running fade.
        /// </summary>
        public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay = 0f, Action onFadeFinish = null)
        {
            if (instance == null)
            {
                GameObject fade = new GameObject("CameraFade");
                DontDestroyOnLoad(fade);
                instance = fade.AddComponent<CameraFade>();
                instance.texture = new Texture2D(1, 1);
            }
            instance.color = color;
            instance.fromAlpha = isFadeIn ? 1f : 0f;
            instance.toAlpha = isFadeIn ? 0f : 1f;
            // Runs over delay + duration from -delay / duration, so it reads 0 when the delay ends
            // and 1 when the fade does.
            instance.progress = new TimeRangeVar(-delay / duration, 1f, delay + duration);
            instance.progress.Start();
            instance.onFadeFinish = onFadeFinish;
        }

        void OnGUI()
        {
            if (progress == null)
            {
                return;
            }
            color.a = Mathf.Lerp(fromAlpha, toAlpha, progress.Value());
            GUI.color = color;
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), texture, ScaleMode.StretchToFill);
            if (progress.Done() && onFadeFinish != null)
            {
                Action finish = onFadeFinish;
                onFadeFinish = null;
                finish();
            }
        }
    }
}
