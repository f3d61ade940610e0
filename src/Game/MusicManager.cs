/*
 * Switches the single current music track with fades. Play ignores a source whose instance id
 * matches the last request and otherwise starts either a crossfade or a fade-out-then-fade-in
 * coroutine. All coroutines share one TimeRangeVar whose Value() is read as the fade weight each
 * frame until Done(), so Init must run first. A new fade restarts that shared timer.
 */
using System.Collections;
using System.Collections.Generic;
using Moon.Core;
using UnityEngine;

namespace Game
{
	public class MusicManager : Singleton<MusicManager>
	{
		public AudioSource musicTrack;
		public int musicId;
		public bool mixMusic;
		
		private TimeRangeVar mix;
		private float mixValue;
		double schedule;
		
		protected MusicManager()
		{
		}
		
		public void Init()
		{
			// Creates the shared fade timer once, so repeated calls from several areas keep it.
			if(mix == null) {
				mix = new TimeRangeVar(0f, 1f, 1f);
			}
		}
		
		public void Play(AudioSource music)
		{
			// Requests are keyed by instance id, so asking again for the current source does
			// nothing.
			if(musicId != music.GetInstanceID()) {
				musicId = music.GetInstanceID();
				if(mixMusic) {
					StartCoroutine(ChangeMusicMix(music));
				}
				else {
					StartCoroutine(ChangeMusicStop(music));
				}
			}
		}
		
		public void Stop()
		{
			if(musicTrack != null) {
				StartCoroutine(StopMusic());
			}
		}
		
		private IEnumerator ChangeMusicStop(AudioSource music)
        {
			
			mix.Start();
			while( !mix.Done() )
			{
				mixValue = mix.Value();
				if(musicTrack != null) {
					musicTrack.volume = 1f - mixValue;
				}
				yield return null;
			}
			
			if(musicTrack != null) {
				musicTrack.Stop();
			}
			
			musicTrack = music;
			musicTrack.volume = 0f;
			// The new track is scheduled half a second ahead on the audio clock with volume 0,
			// then faded in.
			schedule = AudioSettings.dspTime + 0.5;
			musicTrack.PlayScheduled(schedule);

			mix.Start();
			while( !mix.Done() )
			{
				mixValue = mix.Value();
				musicTrack.volume = mixValue;
				yield return null;
			}
			yield return new WaitForSeconds(1f);
		}
		
		private IEnumerator ChangeMusicMix(AudioSource music)
        {
			// Unlike the stop variant, the new track starts at once under the old one and both
			// volumes move in opposite directions.
			schedule = AudioSettings.dspTime + 0.5;
			music.volume = 0f;
			music.PlayScheduled(schedule);

			mix.Start();
			while( !mix.Done() )
			{
				mixValue = mix.Value();
				if(musicTrack != null) {
					musicTrack.volume = 1f - mixValue;
				}
		        music.volume = mixValue;
				yield return null;
			}
			
			if(musicTrack != null) {
				musicTrack.Stop();
			}
			musicTrack = music;
			yield return new WaitForSeconds(1f);
		}
		
		private IEnumerator StopMusic()
        {
			mix.Start();
			while( !mix.Done() )
			{
				mixValue = mix.Value();
				musicTrack.volume = 1f - mixValue;
				yield return null;
			}
			musicTrack.Stop();
			yield return new WaitForSeconds(0f);
			// Clearing the track lets Stop skip when nothing is playing.
			musicTrack = null;
		}
	}
}
