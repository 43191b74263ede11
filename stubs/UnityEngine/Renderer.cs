// Stand-in for UnityEngine: a renderer's materials and visibility as state (nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = new Material[0];
		bool instanced;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new Material[] { value }; instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
		}

		// As in Unity, the first use of material(s) gives this renderer its own copies of the shared materials.
		public Material material
		{
			get
			{
				if (shared.Length == 0)
					shared = new Material[] { new Material() };
				Instance();
				return shared[0];
			}
			set { shared = new Material[] { value }; instanced = true; }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])shared.Clone(); }
			set { sharedMaterials = value; instanced = true; }
		}

		void Instance()
		{
			if (instanced) return;
			instanced = true;
			for (int i = 0; i < shared.Length; i++)
				if (shared[i] != null)
				{
					string baseName = shared[i].name;
					shared[i] = new Material(shared[i]);
					shared[i].name = baseName + " (Instance)";
				}
		}

		// The box of the mesh that it draws (a TextMesh's text, a MeshFilter's mesh), moved into the world.
		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
					return Bounds.ToWorld(transform, text.LocalBounds());
				Mesh mesh = LocalMesh();
				return Bounds.ToWorld(transform, mesh != null ? mesh.bounds : new Bounds());
			}
		}

		internal virtual Mesh LocalMesh()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			return filter != null ? filter.sharedMesh : null;
		}

		// Seen by a camera: enabled, active, and its centre in front of an enabled camera inside its view.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Vector3 centre = bounds.center;
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera cam = o as Camera;
					if (cam == null || !cam.enabled || (cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
					Vector3 v = cam.WorldToViewportPoint(centre);
					if (v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
				}
				return false;
			}
		}
	}
}
