// Stand-in for the Unity engine (UnityEngine): the rendering, particle, animation and audio types.
// Plain holders of state, nothing drawn or played; a played sound is reported to the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		// A shader with that name (a new placeholder each time).
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		// The renderer that made this copy through its `material`/`materials` (null for a shared one).
		internal Renderer owner;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			name = string.Empty;
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
		}

		// The main color is the "_Color" property.
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}

		// A color never set reads as white.
		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];

		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				Material[] ms = (Material[])shared.Clone();
				if (ms.Length == 0) ms = new Material[1];
				ms[0] = value;
				shared = ms;
			}
		}

		public Material[] sharedMaterials
		{
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// This renderer's own copy of the first material, made on first use. The array is
		// replaced, never changed in place, so a clone shares the original's until it asks.
		public Material material
		{
			get
			{
				if (shared.Length == 0 || shared[0] == null) return null;
				if (!ReferenceEquals(shared[0].owner, this)) shared = OwnCopies(1);
				return shared[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				shared = OwnCopies(shared.Length);
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		// A new array whose first `count` materials are this renderer's own ("X (Instance)").
		Material[] OwnCopies(int count)
		{
			Material[] ms = (Material[])shared.Clone();
			for (int i = 0; i < count; i++) {
				Material m = ms[i];
				if (m == null || ReferenceEquals(m.owner, this)) continue;
				Material copy = new Material(m);
				copy.name = m.name + " (Instance)";
				copy.owner = this;
				ms[i] = copy;
			}
			return ms;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		// The filter that made this copy through its `mesh` (null for a shared one).
		internal MeshFilter owner;

		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public Mesh()
		{
			name = string.Empty;
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name + " Instance";
			m.vertices = (Vector3[])vertices.Clone();
			m.uv = (Vector2[])uv.Clone();
			m.triangles = (int[])triangles.Clone();
			return m;
		}

		// Nothing is drawn, so normals and bounds are not kept.
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}
	}

	public class MeshFilter : Component
	{
		Mesh current;

		// This filter's own mesh: a new one when there is none, a copy of a shared one.
		public Mesh mesh
		{
			get
			{
				if (current == null) {
					current = new Mesh();
					current.owner = this;
				} else if (!ReferenceEquals(current.owner, this)) {
					current = current.Copy();
					current.owner = this;
				}
				return current;
			}
		}
	}

	public class Projector : Behaviour
	{
		public float orthographicSize = 10f;
	}

	public enum LightType
	{
		Spot = 0,
		Point = 2
	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
	}

	public struct Particle
	{
		public Vector3 position;
		public Color color;
		public float energy;
	}

	public class ParticleEmitter : Component
	{
		// Replaced on each change, never changed in place, so a clone keeps its own.
		Particle[] list = new Particle[0];

		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 50f;

		// A copy, as Unity gives; set it back to change the particles.
		public Particle[] particles
		{
			get { return (Particle[])list.Clone(); }
			set { list = value == null ? new Particle[0] : (Particle[])value.Clone(); }
		}

		// Adds count particles at the emitter's position.
		public void Emit(int count)
		{
			if (count <= 0) return;
			Particle[] ps = new Particle[list.Length + count];
			Array.Copy(list, ps, list.Length);
			for (int i = list.Length; i < ps.Length; i++) {
				ps[i].position = transform.position;
				ps[i].color = Color.white;
				ps[i].energy = 1f;
			}
			list = ps;
		}

		public void ClearParticles()
		{
			list = new Particle[0];
		}
	}

	public enum ParticleRenderMode
	{
		Billboard = 0,
		HorizontalBillboard = 4
	}

	public class ParticleRenderer : Renderer
	{
		public ParticleRenderMode particleRenderMode = ParticleRenderMode.Billboard;
	}

	public class AnimationState
	{
		public string name;
		public bool enabled;
		public float weight;
		public float time;
		// No clip data here: the host may set the length (1 s unless told).
		public float length = 1f;

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}

	public class Animation : Behaviour
	{
		// The states and the Animation they belong to; a clone copies them on first use.
		sealed class StateTable
		{
			public Animation owner;
			public Dictionary<string, AnimationState> map = new Dictionary<string, AnimationState>();
		}

		StateTable table;

		// The state of that clip, made on first use.
		public AnimationState this[string name]
		{
			get
			{
				if (table == null) {
					table = new StateTable();
					table.owner = this;
				} else if (!ReferenceEquals(table.owner, this)) {
					StateTable t = new StateTable();
					t.owner = this;
					foreach (KeyValuePair<string, AnimationState> kv in table.map) t.map[kv.Key] = kv.Value.Copy();
					table = t;
				}
				AnimationState s;
				if (!table.map.TryGetValue(name, out s)) {
					s = new AnimationState();
					s.name = name;
					table.map[name] = s;
				}
				return s;
			}
		}

		// Nothing moves: the states only hold what the scripts set.
		public bool Play()
		{
			return true;
		}

		public void Sample()
		{
		}
	}

	public class AudioClip : Object
	{
		// In seconds; set by the host.
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip current;
		bool playing;
		float startTime;

		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;

		// Changing the clip stops the source, as in Unity.
		public AudioClip clip
		{
			get { return current; }
			set
			{
				if (!ReferenceEquals(value, current)) playing = false;
				current = value;
			}
		}

		// Until Stop or Pause, or until a non-looping clip's length of Time.time has passed.
		public bool isPlaying
		{
			get
			{
				if (!playing || current == null) return false;
				return loop || Time.time - startTime < current.length;
			}
		}

		public void Play()
		{
			if (current == null) return;
			playing = true;
			startTime = Time.time;
			Engine.Report("sound: " + current.name);
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			Engine.Report("sound: " + clip.name);
		}
	}
}
