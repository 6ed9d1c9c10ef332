// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour. Components live on
// GameObjects; Awake and OnEnable run when a MonoBehaviour is added to an active object or its object first becomes
// active, OnDisable when it stops being active; lookups by type, by name and by tag; coroutines run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> _all = new List<GameObject>();
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true, _keepOnLoad, _asset;

		/// <summary>
		/// Any string is kept as a tag here, while Unity throws when the tag is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any number is kept here, while Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			Attach(_transform);
			_all.Add(this);
		}

		internal void Attach(Component c)
		{
			c._go = this;
			_components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop._behaviours.Add(mb);
		}

		public GameObject gameObject { get { return this; } }
		// Calls the named method on every script of this object (a click is the "OnClick" message).
		public void SendMessage(string methodName) { foreach (Component c in _components.ToArray()) if (c is MonoBehaviour) EngineLoop.SendTo(c, methodName); }
		public Transform transform { get { return _transform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		internal bool activeInHierarchy { get { return _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal void SetActive(bool value) { ChangeActive(() => _activeSelf = value); }
		public void SetActiveRecursively(bool state) { ChangeActive(() => { foreach (GameObject g in Subtree()) g._activeSelf = state; }); }

		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++) foreach (Transform c in list[i]._transform._children) list.Add(c.gameObject);
			return list;
		}

		// Applies a change and sends the messages of every object whose activeInHierarchy it turned.
		internal void ChangeActive(Action change)
		{
			List<GameObject> tree = Subtree();
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
				if (!tree[i]._destroyed && tree[i].activeInHierarchy != before[i]) tree[i].ActiveChanged(!before[i]);
		}

		void ActiveChanged(bool nowActive)
		{
			foreach (MonoBehaviour mb in _components.OfType<MonoBehaviour>().ToArray()) {
				if (nowActive) EngineLoop.Activate(mb);
				else {
					if (mb.enabled && mb._awoken) EngineLoop.SendTo(mb, "OnDisable");
					EngineLoop.StopCoroutines(mb, null);
				}
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour mb && activeInHierarchy) EngineLoop.Activate(mb);
			return c;
		}

		internal Component GetComponent(Type type) { return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() where T : Component { return InChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return InChildren<T>(includeInactive).ToArray(); }

		internal IEnumerable<T> InChildren<T>(bool includeInactive) where T : Component
		{
			return Subtree().Where(g => includeInactive || g.activeInHierarchy)
				.SelectMany(g => g._components.OfType<T>().Where(c => !c._destroyed));
		}

		/// <summary>
		/// This does nothing here, while Unity poses the object as the clip stands at that time.
		/// </summary>
		public void SampleAnimation(AnimationClip animation, float time) { }

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in _all)
				if (g.name == path[0] && g.activeInHierarchy && (path.Length == 1 || !name.StartsWith("/") || g._transform._parent == null)) {
					Transform t = path.Length == 1 ? g._transform : g._transform.Find(path[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return _all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }

		internal override void DestroyNow()
		{
			if (_destroyed) return;
			bool wasActive = activeInHierarchy;
			foreach (Transform c in _transform._children.ToArray()) c.gameObject.DestroyNow();
			foreach (Component c in _components.ToArray()) c.DestroyComponent(wasActive);
			_transform._parent?._children.Remove(_transform);
			_transform._parent = null;
			_all.Remove(this);
			_destroyed = true;
		}

		internal override Object CloneObject()
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(this, null, map);
			copy.name = name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component src && !(src is Transform))
					foreach (var f in CopiedFields(src.GetType())) f.SetValue(p.Value, CopyValue(f.GetValue(src), map));
			foreach (GameObject g in copy.Subtree())
				if (g.activeInHierarchy) g.ActiveChanged(true);
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, _activeSelf = src._activeSelf, hideFlags = src.hideFlags };
			map[src] = g;
			map[src._transform] = g._transform;
			g._transform._parent = parent;
			parent?._children.Add(g._transform);
			g._transform._localPosition = src._transform._localPosition;
			g._transform._localRotation = src._transform._localRotation;
			g._transform._localScale = src._transform._localScale;
			foreach (Component c in src._components)
				if (!(c is Transform) && !c._destroyed) {
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					g.Attach(cc);
					map[c] = cc;
				}
			foreach (Transform child in src._transform._children) CloneTree(child.gameObject, g._transform, map);
			return g;
		}
	}

	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go?._transform; } }
		public override string name { get { return _go != null ? _go.name : base.name; } set { if (_go != null) _go.name = value; else base.name = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component { return _go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return _go.GetComponentsInChildren<T>(includeInactive); }

		internal override void DestroyNow()
		{
			if (this is Transform) Debug.LogError("Can't destroy Transform component of '" + name + "'.");
			else if (!_destroyed && _go != null) DestroyComponent(_go.activeInHierarchy);
		}

		internal void DestroyComponent(bool wasActive)
		{
			if (_destroyed) return;
			if (this is MonoBehaviour mb) {
				if (wasActive && mb.enabled && mb._awoken) EngineLoop.SendTo(mb, "OnDisable");
				if (mb._awoken) EngineLoop.SendTo(mb, "OnDestroy");
				EngineLoop.StopCoroutines(mb, null);
			}
			_go._components.Remove(this);
			_destroyed = true;
		}

		internal override Object CloneObject() { return ((GameObject)_go.CloneObject()).GetComponent(GetType()); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb._awoken && _go != null && _go.activeInHierarchy)
					EngineLoop.SendTo(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = EngineLoop.SendTo(this, methodName) as IEnumerator;
			if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, methodName); }
	}
}
