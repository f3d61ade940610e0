/*
 * Plays a named sound effect at this object's position at full volume and pitch.
 */
using UnityEngine;

namespace Game
{
	public class SoundEffects : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
		}
		
		public void PlaySoundFX(string sound)
		{
			SoundManager.PlaySFX(SoundManager.Load(sound), 1f, 1f, transform.position);
		}
	}
}
