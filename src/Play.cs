/*
 * Tap button that starts or continues the game. A recognized tap plays a click, runs the
 * RegionScale effect and loads a scene 0.2 seconds later. The saved "Level" value picks the label
 * and the target scene.
 */
using Moon.Core;
using Moon.Effects;
using Moon.Gui;
using TouchScript.Gestures;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(TapGesture))]
public class Play : MonoBehaviour
{
	public TextLabel text;
	/// <summary>
	/// Set on the first recognized tap and cleared in PlayGame, so taps in the 0.2-second delay are
	/// ignored.
	/// </summary>
	private bool action;
	
	// Use this for initialization
	void Start ()
	{
		GetComponent<TapGesture>().StateChanged += Tap;
	}
	
	private void Tap (object sender, TouchScript.Events.GestureStateChangeEventArgs args)
	{
		if(action == false && args.State == TouchScript.Gestures.Gesture.GestureState.Recognized) {
			action = true;
			SoundManager.PlaySFX(SoundManager.Load("ButtonPanel"));
			Moon.Core.Singleton<RegionScale>.Instance.Do(gameObject);
			Invoke("PlayGame", 0.2f);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		PersistentData data = Moon.Core.Singleton<PersistentData>.Instance;
		// A saved value of "Start" means no progress yet, shown as PLAY; anything else is shown as
		// CONTINUE.
		if(data.GetValue("Level") == "Start") {
			text.Text = "PLAY";
		}
		else {
			text.Text = "CONTINUE";
		}
	}
	
	private void PlayGame()
	{
		action = false;
		PersistentData data = Moon.Core.Singleton<PersistentData>.Instance;
		if(data.GetValue("Level") == "Start") {
			// With no progress the first gameplay scene is loaded; otherwise the saved scene name.
			Application.LoadLevel("Scn01_01");
		}
		else {
			Application.LoadLevel(data.GetValue("Level"));
		}
	}
}
