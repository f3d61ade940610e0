/*
 * Per-scene setup: registers this scene's PlayerInput with GameManager, fades in from black and
 * saves the scene name as the level to continue.
 */
using Moon.Core;
using Moon.Effects;
using UnityEngine;

namespace Game
{
	public class SceneConfig : MonoBehaviour
	{
		public PlayerInput players;
		
		private Color alphaColor;
		private TimeRangeVar fadeIn;
		
		void Awake()
		{
			// Done in Awake so scripts that read GameManager's players in Start find them.
			if(players != null) {
				GameManager.Instance.players = players;
			}
			CameraFade.StartAlphaFade(Color.black, true, 2f);
		}
		
		void Start()
		{
			// The start and menu scenes are not saved, so continuing always resumes a gameplay
			// scene.
			if(Application.loadedLevelName != "Start" && Application.loadedLevelName != "Menu") {
				PersistentData data = Moon.Core.Singleton<PersistentData>.Instance;
				data.SetValue("Level", Application.loadedLevelName);
				data.Save();
			}
		}
		
		void OnApplicationPause(bool pauseStatus)
        {
            // Pausing the application quits it.
            if(pauseStatus) {
                Application.Quit();
            }
        }
	}
}
