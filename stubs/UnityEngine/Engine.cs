// Stand-in for the Unity engine's objects, behaviours, coroutines, input and player loop: only what src/ and play/ call.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		public static Object Instantiate(Object original,Vector3 position,Quaternion rotation)
		{
			var clone=new GameObject(original.name+"(Clone)");
			clone.transform.position=position;
			Debug.Log("spawned "+original.name+" at "+position);
			return clone;
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Every object of the loaded scene.
		/// </summary>
		public static List<GameObject> all=new List<GameObject>();
		public string tag="Untagged";
		public Transform transform;
		List<Component> components=new List<Component>();
		bool active=true;
		public GameObject(string name)
		{
			this.name=name;
			transform=AddComponent<Transform>();
			all.Add(this);
		}
		public bool activeInHierarchy
		{
			get { return active && (transform.parent==null || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// The components of type T on the scene's active objects.
		/// </summary>
		public static List<T> Active<T>()
		{
			return all.Where(g=>g.activeInHierarchy).SelectMany(g=>g.components).OfType<T>().ToList();
		}
		public void SetActive(bool value)
		{
			if(active!=value && !Application.building)
				Debug.Log(name+(value?" shown":" hidden"));
			active=value;
		}
		public Component AddComponent(Type componentType)
		{
			var component=(Component)Activator.CreateInstance(componentType);
			component.gameObject=this;
			components.Add(component);
			return component;
		}
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}
		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}
		public void SendMessage(string methodName,object value,SendMessageOptions options)
		{
			foreach(var behaviour in components.OfType<MonoBehaviour>())
				behaviour.Call(methodName,value);
		}
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform
		{
			get { return gameObject.transform; }
		}
		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
		public bool CompareTag(string tag)
		{
			return gameObject.tag==tag;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal class Routine
		{
			public IEnumerator enumerator;
			public int frame;
			public float until;
			public bool endOfFrame;
			public MonoBehaviour owner;
			public string name;
		}
		internal static List<Routine> routines=new List<Routine>();
		internal bool started;
		public void StartCoroutine(IEnumerator routine)
		{
			Run(routine,null);
		}
		/// <summary>
		/// Starts the named coroutine method, so that StopCoroutine(methodName) can stop it.
		/// </summary>
		public void StartCoroutine(string methodName,object value)
		{
			Run((IEnumerator)GetType().GetMethod(methodName,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic).Invoke(this,new[]{value}),methodName);
		}
		void Run(IEnumerator routine,string name)
		{
			var r=new Routine{enumerator=routine,owner=this,name=name};
			routines.Add(r);
			Step(r);
		}
		public void StopCoroutine(IEnumerator routine)
		{
			routines.RemoveAll(r=>r.enumerator==routine);
		}
		public void StopCoroutine(string methodName)
		{
			routines.RemoveAll(r=>r.owner==this && r.name==methodName);
		}
		/// <summary>
		/// Runs the routine up to its next yield and notes what it waits for.
		/// </summary>
		static void Step(Routine r)
		{
			if(!r.enumerator.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.frame=Time.frameCount;
			r.until=Time.time+(r.enumerator.Current is WaitForSeconds wait?wait.seconds:0);
			r.endOfFrame=r.enumerator.Current is WaitForEndOfFrame;
		}
		/// <summary>
		/// Resumes the routines that wait for the end of the frame, or the others whose wait is over (to
		/// the nearest frame).
		/// </summary>
		internal static void Resume(bool endOfFrame)
		{
			foreach(var r in routines.ToList())
			{
				if(routines.Contains(r) && r.endOfFrame==endOfFrame && (endOfFrame || Time.frameCount>r.frame && Time.time+Time.deltaTime/2>=r.until))
					Step(r);
			}
		}
		/// <summary>
		/// Calls a message method by name, private ones too; one that returns an IEnumerator runs as a coroutine.
		/// </summary>
		internal void Call(string methodName,params object[] args)
		{
			var method=GetType().GetMethod(methodName,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
			if(method!=null && method.Invoke(this,args) is IEnumerator routine)
				StartCoroutine(routine);
		}
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds)
		{
			this.seconds=seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	public static class Application
	{
		/// <summary>
		/// The build settings: one builder a scene, set by the host.
		/// </summary>
		public static Action[] levels;
		public static bool building;
		public static bool quit;
		static int pending=-1;
		public static void LoadLevel(int index)
		{
			pending=index;
		}
		public static void OpenURL(string url)
		{
			Debug.Log("open URL "+url);
		}
		public static void Quit()
		{
			Debug.Log("quit");
			quit=true;
		}
		/// <summary>
		/// Plays one frame of the given real time: a pending level load, Start and Update, coroutines,
		/// OnGUI, end-of-frame coroutines, and last the one-frame input is cleared.
		/// </summary>
		public static void Frame(float realTime)
		{
			if(pending>=0)
			{
				int level=pending;
				pending=-1;
				Debug.Log("level "+level+" loaded");
				GameObject.all.Clear();
				MonoBehaviour.routines.Clear();
				building=true;
				levels[level]();
				building=false;
				foreach(var b in GameObject.Active<MonoBehaviour>())
					b.Call("Awake");
			}
			Time.frameCount++;
			Time.realtimeSinceStartup+=realTime;
			Time.deltaTime=realTime*Time.timeScale;
			Time.time+=Time.deltaTime;
			foreach(var b in GameObject.Active<MonoBehaviour>())
			{
				if(!b.gameObject.activeInHierarchy)
					continue;
				if(!b.started)
				{
					b.started=true;
					b.Call("Start");
				}
				b.Call("Update");
			}
			MonoBehaviour.Resume(false);
			foreach(var b in GameObject.Active<MonoBehaviour>())
				b.Call("OnGUI");
			MonoBehaviour.Resume(true);
			Input.down.Clear();
		}
	}

	public static class Time
	{
		static float scale=1;
		public static float deltaTime;
		public static float time;
		public static float realtimeSinceStartup;
		public static int frameCount;
		public static float timeScale
		{
			get { return scale; }
			set
			{
				if(scale!=value)
					Debug.Log("timeScale "+value);
				scale=value;
			}
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		/// <summary>
		/// The keys and touch buttons that the host presses for one frame.
		/// </summary>
		public static HashSet<string> down=new HashSet<string>();
		public static Vector3 mousePosition;
		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key.ToString());
		}
		/// <summary>
		/// A key is pressed and let go within its frame.
		/// </summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return GetKeyDown(key);
		}
	}

	public static class Screen
	{
		public static int width=800;
		public static int height=480;
	}

	public static class Debug
	{
		/// <summary>
		/// Prints what a player would see or hear, with the time since the start.
		/// </summary>
		public static void Log(object message)
		{
			Console.WriteLine(Time.realtimeSinceStartup.ToString("0.00")+" "+message);
		}
	}

	public static class Mathf
	{
		public static int Clamp(int value,int min,int max)
		{
			return Math.Clamp(value,min,max);
		}
		public static int CeilToInt(float f)
		{
			return (int)MathF.Ceiling(f);
		}
	}
}
