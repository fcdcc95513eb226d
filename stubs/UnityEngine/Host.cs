// Stand-in for the Unity engine: time, input, log, quit, screen and the immediate-mode GUI, as a
// console host feeds and reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        // The host runs one physics step a frame, so both are the same.
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        C,
        Escape,
        M,
        R,
        V
    }

    /// <summary>
    /// Axes, keys and buttons as the host sets them for each frame; names of keys are lower case.
    /// </summary>
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();

        public static void NextFrame(Dictionary<string, float> frameAxes, HashSet<string> frameHeld)
        {
            heldBefore = held;
            held = frameHeld;
            axes = frameAxes;
        }

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !heldBefore.Contains(buttonName);
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(key.ToString().ToLower());
        // Up is the frame after the key was last held.
        public static bool GetKeyUp(string name) => heldBefore.Contains(name) && !held.Contains(name);
        public static bool GetKeyUp(KeyCode key) => GetKeyUp(key.ToString().ToLower());
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        // Recorded for the host, which stops after the frame.
        public static bool isQuitting;

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
    }

    public static class GUILayout
    {
        // No renderer here: the text drawn last is kept for the host to show.
        public static string lastLabel;

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void Label(string text)
        {
            lastLabel = text;
        }

        public static void EndArea()
        {
        }
    }
}
