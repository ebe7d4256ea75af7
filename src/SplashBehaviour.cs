using UnityEngine;

public class SplashBehaviour : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Sound and music are switched on again at every launch, before the main menu is loaded.
		GlobalInfo.MainGameInfo.soundFlag=true;
		GlobalInfo.MainGameInfo.musicFlag=true;
		Application.LoadLevel(1);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
