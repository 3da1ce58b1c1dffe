// Stand-in for the Unity engine, not Unity itself: objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of everything in a scene; a destroyed object equals null and is false.</summary>
    public class Object
    {
        public string name { get; set; }

        internal virtual bool destroyed => false;

        public static GameObject Instantiate(GameObject original)
        {
            var copy = original.Copy(null);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = original.Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Destroys a GameObject and its children at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object o) => base.Equals(o);

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool gone;

        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal override bool destroyed => gone;

        /// <summary>
        /// activeInHierarchy is internal here, while Unity's GameObject.activeInHierarchy is
        /// public.
        /// </summary>
        internal bool activeInHierarchy => activeSelf && !gone && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        /// <summary>A copy of this object, its components with their field values and its children.</summary>
        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Where(c => !(c is Transform)))
                copy.components.Add(c.CopyTo(copy));
            foreach (Transform child in transform)
                child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void Remove()
        {
            gone = true;
            Engine.objects.Remove(this);
            foreach (Transform child in transform)
                child.gameObject.Remove();
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        internal override bool destroyed => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            // Fields are copied as they are, so a field pointing at something inside the original
            // still points at the original. Unity points such references at the matching object in
            // the copy.
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            c.awoken = c.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public virtual bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal readonly IEnumerator routine;

        internal Coroutine(IEnumerator routine) => this.routine = routine;
    }

    public class MonoBehaviour : Behaviour
    {
        List<Coroutine> coroutines = new List<Coroutine>();
        List<(string method, float next, float rate)> invokes = new List<(string, float, float)>();

        /// <summary>Runs the routine to its first yield; it resumes after Update each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            if (routine.MoveNext())
                coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => coroutines.Remove(routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));

        /// <summary>Due invokes, then the coroutines that are not waiting on an unfinished operation.</summary>
        internal void Resume()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var (method, next, rate) = invokes[i];
                if (Time.time >= next)
                {
                    invokes[i] = (method, next + rate, rate);
                    Engine.Send(this, method);
                }
            }
            foreach (var c in coroutines.ToList())
            {
                if (c.routine.Current is AsyncOperation op && !op.isDone)
                    continue;
                if (!c.routine.MoveNext())
                    coroutines.Remove(c);
            }
        }

        internal override Component CopyTo(GameObject owner)
        {
            var c = (MonoBehaviour)base.CopyTo(owner);
            c.coroutines = new List<Coroutine>();
            c.invokes = new List<(string, float, float)>();
            return c;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here. Unity's RangeAttribute keeps them in its min and max
        /// fields, which only the Inspector uses.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
