// Stand-in for the Unity engine (UnityEngine): Object with Unity's "fake null" (a destroyed object equals null),
// Destroy (at the end of the frame), Instantiate (a copy of a GameObject, its children and components, references to
// the original's own objects pointing at the copies), FindObjectOfType(s), DontDestroyOnLoad; ScriptableObject,
// TextAsset, the attributes and UnityException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		int _id = ++_nextId;
		internal bool _destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static bool operator ==(Object x, Object y) { return IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && _destroyed; }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { if (obj) EngineLoop._pendingDestroy.Add(obj); }
		internal virtual void DestroyNow() { _destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject._keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject._all.ToArray())
				if (go && go.activeInHierarchy) {
					if (type.IsInstanceOfType(go)) found.Add(go);
					foreach (Component c in go._components) if (type.IsInstanceOfType(c)) found.Add(c);
				}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			return original.CloneObject();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}

		internal virtual Object CloneObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy._id = ++_nextId;
			copy.name = name + "(Clone)";
			return copy;
		}

		// Unity serializes public fields and [SerializeField] ones (not delegates, not [NonSerialized]); engine and
		// NGUI stand-in types keep all their fields but the object bookkeeping.
		internal static IEnumerable<FieldInfo> CopiedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
				if (t != typeof(MonoBehaviour)) foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
						yield return f;
		}

		// A field value as a copy would hold it: own objects remapped, lists, arrays and [Serializable] classes copied.
		internal static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (v is Array a) {
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
				return c;
			}
			if (v is IList l && t.IsGenericType) {
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object e in l) c.Add(CopyValue(e, map));
				return c;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
			object copy = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in CopiedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
			return copy;
		}
	}

	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	// AddComponent adds the required component first when the object has none.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

// FxUvControl.cs imports this namespace and uses nothing of it; one type makes the namespace exist.
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform { }
}
