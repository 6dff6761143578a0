// Stand-in for Unity's art, rendering, animation, audio and IMGUI types: plain data holders,
// nothing is drawn or played. An Animation keeps its states, plays them (the playing state's
// time runs with the game's time at its speed) and reports what plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D (int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public void SetPixel (int x, int y, Color color) { pixels[y * width + x] = color; }
		public void Apply () {}
		// Nothing is drawn, so the screen it reads is blank.
		public void ReadPixels (Rect source, int destX, int destY) {}
	}

	public class Shader : Object
	{
		/// <summary>
		/// This gives a new shader for any name, where Unity gives null for a shader it can't find.
		/// </summary>
		public static Shader Find (string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Material () {}
		public Material (Material source) { name = source.name; shader = source.shader; mainTexture = source.mainTexture; properties = new Dictionary<string, object>(source.properties); }
		/// <summary>
		/// This is true only for properties set on this material or copied from its source, where
		/// Unity asks whether the shader has the property.
		/// </summary>
		public bool HasProperty (string property) { return properties.ContainsKey(property); }
		public void SetColor (string property, Color value) { properties[property] = value; }
		public Color GetColor (string property) { object c; return properties.TryGetValue(property, out c) ? (Color)c : Color.white; }
		public void SetFloat (string property, float value) { properties[property] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		// Like Unity, reading material or materials gives this renderer its own copies.
		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { sharedMaterials = new Material[] { value }; owned = true; }
		}
		[NonSerialized] bool owned;
		public Material[] materials
		{
			get
			{
				if (!owned) {
					sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
					owned = true;
				}
				return sharedMaterials;
			}
			set { sharedMaterials = value; owned = true; }
		}
	}
	public class MeshRenderer : Renderer {}
	public class SkinnedMeshRenderer : Renderer {}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float startWidth, endWidth;
		public Color startColor, endColor;
		public void SetPosition (int index, Vector3 position) { positions[index] = position; }
		public void SetWidth (float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors (Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f, startSize = 1f, time;
		public bool isPlaying;
		public int particleCount;
		/// <summary>
		/// Play only sets the flag. No particles come at emissionRate, so particleCount changes
		/// only through Emit and Clear.
		/// </summary>
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void Clear () { particleCount = 0; }
		public void Emit (int count) { particleCount += count; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public int particleCount;
		public float minSize = 0.1f, maxSize = 0.1f, minEmission = 50f;
		public void Emit (int count) { particleCount += count; }
		public void ClearParticles () { particleCount = 0; }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = Color.white;
		public Rect pixelInset;
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Vector2 pixelOffset;
	}

	public class GUIContent
	{
		public string text;
		public GUIContent (string text) { this.text = text; }
	}

	public static class GUI
	{
		public static Color color = Color.white, contentColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawTexture (Rect position, Texture image) {}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine (Vector3 from, Vector3 to) {}
		public static void DrawCube (Vector3 center, Vector3 size) {}
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioClip : Object {}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
	}

	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer, StopAll }

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	[Serializable]
	public class AnimationState
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public float weight;
		float m_Time, m_Speed = 1f, stamp;
		internal bool playing;
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public float speed { get { return m_Speed; } set { Advance(); m_Speed = value; } }
		public float time { get { Advance(); return m_Time; } set { Advance(); m_Time = value; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		public bool enabled { get { return playing; } set { Advance(); playing = value; } }
		void Advance ()
		{
			if (playing) m_Time += (Time.time - stamp) * m_Speed;
			stamp = Time.time;
		}
		internal void Play ()
		{
			Advance();
			if (!playing) m_Time = 0f;
			playing = true;
			weight = 1f;
		}
		internal void Stop () { Advance(); playing = false; weight = 0f; }
		public bool finished { get { return wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever && time >= length; } }
		public static implicit operator bool (AnimationState s) { return s != null; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public void AddClip (AnimationClip clip, string newName)
		{
			// The clip itself is renamed and the state's name is read from it, where Unity names
			// only the state. One clip added under two names leaves both states with the later
			// name.
			clip.name = newName;
			AnimationState s = new AnimationState();
			s.clip = clip;
			s.wrapMode = wrapMode;
			states.Add(s);
			if (this.clip == null) this.clip = clip;
		}
		public bool isPlaying { get { return states.Exists(s => s.playing && !s.finished); } }
		public bool Play () { return clip != null && Play(clip.name, PlayMode.StopSameLayer); }
		public bool Play (string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play (string name, PlayMode mode)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			// mode is ignored and every other state stops, as Unity does only for StopAll.
			foreach (AnimationState s in states) if (s != state) s.Stop();
			state.Play();
			return true;
		}
		/// <summary>
		/// This switches at once at full weight, where Unity fades the weights over a short time.
		/// </summary>
		public void CrossFade (string name) { Play(name); }
		public void Stop () { foreach (AnimationState s in states) s.Stop(); }
		public void Rewind (string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
	}
}
