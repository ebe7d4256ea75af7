/*
 * Prepares a mission attempt. It clears the per-attempt flags, the kill count and health in
 * MainGameInfo, unfreezes time, clamps currentMission to 0–5 and loads the scene at build index 4.
 */
using UnityEngine;
using GlobalInfo;
public class LoadinBehaviour : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		ResetVariables();
		Time.timeScale=1f;
		GlobalInfo.MainGameInfo.currentMission=Mathf.Clamp(GlobalInfo.MainGameInfo.currentMission,0,5);
		Application.LoadLevel(4);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	/// <summary>
	/// The bullet count and gameScore are left alone; GameManager.Awake sets the clip.
	/// </summary>
	void ResetVariables()
	{
		GlobalInfo.MainGameInfo.enemyReachedTarget=false;
		GlobalInfo.MainGameInfo.pauseFlag=false;
		GlobalInfo.MainGameInfo.killedNumber=0;
		GlobalInfo.MainGameInfo.levelCompleteFlag=false;
		GlobalInfo.MainGameInfo.levelFailFlag=false;
		GlobalInfo.MainGameInfo.health=100;
		GlobalInfo.MainGameInfo.isFired=false;
		GlobalInfo.MainGameInfo.missedObjective=false;
		GlobalInfo.MainGameInfo.hitRockFlag=false;
	}
}
