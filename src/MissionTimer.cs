using UnityEngine;

/// <summary>
/// Counts the mission's time limit down while play is not paused.
/// </summary>
public class MissionTimer : MonoBehaviour
{
	void Update()
	{
		if(!GlobalInfo.MainGameInfo.pauseFlag)
			GlobalInfo.MainGameInfo.gameTime-=Time.deltaTime;
	}
}
