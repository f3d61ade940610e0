/*
 * Shows a logo in the middle of the screen at half the screen's width and height, then loads the
 * next scene in build order. Update moves a state counter through wait, fade-in, hold and
 * fade-out, starting each TimeRangeVar once the one before reports Done. OnGUI takes the alpha
 * from the first phase that is not yet done and draws the logo with that alpha.
 */
using UnityEngine;
using Moon.Core;

namespace Moon.Effects
{
    public class Splash : MonoBehaviour
    {
        public Texture2D logo;

        private Rect panel;
        private Color alphaColor;
        private TimeRangeVar waitTime, fadeIn, splashDuration, fadeOut;
        private int state;

        /// <summary>
        /// Alpha ranges for the phases: the wait holds 0, the fade-in goes from 0 to 1, the hold
        /// stays at 1, and the fade-out goes from 1 to 0.
        /// </summary>
        private Splash()
        {
            alphaColor = new Color(1f, 1f, 1f, 1f);
            waitTime = new TimeRangeVar(0f, 0f, 0.5f);
            fadeIn = new TimeRangeVar(0f, 1f, 1f);
            splashDuration = new TimeRangeVar(1f, 1f, 2f);
            fadeOut = new TimeRangeVar(1f, 0f, 0.5f);
            state = 0;
        }

        ~Splash()
        {
            waitTime = null;
            fadeIn = null;
            splashDuration = null;
            fadeOut = null;
        }

        void Start()
        {
            panel = new Rect(0f, 0f, Screen.width, Screen.height);
            panel.width = panel.width * 0.5f;
            panel.height = panel.height * 0.5f;
            // Offsetting by half of the halved size centers the panel: on an 800x600 screen it is
            // 400x300 at (200,150).
            panel.x = panel.width * 0.5f;
            panel.y = panel.height * 0.5f;
            waitTime.Start();
        }

        void Update()
        {
            if (waitTime.Done() && state == 0) {
                fadeIn.Start();
                state = 1;
            }
            if (fadeIn.Done() && state == 1) {
                splashDuration.Start();
                state = 2;
            }
            if (splashDuration.Done() && state == 2) {
                fadeOut.Start();
                state = 3;
            }
            if (fadeOut.Done()) {
                Application.LoadLevel(Application.loadedLevel + 1);
            }
        }

        void OnGUI()
        {
            if (!waitTime.Done()) {
                alphaColor.a = waitTime.Value();
            } else if (!fadeIn.Done()) {
                alphaColor.a = fadeIn.Value();
            } else if (!splashDuration.Done()) {
                alphaColor.a = splashDuration.Value();
            } else if (!fadeOut.Done()) {
                alphaColor.a = fadeOut.Value();
            }
            GUI.color = alphaColor;
            GUI.DrawTexture(panel, logo, ScaleMode.ScaleToFit);
        }
    }
}
