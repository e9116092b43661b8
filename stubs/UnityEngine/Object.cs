// Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy and
// Instantiate. Unity cannot run here; this keeps what the game relies on: a copy made by
// Instantiate is a whole tree whose inner references point at the copy, serialized plain
// [Serializable] fields are created with their component, and objects are woken as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public enum Space { World, Self }

    /// <summary>
    /// Unlike Unity, == is not overloaded here, so a destroyed object still compares unequal to
    /// null and only mDestroyed marks it.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }
        internal bool mDestroyed;

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = Cloner.CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            Cloner.CopyFields(map);
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            PlayerLoop.Wake(copy);
            return (T)map[original];
        }

        /// <summary>The live components of a type on active scene objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so asking for GameObject finds nothing, where Unity
            // returns every active object.
            return PlayerLoop.sObjects.Where(go => go.activeInHierarchy && go.InScene)
                .SelectMany(go => go.mComponents.OfType<T>()).ToArray();
        }

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Takes effect at once, where Unity waits until the end of the frame: the object
            // leaves Find and FindObjectsOfType straight away, and a GameObject is deactivated and
            // taken from its parent.
            obj.mDestroyed = true;
            var go = obj as GameObject;
            if (go != null)
            {
                go.SetActive(false);
                if (go.transform.parent != null) go.transform.parent = null;
            }
            var comp = obj as Component;
            if (comp != null && !(comp is Transform)) comp.gameObject.mComponents.Remove(comp);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        /// <summary>Stand-in only: a prefab is an asset, never woken, updated or collided with.</summary>
        public bool isPrefab;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            PlayerLoop.sObjects.Add(this);
            var trans = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(trans);
            foreach (var t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            }
        }

        public Transform transform { get { return (Transform)mComponents[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.mActiveSelf) return false;
                }
                return !mDestroyed;
            }
        }

        internal bool InScene
        {
            get
            {
                var t = transform;
                while (t.parent != null) t = t.parent;
                return !t.gameObject.isPrefab && !mDestroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            if (value) PlayerLoop.Wake(this);
            else PlayerLoop.StopCoroutinesIn(this);
        }

        /// <summary>
        /// Any string is compared as given, while Unity reports an error for a tag not defined in
        /// its tag list.
        /// </summary>
        public bool CompareTag(string pTag) { return tag == pTag; }

        /// <summary>An active scene object by name.</summary>
        public static GameObject Find(string pName)
        {
            return PlayerLoop.sObjects.FirstOrDefault(go => go.name == pName && go.activeInHierarchy && go.InScene);
        }

        void Attach(Component c)
        {
            c.mGameObject = this;
            mComponents.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Cloner.CreateSerializableFields(c);
            PlayerLoop.Register(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in mComponents)
            {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            result.AddRange(t.gameObject.mComponents.OfType<T>());
            foreach (var child in t.mChildren) Collect(child, includeInactive, result);
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in transform.mChildren.ToArray())
            {
                foreach (var go in child.gameObject.SelfAndDescendants()) yield return go;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
        public bool CompareTag(string pTag) { return mGameObject.CompareTag(pTag); }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> mChildren = new List<Transform>();
        Transform mParent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform pParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (mParent != null) mParent.mChildren.Remove(this);
            mParent = pParent;
            if (mParent != null) mParent.mChildren.Add(this);
            // Scale is not kept: localScale stays as it was, so moving an object under a parent
            // scaled by 2 doubles its size, where Unity also adjusts localScale.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(x, y, z);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }

        /// <summary>Space.Self moves along the object's own rotated axes; Space.World along the world's.</summary>
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            Vector3 v = new Vector3(x, y, z);
            position = position + (relativeTo == Space.Self ? rotation * v : v);
        }
    }

    /// <summary>
    /// Only marks a UI transform; Unity's anchors, pivot and rect are absent.
    /// </summary>
    public class RectTransform : Transform { }

    /// <summary>
    /// Copies object trees for Instantiate: Unity copies the serialized fields (public, not
    /// static, const, readonly or [NonSerialized]) and points references inside the copied tree
    /// at the copy.
    /// </summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (sFields.TryGetValue(type, out result)) return result;
            // Public fields only: a private field marked SerializeField, which Unity copies, keeps
            // the clone's constructor value here.
            return sFields[type] = type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                .ToArray();
        }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !t.IsArray && !(t.IsGenericType);
        }

        internal static void CreateSerializableFields(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (IsPlainSerializable(f.FieldType) && f.GetValue(c) == null && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.mActiveSelf = source.mActiveSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.mComponents.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.mGameObject = copy;
                copy.mComponents.Add(cc);
                map[c] = cc;
                PlayerLoop.Register(cc, false);
            }
            copy.transform.SetParent(parent, false);
            foreach (var child in source.transform.mChildren) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void CopyFields(Dictionary<object, object> map)
        {
            foreach (var pair in map.ToList())
            {
                if (!(pair.Key is Component)) continue;
                foreach (var f in SerializedFields(pair.Key.GetType()))
                {
                    f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map));
                }
            }
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            var type = value.GetType();
            if (type.IsArray)
            {
                var src = (Array)value;
                var dst = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(Copy(src.GetValue(i), map), i);
                return dst;
            }
            if (value is IList && type.IsGenericType)
            {
                var dst = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) dst.Add(Copy(item, map));
                return dst;
            }
            if (IsPlainSerializable(type))
            {
                var dst = Activator.CreateInstance(type);
                foreach (var f in SerializedFields(type)) f.SetValue(dst, Copy(f.GetValue(value), map));
                return dst;
            }
            // Anything else, such as a Dictionary, is passed on as the same reference, so original
            // and clone share it, where Unity, which does not serialize it, leaves the clone its
            // own initial value.
            return value;
        }
    }
}
