/*
 * Each frame, tests whether the active player stands inside a box built from this object's
 * position and scale. The first entry stops the music, fades to black and then loads the named
 * level.
 */
using Moon.Core;
using UnityEngine;

namespace Game
{
public class ExitArea : MonoBehaviour {
    public string level;
    private GameObject player;
    private Bounds bbox;
    /// <summary>
    /// Set before the fade starts, so later frames cannot start a second exit.
    /// </summary>
    private bool exiting = false;

	// Use this for initialization
	private void Start() {
        bbox.SetMinMax(transform.position, transform.position);
        bbox.Expand(transform.localScale);
	}
	
	// Update is called once per frame
	private void Update() {
        player = GameManager.Instance.players.GetActivePlayer();
        if (player != null && bbox.Contains(player.transform.position) && !exiting) {
            ExitLevel();            
        }
	}

    private void ExitLevel() {
        exiting = true;
        MusicManager.Instance.Stop();
        Moon.Effects.CameraFade.StartAlphaFade(Color.black, false,  2.0f, 2.0f,
            () => { Application.LoadLevel (level); });
    }
}

}
