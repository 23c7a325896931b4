// Stand-in for Unity (UnityEngine, UnityEngine.UI): only the members called here; no physics, rendering or sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;

        public static void Destroy(Object obj, float t = 0) => Engine.Later(t, () => Engine.scene.Remove(obj as GameObject));

        /// <summary>
        /// Copies only name, tag and position, and the copy is always active; Unity clones every
        /// component, keeps the original's active state and appends (Clone) to the name.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            new GameObject(original.name) { tag = original.tag, transform = { position = position } };
    }

    public class GameObject : Object {
        public string tag;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new();

        public GameObject(string name){
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new(){
            components.Add(new T { gameObject = this });
            return (T)components.Last();
        }

        public void SendMessage(string methodName, object value){
            if(activeSelf) components.ForEach(c => Engine.Call(c, methodName, value));
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component { public Vector3 position; }

    public class MonoBehaviour : Component {
        public void Invoke(string methodName, float time) => Engine.Later(time, (Action)Delegate.CreateDelegate(typeof(Action), this, methodName));
        public void CancelInvoke() => Engine.pending.RemoveAll(p => p.action.Target == this);
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public void AddForce(Vector2 force) => velocity = new(velocity.x + force.x * 0.02f, velocity.y + force.y * 0.02f);
    }

    public class AudioSource : Component {
        /// <summary>
        /// Prints the object's name instead of playing audio.
        /// </summary>
        public void Play() => Console.WriteLine("Sound: " + gameObject.name);
    }

    public class Collision2D(GameObject other) {
        public GameObject gameObject = other;
        public Transform transform => gameObject.transform;
    }

    public record struct Vector2(float x, float y);
    public record struct Vector3(float x, float y, float z);
    public struct Quaternion { public static Quaternion identity; }

    public record struct Color(float r, float g, float b, float a) {
        public static Color green => new(0, 1, 0, 1);
        public static Color red => new(1, 0, 0, 1);
    }

    public static class Time { public static float time, deltaTime; }

    public static class Input {
        public static Dictionary<string, float> axes = new();
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    }

    public static class Random {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    public static class Application {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class PlayerPrefs {
        public static bool HasKey(string key) => File.Exists(key + ".pref");
        /// <summary>
        /// Reads a file named after the key and throws when it is missing, where Unity returns 0.
        /// </summary>
        public static float GetFloat(string key) => float.Parse(File.ReadAllText(key + ".pref"));
        public static void SetFloat(string key, float value) => File.WriteAllText(key + ".pref", value.ToString());
    }

    public static class Engine {
        public static readonly List<GameObject> scene = new();
        internal static List<(float time, Action action)> pending = new();
        private static HashSet<Component> started = new();

        public static void NewScene(){
            scene.Clear();
            pending.Clear();
        }

        public static void Frame(float seconds){
            Time.deltaTime = seconds;
            Time.time += seconds;
            var scripts = scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            scripts.Where(started.Add).ToList().ForEach(s => Call(s, "Start"));
            scripts.ForEach(s => Call(s, "Update"));
            var due = pending.Where(p => p.time <= Time.time).ToList();
            pending.RemoveAll(due.Contains);
            due.ForEach(p => p.action());
            Input.axes.Clear();
        }

        internal static void Later(float seconds, Action action) => pending.Add((Time.time + seconds, action));

        /// <summary>
        /// Only non-public instance methods are found, so a public Start, Update or message handler
        /// is never called, unlike Unity.
        /// </summary>
        internal static void Call(object target, string methodName, params object[] args) =>
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(target, args);
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
        public Color color;
    }
}
