// Stand-in for the Unity engine: the built-in components and assets that the game's scripts use.
// Nothing is drawn or heard: each keeps the state that the host program prints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override Component Copy()
		{
			var copy = (Renderer)base.Copy();
			copy.material = new Material { color = material.color };
			return copy;
		}
	}

	public class Material
	{
		public Color color = Color.white;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public void SetTextureOffset(string name, Vector2 value)
		{
			offsets[name] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 offset;
			offsets.TryGetValue(name, out offset);
			return offset;
		}
	}

	/// <summary>
	/// Holds the parameters that the scripts set; there are no clips to play.
	/// </summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			bools.TryGetValue(name, out value);
			return value;
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
		}

		internal override Component Copy()
		{
			var copy = (Animator)base.Copy();
			copy.bools = new Dictionary<string, bool>(bools);
			return copy;
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool mute;
		/// <summary>
		/// The clips that PlayOneShot has played, for the host to read and clear.
		/// </summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			played.Add(clip);
		}
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// How often Play was called, for the host to read and clear.
		/// </summary>
		public int played;

		public void Play()
		{
			played++;
		}
	}

	public class Collider : Component
	{
		public Vector3 size = Vector3.one;

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
	}

	/// <summary>
	/// A camera at its position looking along +z, with a plain perspective over the Screen.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;

		public static Camera main
		{
			get
			{
				GameObject camera = GameObject.FindWithTag("MainCamera");
				return camera ? camera.GetComponent<Camera>() : null;
			}
		}

		/// <summary>
		/// A screen point in pixels, with z as the distance in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float halfHeight = p.z * (float)Math.Tan(fieldOfView * Math.PI / 360);
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return transform.position + new Vector3((p.x / Screen.width * 2 - 1) * halfWidth, (p.y / Screen.height * 2 - 1) * halfHeight, p.z);
		}
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}

	public class Canvas : Behaviour
	{
	}

	public class GUITexture : Behaviour
	{
		public Texture2D texture;
	}

	public class Sprite : Object
	{
	}

	public class Texture2D : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public enum CursorMode
	{
		Auto
	}

	public static class Cursor
	{
		/// <summary>
		/// The texture last set, for the host to show.
		/// </summary>
		public static Texture2D texture { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.texture = texture;
		}
	}
}
