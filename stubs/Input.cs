// Stand-in for UnityEngine.Input, Camera, Screen and Display: only what src/ and example/ call.
// The host sets the pointer, buttons, keys and monitors through the stand-in-only members.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { F1 = 282, F2 = 283, F5 = 286 }

    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly bool[] pressed = new bool[3];
        static readonly bool[] released = new bool[3];
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();

        /// <summary>In screen pixels, origin bottom left.</summary>
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return pressed[button]; }
        public static bool GetMouseButtonUp(int button) { return released[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysPressed.Contains(key); }

        // Stand-in only: the host's pointer and keyboard. A Down or Up lasts one frame.
        public static void SetMousePosition(Vector2 position) { mousePosition = position; }

        public static void SetMouseButton(int button, bool down)
        {
            if (held[button] == down) return;
            held[button] = down;
            (down ? pressed : released)[button] = true;
        }

        public static void PressKey(KeyCode key) { keysPressed.Add(key); }

        internal static void EndFrame()
        {
            Array.Clear(pressed);
            Array.Clear(released);
            keysPressed.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(held);
            mousePosition = Vector3.zero;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in PlayerLoop.FindActive<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        /// <summary>An orthographic camera over Screen.width x Screen.height.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(
                centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                centre.z + position.z);
        }
    }

    public struct RectInt
    {
        public int x, y, width, height;
        public RectInt(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct DisplayInfo
    {
        public string name;
        public int width;
        public int height;
        public RectInt workArea;
    }

    public class Display
    {
        public static Display[] displays
        {
            get
            {
                var all = new Display[Screen.monitors.Count];
                for (int i = 0; i < all.Length; i++) all[i] = new Display();
                return all;
            }
        }
    }

    public static class Screen
    {
        internal static List<DisplayInfo> monitors = Default();

        /// <summary>
        /// Both sizes come from the first monitor in the list, whatever the window is; Unity gives
        /// the size of the game's own screen or window instead.
        /// </summary>
        public static int width { get { return monitors[0].width; } }
        public static int height { get { return monitors[0].height; } }

        public static void GetDisplayLayout(List<DisplayInfo> displayLayout)
        {
            displayLayout.Clear();
            displayLayout.AddRange(monitors);
        }

        /// <summary>Stand-in only: the monitors the host has; two side by side unless told.</summary>
        public static void SetMonitors(params DisplayInfo[] layout) { monitors = new List<DisplayInfo>(layout); }

        static List<DisplayInfo> Default()
        {
            return new List<DisplayInfo>
            {
                new DisplayInfo { name = "Monitor 1", width = 1920, height = 1080, workArea = new RectInt(0, 0, 1920, 1080) },
                new DisplayInfo { name = "Monitor 2", width = 1920, height = 1080, workArea = new RectInt(1920, 0, 1920, 1080) },
            };
        }

        internal static void Reset() { monitors = Default(); }
    }
}
