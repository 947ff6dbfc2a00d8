// Stand-in for UnityEngine's GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;

		/// <summary>
		/// Internal here, so game code can't read it; in Unity activeInHierarchy is a public
		/// property.
		/// </summary>
		internal bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool inScene => !(transform.root.gameObject.prefab || destroyed);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.SyncTree(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			if (c is MonoBehaviour mb) Engine.Sync(mb);
			return c;
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] found = GetComponentsInChildren(type, false);
			return found.Length > 0 ? found[0] : null;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			foreach (GameObject g in Hierarchy())
				if (includeInactive || g.activeInHierarchy)
					foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}

		internal List<GameObject> Hierarchy()
		{
			var list = new List<GameObject> { this };
			foreach (Transform child in transform.children) list.AddRange(child.gameObject.Hierarchy());
			return list;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects.ToArray())
				if (g.inScene && g.activeInHierarchy && Path(g).EndsWith("/" + name)) return g;
			return null;
		}

		static string Path(GameObject g) => g.transform.parent == null ? "/" + g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
	}
}
