/*
 * Plays a click sound and sends this button's digit, nchar, to the Calculator on each recognized
 * tap.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;

public class CalculatorButton : MonoBehaviour
{	
	public Calculator calc;
	public int nchar = 0;
	
	void Start () {
		GetComponent<TapGesture>().StateChanged += Tap;
	}
	
	void Tap(object sender, GestureStateChangeEventArgs args)
	{
		if (args.State == Gesture.GestureState.Recognized)
		{
			SoundManager.PlaySFX(SoundManager.Load("ButtonPanel"));
			
			calc.PushChar(nchar);
		}
	}
}
