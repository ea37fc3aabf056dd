// Stand-in for the Unity engine: time, input, logging, a top-down camera, box raycasts, sprites and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        // A fixed step: 50 frames a second of game time
        public static float deltaTime { get { return 0.02f; } }

        internal static float time { get { return Host.frame * deltaTime; } }
    }

    public enum KeyCode { None, Space, W, A, S, D }

    public static class Input
    {
        private static readonly HashSet<int> pressed = new HashSet<int>();
        private static readonly HashSet<int> down = new HashSet<int>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) { return down.Contains(button); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        // WASD as the two axes
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal") return Axis(KeyCode.D, KeyCode.A);
            if (axisName == "Vertical") return Axis(KeyCode.W, KeyCode.S);
            // Unity throws an ArgumentException for an axis name it has not set up; here any other
            // name gives 0, and only W, A, S and D drive the two axes.
            return 0f;
        }

        private static float Axis(KeyCode positive, KeyCode negative)
        {
            return (GetKey(positive) ? 1f : 0f) - (GetKey(negative) ? 1f : 0f);
        }

        // For the host: the button is down in the next frame only
        public static void PressMouseButton(int button) { pressed.Add(button); }

        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld) held.Add(key);
            else held.Remove(key);
        }

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() { down.Clear(); }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            held.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    // A plain stand-in: the camera looks straight down, and a screen point is an offset from it on the board
    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's Camera.main is the first enabled camera tagged MainCamera; here it is the first
        /// Camera found, whatever its tag.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 eye = transform.position;
            return new Ray(new Vector3(eye.x + pos.x, eye.y, eye.z + pos.y), new Vector3(0f, -1f, 0f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(position.x - eye.x, position.z - eye.z, eye.y - position.y);
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);

        // Distance along the ray to the box of this size around the object, or -1
        internal float Intersect(Ray ray)
        {
            // The box is axis-aligned around transform.position; Unity's BoxCollider also applies
            // its center, rotation and scale.
            Vector3 low = transform.position - size * 0.5f;
            Vector3 high = transform.position + size * 0.5f;
            float near = 0f;
            float far = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis];
                float d = ray.direction[axis];
                if (Math.Abs(d) < 1e-6f)
                {
                    if (o < low[axis] || o > high[axis]) return -1f;
                    continue;
                }
                float t1 = (low[axis] - o) / d;
                float t2 = (high[axis] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside the box keeps near at 0 and hits at distance 0, whereas
            // Unity's raycasts do not detect a collider the ray starts inside.
            return near <= far ? near : -1f;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        // A plain stand-in: the nearest active BoxCollider that the ray crosses
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (GameObject gameObject in GameObject.all)
            {
                BoxCollider box = gameObject.GetComponent<BoxCollider>();
                if (box == null || !gameObject.activeInHierarchy) continue;
                float distance = box.Intersect(ray);
                if (distance >= 0f && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }

    // Art assets are named blanks
    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute() { }
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
