// Stand-in for the Unity engine, which can't run here: input that the host sets, the GUI labels
// that it reads, game time, and the attributes that scripts carry.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { A, D, S, W, LeftShift, Mouse0, Mouse1 }

    public static class Input
    {
        /// <summary>
        /// The pointer's pixel, origin bottom left.
        /// </summary>
        public static Vector3 mousePosition;
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        /// <summary>
        /// Holds these keys and buttons, and no others, from the next frame on.
        /// </summary>
        public static void Hold(ICollection<KeyCode> keys)
        {
            pressed.UnionWith(keys);
            pressed.ExceptWith(held);
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return pressed.Contains(KeyCode.Mouse0 + button); }

        internal static void EndFrame() { pressed.Clear(); }
    }

    public static class GUI
    {
        /// <summary>
        /// The labels of the current frame, for the host to read.
        /// </summary>
        public static List<string> labels = new List<string>();

        public static void Label(Rect position, string text) { labels.Add(text); }

        // GUI positions count from the top left of the screen.
        static bool Pointing(Rect position) { return position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)); }

        public static bool Button(Rect position, string text) { return Input.GetMouseButtonDown(0) && Pointing(position); }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (!Input.GetMouseButton(0) || !Pointing(position))
            {
                return value;
            }
            return leftValue + (Input.mousePosition.x - position.x) / position.width * (rightValue - leftValue);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return 1 / 60f; } }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class SerializeField : System.Attribute
    {
    }

    public class AddComponentMenu : System.Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
