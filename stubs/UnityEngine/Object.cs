// Stand-in for the Unity engine: the object model (objects, game objects, components, messages by name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;
        string _name;

        /// <summary> A component shares the name of its game object. </summary>
        public string name
        {
            get => this is Component c ? c.Owner.name : _name;
            set
            {
                if (this is Component c)
                {
                    c.Owner.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.Destroyed;
        public static implicit operator bool(Object exists) => Alive(exists);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary> Destroys at the end of the frame. </summary>
        public static void Destroy(Object obj)
        {
            if (Alive(obj))
            {
                Host.PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Component c && Alive(c))
            {
                // Unity refuses to destroy a Transform and logs an error, but this stub removes
                // any component it is given, the Transform included.
                c.gameObject.RemoveComponent(c);
            }
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = source.Clone(parent);
            if (parent == null || parent.gameObject.activeInHierarchy)
            {
                copy.WakeTree();
            }
            return original is GameObject ? copy as T : copy.GetComponent<T>();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.Objects.ToArray())
            {
                T found = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary> The components of type T on active objects. </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.Objects.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<T>()).Where(c => c).ToArray();

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.Root.gameObject.Kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsAsset;
        internal bool Kept;
        bool _activeSelf = true;

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool isAsset, bool rect)
        {
            this.name = name;
            IsAsset = isAsset;
            Transform t = rect ? new RectTransform() : new Transform();
            t.Owner = this;
            Components.Add(t);
            if (!isAsset)
            {
                Host.Objects.Add(this);
            }
        }

        public Transform transform => (Transform)Components[0];
        public int layer { get; set; }
        /// <summary>
        /// Unity throws when a tag is set that is not defined in its tag list, and it rejects
        /// layers outside 0 to 31, but here both setters accept any value.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !Destroyed && !IsAsset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unity calls OnEnable and OnDisable when activation changes, but the stub sends neither
        /// and only sends Awake to behaviours that have not yet had it.
        /// </summary>
        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (value && activeInHierarchy)
            {
                WakeTree();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return MakeRect();
            }
            // Unity sends OnEnable after Awake to an enabled behaviour and refuses a second
            // Transform or a type marked DisallowMultipleComponent, but this stub only creates the
            // instance, attaches it and wakes it.
            Component c = (Component)Activator.CreateInstance(type);
            c.Owner = this;
            Components.Add(c);
            if (activeInHierarchy)
            {
                (c as MonoBehaviour)?.Wake();
            }
            return c;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault(c => (c as Object));
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in transform.Tree().Select(t => t.gameObject))
            {
                if (includeInactive || go.activeInHierarchy || go.IsAsset)
                {
                    found.AddRange(go.Components.OfType<T>().Where(c => (c as Object)));
                }
            }
            return found.ToArray();
        }

        internal void RemoveComponent(Component c)
        {
            // Unity sends OnDisable before OnDestroy to a behaviour that was active and enabled,
            // but the stub sends only OnDestroy, and only to behaviours already awoken;
            // DestroyTree does the same.
            if (c is MonoBehaviour m && m.Awoken)
            {
                m.Send("OnDestroy");
            }
            c.Destroyed = true;
            Components.Remove(c);
        }

        /// <summary> Awake on every not yet awoken behaviour under this object that is active. </summary>
        internal void WakeTree()
        {
            foreach (Transform t in transform.Tree().ToArray())
            {
                if (t.gameObject.activeInHierarchy)
                {
                    foreach (MonoBehaviour m in t.gameObject.Components.OfType<MonoBehaviour>().ToArray())
                    {
                        m.Wake();
                    }
                }
            }
        }

        internal void DestroyTree()
        {
            if (Destroyed)
            {
                return;
            }
            foreach (Transform child in transform.Children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour m && m.Awoken)
                {
                    m.Send("OnDestroy");
                }
                c.Destroyed = true;
            }
            Destroyed = true;
            transform.parent?.Children.Remove(transform);
            Host.Objects.Remove(this);
        }

        /// <summary> Copies this object and its tree; behaviours get new instances with the prefab's values. </summary>
        internal GameObject Clone(Transform parent)
        {
            // Unity names the copy after the original with "(Clone)" appended, but the stub keeps
            // the name unchanged.
            GameObject copy = new GameObject(name, false, transform is RectTransform);
            copy.layer = layer;
            copy.tag = tag;
            copy._activeSelf = _activeSelf;
            transform.CopyTo(copy.transform);
            copy.transform.SetParentSilently(parent);
            foreach (Component c in Components.Skip(1))
            {
                Component added = (Component)Activator.CreateInstance(c.GetType());
                added.Owner = copy;
                copy.Components.Add(added);
                // Unity copies the original's current serialized field values, runtime changes
                // included, but the stub only replays the name and value pairs in PrefabValues, so
                // fields changed on the original afterwards are not carried over.
                foreach (KeyValuePair<string, string> set in c.PrefabValues)
                {
                    Prefab.SetMember(added, set.Key, set.Value);
                }
                added.PrefabValues = c.PrefabValues;
                if (c is Behaviour b)
                {
                    ((Behaviour)added).enabled = b.enabled;
                }
            }
            foreach (Transform child in transform.Children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        RectTransform MakeRect()
        {
            if (transform is RectTransform done)
            {
                return done;
            }
            RectTransform rect = new RectTransform { Owner = this };
            Transform old = transform;
            old.CopyTo(rect);
            rect.Children.AddRange(old.Children);
            old.Children.ForEach(c => c.Parent = rect);
            if (old.Parent != null)
            {
                old.Parent.Children[old.Parent.Children.IndexOf(old)] = rect;
                rect.Parent = old.Parent;
            }
            Components[0] = rect;
            return rect;
        }
    }

    public class Component : Object
    {
        internal GameObject Owner;
        internal List<KeyValuePair<string, string>> PrefabValues = new List<KeyValuePair<string, string>>();

        public GameObject gameObject => Owner;
        public Transform transform => Owner.transform;
        public string tag { get => Owner.tag; set => Owner.tag = value; }
        public T GetComponent<T>() => Owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => Owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => Owner.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool Awoken;
        internal bool Started;
        internal readonly List<Host.Invocation> Invokes = new List<Host.Invocation>();

        internal void Wake()
        {
            if (!Awoken)
            {
                Awoken = true;
                Send("Awake");
            }
        }

        /// <summary> Calls a message by name, private ones and those of base classes included. </summary>
        internal bool Send(string method, params object[] args)
        {
            MethodInfo m = Find(GetType(), method, args.Length);
            m?.Invoke(this, args);
            return m != null;
        }

        internal static MethodInfo Find(Type type, string method, int argCount)
        {
            if (!_methods.TryGetValue((type, method), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == argCount);
                }
                _methods[(type, method)] = found;
            }
            return found;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(new Host.Invocation { Method = methodName, Due = Time.time + time, Rate = repeatRate });
        }

        public void CancelInvoke() => Invokes.Clear();
        public void CancelInvoke(string methodName) => Invokes.RemoveAll(i => i.Method == methodName);
    }

    public class Transform : Component
    {
        internal Transform Parent;
        internal readonly List<Transform> Children = new List<Transform>();
        Vector3 _localPosition;
        Vector3 _localEuler;
        Vector3 _localScale = Vector3.one;

        public Transform parent => Parent;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];
        /// <summary>
        /// Unity's Find also accepts a path such as "a/b" to reach deeper descendants, but the stub
        /// matches only direct children by exact name.
        /// </summary>
        public Transform Find(string n) => Children.FirstOrDefault(c => c.name == n);
        internal Transform Root => Parent == null ? this : Parent.Root;

        internal IEnumerable<Transform> Tree()
        {
            yield return this;
            foreach (Transform child in Children.ToArray())
            {
                foreach (Transform t in child.Tree())
                {
                    yield return t;
                }
            }
        }

        /// <summary>
        /// Unity's one-argument SetParent keeps world position, rotation and scale, but the stub
        /// keeps only the world position and leaves local Euler angles and scale as they were.
        /// </summary>
        public void SetParent(Transform p)
        {
            Vector3 world = position;
            SetParentSilently(p);
            position = world;
            if (gameObject.activeInHierarchy)
            {
                gameObject.WakeTree();
            }
        }

        internal void SetParentSilently(Transform p)
        {
            Parent?.Children.Remove(this);
            Parent = p;
            p?.Children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            if (Parent != null)
            {
                Parent.Children.Remove(this);
                Parent.Children.Insert(0, this);
            }
        }

        internal void CopyTo(Transform other)
        {
            other._localPosition = _localPosition;
            other._localEuler = _localEuler;
            other._localScale = _localScale;
            if (this is RectTransform r && other is RectTransform o)
            {
                o.sizeDelta = r.sizeDelta;
            }
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localEulerAngles { get => _localEuler; set => _localEuler = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Quaternion localRotation => Quaternion.Euler(_localEuler);
        public Quaternion rotation => Parent == null ? localRotation : Parent.rotation * localRotation;
        public Vector3 lossyScale => Parent == null ? _localScale : Vector3.Scale(Parent.lossyScale, _localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 position
        {
            get => Parent == null ? _localPosition : Parent.TransformPoint(_localPosition);
            set => _localPosition = Parent == null ? value : Parent.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => _localEuler = Parent == null ? value : (Quaternion.Inverse(Parent.rotation) * Quaternion.Euler(value)).eulerAngles;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        /// <summary> Moves in the object's own space. </summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// In Unity the anchored position is the pivot's offset from the anchor reference point and
        /// generally differs from the local position, but here they are the same value.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
    }
}
