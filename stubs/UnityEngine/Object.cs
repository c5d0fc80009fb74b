// A plain stand-in for the Unity engine (3.x scripting API): objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}
		
		/// <summary>
		/// Only a GameObject can be copied here, and the rotation is ignored; Unity also clones
		/// components and applies the rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			Host.Wake(copy);
			return copy;
		}
		
		/// <summary>
		/// Removal is immediate here, and only GameObjects are accepted; Unity destroys at the end
		/// of the frame and can destroy a single component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = (GameObject)obj;
			go.transform.parent = null;
			go.Remove();
		}
		
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
		
		public static Object FindObjectOfType(Type type)
		{
			foreach(GameObject go in Host.scene)
				if(go.active)
					foreach(Component c in go.components)
						if(type.IsInstanceOfType(c))
							return c;
			return null;
		}
	}
	
	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool active = true;
		internal bool kept;
		internal readonly List<Component> components = new List<Component>();
		
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Host.scene.Add(this);
		}
		
		public Transform transform { get { return (Transform)components[0]; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Host.Wake(this);
			return c;
		}
		
		public T GetComponent<T>() where T : Component
		{
			foreach(Component c in components)
				if(c is T)
					return (T)c;
			return null;
		}
		
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}
		
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach(Transform child in transform.children)
				child.gameObject.SetActiveRecursively(state);
			Host.Wake(this);
		}
		
		// Finds an active object by name, or by a path of names ("MainPlayer/Zipper") ending at any depth.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach(GameObject go in Host.scene)
			{
				Transform t = go.transform;
				int i = path.Length - 1;
				while(i >= 0 && t != null && t.gameObject.name == path[i])
				{
					t = t.parent;
					i--;
				}
				if(i < 0 && go.active)
					return go;
			}
			return null;
		}
		
		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.active = active;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			for(int i = 1; i < components.Count; i++)
			{
				Component c = components[i].Copy();
				c.gameObject = copy;
				copy.components.Add(c);
			}
			foreach(Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
		
		internal void Remove()
		{
			destroyed = true;
			Host.scene.Remove(this);
			foreach(Transform child in transform.children.ToArray())
				child.gameObject.Remove();
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject;
		
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		
		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
		
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			foreach(Component c in gameObject.components.ToArray())
				if(c is MonoBehaviour)
					Host.Send((MonoBehaviour)c, methodName);
			foreach(Transform child in transform.children.ToArray())
				child.BroadcastMessage(methodName, options);
		}
		
		/// <summary>
		/// MemberwiseClone keeps references pointing into the original hierarchy, whereas Unity's
		/// Instantiate remaps them to the copies.
		/// </summary>
		internal virtual Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}
	
	public class Behaviour : Component
	{
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<KeyValuePair<IEnumerator, float>> coroutines = new List<KeyValuePair<IEnumerator, float>>();
		
		// Runs the routine to its first yield; Host.Step resumes it when its wait is over.
		public void StartCoroutine(IEnumerator routine)
		{
			if(routine.MoveNext())
				coroutines.Add(new KeyValuePair<IEnumerator, float>(routine, Host.ResumeTime(routine.Current)));
		}
		
		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.awoken = copy.started = false;
			copy.coroutines = new List<KeyValuePair<IEnumerator, float>>();
			return copy;
		}
	}
	
	public class Transform : Component
	{
		public Vector3 localPosition;
		internal Vector3 eulerAngles;
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if(parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null)
					value.children.Add(this);
			}
		}
		
		/// <summary>
		/// Parent rotation and scale are ignored here, unlike Unity's transform.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value + parentTransform.position * -1; }
		}
		
		public Transform GetChild(int index)
		{
			return children[index];
		}
		
		public void Translate(Vector3 translation)
		{
			localPosition = localPosition + translation;
		}
		
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			eulerAngles = eulerAngles + new Vector3(xAngle, yAngle, zAngle);
		}
	}
}
