// The start: plays the engine's part for level Scn01_01. It builds the level's scene in code, steps
// frames, sends a tap and a quick second tap through the camera's tap gesture, and prints what the
// game's scripts did after each step.
using System;
using Game;
using Moon.Core;
using Moon.Gui;
using TouchScript.Gestures;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Set by BuildLevel when the level loads and read by Tap and Print, so neither may run before
    /// the first Host.Frame has built the level.
    /// </summary>
    static GameObject jack;
    static GameObject view;
    static TextLabel label;

    static void Main()
    {
        // Camera.aspect and ScreenToWorldPoint divide by these, which gives an aspect of 1280 /
        // 720, about 1.78.
        Screen.width = 1280;
        Screen.height = 720;
        // Application.Load looks up the build index in this list, so Scn01_01 loads as level 2.
        Host.levels = new[] { "Start", "Menu", "Scn01_01" };
        Host.levelBuilder = BuildLevel;
        // This only marks the level as pending. The frame below loads it at its end, destroying
        // every object that is not kept and calling BuildLevel, so the built objects first get
        // Start on the frame after.
        Application.LoadLevel("Scn01_01");
        Host.Frame();

        // Time.deltaTime is 0.02 s, so the loading frame ends at t = 0.02 and steps 1 to 7 reach t
        // = 1.42. The first tap comes at that moment and the second at t = 1.52.
        for (int step = 1; step <= 12; step++) {
            if (step == 8) Tap(960f, 360f);
            if (step == 9) Tap(960f, 360f);
            // A step is 0.2 s, but the second tap comes 0.1 s after the first: a double tap.
            Host.Frames(step == 8 ? 5 : 10);
            Print();
        }
    }

    /// <summary>Scn01_01 as its scene holds it. Objects wake once all their fields are set.</summary>
    static void BuildLevel(string level)
    {
        // With the box centred on the object, a centre at y -0.5 and a height of 1 put the floor's
        // top at y 0, where Jack stands.
        GameObject floor = Make("Floor", new Vector3(0f, -0.5f, 0f));
        floor.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 1f);

        jack = Make("JackBarnett", Vector3.zero);
        jack.tag = "Player";
        Animator animator = jack.AddComponent<Animator>();
        animator.SetFloat("Height", 2f);
        animator.Play("Idle");
        jack.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        jack.AddComponent<MecanimPositionFix>();
        jack.AddComponent<ActorInput2DHelper>();

        GameObject config = Make("SceneConfig", Vector3.zero);
        PlayerInput players = config.AddComponent<PlayerInput>();
        players.player1 = jack;
        config.AddComponent<SceneConfig>().players = players;

        GameObject limits = Make("WorldLimits", Vector3.zero);
        BoxCollider worldLimits = limits.AddComponent<BoxCollider>();
        // The trigger box spans x -30 to 30 and y -2 to 10 around the camera's start height of 4.
        worldLimits.center = new Vector3(0f, 4f, 0f);
        worldLimits.size = new Vector3(60f, 12f, 1f);
        worldLimits.isTrigger = true;

        view = Make("Camera", new Vector3(0f, 4f, -10f));
        view.AddComponent<Camera>();
        view.AddComponent<CameraTap>();
        view.AddComponent<CameraPan>().worldLimits = worldLimits;

        label = Make("Label", Vector3.zero).AddComponent<TextLabel>();
        Commander intro = Make("Intro", Vector3.zero).AddComponent<Commander>();
        intro.actors = new[] { jack };
        intro.avatarsTop = new GameObject[0];
        intro.avatarsBottom = new GameObject[0];
        intro.targets = new GameObject[0];
        intro.labels = new[] { label };
        intro.commands = new[] { "DisableInput", "Actor 0", "Say Hello", "WaitTime 1", "AllowInput" };

        // Objects are activated in this list's order and only after every one of them exists, so
        // the references set above are already in place.
        foreach (GameObject go in new[] { floor, jack, config, limits, view, label.gameObject, intro.gameObject }) go.SetActive(true);
    }

    static GameObject Make(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        return go;
    }

    static void Tap(float x, float y)
    {
        TapGesture tap = view.GetComponent<TapGesture>();
        // This is set before the state change because handlers of StateChanged may read it when it
        // is raised. With the camera still at (0, 4), ScreenToWorldPoint maps (960, 360) to about
        // (4.44, 4).
        tap.ScreenPosition = new Vector2(x, y);
        // Recognized is the same value as Ended in the gesture stub. SetState raises StateChanged
        // at once, so handlers run here, between frames. Going back to Possible lets the next tap
        // change the state again.
        tap.SetState(Gesture.GestureState.Recognized);
        tap.SetState(Gesture.GestureState.Possible);
        Console.WriteLine("tap at screen ({0}, {1})", x, y);
    }

    static void Print()
    {
        Animator animator = jack.GetComponent<Animator>();
        // Parameters that were never set read as 0 and false in the stub, so Direction prints 0.00
        // and Run prints False until a script sets them.
        Console.WriteLine("t={0:F2}s label=\"{1}\" input={2} Direction={3:F2} Run={4} camera={5} Level={6}",
            Time.time, label.Text, GameManager.Instance.IsInputAllowed(), animator.GetFloat("Direction"),
            animator.GetBool("Run"), view.transform.position, PersistentData.Instance.GetValue("Level"));
    }
}
