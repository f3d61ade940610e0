using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;

/// <summary>
/// A class that controls a UI button on a wave object.
/// The button either modifies the height or the width of the wave.
/// </summary>
public class WaveButton : MonoBehaviour
{
	//*** VARIABLES
	//wave that the button controls
	public GameObject wave;
	//if true, this button controls the width of the wave.
	public bool xAxis = true;
	//increase or decrease the size of the wave
	public bool increase = true;
	//the amount the wave changes in size
	public float increment = 0.2f;
	//the min and max width of the wave
	public Vector2 xRange = Vector2.zero;
	/// <summary>
	/// X is the minimum and Y the maximum; both default to zero, so a growing button never acts
	/// until set.
	/// </summary>
	public Vector2 yRange = Vector2.zero;
	//vector representing the scale of the wave
	private Vector3 scale = Vector3.zero;

	//*** METHODS

	/// <summary>
	/// On start, add a tap listener.
	/// </summary>
	void Start ()
	{
		// The sound plays even when a limit blocks the change.
		GetComponent<TapGesture> ().StateChanged += Tap;

		//determine what scale reaction the button controls by the planar orientation
		if (xAxis)
		{
			if (increase)
				scale.Set (increment, 0.0f, 0.0f);
			else
				scale.Set (-increment, 0.0f, 0.0f);
		} else
		{
			if (increase)
				scale.Set (0, 0, increment);
			else
				scale.Set (0, 0, -increment);
		}
	}

	/// <summary>
	/// Tap response.
	/// Modifies the scale of the wave
	/// </summary>
	void Tap (object sender, GestureStateChangeEventArgs args)
	{
		// Only the Ended state applies a step; without this check every state change of one tap
		// would fire.
		if (args.State == Gesture.GestureState.Ended)
		{
			//play button sound
			SoundManager.PlaySFX (SoundManager.Load ("ButtonPanel"));

			//an xAxis button only modifies the x scale of the wave and visa vera
			if (xAxis)
			{
				// The limit is exclusive: a step that would land exactly on the bound is refused.
				// With x at 1.0, increment 0.2 and xRange.y 1.2, the tap is ignored.
				if (increase)
				{
					//enforce the maximum size
					if (wave.transform.localScale.x + increment < xRange.y)
						wave.transform.localScale += scale;
				}
				else
				{
					//enforce the minimum size
					if (wave.transform.localScale.x - increment > xRange.x)
						wave.transform.localScale += scale;
				}
			} else
			{
				// The "y" settings drive the wave's local z scale, not y, so yRange bounds z.
				if (increase)
				{
					//enforce the maximum size
					if (wave.transform.localScale.z + increment < yRange.y)
						wave.transform.localScale += scale;
				}
				else
				{
					//enforce the minimum size
					if (wave.transform.localScale.z - increment > yRange.x)
						wave.transform.localScale += scale;
				}
			}
		}
	}
}
