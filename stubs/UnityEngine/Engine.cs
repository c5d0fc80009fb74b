// A plain stand-in for the Unity engine (3.x scripting API): time, input, prefs, camera, animation, audio and colliders.
// No renderer, no real physics and no sound device: animations and sounds keep their state, and the
// speaker prints a line naming each clip that an unmuted source plays.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Host.deltaTime; } }
		public static float time { get; internal set; }
	}
	
	public enum TouchPhase { Began }
	
	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}
	
	public static class Input
	{
		internal static Touch[] current = new Touch[0];
		internal static string button;
		
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return current; } }
		
		public static bool GetButtonDown(string buttonName)
		{
			return button == buttonName;
		}
	}
	
	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}
	
	// Kept in a small text file of "key=value" lines, so the values last from one run to the next.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values;
		
		static Dictionary<string, int> Load()
		{
			if(values == null)
			{
				values = new Dictionary<string, int>();
				if(File.Exists(Host.prefsFile))
					foreach(string line in File.ReadAllLines(Host.prefsFile))
						values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
			}
			return values;
		}
		
		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Load().TryGetValue(key, out value) ? value : defaultValue;
		}
		
		public static void SetInt(string key, int value)
		{
			Load()[key] = value;
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, int> pair in values)
				lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(Host.prefsFile, lines);
		}
	}
	
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
	
	public class WaitForSeconds
	{
		internal float seconds;
		
		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
	
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	
	public class ExecuteInEditMode : Attribute { }
	
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
	
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}
	
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		
		// The camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach(GameObject go in Host.scene)
					if(go.active && go.CompareTag("MainCamera") && go.GetComponent<Camera>())
						return go.GetComponent<Camera>();
				return null;
			}
		}
		
		// Orthographic: orthographicSize world units from the camera's position to the screen's top edge.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float scale = Screen.height / 2.0f / orthographicSize;
			return new Vector3(Screen.width / 2.0f + (position.x - eye.x) * scale, Screen.height / 2.0f + (position.y - eye.y) * scale, position.z - eye.z);
		}
	}
	
	public enum WrapMode { Loop, ClampForever }
	
	public class AnimationClip : Object
	{
		public float length;
	}
	
	public class AnimationState
	{
		public WrapMode wrapMode;
		public float speed = 1;
		public int layer;
		public AnimationClip clip = new AnimationClip();
	}
	
	public class Animation : Behaviour
	{
		// What plays now: a state's name, or "default" for the default clip.
		internal string playing;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		
		public AnimationState this[string name]
		{
			get
			{
				if(!states.ContainsKey(name))
					states[name] = new AnimationState();
				return states[name];
			}
		}
		
		public void Play()
		{
			playing = "default";
		}
		
		public void Play(string animation)
		{
			playing = animation;
		}
		
		public void CrossFade(string animation)
		{
			playing = animation;
		}
		
		internal override Component Copy()
		{
			Animation copy = (Animation)base.Copy();
			copy.states = new Dictionary<string, AnimationState>();
			return copy;
		}
	}
	
	public class AudioClip : Object { }
	
	public class AudioSource : Behaviour
	{
		public bool mute;
		public AudioClip clip;
		
		// With no clock for the clips, a source plays on once started, as a looping one would.
		public bool isPlaying { get; private set; }
		
		public void Play()
		{
			isPlaying = true;
			Speak(clip);
		}
		
		public void PlayOneShot(AudioClip clip)
		{
			Speak(clip);
		}
		
		void Speak(AudioClip clip)
		{
			if(!mute && clip != null)
				Console.WriteLine("  sound: " + clip.name);
		}
	}
	
	// Every collider is a box of the given size, centred on its transform.
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		
		internal bool Overlaps(Collider other)
		{
			Vector3 a = transform.position, b = other.transform.position;
			return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y && Math.Abs(a.z - b.z) * 2 < size.z + other.size.z;
		}
	}
	
	// Moves its transform and stops at the ground, y = 0, where it is grounded.
	public class CharacterController : Collider
	{
		public bool isGrounded { get; private set; }
		
		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if(isGrounded)
				p.y = 0;
			transform.position = p;
		}
	}
}
