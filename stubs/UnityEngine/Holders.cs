// Stand-in for the Unity engine (UnityEngine): the rendering, audio, particle and animation components and assets,
// plain holders of what is set on them (nothing is drawn or heard). Mesh.CombineMeshes really combines; Camera
// projects world points to the screen with real perspective math; Animation and ParticleSystem play for their length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;
		bool _instanced;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return _material; } set { _material = value; _instanced = false; } }

		// The renderer's own copy of its shared material, made on first use.
		public Material material
		{
			get
			{
				if (!_instanced && _material) { _material = (Material)Instantiate(_material); _instanced = true; }
				return _material;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public sealed class LineRenderer : Renderer { }
	public sealed class TrailRenderer : Renderer { public float time { get; set; } = 5f; }

	public class Shader : Object { }

	public class Material : Object
	{
		Dictionary<string, object> _props = new Dictionary<string, object>();

		/// <summary>
		/// The shader is ignored here, while Unity's material takes its properties from it.
		/// </summary>
		public Material(Shader shader) { }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string name) { return _props.TryGetValue(name, out object v) && v is T t ? t : default(T); }
		public Color GetColor(string propertyName) { return Get<Color>(propertyName); }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
		public Vector4 GetVector(string propertyName) { return Get<Vector4>(propertyName); }
		public void SetColor(string propertyName, Color color) { _props[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { _props[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 vector) { _props[propertyName] = vector; }
		public void SetTexture(string propertyName, Texture texture) { _props[propertyName] = texture; }

		internal override Object CloneObject()
		{
			Material m = (Material)base.CloneObject();
			m._props = new Dictionary<string, object>(_props);
			return m;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public float mipMapBias { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] _pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		public void SetPixels(Color[] colors) { _pixels = (Color[])colors.Clone(); }
		/// <summary>
		/// This does nothing here, while Unity uploads the pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0], _uv1 = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		void Fit<T>(ref T[] a) { if (a.Length > 0) Array.Resize(ref a, _vertices.Length); }

		public Bounds bounds { get; set; }
		// A new vertex count resizes the other channels the mesh has.
		public Vector3[] vertices
		{
			get { return Copy(_vertices); }
			set { _vertices = Copy(value); Fit(ref _normals); Fit(ref _uv); Fit(ref _uv1); Fit(ref _colors); }
		}
		public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		public Vector2[] uv1 { get { return Copy(_uv1); } set { _uv1 = Copy(value); } }
		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }
		/// <summary>
		/// There is no index check or bounds update here, while Unity rejects indices past the
		/// vertices and recalculates bounds on assignment.
		/// </summary>
		public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); } }
		public int vertexCount { get { return _vertices.Length; } }

		public void Clear()
		{
			_vertices = new Vector3[0]; _normals = new Vector3[0]; _uv = new Vector2[0]; _uv1 = new Vector2[0];
			_colors = new Color[0]; _triangles = new int[0];
		}

		// Vertices and normals put through each instance's matrix; uv, uv1 and colors kept when every mesh has them.
		// An instance without a mesh is left out.
		public void CombineMeshes(CombineInstance[] combine)
		{
			combine = combine.Where(c => c.mesh).ToArray();
			List<Mesh> meshes = combine.Select(c => c.mesh).ToList();
			List<int> tris = new List<int>();
			int offset = 0;
			foreach (CombineInstance c in combine) {
				tris.AddRange(c.mesh._triangles.Select(i => i + offset));
				offset += c.mesh.vertexCount;
			}
			_vertices = combine.SelectMany(c => c.mesh._vertices.Select(v => c.transform.MultiplyPoint3x4(v))).ToArray();
			_normals = meshes.All(m => m._normals.Length == m.vertexCount)
				? combine.SelectMany(c => c.mesh._normals.Select(n => c.transform.MultiplyVector(n).normalized)).ToArray() : new Vector3[0];
			_uv = meshes.All(m => m._uv.Length == m.vertexCount) ? meshes.SelectMany(m => m._uv).ToArray() : new Vector2[0];
			_uv1 = meshes.All(m => m._uv1.Length == m.vertexCount) ? meshes.SelectMany(m => m._uv1).ToArray() : new Vector2[0];
			_colors = meshes.All(m => m._colors.Length == m.vertexCount) ? meshes.SelectMany(m => m._colors).ToArray() : new Color[0];
			_triangles = tris.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh _mesh;
		bool _instanced;

		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; _instanced = false; } }

		// The filter's own copy of its shared mesh, made on first use.
		public Mesh mesh
		{
			get
			{
				if (!_instanced && _mesh) { _mesh = (Mesh)Instantiate(_mesh); _instanced = true; }
				return _mesh;
			}
			set { _mesh = value; _instanced = true; }
		}
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get { return GameObject._all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); }
		}
		public static Camera mainCamera { get { return main; } }

		// Pixels from the bottom left of the screen; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Rect r = rect;
			float w = r.width * Screen.width, h = r.height * Screen.height;
			float halfH = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * p.z;
			float x = p.x / (halfH * w / h), y = p.y / halfH;
			return new Vector3(r.x * Screen.width + (x + 1f) / 2f * w, r.y * Screen.height + (y + 1f) / 2f * h, p.z);
		}
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	// Plays for the clip's length unless it loops.
	public sealed class AudioSource : Behaviour
	{
		bool _playing, _paused;
		double _start;
		float _pausedAt;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }

		public float time { get { return !_playing ? 0f : _paused ? _pausedAt : (float)(Time._time - _start); } }
		/// <summary>
		/// Pitch is ignored here, while in Unity a higher pitch ends the clip sooner.
		/// </summary>
		public bool isPlaying { get { return _playing && !_paused && clip && (loop || Time._time - _start < clip.length); } }

		public void Play()
		{
			if (!_paused || !_playing) _start = Time._time;
			else _start = Time._time - _pausedAt;
			_playing = true;
			_paused = false;
		}
		public void Pause() { if (_playing && !_paused) { _pausedAt = time; _paused = true; } }
		public void Stop() { _playing = _paused = false; }
		// The clip last played as a one-shot, and the spectrum that GetSpectrumData answers (zeros unless set).
		public AudioClip lastOneShot { get; private set; }
		public float[] spectrum { get; set; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		/// <summary>
		/// Channel and window are ignored and an array of any length is filled, while Unity wants a
		/// power of two from 64 to 8192.
		/// </summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			Array.Clear(samples, 0, samples.Length);
			if (spectrum != null) Array.Copy(spectrum, samples, Math.Min(spectrum.Length, samples.Length));
		}
	}

	// Alive from Play for its duration.
	public sealed class ParticleSystem : Component
	{
		bool _playing;
		double _start;

		public float duration { get; set; } = 5f;
		public void Play() { _playing = true; _start = Time._time; }
		public void Stop() { _playing = false; }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.Stop(); }
		/// <summary>
		/// This does nothing here, while Unity removes the particles already emitted.
		/// </summary>
		public void Clear() { }
		/// <summary>
		/// The system is alive only for duration after Play here, while in Unity particles live on
		/// after Stop until they die.
		/// </summary>
		public bool IsAlive(bool withChildren)
		{
			return (_playing && Time._time - _start < duration)
				|| withChildren && GetComponentsInChildren<ParticleSystem>(true).Any(p => p != this && p.IsAlive(false));
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	[Serializable]
	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip _clip;
		internal bool _playing;
		internal double _start;
		float _speed = 1f, _base;

		public string name { get; internal set; }
		public bool enabled { get; set; }
		public int layer { get; set; }
		// A change of speed keeps the time played so far: speed 0 pauses the clip, 1 resumes it.
		public float speed { get { return _speed; } set { time = time; _speed = value; } }
		public float length { get { return _clip.length; } }
		public float time { get { return _base + (float)(Time._time - _start) * _speed; } set { _base = value; _start = Time._time; } }
		public float normalizedTime { get { return length == 0f ? 0f : time / length; } set { time = value * length; } }
	}

	// Clips by name; a clip plays (IsPlaying) from Play until Stop or until its length has run at the state's speed.
	public sealed class Animation : Behaviour
	{
		List<AnimationState> _states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name] { get { return _states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			_states.RemoveAll(s => s.name == newName);
			_states.Add(new AnimationState { _clip = clip, name = newName });
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s._playing && (s.speed == 0f || Math.Abs(s.time) < s.length);
		}

		public bool Play() { return clip && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in _states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o._playing = o.enabled = false;
			s._playing = s.enabled = true;
			s.time = 0f;
			return true;
		}
		/// <summary>
		/// This switches at once here, while Unity blends over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Sample() { }
		public void Stop() { foreach (AnimationState s in _states) s._playing = s.enabled = false; }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s._playing = s.enabled = false; }
	}
}
