// Stand-in for the Unity engine's sound, images, GUI, render settings and saved preferences: only what src/ and play/ call.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			if(AudioListener.volume>0)
				Debug.Log("sound "+clip.name);
		}
	}

	public static class AudioListener
	{
		public static float volume=1;
	}

	public class Sprite : Object
	{
	}

	public class Texture2D : Object
	{
		internal Rect drawnAt;
	}

	public record struct Rect(float x,float y,float width,float height);

	public static class GUI
	{
		public static void DrawTexture(Rect position,Texture2D image)
		{
			if(image.drawnAt!=position)
				Debug.Log(image.name+" drawn at "+position);
			image.drawnAt=position;
		}
	}

	public static class RenderSettings
	{
		public static float fogDensity;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// The text file of key=value lines that keeps the values from one run to the next.
		/// </summary>
		public static string path="PlayerPrefs.txt";
		static Dictionary<string,string> Read()
		{
			return File.Exists(path)?File.ReadAllLines(path).Select(l=>l.Split('=')).ToDictionary(p=>p[0],p=>p[1]):new Dictionary<string,string>();
		}
		public static int GetInt(string key)
		{
			return Read().TryGetValue(key,out var value)?int.Parse(value):0;
		}
		public static void SetInt(string key,int value)
		{
			var values=Read();
			values[key]=value.ToString();
			File.WriteAllLines(path,values.Select(p=>p.Key+"="+p.Value));
			Debug.Log("PlayerPrefs "+key+"="+value);
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
	}

	public class Image : Behaviour
	{
		Sprite shown;
		public Sprite sprite
		{
			set
			{
				if(shown!=value)
					Debug.Log(gameObject.name+": "+value.name);
				shown=value;
			}
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}
}
