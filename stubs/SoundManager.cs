// Stand-in for the sound manager asset (the global SoundManager class): only the members the game's
// scripts call. Clips come through Resources; effects and music play on two AudioSources of a
// kept SoundManager object. Nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>The music of each connection, by level name; the scene (the host) sets them.</summary>
    public static readonly Dictionary<string, AudioClip> connections = new Dictionary<string, AudioClip>();

    static SoundManager instance;
    AudioSource effects;
    AudioSource music;

    static SoundManager Instance
    {
        get
        {
            if (instance == null) {
                GameObject go = new GameObject("SoundManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SoundManager>();
                instance.effects = go.AddComponent<AudioSource>();
                instance.music = go.AddComponent<AudioSource>();
            }
            return instance;
        }
    }

    /// <summary>Host side: the sources effects and music play on.</summary>
    public static AudioSource Effects { get { return Instance.effects; } }
    public static AudioSource Music { get { return Instance.music; } }

    public static AudioClip Load(string name) { return Resources.Load(name) as AudioClip; }

    public static void PlaySFX(AudioClip clip) { PlaySFX(clip, 1f, 1f, Vector3.zero); }

    public static void PlaySFX(AudioClip clip, float volume, float pitch, Vector3 position)
    {
        if (clip == null) {
            Debug.LogError("SoundManager: no clip to play");
            return;
        }
        AudioSource source = Instance.effects;
        source.transform.position = position;
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }

    public static void PlayConnection(string levelName)
    {
        AudioClip clip;
        if (!connections.TryGetValue(levelName, out clip)) {
            Debug.LogError("SoundManager: no connection named " + levelName);
            return;
        }
        Instance.music.clip = clip;
        Instance.music.Play();
    }

    public static void StopMusic() { Instance.music.Stop(); }
}
