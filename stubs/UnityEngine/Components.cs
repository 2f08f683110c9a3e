// Stand-in for the Unity engine (UnityEngine): camera, renderers, sound and assets as placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;

		public static Camera[] allCameras
		{
			get {
				List<Camera> cameras = new List<Camera>();
				foreach (GameObject go in Engine.m_objects) {
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled && go.activeInHierarchy) {
						cameras.Add(camera);
					}
				}
				return cameras.ToArray();
			}
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class Sprite : Object
	{
		public Bounds bounds;

		public Sprite(string a_name, float a_width, float a_height)
		{
			name = a_name;
			bounds.size = new Vector3(a_width, a_height, 0f);
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Material : Object
	{
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Material(string a_name)
		{
			name = a_name;
		}

		public Material(Material a_source)
		{
			name = a_source.name;
			m_floats = new Dictionary<string, float>(a_source.m_floats);
		}

		public float GetFloat(string a_name)
		{
			float value;
			m_floats.TryGetValue(a_name, out value);
			return value;
		}

		public void SetFloat(string a_name, float a_value)
		{
			m_floats[a_name] = a_value;
		}
	}

	public class ParticleSystem : Component
	{
		public int maxParticles = 1000;
		public bool isPaused;

		public void Play()
		{
			isPaused = false;
		}

		public void Pause()
		{
			isPaused = true;
		}
	}

	public class ParticleSystemRenderer : Component
	{
		public Material sharedMaterial;
		private Material m_material;

		// each renderer gets its own copy of the shared material, as in Unity
		public Material material
		{
			get {
				if (m_material == null) {
					m_material = new Material(sharedMaterial);
				}
				return m_material;
			}
		}
	}

	public class Texture2D : Object
	{
		public int width;
		public int height;

		public Texture2D(int a_width, int a_height, TextureFormat a_format, bool a_mipmap)
		{
			width = a_width;
			height = a_height;
		}

		// headless: there are no pixels on screen to read
		public void ReadPixels(Rect a_source, int a_destX, int a_destY)
		{
		}

		public void Apply()
		{
		}
	}

	public class Font : Object
	{
		// headless: no glyph atlas to fill
		public void RequestCharactersInTexture(string a_characters, int a_size, FontStyle a_style)
		{
		}
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts one second here, so a non-looping source stops reporting isPlaying one
		/// second of game time after Play, whatever the real sound length.
		/// </summary>
		public float length = 1f;

		public AudioClip(string a_name)
		{
			name = a_name;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	// no sound output: a source knows what it plays and for how long
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public bool loop;
		private bool m_playing;
		private double m_start;

		public bool isPlaying
		{
			get { return m_playing && clip != null && (loop || Time.m_time - m_start < clip.length); }
		}

		public void Play()
		{
			m_playing = true;
			m_start = Time.m_time;
		}

		public void Pause()
		{
			m_playing = false;
		}

		public void Stop()
		{
			m_playing = false;
		}
	}
}
