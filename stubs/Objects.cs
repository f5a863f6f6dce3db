// Stand-in for the Unity engine (UnityEngine), which no registry serves: its objects, the transform
// hierarchy, coroutines and the frame loop, with only the members that the game's scripts and the
// example call. Engine is the stand-in's own: the host builds a scene and runs frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; } = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (value != activeSelf) Engine.Say(name, value ? "shown" : "hidden");
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.Euler(0, 0, 0);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        /// <summary>Turns by Euler angles in local space.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Start(new Engine.Routine { owner = this, body = routine });

        public void StartCoroutine(string methodName) => Engine.Start(new Engine.Routine
        {
            owner = this, name = methodName, body = (IEnumerator)Engine.Call(this, methodName)
        });

        /// <summary>Stops only the routines of this behaviour that were started by this name.</summary>
        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
    }

    /// <summary>
    /// The stand-in's frame loop, as Unity runs it, and its one output: a line stamped with Time.time
    /// for each change that a player would see or hear.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public float resumeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;

        /// <summary>Empties the scene and sets the clock, input and cursor back, for a new scene.</summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            frameCount = 0;
            Time.time = 0;
            Input.Clear();
            Cursor.lockState = CursorLockMode.None;
        }

        /// <summary>
        /// One frame: Start once, then Update, on each behaviour of an active object; then the
        /// coroutines whose wait has run out; then the clock moves on and the one-frame input clears.
        /// </summary>
        public static void Step()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (gameObject.activeSelf == false) continue;
                    if (behaviour.started == false)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && Time.time >= routine.resumeAt) Resume(routine);
            }
            frameCount++;
            Time.time = frameCount * Time.deltaTime;
            Input.Clear();
        }

        internal static object Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(behaviour, null);
        }

        /// <summary>Runs a new routine at once, up to its first yield.</summary>
        internal static void Start(Routine routine)
        {
            routines.Add(routine);
            Resume(routine);
        }

        static void Resume(Routine routine)
        {
            if (routine.body.MoveNext()) routine.resumeAt = Time.time + ((WaitForSeconds)routine.body.Current).seconds;
            else routines.Remove(routine);
        }

        internal static void Say(string who, string what) => Console.WriteLine(FormattableString.Invariant($"[{Time.time:0.00}] {who}: {what}"));
    }
}
