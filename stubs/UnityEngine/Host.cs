// A plain stand-in for the Unity engine: the host's part, which the scripts rely on but never call.
// It keeps the scene, runs frames (Awake, Start, trigger contacts, Update, coroutines, LateUpdate),
// loads levels and takes the player's input for a frame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float deltaTime = 0.02f;
		public static string prefsFile = "PlayerPrefs.txt";
		
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();
		static readonly Dictionary<KeyValuePair<System.Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<System.Type, string>, MethodInfo>();
		static int frame;
		// While a scene is being built, nothing wakes: the first frame wakes it all, as a scene load does.
		static bool building = true;
		
		// An empty scene at time 0, with the prefs read again from prefsFile.
		public static void Reset()
		{
			scene.Clear();
			contacts.Clear();
			frame = 0;
			Time.time = 0;
			building = true;
			PlayerPrefs.values = null;
		}
		
		// Takes an object out of the scene, to be used as a prefab.
		public static void Prefab(GameObject go)
		{
			scene.Remove(go);
			foreach(Transform child in go.transform.children)
				Prefab(child.gameObject);
		}
		
		// Takes out every object that DontDestroyOnLoad did not keep, and tells the kept ones.
		public static void LoadLevel(int level)
		{
			foreach(GameObject go in scene.ToArray())
				if(go.transform.parent == null && !go.kept)
					go.Remove();
			building = true;
			foreach(MonoBehaviour b in Behaviours())
				Send(b, "OnLevelWasLoaded", level);
		}
		
		// One frame, with this frame's touches (each just begun) and the button pressed, if any.
		public static void Step(string button = null, params Vector2[] touchPositions)
		{
			Input.button = button;
			Input.current = new Touch[touchPositions.Length];
			for(int i = 0; i < touchPositions.Length; i++)
				Input.current[i] = new Touch { phase = TouchPhase.Began, position = touchPositions[i] };
			frame++;
			Time.time = frame * deltaTime;
			building = false;
			foreach(GameObject go in scene.ToArray())
				Wake(go);
			foreach(MonoBehaviour b in Behaviours())
				if(!b.started && Alive(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			Contacts();
			Call("Update");
			foreach(MonoBehaviour b in Behaviours())
				foreach(KeyValuePair<IEnumerator, float> routine in b.coroutines.ToArray())
					if(Alive(b) && Time.time + 0.0001f >= routine.Value)
					{
						b.coroutines.Remove(routine);
						if(routine.Key.MoveNext())
							b.coroutines.Add(new KeyValuePair<IEnumerator, float>(routine.Key, ResumeTime(routine.Key.Current)));
					}
			Call("LateUpdate");
			Input.current = new Touch[0];
			Input.button = null;
		}
		
		public static void Run(float seconds)
		{
			for(float t = 0; t < seconds - 0.001f; t += deltaTime)
				Step();
		}
		
		internal static float ResumeTime(object yielded)
		{
			WaitForSeconds wait = yielded as WaitForSeconds;
			return Time.time + (wait == null ? deltaTime : wait.seconds);
		}
		
		// Awake once on each behaviour of an active object and its children, unless a scene is being built.
		internal static void Wake(GameObject go)
		{
			if(building || !go.active)
				return;
			foreach(Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if(b != null && !b.awoken)
				{
					b.awoken = true;
					Send(b, "Awake");
				}
			}
			foreach(Transform child in go.transform.children.ToArray())
				Wake(child.gameObject);
		}
		
		// Calls a message by name, private ones too, as Unity does; a coroutine that it returns is started.
		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			KeyValuePair<System.Type, string> key = new KeyValuePair<System.Type, string>(b.GetType(), message);
			MethodInfo method;
			if(!messages.TryGetValue(key, out method))
				messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method == null)
				return;
			IEnumerator routine = method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
			if(routine != null)
				b.StartCoroutine(routine);
		}
		
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach(GameObject go in scene)
				foreach(Component c in go.components)
					if(c is MonoBehaviour)
						all.Add((MonoBehaviour)c);
			return all;
		}
		
		static bool Alive(MonoBehaviour b)
		{
			return !b.gameObject.destroyed && b.gameObject.active && b.enabled;
		}
		
		static void Call(string message)
		{
			foreach(MonoBehaviour b in Behaviours())
				if(b.started && Alive(b))
					Send(b, message);
		}
		
		// OnTriggerEnter(other) goes to the behaviours of both colliders when they begin to overlap.
		static void Contacts()
		{
			List<Collider> colliders = new List<Collider>();
			foreach(GameObject go in scene)
				if(go.active && go.GetComponent<Collider>())
					colliders.Add(go.GetComponent<Collider>());
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for(int i = 0; i < colliders.Count; i++)
				for(int j = i + 1; j < colliders.Count; j++)
					if(colliders[i].Overlaps(colliders[j]))
						now.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
			foreach(KeyValuePair<Collider, Collider> pair in now)
				if(!contacts.Contains(pair))
				{
					Enter(pair.Key, pair.Value);
					Enter(pair.Value, pair.Key);
				}
			contacts.Clear();
			contacts.UnionWith(now);
		}
		
		static void Enter(Collider self, Collider other)
		{
			foreach(Component c in self.gameObject.components.ToArray())
				if(c is MonoBehaviour && Alive((MonoBehaviour)c))
					Send((MonoBehaviour)c, "OnTriggerEnter", other);
		}
	}
}
