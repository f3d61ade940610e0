/*
 * Splash screen that fades in and, unless in developer mode, fades out and loads the next scene
 * once a timer is done. Developer mode instead swaps which objects are active and stays on this
 * scene.
 */
using Moon.Effects;
using Moon.Core;
using UnityEngine;

namespace Game
{
	public class StartGame : MonoBehaviour
    {
        public bool developerMode;
        public GameObject disableOnDeveloperMode;
        public GameObject enableOnDeveloperMode;
        
        private TimeRangeVar timer;
        private bool inTransition;

        void Awake()
        {
            // Keeps the device screen awake.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            CameraFade.StartAlphaFade(Color.black, true, 1f);
        }

        void Start()
        {
            if(developerMode) {
                if(disableOnDeveloperMode != null) {
                    disableOnDeveloperMode.SetActive(false);
                }
                if(enableOnDeveloperMode != null) {
                    enableOnDeveloperMode.SetActive(true);
                }
            }
            else {
                timer = new TimeRangeVar(0f, 1f, 3f);
                timer.Start();
            }
        }

        void Update()
        {
            if(!developerMode) {
                // Value() is read each frame before Done() is checked.
                timer.Value();
                // inTransition makes the fade-out start only once even though the timer stays
                // done.
                if(timer.Done() && !inTransition) {
                    inTransition = true;
                    CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, Transition);
                }
            }
        }
        
        void Transition()
        {
            // Loads the scene after this one by build index.
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
}
