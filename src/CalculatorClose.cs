/*
 * Closes the calculator on a recognized tap on this object: it plays a sound, resets the
 * calculator, lets the player move again and swaps the calculator GUI back to the panel.
 */
using UnityEngine;
using TouchScript.Gestures;
using Moon.Core;
using Game;

public class CalculatorClose : MonoBehaviour
{
	public Calculator calc;
	public GameObject calcPanel;
	public GameObject calcGUI;

	void Start()
	{
		GetComponent<TapGesture>().StateChanged += Tap;
	}

	private void Tap(object sender, TouchScript.Events.GestureStateChangeEventArgs args)
	{
		// Only the Recognized state acts; the other gesture states are ignored.
		if(args.State == TouchScript.Gestures.Gesture.GestureState.Recognized)
		{		
			SoundManager.PlaySFX(SoundManager.Load("ButtonPanelFail"));
			calc.Reset();
			GameManager.Instance.players.movePlayer = true;
			calcPanel.SetActive(true);
			calcGUI.SetActive(false);
		}
	}
}
