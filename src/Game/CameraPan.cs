/*
 * Moves an orthographic camera either by smoothly following a target or by touch panning, and
 * keeps its view inside a box. Pan stores a displacement and pauses following. Update either
 * refills that displacement from the follow target or lets the timer resume following. It then
 * clamps the displacement against the world box, applies it and decays it. The displacement field
 * is the step that Pan and Update share.
 */
using UnityEngine;
using Moon.Core;
using TouchScript.Gestures;

namespace Game
{
	[RequireComponent(typeof(PanGesture))]
	public class CameraPan : MonoBehaviour
	{
		public BoxCollider worldLimits;		
		public GameObject specialTarget = null;
		public float followSmoothTime = 1.0f;
		public bool allowCameraPan = false;

		private PlayerInput playerInput;
		private GameObject followTarget;
		private float wSize;
		private float hSize;
		private Vector3 displacement;
		private Vector3 minCam;
		private Vector3 maxCam;
		private Vector3 minWorld;
		private Vector3 maxWorld;
		private Vector3 velocity;
		private Vector3 targetPosition;
		private bool followMode;
		private TimeRangeVar timer;
		private PanGesture panGesture;
		
		// Use this for initialization
		void Start ()
		{
            velocity = Vector3.zero;
            targetPosition = Vector3.zero;
            timer = new TimeRangeVar(0, 1, 3);
			wSize = 0;
			hSize = 0;
			displacement = Vector3.zero;		
			minCam = Vector3.zero;
			maxCam = Vector3.zero;
			// World limits as min and max corners on the x y plane, taken from the box's center
			// and size; z is flattened to 0.
			minWorld = new Vector3(worldLimits.center.x - (worldLimits.size.x * 0.5f), worldLimits.center.y - (worldLimits.size.y * 0.5f), 0);
			maxWorld = new Vector3(worldLimits.center.x + (worldLimits.size.x * 0.5f), worldLimits.center.y + (worldLimits.size.y * 0.5f), 0);
			GetComponent<PanGesture>().StateChanged += Pan;
			playerInput = GameManager.Instance.players;
			followTarget = playerInput.GetActivePlayer();
            // Follow mode starts only if there is an active player.
            followMode = (followTarget != null);
		}
		
		private void Pan(object sender, TouchScript.Events.GestureStateChangeEventArgs args)
		{
            if (GameManager.Instance.IsInputAllowed() && allowCameraPan)
			{
			if(args.State == Gesture.GestureState.Began   ||
				args.State == Gesture.GestureState.Changed ||
				args.State == Gesture.GestureState.Recognized)
			{
				panGesture = sender as PanGesture;
				displacement = panGesture.LocalDeltaPosition;
				// Inverted so the camera moves opposite to the finger, which drags the scene along
				// with it.
				displacement *= -1;

				// clear follow mode
				followMode = false;
				// Restarting the timer delays Update's return to follow mode.
				timer.Start();
			}
            }
			else
			{
			// Any gesture event while panning is not allowed hands control back to following.
			followMode = true;
			}
		}
		
		// Update is called once per frame
		void Update ()
		{
		if(specialTarget == null)
		{
			followTarget = playerInput.GetActivePlayer();
		}
		else
		{
			followTarget = specialTarget;
		}

		if(followMode && followTarget != null)
		{		
			// SmoothDamp gives this frame's step toward the target; velocity carries over between
			// frames.
			targetPosition = Vector3.SmoothDamp(transform.position, followTarget.transform.position, ref velocity, followSmoothTime);
			displacement = targetPosition - transform.position;
			displacement.z = 0;
		}
		else
		{
			// Advances the timer; once it is done, following resumes if there is a target.
			timer.Value();
			if(timer.Done())
			{
				followMode = (followTarget != null);
			}
		}

		// Half extents of the view: orthographicSize 5 with aspect 1.6 gives 8 wide by 5 high.
		wSize = camera.orthographicSize * camera.aspect;
		hSize = camera.orthographicSize;
		minCam.Set(transform.camera.transform.position.x - wSize, transform.camera.transform.position.y - hSize, 0.0f);
		maxCam.Set(transform.camera.transform.position.x + wSize, transform.camera.transform.position.y + hSize, 0.0f);
			
		// Each check shrinks the step so the view edge lands on the world edge. For example, a
		// view left edge at -18, a world min of -20 and a step of -3 give a step of -2.
		if(minCam.x + displacement.x < minWorld.x)
		{
			displacement.x = minWorld.x - minCam.x;
		}
		if(maxCam.x + displacement.x > maxWorld.x)
		{
			displacement.x = maxWorld.x - maxCam.x;
		}
		if(minCam.y + displacement.y < minWorld.y)
		{
			displacement.y = minWorld.y - minCam.y;
		}
		if(maxCam.y + displacement.y > maxWorld.y)
		{
			displacement.y = maxWorld.y - maxCam.y;
		}
		
		// Applying the step and then scaling it by 0.9 makes a pan glide to a stop, and below a
		// length of 0.01 it snaps to zero. In follow mode the step is recomputed every frame
		// instead.
		if(displacement.sqrMagnitude > 0.0001)
		{
			transform.camera.transform.position = transform.camera.transform.position + displacement;
			displacement *= 0.9f;
		}
		else
		{
			displacement = Vector3.zero;
		}
		}
	}
}
