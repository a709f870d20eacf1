// Stand-in for Unity, the host, which can't be had here: only the members the scripts call, and
// Engine.Frame(), a small frame loop in the host's place. One unit is one pixel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) =>
            (this.x, this.y, this.width, this.height) = (x, y, width, height);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed sixtieth of a second in this stub, unlike Unity, where deltaTime is the measured
        /// time of the last frame.
        /// </summary>
        public const float deltaTime = 1f / 60;
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void Destroy(Object obj)
        {
            // Marks the object at once in this stub, unlike Unity, which destroys it only after
            // the current frame's update.
            obj.destroyed = true;
            (obj as GameObject)?.components.ForEach(component => component.destroyed = true);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            // A new GameObject gets a RectTransform here, unlike Unity, which gives it a plain
            // Transform.
            transform = AddComponent<RectTransform>();
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // Awake waits for the next Engine.Frame here, unlike Unity, which calls Awake
                // inside AddComponent on an active object.
                Engine.added.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this };
            coroutine.routines.Push(routine);
            coroutine.Step();
            Engine.running.Add(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field here, unaffected by parent or scale, unlike Unity, where position is the
        /// world position worked out through the parents.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;
        public Transform root => parent == null ? this : parent.root;

        public Vector3 TransformPoint(Vector3 point) =>
            new Vector3(position.x + point.x * localScale.x, position.y + point.y * localScale.y, position.z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; } = new GameObject("Main Camera").AddComponent<Camera>();

        /// <summary>
        /// Returns the point unchanged in this stub, unlike Unity, which projects it through the
        /// camera to pixels.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class AudioClip : Object { }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal bool done;
        internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object waitingFor;

        /// <summary>Unless it waits for a Coroutine or WaitForSeconds, runs on to a yield that waits.</summary>
        internal void Step()
        {
            if (waitingFor is Coroutine other && !other.done
                || waitingFor is WaitForSeconds wait && (wait.seconds -= Time.deltaTime) > 0)
            {
                return;
            }
            while (routines.Count > 0)
            {
                IEnumerator routine = routines.Peek();
                if (!routine.MoveNext())
                {
                    routines.Pop();
                }
                else if (routine.Current is IEnumerator nested)
                {
                    routines.Push(nested);
                }
                else
                {
                    waitingFor = routine.Current;
                    return;
                }
            }
            done = true;
        }
    }

    public static class Engine
    {
        internal static readonly List<MonoBehaviour> added = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>Awake, then Start, on each behaviour added since the last frame; then a step of each coroutine.</summary>
        public static void Frame()
        {
            List<Coroutine> steps = running.ToList();
            List<MonoBehaviour> woken = added.Where(behaviour => !behaviour.destroyed).ToList();
            added.Clear();
            woken.ForEach(behaviour => Call(behaviour, "Awake"));
            foreach (MonoBehaviour behaviour in woken)
            {
                if (Call(behaviour, "Start") is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            steps.Where(coroutine => !coroutine.owner.destroyed).ToList().ForEach(coroutine => coroutine.Step());
            running.RemoveAll(coroutine => coroutine.done || coroutine.owner.destroyed);
        }

        private static object Call(MonoBehaviour behaviour, string name) => behaviour.GetType()
            .GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(behaviour, null);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour { }

    public class Button : Behaviour { }
}
