/*
 * Turns touch input into player commands: a tap sets a world target and picks walk or run, and a
 * swipe picks roll, up or down. Tap compares against the previous tap's time to detect double
 * taps. Pan sums the deltas of each event along the dominant axis and decides on the action when
 * the gesture is recognized.
 */
using UnityEngine;
using Moon.Core;
using TouchScript.Gestures;

namespace Game
{
	[RequireComponent(typeof(TapGesture))]
	public class CameraTap : MonoBehaviour
	{
		private PlayerInput playerInput;
		private Vector3 targetPosition;
		private TapGesture tapGesture;
		private PanGesture panGesture;
		private float directionH;
		private float directionV;
		private float accumulateH;
		private float accumulateV;
		private float tapTime;
		// Use this for initialization
		void Start ()
		{
			targetPosition = Vector3.zero;
			GetComponent<TapGesture>().StateChanged += Tap;
			GetComponent<PanGesture>().StateChanged += Pan;
			playerInput = GameManager.Instance.players;
		}
		
		private void Tap(object sender, TouchScript.Events.GestureStateChangeEventArgs args)
		{
			if(GameManager.Instance.IsInputAllowed() && GameManager.Instance.PlayerCanMove())
			{
				if(args.State == Gesture.GestureState.Recognized)
				{
					tapGesture = sender as TapGesture;				
					// Converts the tap's screen position to world space through this camera.
					targetPosition = camera.ScreenToWorldPoint(tapGesture.ScreenPosition);
						
					if(playerInput != null)
					{
						playerInput.SetTarget(targetPosition);
					}
					
					// A second tap within 0.3 seconds runs only if the target is more than 1.5
					// units horizontally from the camera. A close double tap calls neither Run nor
					// Walk.
					if(Time.time - tapTime < 0.3f)
					{
					if(Mathf.Abs(targetPosition.x - transform.position.x) > 1.5f)
					playerInput.Run();
					}
					else
					{
					playerInput.Walk();
					}
					
					tapTime = Time.time;
				}
			}
		}
		
		private void Pan(object sender, TouchScript.Events.GestureStateChangeEventArgs args)
		{
			if(GameManager.Instance.IsInputAllowed())
			{				
			panGesture = sender as PanGesture;
			
			if(args.State == Gesture.GestureState.Began)
			{
				accumulateH = 0;
				accumulateV = 0;
				directionH = 0;
				directionV = 0;
			}
			
			// Each event's delta counts only toward its larger axis, so a diagonal drag is split
			// between the axes frame by frame.
			if(Mathf.Abs(panGesture.LocalDeltaPosition.x) > Mathf.Abs(panGesture.LocalDeltaPosition.y))
			{
			accumulateH += Mathf.Abs(panGesture.LocalDeltaPosition.x);
			directionH += panGesture.LocalDeltaPosition.x;
			}
			else
			{
			accumulateV += Mathf.Abs(panGesture.LocalDeltaPosition.y);
			directionV += panGesture.LocalDeltaPosition.y;
			}
			
			if(args.State == Gesture.GestureState.Recognized)
			{
			if(accumulateH > 1 || accumulateV > 1)
			{
				// Horizontal swipes roll in either direction; vertical ones call Down for zero or
				// negative y and Up otherwise.
				if(accumulateH > accumulateV)
				{
					if(directionH <= 0)
					{
					playerInput.Roll();
					}
					else
					{
					playerInput.Roll();
					}
				}
				else
				{
					if(directionV <= 0)
					{
						playerInput.Down();
					}
					else
					{
						playerInput.Up();
					}
				}
			}
			
			// Cleared on recognition, so the next swipe starts from zero even without a Began
			// event.
			accumulateH = 0;
			accumulateV = 0;
			directionH = 0;
			directionV = 0;
			}
			}
		}
	}
}
