// Stand-in for UnityEngine: a scene object: its components, activation, tag and layer, messages by reflection, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;
		Transform tr;

		public string tag { get; set; }
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			tr = new Transform();
			Attach(tr);
			Engine.objects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c) { c.go = this; components.Add(c); }

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active != value) Reactivate(() => active = value);
		}

		// Runs a change that may switch objects of this tree on or off, then sends Awake/OnEnable/OnDisable.
		internal void Reactivate(Action change)
		{
			List<GameObject> tree = Tree(false);
			bool[] was = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++) was[i] = tree[i].activeInHierarchy;
			change();
			for (int i = 0; i < tree.Count; i++)
				if (tree[i].activeInHierarchy != was[i]) Engine.Activation(tree[i], !was[i]);
		}

		// This object and its descendants, depth first; only the active ones unless includeInactive.
		internal List<GameObject> Tree(bool activeOnly)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(tr, activeOnly, list);
			return list;
		}
		static void Collect(Transform t, bool activeOnly, List<GameObject> list)
		{
			if (activeOnly && !t.gameObject.activeInHierarchy) return;
			list.Add(t.gameObject);
			foreach (Transform c in t.children.ToArray()) Collect(c, activeOnly, list);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			foreach (RequireComponentAttribute r in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
				foreach (Type need in r.types)
					if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
			Component c = Engine.Create(type);
			Attach(c);
			if (activeInHierarchy && !Engine.IsAsset(this)) Engine.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return As<T>(GetComponent(typeof(T))); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}
		static T As<T>(Component c) { return ReferenceEquals(c, null) ? default(T) : (T)(object)c; }

		public Component[] GetComponents(Type type) { return Matching(new List<GameObject> { this }, type).ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		static T[] Cast<T>(Component[] all)
		{
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}
		static List<Component> Matching(List<GameObject> objects, Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject g in objects)
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			return found;
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = Matching(Tree(true), type);
			return found.Count > 0 ? found[0] : null;
		}
		public T GetComponentInChildren<T>() { return As<T>(GetComponentInChildren(typeof(T))); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Matching(Tree(!includeInactive), type).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = tr; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return As<T>(GetComponentInParent(typeof(T))); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Send(new List<GameObject> { this }, methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			List<GameObject> chain = new List<GameObject>();
			for (Transform t = tr; t != null; t = t.parent) chain.Add(t.gameObject);
			Send(chain, methodName, value, options);
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Send(Tree(true), methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		// Every MonoBehaviour (enabled or not) of the active objects gets it: any method of that name, none or one argument.
		static void Send(List<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Messages.Call(c, methodName, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// "name" anywhere, or a path "a/b/c" ("/a/b/c" from a root object); active objects only.
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.destroyed || g.name != parts[0] || (fromRoot && g.tr.parent != null) || !g.activeInHierarchy || Engine.IsAsset(g)) continue;
				Transform t = parts.Length > 1 ? g.tr.Find(parts[1]) : g.tr;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects.ToArray())
				if (!g.destroyed && g.tag == tag && g.activeInHierarchy && !Engine.IsAsset(g)) return g;
			return null;
		}
	}
}
