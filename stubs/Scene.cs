// Stand-in for the Unity engine's scene objects and frame loop, written from what the game's
// scripts call. It does no rendering or physics simulation: objects live in one list, and
// Engine.Step advances them by a delta time in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        protected virtual bool Alive => true;

        /// <summary>
        /// Only GameObjects in this queue are torn down at the end of Step, so destroying a
        /// component here leaves it in place, unlike Unity, which removes that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        // A destroyed object compares equal to null and converts to false, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || !a.Alive, bNull = ReferenceEquals(b, null) || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        protected override bool Alive => !destroyed;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        protected override bool Alive => gameObject;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Advance())
            {
                Engine.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double wakeAt;

        // Runs to the next yield and notes when to resume: the next frame for null, after that many
        // simulated seconds for WaitForSeconds.
        internal bool Advance()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            frame = Engine.frame;
            wakeAt = routine.Current is WaitForSeconds wait ? Engine.now + wait.seconds : 0;
            return true;
        }

        internal bool Due => Engine.frame > frame && Engine.now >= wakeAt - 1e-6;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual float Reach => 0f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Reach => radius;
    }

    public static class Physics
    {
        /// <summary>
        /// Every collider counts as a sphere of its Reach around its transform's position, with no
        /// center offset or scale; Reach is 0 for all but SphereCollider. Unity tests each
        /// collider's own shape and size.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.Colliders().Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.Reach).ToArray();
    }

    /// <summary>
    /// The host's frame loop: one Step advances the scene by a delta time.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static int frame;
        internal static double now;

        /// <summary>Empties the scene and restarts the clock.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            touching.Clear();
            frame = 0;
            now = 0;
        }

        public static void Step(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            // Unity also sends Awake and OnEnable and runs LateUpdate and FixedUpdate; this loop
            // sends none of them, only Start before a behaviour's first Update, then Update,
            // OnTriggerEnter and OnDestroy.
            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Running().ToList())
            {
                if (behaviour && behaviour.enabled)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                // A destroyed object's coroutines end with it.
                if (!coroutine.owner || coroutine.Due && !coroutine.Advance())
                {
                    coroutines.Remove(coroutine);
                }
            }
            foreach (AI.NavMeshAgent agent in Live<AI.NavMeshAgent>().Where(a => a.enabled).ToList())
            {
                agent.Move(deltaTime);
            }
            Touch();
            foreach (GameObject gone in destroyQueue.OfType<GameObject>().SelectMany(o => o.Tree()).Distinct().ToList())
            {
                foreach (MonoBehaviour behaviour in gone.components.OfType<MonoBehaviour>())
                {
                    Send(behaviour, "OnDestroy");
                }
                gone.destroyed = true;
                objects.Remove(gone);
            }
            destroyQueue.Clear();
        }

        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
        static IEnumerable<MonoBehaviour> Running() => Live<MonoBehaviour>().Where(b => b.enabled);
        internal static IEnumerable<Collider> Colliders() => Live<Collider>().Where(c => c.enabled);

        // OnTriggerEnter goes to both objects when two enabled colliders begin to overlap.
        static void Touch()
        {
            // Unity sends trigger messages only when a collider is a trigger and a Rigidbody is
            // involved, and it also sends OnTriggerStay and OnTriggerExit. Here neither condition
            // applies, and only entry is sent.
            List<Collider> colliders = Colliders().ToList();
            HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();
            for (int a = 0; a < colliders.Count; a++)
            {
                for (int b = a + 1; b < colliders.Count; b++)
                {
                    Collider first = colliders[a], second = colliders[b];
                    if (first.gameObject != second.gameObject && Vector3.Distance(first.transform.position, second.transform.position) <= first.Reach + second.Reach)
                    {
                        overlapping.Add((first, second));
                    }
                }
            }
            foreach ((Collider first, Collider second) in overlapping.Where(pair => !touching.Contains(pair)))
            {
                foreach ((Collider self, Collider other) in new[] { (first, second), (second, first) })
                {
                    foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        Send(behaviour, "OnTriggerEnter", other);
                    }
                }
            }
            touching = overlapping;
        }

        // Unity finds its messages by name, private ones included.
        static void Send(MonoBehaviour behaviour, string message, params object[] args) => Call(behaviour, message, m => true, args);

        internal static void Call(MonoBehaviour behaviour, string name, Func<MethodInfo, bool> fits, object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == name && fits(m));
            try
            {
                method?.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
