// Stand-in for Unity's object model (Object, GameObject, Component, MonoBehaviour, Transform,
// RectTransform): only the members that the game, its new classes and host/ call.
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
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies the object with its children and components; references that led into the
        /// original hierarchy point at the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = original.CloneTree(parent, map);
            copy.name = original.name + "(Clone)";
            // Copies only public instance fields, by assignment, so a list or array field is
            // shared with the original; Unity copies serialized fields, private SerializeField
            // ones included, and gives the copy its own lists.
            foreach (var pair in map.ToList())
                if (pair.Key is Component from)
                    foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        object value = f.GetValue(from);
                        f.SetValue(pair.Value, value != null && map.TryGetValue(value, out object to) ? to : value);
                    }
            if (!Engine.building) copy.WakeTree();
            return copy;
        }

        /// <summary>Removes a component; the rest of its object stays.</summary>
        public static void Destroy(Object obj)
        {
            // Takes only a component and removes it at once; a GameObject argument fails this
            // cast, whereas Unity's Destroy accepts GameObjects too and destroys after the current
            // Update loop.
            var c = (Component)obj;
            c.gameObject.components.Remove(c);
            Engine.Kill(c);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { go = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { go = this };
            components.Add(c);
            if (!Engine.building && activeInHierarchy) Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> tree = Tree().ToList();
            List<bool> was = tree.Select(g => g.activeInHierarchy).ToList();
            active = value;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (was[i] && !now) tree[i].Disable();
                else if (!was[i] && now && !Engine.building) tree[i].Wake();
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Tree())
                    yield return g;
        }

        internal void Wake()
        {
            // Calls Awake only; no OnEnable is ever called here, while Unity calls OnEnable after
            // Awake and on each later activation.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                if (!mb.awoken && !mb.destroyed)
                {
                    mb.awoken = true;
                    Engine.Call(mb, "Awake");
                }
        }

        internal void WakeTree()
        {
            foreach (GameObject g in Tree().ToList())
                if (g.activeInHierarchy) g.Wake();
        }

        void Disable()
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                if (mb.awoken)
                {
                    Engine.Stop(mb);
                    Engine.Call(mb, "OnDisable");
                }
        }

        internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { active = active };
            copy.transform.SetParent(parent, false);
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in transform.children.ToList())
                child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.Tree().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }

        /// <summary>Runs the routine up to its first yield at once, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(co);
            Engine.Resume(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            Engine.Stop(this, invokes: false);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            // Adds parent positions only, ignoring parent scale and rotation, which Unity's world
            // position applies.
            get => parentT is null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT is null ? value : value - parentT.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches a direct child's name only; Unity's Find also follows paths such as a/b.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetAsLastSibling()
        {
            if (parentT is null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentT is null) Engine.roots.Remove(go); else parentT.children.Remove(this);
            parentT = parent;
            if (parent is null) Engine.roots.Add(go); else parent.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
