// Stand-in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour: the scene objects the frame loop drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum HideFlags
    {
        None,
        HideAndDontSave
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public HideFlags hideFlags { get; set; }

        // Unity's rule: a destroyed object compares equal to null.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object o)
        {
            return o is Object && this == (Object)o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
            Dictionary<GameObject, GameObject> map = new Dictionary<GameObject, GameObject>();
            GameObject copy = source.CopyTree(map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<GameObject, GameObject> pair in map)
            {
                for (int i = 0; i < pair.Key.components.Count; i++)
                {
                    pair.Key.components[i].CopyTo(pair.Value.components[i], map);
                }
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.Awaken();
            if (original is Component)
            {
                return (T)(Object)copy.GetComponent(original.GetType());
            }
            return (T)(Object)copy;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy && !go.destroyed)
                {
                    Component c = go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        private bool active = true;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            if (inScene)
            {
                Engine.objects.Add(this);
            }
            AddComponent(typeof(Transform));
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && value)
            {
                Awaken();
            }
            else if (wasActive && !value)
            {
                foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(true))
                {
                    b.coroutines.Clear();
                }
            }
        }

        // Awake for every behaviour of this tree that is active now and has not woken yet.
        internal void Awaken()
        {
            if (!inScene || !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                c.Wake();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Awaken();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform && components.Count > 0)
            {
                Transform old = (Transform)components[0];
                ((Transform)c).TakeOver(old);
                components[0] = c;
                return c;
            }
            components.Add(c);
            if (inScene && activeInHierarchy)
            {
                c.Wake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !active)
            {
                return;
            }
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        // Calls the method by name on every script of this object that has it.
        public void SendMessage(string methodName, params object[] args)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Engine.Call(c, methodName, args);
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.name == name && go.activeInHierarchy && !go.destroyed)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.tag == tag && go.activeInHierarchy && !go.destroyed)
                {
                    return go;
                }
            }
            return null;
        }

        internal GameObject CopyTree(Dictionary<GameObject, GameObject> map)
        {
            GameObject copy = new GameObject(name, true);
            map[this] = copy;
            copy.tag = tag;
            copy.active = active;
            if (transform is RectTransform)
            {
                copy.AddComponent(typeof(RectTransform));
            }
            foreach (Component c in components)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType());
                    n.gameObject = copy;
                    copy.components.Add(n);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void MarkDestroyed()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.MarkDestroyed();
            }
            foreach (Component c in components)
            {
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
                {
                    Engine.Call(c, "OnDestroy", new object[0]);
                }
                c.destroyed = true;
            }
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }

        internal virtual void Wake()
        {
        }

        // The serialized data a copy takes: public fields of plain types; stand-in components add their own.
        internal virtual void CopyTo(Component copy, Dictionary<GameObject, GameObject> map)
        {
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Color))
                {
                    f.SetValue(copy, f.GetValue(this));
                }
            }
        }

        // Reads this component's own data from a view.
        internal virtual void Read(JsonElement data)
        {
            JsonElement fields;
            if (data.ValueKind == JsonValueKind.Object && data.TryGetProperty("fields", out fields))
            {
                foreach (JsonProperty p in fields.EnumerateObject())
                {
                    FieldInfo f = GetType().GetField(p.Name);
                    f.SetValue(this, JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType));
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        internal bool awoken;
        internal bool started;

        internal override void Wake()
        {
            if (awoken || !gameObject.inScene)
            {
                return;
            }
            awoken = true;
            Engine.behaviours.Add(this);
            Engine.Call(this, "Awake", new object[0]);
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float wakeAt;
        internal bool endOfFrame;
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Runs to the first yield at once, then on from the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.routine = routine;
            if (Step(c))
            {
                coroutines.Add(c);
            }
            return c;
        }

        internal bool Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                return false;
            }
            object y = c.routine.Current;
            c.endOfFrame = y is WaitForEndOfFrame;
            c.wakeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : c.endOfFrame ? Time.time : Time.time + Time.deltaTime / 2;
            return true;
        }
    }
}
