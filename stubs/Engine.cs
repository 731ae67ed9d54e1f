// Stand-in for the Unity engine (not the real engine): the engine's own side, which a game never calls
// (the scenes in the build, the frame loop, input, clicks), and the static services the game reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine {
    /// <summary>What the engine does around the game: called by the host (the example, the tests).</summary>
    public static class Engine {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly HashSet<string> releasedButtons = new HashSet<string>();
        internal static string activeScene = "";
        internal static string pendingScene;

        internal static T Register<T>(T component, GameObject owner) where T : Component {
            component.gameObject = owner;
            owner.components.Add(component);
            components.Add(component);
            return component;
        }

        /// <summary>Adds a scene to the build: its name and the code that fills it, as its scene file would.</summary>
        public static void AddScene(string name, Action fill) { scenes[name] = fill; }

        /// <summary>One frame: a pending scene load, new behaviours' Start, FixedUpdate, Update, coroutines.</summary>
        public static void Step(float seconds = 0.02f) {
            if (pendingScene != null) {
                Unload();
                activeScene = pendingScene;
                pendingScene = null;
                scenes[activeScene]();
            }

            Time.unscaledDeltaTime = seconds;
            Time.unscaledTime += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            // A Start may activate objects whose behaviours then start in the same frame.
            for (var fresh = Live().Where(mb => !mb.started).ToArray(); fresh.Length > 0; fresh = Live().Where(mb => !mb.started).ToArray()) {
                foreach (var mb in fresh) {
                    mb.started = true;
                    mb.Call("Start");
                }
            }
            foreach (var mb in Live()) mb.Call("FixedUpdate");
            foreach (var mb in Live()) mb.Call("Update");
            foreach (var c in coroutines.ToArray()) {
                if (c.Owner.destroyed || !c.Owner.gameObject.activeInHierarchy) c.Done = true;
                else if (!c.Done && !c.IsWaiting) c.MoveNext();
            }
            coroutines.RemoveAll(c => c.Done);
            releasedButtons.Clear();
        }

        /// <summary>Runs frames for that many seconds of unscaled time.</summary>
        public static void Run(float seconds) {
            for (float t = 0; t < seconds - 1e-4f; t += 0.02f) Step();
        }

        /// <summary>The button is released in the next frame (Input.GetButtonUp).</summary>
        public static void ReleaseButton(string name) { releasedButtons.Add(name); }

        /// <summary>Clicks a button, which only works when it is active and interactable.</summary>
        public static bool Click(Button button) {
            if (!button.gameObject.activeInHierarchy || !button.enabled || !button.interactable) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>Empties the scene and the build, and sets time, input and the application back.</summary>
        public static void Reset() {
            Unload();
            scenes.Clear();
            activeScene = "";
            pendingScene = null;
            releasedButtons.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Application.isEditor = false;
            Application.isPlaying = true;
        }

        private static IEnumerable<MonoBehaviour> Live() =>
            components.OfType<MonoBehaviour>().ToArray().Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy);

        private static void Unload() {
            foreach (var go in components.Select(c => c.gameObject).Distinct().ToArray()) {
                if (!go.destroyed) Object.Destroy(go);
            }
            coroutines.Clear();
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static float unscaledTime { get; set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input {
        public static bool GetButtonUp(string buttonName) => Engine.releasedButtons.Contains(buttonName);
    }

    /// <summary>The host may set isEditor, isPlaying and persistentDataPath.</summary>
    public static class Application {
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; } = true;
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PlanetGolf");

        public static bool CanStreamedLevelBeLoaded(string levelName) => Engine.scenes.ContainsKey(levelName);
    }

    public static class Debug {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>Editor drawing: draws nothing.</summary>
    public static class Gizmos {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }

    public static class SceneManager {
        /// <summary>The scene is emptied and the new one filled at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
