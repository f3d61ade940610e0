using UnityEngine;
using Game;

public class ParticleSound : MonoBehaviour
{
	public string soundName = string.Empty;
	public float timeToPlay;
	
	private ParticleSystem particles;
	private SoundEffects sound;
	private bool played;
	private float lastTime;

	// Use this for initialization
	void Start ()
	{
		particles = GetComponent<ParticleSystem>();
		sound = GetComponent<SoundEffects>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Plays the sound once per cycle, when the system's time passes timeToPlay.
		if( !played && particles.time > timeToPlay) 
		{
			played = true;
			sound.PlaySoundFX(soundName);
		}
		// Re-arms when the time wraps back to the start of a new loop.
		if( played && particles.time < lastTime) 
		{
			played = false;
		}
		lastTime = particles.time;
	}
}
