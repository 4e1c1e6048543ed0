// Stand-in for the game engine's world, input, storage and devices (UnityEngine): no renderer, no
// physics engine and no audio device. What a player would hear, or an address opened, is written
// to Host's output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 720, height = 1280;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => FindObjectsOfType<Camera> ().FirstOrDefault (c => c.CompareTag ("MainCamera"));

		float HalfWidth => orthographicSize * Screen.width / Screen.height;

		public Vector3 ViewportToWorldPoint (Vector3 v) => new Vector3 (transform.position.x + (v.x * 2 - 1) * HalfWidth, transform.position.y + (v.y * 2 - 1) * orthographicSize, v.z);

		public Vector3 WorldToScreenPoint (Vector3 p) => new Vector3 (((p.x - transform.position.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - transform.position.y) / orthographicSize + 1) / 2 * Screen.height);

		// An orthographic ray points straight into the screen: its direction has no 2D part.
		public Ray ScreenPointToRay (Vector3 p) => new Ray (ViewportToWorldPoint (new Vector3 (p.x / Screen.width, p.y / Screen.height)), new Vector3 (0, 0, 1));
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public class Sprite : Object
	{
		public Rect textureRect;
		public float pixelsPerUnit = 100;
	}

	public abstract class Renderer : Component
	{
		public abstract Bounds bounds { get; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		// The sprite's pivot is its top-left corner.
		public override Bounds bounds {
			get {
				var size = new Vector3 (sprite.textureRect.width / sprite.pixelsPerUnit * transform.localScale.x, sprite.textureRect.height / sprite.pixelsPerUnit * transform.localScale.y);
				return new Bounds (transform.position + new Vector3 (size.x / 2, -size.y / 2), size);
			}
		}
	}

	public class Collider2D : Behaviour
	{
	}

	/// <summary>Covers its object's sprite.</summary>
	public class BoxCollider2D : Collider2D
	{
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		// A ray with no 2D direction hits the collider under its origin.
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction) => new RaycastHit2D {
			collider = Object.FindObjectsOfType<BoxCollider2D> ().FirstOrDefault (c => c.enabled && c.GetComponent<Renderer> ().bounds.Contains (origin))
		};
	}

	public enum KeyCode
	{
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public static class Input
	{
		/// <summary>Set by the host as the finger moves, in pixels.</summary>
		public static Vector3 mousePosition;

		// This host has no keyboard.
		public static bool GetKey (KeyCode key) => false;
	}

	public static class Gizmos
	{
		public static Color color;

		// Gizmos are drawn in the editor only.
		public static void DrawLine (Vector3 from, Vector3 to)
		{
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>A text asset from Resources/path.txt beside the build, or null.</summary>
		public static Object Load (string path)
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists (file) ? new TextAsset { name = path, text = File.ReadAllText (file) } : null;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>The file the values are kept in; the host may point it elsewhere.</summary>
		public static string path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".playerprefs");
		static Dictionary<string, int> values;
		static string loadedFrom;

		static Dictionary<string, int> Values ()
		{
			if (loadedFrom != path) {
				loadedFrom = path;
				values = File.Exists (path) ? File.ReadAllLines (path).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => int.Parse (p [1])) : new Dictionary<string, int> ();
			}
			return values;
		}

		public static int GetInt (string key, int defaultValue) => Values ().TryGetValue (key, out int v) ? v : defaultValue;

		public static void SetInt (string key, int value)
		{
			Values () [key] = value;
			File.WriteAllLines (path, values.Select (p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		public static string bundleIdentifier = "";

		public static void OpenURL (string url) => Host.Log ("opened " + url);

		public static void Quit ()
		{
			Host.Log ("application quits");
			Host.quitting = true;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1, minDistance, maxDistance, spatialBlend;
		public AudioClip clip;
		public bool loop, playOnAwake, ignoreListenerVolume, isPlaying;

		/// <summary>The volume a listener hears this source at.</summary>
		public float heardVolume => volume * (ignoreListenerVolume ? 1 : AudioListener.volume);

		public void Play () => isPlaying = true;

		public void PlayOneShot (AudioClip oneShot)
		{
			if (heardVolume > 0)
				Host.Log ("sound " + oneShot.name + " at " + heardVolume);
		}
	}
}
