// The host's part: the build settings, one builder a scene out of the real classes, and the player loop
// driven by typed commands.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const BindingFlags Clickable=BindingFlags.Public|BindingFlags.Instance|BindingFlags.DeclaredOnly;
	static readonly int[] killTargets={3,5,7,8,10,10};

	public static void Main()
	{
		Play(Console.In);
	}

	/// <summary>
	/// Loads scene 0 and plays frames of 0.05 s from the commands, until their end or quit.
	/// </summary>
	public static void Play(TextReader commands)
	{
		Application.levels=new Action[]{()=>Add<SplashBehaviour>("splash"),Menu,()=>Add<LevelSelectController>("levelSelect"),()=>Add<LoadinBehaviour>("loading"),Gameplay};
		Application.LoadLevel(0);
		Application.Frame(0.05f);
		string line;
		while(!Application.quit && (line=commands.ReadLine())!=null)
		{
			var words=line.Split(' ',StringSplitOptions.RemoveEmptyEntries);
			switch(words.FirstOrDefault())
			{
			case null:
				continue;
			case "wait":
				for(int i=(int)MathF.Round(float.Parse(words[1])*20);i>0 && !Application.quit;i--)
					Application.Frame(0.05f);
				continue;
			case "key" when Enum.IsDefined(typeof(KeyCode),words[1]):
			case "press":
				Input.down.Add(words[1]);
				break;
			case "tap":
				Input.mousePosition=new Vector3(float.Parse(words[1]),float.Parse(words[2]),0);
				Input.down.Add("Fire");
				break;
			case "click":
				var behaviour=GameObject.Active<MonoBehaviour>().FirstOrDefault(b=>b.GetType().GetMethod(words[1],Clickable)!=null);
				if(behaviour==null)
					goto default;
				behaviour.GetType().GetMethod(words[1],Clickable).Invoke(behaviour,null);
				break;
			default:
				Console.WriteLine("unknown: "+line);
				continue;
			}
			Application.Frame(0.05f);
		}
	}

	/// <summary>
	/// Adds the behaviour on an object of its own and wires each public field to a new object named after
	/// the field; arrays get six entries, the health bar three.
	/// </summary>
	static T Add<T>(string name) where T : MonoBehaviour
	{
		var behaviour=new GameObject(name).AddComponent<T>();
		foreach(var field in typeof(T).GetFields())
		{
			var type=field.FieldType.IsArray?field.FieldType.GetElementType():field.FieldType;
			if(!typeof(UnityEngine.Object).IsAssignableFrom(type))
				continue;
			if(!field.FieldType.IsArray)
			{
				field.SetValue(behaviour,Make(type,field.Name));
				continue;
			}
			var entries=Array.CreateInstance(type,field.Name=="healthBar"?3:6);
			for(int i=0;i<entries.Length;i++)
				entries.SetValue(Make(type,field.Name+"["+i+"]"),i);
			field.SetValue(behaviour,entries);
		}
		return behaviour;
	}

	static UnityEngine.Object Make(Type type,string name)
	{
		if(type==typeof(GameObject))
			return new GameObject(name);
		if(type==typeof(Transform))
			return new GameObject(name).transform;
		if(typeof(Component).IsAssignableFrom(type))
			return new GameObject(name).AddComponent(type);
		var asset=(UnityEngine.Object)Activator.CreateInstance(type);
		asset.name=name;
		return asset;
	}

	static void Hide(params GameObject[] objects)
	{
		foreach(var o in objects)
			o.SetActive(false);
	}

	static void Menu()
	{
		var menu=Add<MainMenuBehaviour>("mainMenu");
		menu.soundButton.gameObject.AddComponent<Image>();
		Hide(menu.exitPanel,menu.loadingPanel,menu.mainCanvas);
	}

	/// <summary>
	/// Mission m starts at x=100m and its enemies stand on the start point's line of sight, 10 to 46 units
	/// ahead; index 1's do no damage, and in index 2 the nearest walks to a target 10 units aside.
	/// </summary>
	static void Gameplay()
	{
		var mainCamera=new GameObject("mainCamera");
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<AudioSource>();
		new GameObject("missionTimer").AddComponent<MissionTimer>();
		var game=Add<GameManager>("gameManager");
		Hide(game.failPanel,game.clearPanel,game.pausePanel,game.comingSoonPanel,game.levelClearLabel,game.levelFailLabel,game.TimeUpLabel,game.missedObjectgive);
		Hide(game.missionBriefingPanels);
		Hide(game.cameraBezier);
		Hide(game.levelMemebers);
		for(int m=0;m<6;m++)
		{
			game.initPos[m].position=new Vector3(100*m,0,0);
			for(int k=0;k<killTargets[m];k++)
			{
				var enemy=new GameObject("enemy"+m+"."+k){tag="AIPlayer"};
				enemy.transform.parent=game.levelMemebers[m].transform;
				enemy.transform.position=game.initPos[m].position+new Vector3(0,0,10+4*k);
				enemy.AddComponent<Collider>();
				var ai=enemy.AddComponent<AIPlayer>();
				ai.health=60;
				ai.damage=m==1?0:2;
				if(m==2 && k==0)
				{
					ai.target=new GameObject("enemyTarget").transform;
					ai.target.position=enemy.transform.position+new Vector3(10,0,0);
				}
			}
		}
	}
}
