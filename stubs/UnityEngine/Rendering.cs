// Stand-in for UnityEngine's rendering types: Mesh, MeshFilter, Renderer, MeshRenderer, Material, Shader,
// Camera, CameraClearFlags, ParticleSystem, Sprite, TextAsset (engine stand-in written for this project,
// not Unity's code). Nothing is drawn: these hold the state the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		Color[] m_Colors = new Color[0];
		internal object owner;

		public Mesh() {
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		// As in Unity, the arrays are copied in and out.
		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = (int[])value.Clone(); }
		}

		public Color[] colors {
			get { return (Color[])m_Colors.Clone(); }
			// Any length is stored here; Unity rejects a colors array whose length differs from
			// the vertex count.
			set { m_Colors = (Color[])value.Clone(); }
		}

		internal Mesh InstanceFor(object newOwner) {
			Mesh copy = new Mesh();
			copy.name = name + " Instance";
			copy.m_Vertices = (Vector3[])m_Vertices.Clone();
			copy.m_Triangles = (int[])m_Triangles.Clone();
			copy.m_Colors = (Color[])m_Colors.Clone();
			copy.owner = newOwner;
			return copy;
		}
	}

	public class MeshFilter : Component {
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh {
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		// The first read makes this filter's own copy; from then on sharedMesh is that copy too.
		public Mesh mesh {
			get {
				if (m_Mesh != null && !ReferenceEquals(m_Mesh.owner, this)) m_Mesh = m_Mesh.InstanceFor(this);
				return m_Mesh;
			}
		}
	}

	public class Renderer : Component {
		[SerializeField] Material m_Material;

		public Material sharedMaterial {
			get { return m_Material; }
			set { m_Material = value; }
		}

		// The first read makes this renderer's own copy; from then on sharedMaterial is that copy too.
		public Material material {
			get {
				if (m_Material != null && !ReferenceEquals(m_Material.owner, this)) {
					Material copy = new Material(m_Material);
					copy.name = m_Material.name + " (Instance)";
					copy.owner = this;
					m_Material = copy;
				}
				return m_Material;
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		internal object owner;

		public Material(Shader shader) {
			// The shader argument is dropped; Unity's Material keeps it as its shader.
			name = "";
		}

		public Material(Material source) {
			name = source.name;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.matrices) matrices[p.Key] = p.Value;
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string name, Color value) {
			colors[name] = value;
		}

		public Color GetColor(string name) {
			Color value;
			return colors.TryGetValue(name, out value) ? value : default(Color);
		}

		public void SetFloat(string name, float value) {
			floats[name] = value;
		}

		public float GetFloat(string name) {
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetMatrix(string name, Matrix4x4 value) {
			matrices[name] = value;
		}

		public Matrix4x4 GetMatrix(string name) {
			Matrix4x4 value;
			return matrices.TryGetValue(name, out value) ? value : default(Matrix4x4);
		}
	}

	public class Shader : Object {
		Shader(string shaderName) {
			name = shaderName;
		}

		// Every shader name is known here, so Find never answers null.
		public static Shader Find(string name) {
			// Unity's Shader.Find returns null for a name it cannot find.
			return new Shader(name);
		}
	}

	public enum CameraClearFlags {
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour {
		public float depth;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float nearClipPlane = 0.3f;
	}

	public class ParticleSystem : Component {
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }

		public void Play(bool withChildren = true) {
			SetPlaying(true, withChildren);
		}

		public void Stop(bool withChildren = true) {
			SetPlaying(false, withChildren);
		}

		void SetPlaying(bool playing, bool withChildren) {
			m_Playing = playing;
			if (!withChildren) return;
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>()) system.m_Playing = playing;
		}
	}

	public class Sprite : Object {
		public Sprite() {
		}
	}

	public class TextAsset : Object {
		readonly string m_Text;

		public TextAsset(string text) {
			m_Text = text ?? "";
		}

		public string text { get { return m_Text; } }
	}
}
