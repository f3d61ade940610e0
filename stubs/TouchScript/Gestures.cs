// Stand-in for the TouchScript gesture library (TouchScript.Gestures, TouchScript.Events): only the
// members the game's scripts call. No touches are read: the host drives a gesture by setting its
// state (SetState), with its screen position or pan delta set first, which raises StateChanged.
using System;
using TouchScript.Events;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class Gesture : MonoBehaviour
    {
        public enum GestureState { Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended }

        public event EventHandler<GestureStateChangeEventArgs> StateChanged;

        public GestureState State { get; private set; }

        public Vector2 ScreenPosition { get; set; }

        public void SetState(GestureState state)
        {
            GestureState previous = State;
            State = state;
            if (StateChanged != null) StateChanged(this, new GestureStateChangeEventArgs(state, previous));
        }
    }

    public class TapGesture : Gesture
    {
    }

    public class PanGesture : Gesture
    {
        public Vector3 LocalDeltaPosition { get; set; }
    }
}

namespace TouchScript.Events
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public GestureStateChangeEventArgs(Gestures.Gesture.GestureState state, Gestures.Gesture.GestureState previousState)
        {
            State = state;
            PreviousState = previousState;
        }

        public Gestures.Gesture.GestureState State { get; private set; }
        public Gestures.Gesture.GestureState PreviousState { get; private set; }
    }
}
