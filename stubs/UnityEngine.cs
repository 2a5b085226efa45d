// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): the types
// that the game's scripts call, and Engine, the running part that calls the scripts by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine's running part: the current scene's objects, its frames, coroutines, invokes and
	/// trigger contacts.
	/// </summary>
	public static class Engine
	{
		public	static	Action<int>	BuildScene;
		public	static	List<GameObject>	Objects = new List<GameObject> ();
		public	static	List<string>	Log = new List<string> ();
		public	static	bool	Quit;
		public	static	double	GameTime;
		internal	static	int	pendingScene = -1;
		static	int	frame;
		static	bool	loading;
		static	List<Routine>	routines = new List<Routine> ();

		/// <summary>A coroutine (body) or an Invoke (method) waiting for its frame and time.</summary>
		internal class Routine
		{
			public	MonoBehaviour	owner;
			public	IEnumerator	body;
			public	string	method;
			public	int	frame;
			public	double	at;
		}

		public static void Say (string line)
		{
			Console.WriteLine (line);
			Log.Add (line);
		}

		/// <summary>Ends the current scene and has the host build scene i, then enables its active scripts.</summary>
		public static void Load (int i)
		{
			Objects = new List<GameObject> ();
			routines.Clear ();
			loading = true;
			BuildScene (i);
			loading = false;
			foreach (var o in Objects.ToList ())
				if (o.transform.parent == null)
					Refresh (o);
		}

		/// <summary>The active object of that name, else an inactive one.</summary>
		public static GameObject Find (string name)
		{
			return Objects.Where (o => o.name == name).OrderBy (o => !o.activeInHierarchy).FirstOrDefault ();
		}

		/// <summary>Calls OnEnable of each script that has just become active, parent before children.</summary>
		internal static void Refresh (GameObject o)
		{
			if (loading)
				return;
			foreach (var b in o.Components.OfType<MonoBehaviour> ().ToList ()) {
				if (!o.activeInHierarchy || !b.enabled) {
					b.live = false;
				} else if (!b.live) {
					b.live = true;
					Call (b, "OnEnable");
				}
			}
			foreach (var child in o.transform.children.ToList ())
				Refresh (child.gameObject);
		}

		internal static object Call (object target, string method, params object[] args)
		{
			var m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke (target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static IEnumerable<MonoBehaviour> Live ()
		{
			return Objects.ToList ().SelectMany (o => o.Components.OfType<MonoBehaviour> ().ToList ()).Where (b => b.live);
		}

		public static void RunStarts ()
		{
			foreach (var b in Live ().Where (b => !b.started)) {
				b.started = true;
				Call (b, "Start");
			}
		}

		/// <summary>
		/// One frame of 0.02 s: pending Starts, FixedUpdate, due Invokes, then resumed coroutines;
		/// a scene that was asked for is loaded at its end.
		/// </summary>
		public static void Frame ()
		{
			RunStarts ();
			frame++;
			GameTime += 0.02 * Time.timeScale;
			// Each frame calls only FixedUpdate, at 0.02 s of game time. Unity would also call
			// Update and LateUpdate, which no script gets here.
			foreach (var b in Live ())
				Call (b, "FixedUpdate");
			foreach (var r in routines.OrderBy (r => r.body != null).ToList ()) {
				if (r.frame >= frame || GameTime < r.at - 1e-6)
					continue;
				routines.Remove (r);
				if (r.body == null)
					Call (r.owner, r.method);
				else if (r.owner.gameObject.activeInHierarchy)
					Step (r);
			}
			if (pendingScene >= 0) {
				int i = pendingScene;
				pendingScene = -1;
				Load (i);
			}
		}

		/// <summary>Runs a coroutine on to its next yield and queues its resume.</summary>
		internal static void Step (Routine r)
		{
			if (!r.body.MoveNext ())
				return;
			r.frame = frame;
			r.at = GameTime + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
			routines.Add (r);
		}

		internal static void Later (MonoBehaviour owner, string method, float seconds)
		{
			routines.Add (new Routine { owner = owner, method = method, frame = frame, at = GameTime + seconds });
		}

		/// <summary>A trigger contact: both sides' scripts get the other's collider, when both are active and enabled.</summary>
		public static void Contact (GameObject a, GameObject b)
		{
			Collider ca = a.GetComponent<Collider> (), cb = b.GetComponent<Collider> ();
			if (!a.activeInHierarchy || !b.activeInHierarchy || !ca.enabled || !cb.enabled)
				return;
			foreach (var s in a.Components.OfType<MonoBehaviour> ().ToList ())
				Call (s, "OnTriggerEnter", cb);
			foreach (var s in b.Components.OfType<MonoBehaviour> ().ToList ())
				Call (s, "OnTriggerEnter", ca);
		}
	}

	public class GameObject
	{
		public	string	name;
		public	string	tag = "Untagged";
		public	int	layer;
		public	bool	activeSelf = true;
		public	Transform	transform;
		public	List<Component>	Components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			Engine.Refresh (this);
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			var c = new T { gameObject = this };
			Components.Add (c);
			return c;
		}

		public T GetComponent<T> ()
		{
			return Components.OfType<T> ().FirstOrDefault ();
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return Engine.Objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component
	{
		public	GameObject	gameObject;
		public	Transform	transform => gameObject.transform;
		public	string	tag => gameObject.tag;

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component
	{
		public	bool	enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal	bool	live;
		internal	bool	started;

		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Step (new Engine.Routine { owner = this, body = routine });
		}

		public void StartCoroutine (string methodName)
		{
			StartCoroutine ((IEnumerator) Engine.Call (this, methodName));
		}

		public void Invoke (string methodName, float time)
		{
			Engine.Later (this, methodName, time);
		}

		public static void print (object message)
		{
			Engine.Say (message.ToString ());
		}
	}

	public class Transform : Component
	{
		public	Vector3	position;
		public	Quaternion	rotation = new Quaternion (0, 0, 0, 1);
		public	Transform	parent;
		internal	List<Transform>	children = new List<Transform> ();

		public int childCount => children.Count;
		public Vector3 forward => rotation * new Vector3 (0, 0, 1);

		public Transform GetChild (int index)
		{
			return children [index];
		}

		/// <summary>
		/// Here the old parent keeps this transform in its children list, and a null parent throws.
		/// Unity moves the child out of the old parent's list and takes null as the scene root.
		/// </summary>
		public void SetParent (Transform p)
		{
			parent = p;
			p.children.Add (this);
		}

		public void LookAt (Vector3 worldPosition)
		{
			rotation = Quaternion.LookRotation (worldPosition - position);
		}
	}

	public class RectTransform : Component
	{
		public	Vector2	anchoredPosition;
	}

	public class Collider : Component
	{
		public	bool	enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class AudioClip
	{
		public	string	name;
	}

	public class AudioSource : Behaviour
	{
		public	AudioClip	clip;
		public	float	volume = 1;

		/// <summary>
		/// Play here only prints the clip's name, or the object's name when there is no clip,
		/// whatever the volume or enabled state; Unity plays the sound.
		/// </summary>
		public void Play ()
		{
			Engine.Say ("sound " + (clip != null ? clip.name : gameObject.name));
		}
	}

	public static class AudioListener
	{
		public	static	float	volume = 1;
	}

	public static class Application
	{
		public static void OpenURL (string url)
		{
			Engine.Say ("open " + url);
		}

		/// <summary>
		/// Quit here only sets Engine.Quit, so the host loop stops after the current command. Unity
		/// ends the player, and in the Editor it ignores the call.
		/// </summary>
		public static void Quit ()
		{
			Engine.Quit = true;
			Engine.Say ("quit");
		}
	}

	public static class Time
	{
		public	static	float	timeScale = 1;
	}

	public class WaitForSeconds
	{
		public	float	seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Engine.Say (message.ToString ());
		}
	}

	/// <summary>Saved values, kept as key=value lines in the file that the host names.</summary>
	public static class PlayerPrefs
	{
		static	Dictionary<string, int>	values = new Dictionary<string, int> ();
		static	string	file;

		public static void Open (string path)
		{
			file = path;
			values.Clear ();
			foreach (var line in File.Exists (path) ? File.ReadAllLines (path) : new string [0]) {
				var pair = line.Split ('=');
				if (pair.Length == 2)
					values [pair [0].Trim ()] = int.Parse (pair [1]);
			}
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return values.TryGetValue (key, out int value) ? value : defaultValue;
		}

		/// <summary>
		/// Each SetInt here rewrites the whole file at once; Unity keeps changes until
		/// PlayerPrefs.Save is called or the application quits.
		/// </summary>
		public static void SetInt (string key, int value)
		{
			values [key] = value;
			File.WriteAllLines (file, values.Select (p => p.Key + "=" + p.Value));
		}
	}

	public struct Vector2
	{
		public	float	x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public	float	x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);

		public override string ToString () => "(" + x + ", " + y + ", " + z + ")";

		public static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
	}

	public struct Quaternion
	{
		public	float	x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>Turns the forward axis (0, 0, 1) to the direction: a turn about y, then a tilt about x.</summary>
		public static Quaternion LookRotation (Vector3 forward)
		{
			double yaw = Math.Atan2 (forward.x, forward.z) / 2;
			double pitch = Math.Atan2 (-forward.y, Math.Sqrt (forward.x * forward.x + forward.z * forward.z)) / 2;
			return new Quaternion ((float) (Math.Cos (yaw) * Math.Sin (pitch)), (float) (Math.Sin (yaw) * Math.Cos (pitch)),
				(float) (-Math.Sin (yaw) * Math.Sin (pitch)), (float) (Math.Cos (yaw) * Math.Cos (pitch)));
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			var u = new Vector3 (q.x, q.y, q.z);
			var t = Vector3.Cross (u, v) * 2;
			return v + t * q.w + Vector3.Cross (u, t);
		}
	}

	public struct Color
	{
		public	float	r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Sprite
	{
		public	string	name;
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header)
		{
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public	string	text;
		public	Color	color;
	}

	public class Image : Behaviour
	{
		public	Sprite	sprite;
	}

	/// <summary>A button; onClick is what the scene's inspector wires to it.</summary>
	public class Button : Behaviour
	{
		public	bool	interactable = true;
		public	Action	onClick;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Asks for scene i; the engine loads it at the end of the frame.</summary>
		public static void LoadScene (int sceneBuildIndex)
		{
			Engine.pendingScene = sceneBuildIndex;
		}
	}
}
