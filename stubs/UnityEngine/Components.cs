// Stand-in for the game engine (UnityEngine, Unity 4 API): animator, renderers, text, particles,
// audio, camera and GUI, with only the members the game's scripts call. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An animator with no controller: it keeps its parameters, and the host sets the current
    /// state and its tag (Play), as a controller's transitions would.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        string state = "";
        string stateTag = "";

        public int layerCount = 1;
        public bool applyRootMotion;

        /// <summary>FNV-1a: the same name always gives the same id.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }

        /// <summary>A trigger stays set (GetBool reads it) until ResetTrigger.</summary>
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }

        public void SetLayerWeight(int layer, float weight) { weights[layer] = weight; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(state, stateTag); }

        /// <summary>Host side: makes stateName (on the base layer) the current state, with its tag.</summary>
        public void Play(string stateName, string tag = "")
        {
            state = stateName;
            stateTag = tag;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state, string tag)
        {
            this.state = state;
            nameHash = Animator.StringToHash("Base Layer." + state);
            tagHash = Animator.StringToHash(tag);
        }

        public int nameHash { get; }
        public int tagHash { get; }

        /// <summary>True for the state's short name or its full path, "Base Layer.Name".</summary>
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public float time;
        public float duration = 5f;
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public bool IsAlive() { return isPlaying; }

        /// <summary>Time runs while playing, looping over the duration.</summary>
        internal void Advance(float deltaTime)
        {
            if (isPlaying) time = (time + deltaTime) % duration;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void PlayScheduled(double time) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.time; } }
    }

    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(
                eye.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                eye.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                eye.z + position.z);
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public enum ScaleMode { StretchToFill, ScaleToFit }

    public static class GUI
    {
        public static Color color = Color.white;

        public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode = ScaleMode.StretchToFill) { }
    }
}
