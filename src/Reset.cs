/*
 * Tap button that clears saved progress by writing "Start" as the level, which makes Play show
 * PLAY again.
 */
using Moon.Core;
using Moon.Effects;
using Moon.Gui;
using TouchScript.Gestures;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(TapGesture))]
public class Reset : MonoBehaviour {

	/// <summary>
	/// Blocks repeated taps until ResetGame runs 0.2 seconds after the tap.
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
			Invoke("ResetGame", 0.2f);
		}
	}

	private void ResetGame()
	{
		action = false;
		PersistentData data = Moon.Core.Singleton<PersistentData>.Instance;
		data.SetValue("Level", "Start");
		data.Save();
	}
}
