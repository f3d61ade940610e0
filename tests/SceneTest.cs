using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Game;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the engine's part for a test: builds a scene's objects, loads them (Awake and OnEnable
/// after every field is set, as a scene load does), steps frames and sends gestures.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly List<GameObject> loading = new List<GameObject>();
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    protected SceneTest()
    {
        Host.Reset();
        PlayerPrefs.path = Path.GetTempFileName();
        Time.deltaTime = 0.02f;
        Screen.width = 1280;
        Screen.height = 720;
        Screen.dpi = 0f;
    }

    public void Dispose()
    {
        CultureInfo.CurrentCulture = culture;
        Host.Reset();
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>An object of the scene being built; it wakes at the first frame unless inactive.</summary>
    protected GameObject Make(string name, float x = 0f, float y = 0f, float z = 0f, string tag = "Untagged", bool active = true, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.SetActive(false);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = new Vector3(x, y, z);
        if (active) loading.Add(go);
        return go;
    }

    /// <summary>An actor as the levels hold it, standing at (x, y), 2 units tall.</summary>
    protected GameObject Player(string name = "JackBarnett", float x = 0f, float y = 0f)
    {
        GameObject player = Make(name, x, y, 0f, "Player");
        player.AddComponent<Animator>().SetFloat("Height", 2f);
        player.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        player.AddComponent<MecanimPositionFix>();
        player.AddComponent<ActorInput2DHelper>();
        return player;
    }

    /// <summary>The level's SceneConfig, routing input to player1 (and player2).</summary>
    protected PlayerInput Level(GameObject player1, GameObject player2 = null)
    {
        GameObject config = Make("SceneConfig");
        PlayerInput input = config.AddComponent<PlayerInput>();
        input.player1 = player1;
        input.player2 = player2;
        config.AddComponent<SceneConfig>().players = input;
        Box(Make("Floor", 0f, -0.5f), 200f, 1f);
        return input;
    }

    protected static float Direction(GameObject actor) { return actor.GetComponent<Animator>().GetFloat("Direction"); }

    protected static bool Param(GameObject actor, string name) { return actor.GetComponent<Animator>().GetBool(name); }

    protected static BoxCollider Box(GameObject go, float width, float height, float depth = 1f, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, depth);
        box.isTrigger = trigger;
        return box;
    }

    protected void Frames(int count = 1)
    {
        foreach (GameObject go in loading) go.SetActive(true);
        loading.Clear();
        Host.Frames(count);
    }

    protected void Seconds(float seconds) { Frames((int)Math.Round(seconds / Time.deltaTime)); }

    protected static void Tap(Gesture gesture, float screenX = 0f, float screenY = 0f)
    {
        gesture.ScreenPosition = new Vector2(screenX, screenY);
        gesture.SetState(Gesture.GestureState.Recognized);
        gesture.SetState(Gesture.GestureState.Possible);
    }

    protected static void Swipe(PanGesture pan, float dx, float dy)
    {
        pan.LocalDeltaPosition = new Vector3(dx, dy, 0f);
        pan.SetState(Gesture.GestureState.Began);
        pan.SetState(Gesture.GestureState.Recognized);
        pan.LocalDeltaPosition = Vector3.zero;
        pan.SetState(Gesture.GestureState.Possible);
    }
}
