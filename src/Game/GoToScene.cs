/*
 * Loads the configured scene when this object's tap gesture is recognized, after first storing the
 * optional state string in GameManager.gameState.
 */
using Moon.Core;
using TouchScript.Gestures;
using UnityEngine;

namespace Game
{
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(TapGesture))]
public class GoToScene : MonoBehaviour {
    public string scene = string.Empty;
    public string state = string.Empty;

    // Use this for initialization
    private void Start () {
        GetComponent<TapGesture>().StateChanged += Tap;
	}

    private void Tap(object sender, TouchScript.Events.GestureStateChangeEventArgs args)
    {
        if (args.State == TapGesture.GestureState.Recognized)
        {
            // An empty state leaves the existing game state untouched, so the next scene still
            // sees the previous value.
            if (state != string.Empty) {
                GameManager.Instance.gameState = state;
            }
            Application.LoadLevel(scene);
        }
    }

}

}
