// Stand-in for the Unity engine: Input, Touch and Event (part of stubs/UnityEngine). No device: keys are pressed only by the player's commands.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly List<KeyCode> down = new List<KeyCode>();
        static readonly List<KeyCode> up = new List<KeyCode>();

        // Presses a key for the next frame: GetKey/GetKeyDown are true during that frame, GetKeyUp during the one after.
        public static void PressKey(KeyCode key)
        {
            if (!down.Contains(key))
                down.Add(key);
        }

        // Called by the frame loop at the end of every frame.
        internal static void EndFrame()
        {
            up.Clear();
            up.AddRange(down);
            down.Clear();
        }

        internal static IReadOnlyList<KeyCode> KeysDown => down;

        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;

        public static Vector3 mousePosition => Vector3.zero;

        public static int touchCount => 0;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            return default;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
    }

    // Event.current describes the first keyboard key pressed in this frame (isKey false when there is none).
    public sealed class Event
    {
        public KeyCode keyCode { get; set; }
        public bool isKey => keyCode != KeyCode.None;

        public static Event current
        {
            get
            {
                foreach (KeyCode k in Input.KeysDown)
                    if (k < KeyCode.Mouse0)
                        return new Event { keyCode = k };
                return new Event();
            }
        }
    }
}
