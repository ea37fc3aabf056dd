// Stand-in for the Unity engine: the player loop, and what a host needs to run a scene and read its screen.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static int frame;

        // Each frame: Awake for all, then Start for all, then Update, coroutines and LateUpdate,
        // only for objects active in the hierarchy
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                Input.BeginFrame();
                List<MonoBehaviour> behaviours = GameObject.all.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
                Run(behaviours, b => !b.awoken, b => { b.awoken = true; b.Call("Awake"); });
                Run(behaviours, b => b.awoken && !b.started, b => { b.started = true; b.Call("Start"); });
                Run(behaviours, b => b.started, b => b.Call("Update"));
                Run(behaviours, b => b.started, b => b.RunCoroutines());
                Run(behaviours, b => b.started, b => b.Call("LateUpdate"));
                Input.EndFrame();
            }
        }

        private static void Run(List<MonoBehaviour> behaviours, System.Func<MonoBehaviour, bool> due, System.Action<MonoBehaviour> call)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour && behaviour.gameObject.activeInHierarchy && due(behaviour)) call(behaviour);
            }
        }

        // Destroys the whole scene, so that a new one can be built
        public static void Unload()
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
            {
                if (gameObject) gameObject.DestroyTree();
            }
            frame = 0;
            Input.Reset();
        }

        // What the screen shows now, a line each
        public static List<string> Screen()
        {
            List<string> lines = new List<string>();
            foreach (GameObject gameObject in GameObject.all.Where(g => g.activeInHierarchy))
            {
                string name = gameObject.name;
                foreach (Component c in gameObject.components)
                {
                    if (c is TextMeshProUGUI text && text.enabled && !string.IsNullOrEmpty(text.text)) lines.Add($"text {name}: {text.text.Trim().Replace("\n", " | ")}");
                    else if (c is Button button && button.enabled) lines.Add($"button {name}");
                    else if (c is Image image && image.enabled) lines.Add($"image {name}: {SpriteName(image.sprite)}");
                    else if (c is SpriteRenderer renderer) lines.Add($"sprite {name}: {SpriteName(renderer.sprite)} at {gameObject.transform.position}");
                }
                int clones = gameObject.transform.children.Count(t => t.gameObject.activeSelf && t.name.EndsWith("(Clone)"));
                if (clones > 0) lines.Add($"{name}: {clones} clones");
            }
            Camera camera = Camera.main;
            if (camera != null) lines.Add($"camera at {camera.transform.position} angle {camera.transform.eulerAngles.x:0.0}");
            return lines;
        }

        private static string SpriteName(Sprite sprite)
        {
            return sprite == null ? "none" : sprite.name;
        }
    }
}
