// Plain stand-in for the Unity engine (UnityEngine), which does not run here: only the members that
// the game calls, plus what the host program needs to build a level and drive its frames (the
// scene list, input, time, the GUI calls drawn this frame). It renders nothing.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		public static void Destroy(Object o)
		{
			// Destroy takes effect at once here: the object is flagged and removed from the scene
			// or from its object's component list immediately, whereas Unity delays actual
			// destruction until after the current frame's update.
			o.destroyed = true;
			if (o is GameObject go) GameObject.scene.Remove(go);
			if (o is Component c) c.gameObject.components.Remove(c);
		}

		// Active objects only, as in Unity; the array's element type is the type asked for.
		public static Object[] FindObjectsOfType(Type type)
		{
			return Resources.find(type, true);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
	}

	public class GameObject : Object
	{
		public static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public int layer;
		public bool activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			scene.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			return scene.Find(g => g.name == name && g.activeInHierarchy);
		}

		public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }
		public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> all = new List<Component>(GetComponents(type));
			foreach (Transform child in transform) all.AddRange(child.gameObject.GetComponentsInChildren(type));
			return all.ToArray();
		}

		public void SetActive(bool value) { activeSelf = value; }

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Light light { get { return (Light)GetComponent(typeof(Light)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }

		// Calls the method on every script of the object, with the argument when it takes one.
		public void SendMessage(string method, object arg = null)
		{
			// A method that no component has is skipped silently here, whereas Unity's SendMessage
			// logs an error by default when nothing receives it; also, every component is searched
			// here, while Unity sends only to MonoBehaviours.
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (m != null) m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public void SendMessage(string method, object arg = null) { gameObject.SendMessage(method, arg); }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Light light { get { return gameObject.light; } }
		public Camera camera { get { return gameObject.camera; } }
	}

	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour { }
	public class GUIText : Behaviour { }

	public class Transform : Component, IEnumerable
	{
		/// <summary>
		/// Position is a plain field here, so moving a parent leaves its children where they are,
		/// unlike Unity, where a child's world position follows its parent.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		private Transform _parent;
		private List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return _parent; }
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	// A box collider: the object's scale around its position, as seen by an orthographic camera.
	public class Collider : Component { }

	public class Renderer : Component { public Material material = new Material(); }
	public class Material { public Color color = Color.white; }
	public class Light : Behaviour { public float intensity = 1; }

	public class Animator : Behaviour
	{
		public string state { get; private set; }
		public void Play(string stateName) { state = stateName; }
	}

	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f;
		/// <summary>
		/// Half the screen height makes one world unit one pixel (384 at the fixed 768 height),
		/// whereas Unity's default orthographicSize is 5.
		/// </summary>
		public float orthographicSize = Screen.height / 2f;

		/// <summary>
		/// The first active Camera found is main here, whereas Unity's Camera.main wants an enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }

		private float unitsPerPixel { get { return orthographicSize / (Screen.height / 2f); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), new Vector3(0, 0, 1));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		// The nearest active collider whose box holds the ray, on a layer the mask lets through.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				Vector3 p = c.transform.position, s = c.transform.localScale;
				// The ray's direction is never read: a collider counts when it lies in front of
				// the origin along +z within the distance and the origin falls inside its box,
				// whereas Unity casts along the given direction.
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || p.z < ray.origin.z || p.z - ray.origin.z > distance) continue;
				if (Math.Abs(ray.origin.x - p.x) > s.x / 2 || Math.Abs(ray.origin.y - p.y) > s.y / 2) continue;
				if (hit.collider == null || p.z < hit.transform.position.z) hit.collider = c;
			}
			return hit.collider != null;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0); } }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
		public override string ToString() { return $"({x:F1}, {y:F1}, {z:F1})"; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		public override string ToString() { return $"({x:F0}, {y:F0}, {width:F0}, {height:F0})"; }
	}

	public enum KeyCode { Escape }
	public enum FFTWindow { BlackmanHarris }

	// The host sets the pointer and what went down this frame, and clears them after it.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static HashSet<int> buttonsDown = new HashSet<int>();
		public static HashSet<string> keysDown = new HashSet<string>();
		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
		public static bool GetKeyDown(string key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key.ToString().ToLowerInvariant()); }
	}

	// The host advances the clock.
	public static class Time
	{
		public static float time, fixedTime, deltaTime;
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool showCursor = true;
	}

	public static class Application
	{
		public static string loadedLevelName;
		// The level asked for, which the host loads after the frame.
		public static string levelToLoad;
		public static void LoadLevel(string name) { levelToLoad = name; }
	}

	public static class Debug
	{
		// What was logged and not yet printed by the host.
		public static List<string> log = new List<string>();
		public static void Log(object message) { log.Add(message + ""); }
		/// <summary>
		/// Draws nothing, where Unity draws the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	// Draws nothing: what is drawn this frame is kept for the host to print.
	public static class GUI
	{
		public static List<string> drawn = new List<string>();
		public static void Box(Rect r, string text) { drawn.Add("Box " + r + " " + text); }
		public static void Label(Rect r, string text) { drawn.Add("Label " + r + " " + text); }

		public static bool Button(Rect r, string text)
		{
			drawn.Add("Button " + r + " " + text);
			return Input.GetMouseButtonDown(0) && r.Contains(GUIUtility.ScreenToGUIPoint(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)));
		}
	}

	public static class GUIUtility
	{
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return p; }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Log10(float f) { return (float)Math.Log10(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Random
	{
		private static System.Random rng = new System.Random();
		public static int Range(int min, int max) { return rng.Next(min, max); }
		public static int RandomRange(int min, int max) { return Range(min, max); }
	}

	public class TextAsset : Object { public string text; }

	public class AudioClip : Object
	{
		public int samples, frequency;
		public AudioClip(string name, int samples, int frequency) { this.name = name; this.samples = samples; this.frequency = frequency; }
		public float length { get { return (float)samples / frequency; } }
		public override string ToString() { return name + " (UnityEngine.AudioClip)"; }
	}

	// Plays its clip for the clip's length of Time.time; a disabled source is silent.
	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool loop;
		private AudioClip _clip;
		private bool playing;
		private int startSample;
		private float startTime;

		public AudioClip clip { get { return _clip; } set { _clip = value; playing = false; startSample = 0; } }

		public int timeSamples
		{
			get
			{
				if (!playing) return startSample;
				int s = startSample + (int)((Time.time - startTime) * _clip.frequency);
				return loop ? s % _clip.samples : s;
			}
			set { startSample = value; startTime = Time.time; }
		}

		public bool isPlaying { get { return enabled && playing && _clip != null && timeSamples < _clip.samples; } }

		public void Play()
		{
			if (playing && !isPlaying) startSample = 0;
			playing = true;
			startTime = Time.time;
		}
	}

	public static class AudioSettings
	{
		public static int outputSampleRate = 48000;
	}

	public static class AudioListener
	{
		// What the host puts out, newest sample last.
		public static float[] output = new float[0];

		public static void GetOutputData(float[] samples, int channel)
		{
			int n = Math.Min(samples.Length, output.Length);
			System.Array.Clear(samples);
			System.Array.Copy(output, output.Length - n, samples, samples.Length - n, n);
		}

		// The windowed magnitude spectrum of the last 2N output samples, in N bins up to Nyquist.
		public static void GetSpectrumData(float[] spectrum, int channel, FFTWindow window)
		{
			// The window and channel arguments are ignored and any length is accepted, whereas
			// Unity's GetSpectrumData requires a power of two from 64 to 8192.
			int n = spectrum.Length * 2;
			float[] x = new float[n];
			GetOutputData(x, channel);
			double sum = 0;
			double[] w = new double[n];
			for (int j = 0; j < n; j++)
			{
				double t = 2 * Math.PI * j / (n - 1);
				w[j] = 0.35875 - 0.48829 * Math.Cos(t) + 0.14128 * Math.Cos(2 * t) - 0.01168 * Math.Cos(3 * t);
				sum += w[j];
			}
			for (int k = 0; k < spectrum.Length; k++)
			{
				double re = 0, im = 0;
				for (int j = 0; j < n; j++)
				{
					double a = 2 * Math.PI * k * j / n;
					re += x[j] * w[j] * Math.Cos(a);
					im -= x[j] * w[j] * Math.Sin(a);
				}
				spectrum[k] = (float)(2 * Math.Sqrt(re * re + im * im) / sum);
			}
		}
	}

	public static class Resources
	{
		// Files under the Resources folder beside the game: XML as a TextAsset, WAV as an AudioClip.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".xml")) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".xml") };
			if (!File.Exists(file + ".wav")) return null;
			byte[] wav = File.ReadAllBytes(file + ".wav");
			int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bits = BitConverter.ToInt16(wav, 34);
			int at = 12;
			while (System.Text.Encoding.ASCII.GetString(wav, at, 4) != "data") at += 8 + BitConverter.ToInt32(wav, at + 4);
			return new AudioClip(Path.GetFileName(path), BitConverter.ToInt32(wav, at + 4) / (channels * bits / 8), rate);
		}

		// Every object of the scene, inactive ones too.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return find(type, false);
		}

		internal static Object[] find(Type type, bool activeOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in GameObject.scene)
			{
				if (activeOnly && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				found.AddRange(g.GetComponents(type));
			}
			System.Array array = System.Array.CreateInstance(type, found.Count);
			((ICollection)found).CopyTo(array, 0);
			return (Object[])array;
		}
	}
}
