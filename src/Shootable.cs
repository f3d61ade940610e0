/*
 * Tap target that asks the player to shoot at its position and forwards hits to a mantis no more
 * than once per hit-timer run. Update advances that timer and stops it when done, which arms Hit
 * again.
 */
using Game;
using Moon.Core;
using TouchScript.Gestures;
using UnityEngine;

public class Shootable : MonoBehaviour
{
	public ActorInput2DHelper player;
	public Mantis mantis;
	
	private TimeRangeVar hitTime;
	
	// Use this for initialization
	void Start () 
	{
		GetComponent<TapGesture>().StateChanged += Tap;
		hitTime = new TimeRangeVar(0f, 1f, 3f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Value() is read each frame before Done(); stopping clears Started so the next Hit goes
		// through.
		if(hitTime.Started()) {
			hitTime.Value();
			if(hitTime.Done()) {
				hitTime.Stop();
			}
		}
	}
	
	private void Tap (object sender, TouchScript.Events.GestureStateChangeEventArgs args)
	{
		if(args.State == TouchScript.Gestures.Gesture.GestureState.Recognized) {
		    player.Shot(transform.position);
		}
	}
	
	public void Hit()
	{
		// While the timer runs further hits are ignored.
		if(!hitTime.Started()) {
			hitTime.Start();
			mantis.Hit();
		}
	}
}
