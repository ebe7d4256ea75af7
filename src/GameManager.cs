/*
 * Runs one shooting mission from briefing to result. Awake places the player and camera on the
 * mission's start point, sets the kill target, time limit and a five-round clip in the shared
 * MainGameInfo statics, and starts the briefing with pauseFlag set. While pauseFlag is false,
 * Update handles taps that fire raycast shots, reloads, the HUD, and a half-second poll of the win
 * and fail checks. A win or a loss raises a flag, hides the HUD and starts a coroutine that shows
 * the result panel and then sets Time.timeScale to 0. The result buttons restore timeScale, save
 * progress to the MaxLevels preference and load a scene after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using GlobalInfo;
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Accumulates unpaused time. When it passes 0.5, the win and fail checks run and it resets to
	/// zero, so they run about twice a second.
	/// </summary>
	float levelFailCheckTimer;
	/// <summary>
	/// Set when the objective completes. ReplayDelay uses it to step currentMission back, because
	/// clearing has already advanced it.
	/// </summary>
	bool missionSuccess;
	/// <summary>
	/// Kill count the mission needs, set in Awake. It stays 0 for a mission number outside 0–9.
	/// </summary>
	int level_Enemy_Count;
	/// <summary>
	/// Escape is ignored until this is set, either when the 15-second briefing ends or by OnSkip.
	/// </summary>
	bool briefFinishedFlag;
	/// <summary>
	/// Set by OnSkip so that the still-running MissionBriefing coroutine does not redo the UI
	/// switch when its wait ends.
	/// </summary>
	bool briefSkippedFlag;
	/// <summary>
	/// Seconds of unpaused play, shown rounded up in timeLabel. It is separate from
	/// MainGameInfo.gameTime, which the fail check reads.
	/// </summary>
	float timeCounter;
	public Transform mainPlayer;
	/// <summary>
	/// Indexed by currentMission, so it needs an entry for each mission that can be loaded. The
	/// same holds for levelMemebers, missionBriefingPanels, cameraBezier and briefSounds.
	/// </summary>
	public Transform [] initPos;
	public float touchInterpolation;
	public GameObject [] levelMemebers;
	public TouchController myTouchController;
	public GameObject mainUIPanel;
	public GameObject failPanel;
	public GameObject clearPanel;
	public GameObject pausePanel;
	public GameObject briefingCam;
	public GameObject [] missionBriefingPanels;
	public GameObject [] cameraBezier;
	public AudioClip levelFail;
	public AudioClip levelClear;
	public AudioClip sniperShot;
	public GameObject levelClearLabel;
	public GameObject levelFailLabel;
	public UILabel bulletText; 
	public UILabel timeLabel;
	/// <summary>
	/// Two segments that are hidden one by one as health drops; nothing here shows them again.
	/// </summary>
	public GameObject [] healthBar;
	public GameObject TimeUpLabel;
	public GameObject missedObjectgive;
	public GameObject comingSoonPanel;
	public AudioSource buttonSound;
	public AudioClip tapClip;
	public AudioClip reloadClip;
	public AudioSource [] briefSounds;
	public Texture2D aimImage;
	public GameObject muzzleFlash;
	public GameObject catridge;
	public GameObject largeBloodEffect;
	void Awake()
	{
		briefFinishedFlag=false;
		briefSkippedFlag=false;
		mainPlayer.position=initPos[GlobalInfo.MainGameInfo.currentMission].position;
		mainPlayer.rotation=initPos[GlobalInfo.MainGameInfo.currentMission].rotation;
		Camera.main.transform.position=mainPlayer.position;
		Camera.main.transform.rotation=mainPlayer.rotation;
		// The aim starts at screen centre in GUI coordinates, which is how OnGUI draws it.
		GlobalInfo.MainGameInfo.aimPosX=Screen.width*0.5f;
		GlobalInfo.MainGameInfo.aimPosY=Screen.height*0.5f;

		// Each case sets the kill target and time limit, sets a full clip of five and turns on
		// that mission's object group. For example, mission 2 needs 7 kills within 90 seconds.
		switch(GlobalInfo.MainGameInfo.currentMission)
		{
		case 0:
			level_Enemy_Count=3;
			GlobalInfo.MainGameInfo.gameTime=999f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 1:
			level_Enemy_Count=5;
			GlobalInfo.MainGameInfo.gameTime=121f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 2:
			level_Enemy_Count=7;
			GlobalInfo.MainGameInfo.gameTime=90f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 3:
			level_Enemy_Count=8;
			GlobalInfo.MainGameInfo.gameTime=90f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 4:
			level_Enemy_Count=10;
			GlobalInfo.MainGameInfo.gameTime=121f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 5:
			level_Enemy_Count=10;
			GlobalInfo.MainGameInfo.gameTime=180f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 6:
			level_Enemy_Count=4;
			GlobalInfo.MainGameInfo.gameTime=60f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 7:
			RenderSettings.fogDensity=0.0015f;
			level_Enemy_Count=1;
			GlobalInfo.MainGameInfo.gameTime=20f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 8:
			level_Enemy_Count=10;
			GlobalInfo.MainGameInfo.gameTime=60f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		case 9:
			level_Enemy_Count=25;
			GlobalInfo.MainGameInfo.gameTime=180f;
			GlobalInfo.MainGameInfo.currentBulletCount=5;
			levelMemebers[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
			break;
		}
		// Keeps Update idle and the crosshair hidden until the briefing ends or is skipped.
		GlobalInfo.MainGameInfo.pauseFlag=true;
		StartCoroutine(MissionBriefing());
	}	

	/// <summary>
	/// Shows the mission's camera path and briefing panel for 15 seconds of scaled time with the
	/// HUD and touch controls off. It then hands control to the player, unless OnSkip already did.
	/// </summary>
	IEnumerator MissionBriefing()
	{
		cameraBezier[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
		missionBriefingPanels[GlobalInfo.MainGameInfo.currentMission].SetActive(true);
		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);
		yield return new WaitForSeconds(15f);
		briefFinishedFlag=true;
		if(!briefSkippedFlag)		//	the briefing was not skipped by the user
		{
			cameraBezier[GlobalInfo.MainGameInfo.currentMission].SetActive(false);
			missionBriefingPanels[GlobalInfo.MainGameInfo.currentMission].SetActive(false);
			GlobalInfo.MainGameInfo.pauseFlag=false;
			mainUIPanel.SetActive(true);
			myTouchController.gameObject.SetActive(true);
			briefingCam.SetActive(false);
		}
	}
	void Update()
	{
		// Escape toggles pause only after the briefing, and does nothing once the mission is won
		// or lost.
		if(Input.GetKeyDown(KeyCode.Escape) && briefFinishedFlag)
		{
			if(GlobalInfo.MainGameInfo.levelCompleteFlag || GlobalInfo.MainGameInfo.levelFailFlag)
			return;
			if(GlobalInfo.MainGameInfo.pauseFlag)
				OnResumeButtonPressed();
			else
				OnPauseButtonPressed();
			return;
		}
		// While paused, no timers run, no checks happen and no taps are read.
		if(GlobalInfo.MainGameInfo.pauseFlag)
		return;
		timeCounter +=Time.deltaTime;
		levelFailCheckTimer +=Time.deltaTime;
		// Objectives are checked before failure. A win found in the same poll therefore stops
		// CheckLevelFailure through its levelCompleteFlag guard.
		if(levelFailCheckTimer>0.5f)
		{
			CheckLevelObjectives();
			CheckLevelFailure();
			levelFailCheckTimer=0f;
		}		
		if(myTouchController.GetButtonDown("Fire"))
		{
			// Mouse y counts up from the bottom, so taps at or above 85% of screen height are
			// ignored. On an 800-pixel screen, for example, y=700 is above the 680 cutoff.
			if(Input.mousePosition.y<Screen.height*0.85f)
			{
				GlobalInfo.MainGameInfo.aimPosX=Input.mousePosition.x;
				// GUI coordinates count y down from the top, so the mouse y is flipped for OnGUI.
				GlobalInfo.MainGameInfo.aimPosY=Screen.height-Input.mousePosition.y;
				// With an empty clip the aim still moves, but no shot, effect or sound happens.
				if(GlobalInfo.MainGameInfo.currentBulletCount>0)
				{
					GlobalInfo.MainGameInfo.currentBulletCount--;	
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					// The muzzle flash and cartridge spawn 3 units along the shot ray.
					Vector3 point=ray.GetPoint(3f);
					Instantiate(muzzleFlash,point,Quaternion.identity);
					Instantiate(catridge,point,Quaternion.identity);
					RaycastHit hit;
					// Shots reach 50 units. Only colliders tagged AIPlayer take 30 damage, sent by
					// message so that a target without an OnDamage handler raises no error.
					if (Physics.Raycast (ray, out hit, 50))
					{
						if (hit.collider.CompareTag ("AIPlayer")) 
						{						
							hit.collider.gameObject.SendMessage ("OnDamage", 30f, SendMessageOptions.DontRequireReceiver);
							Instantiate(largeBloodEffect,hit.point,Quaternion.identity);
						}
					}
					// The shot sound plays for every fired round, hit or miss.
					Camera.main.GetComponent<AudioSource>().PlayOneShot(sniperShot);
				}
			}
		}
		if(myTouchController.GetButtonDown("Reload"))
		{
			OnReloadButtonPressed();
		}
		// Health below 75 hides the first segment and health below 25 hides the second; health 60,
		// for example, leaves one segment.
		if(GlobalInfo.MainGameInfo.health<75)
		{
			healthBar[0].SetActive(false);
		}
		if(GlobalInfo.MainGameInfo.health<25)
		{
			healthBar[1].SetActive(false);
		}
		bulletText.text=GlobalInfo.MainGameInfo.currentBulletCount.ToString();
		// The value is rounded up, so 0.2 seconds of play shows 1.
		timeLabel.text=Mathf.CeilToInt(timeCounter).ToString();
	}
	void OnTriggerEnter(Collider col)
	{

	}
	/// <summary>
	/// Declares a win when killedNumber reaches the target. Mission 0 accepts any count at or above
	/// the target, while every other mission needs the count to equal it exactly.
	/// </summary>
	void CheckLevelObjectives()
	{
		if(GlobalInfo.MainGameInfo.levelFailFlag || GlobalInfo.MainGameInfo.levelCompleteFlag)
			return;
		switch(GlobalInfo.MainGameInfo.currentMission)
		{
		case 0:
			if(GlobalInfo.MainGameInfo.killedNumber>=level_Enemy_Count)
			{
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
				missionSuccess=true;
			}
			break;
		case 1:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		case 2:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		case 3:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		case 4:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		case 5:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		case 6:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		case 7:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		case 8:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		case 9:
			if(GlobalInfo.MainGameInfo.killedNumber==level_Enemy_Count)
			{
				missionSuccess=true;
				GlobalInfo.MainGameInfo.levelCompleteFlag=true;
			}
			break;
		}
		// The mission index is advanced at once, before the clear panel appears, so the result
		// buttons and the saved progress already see the next mission.
		if(GlobalInfo.MainGameInfo.levelCompleteFlag)
		{
			mainUIPanel.SetActive(false);
			myTouchController.gameObject.SetActive(false);
			GlobalInfo.MainGameInfo.pauseFlag=true;
			levelClearLabel.SetActive(true);
			GlobalInfo.MainGameInfo.currentMission++;
			StartCoroutine(LevelClearAction());
		}
	}
	/// <summary>
	/// After one second, if the mission at index 4 was just cleared (the index is now 5), it shows
	/// the coming-soon panel. It then sets the index back to 4 and clears missionSuccess, so a
	/// replay loads mission 4 unchanged. Otherwise the clear panel appears. A tenth of a second
	/// later, time is frozen.
	/// </summary>
	IEnumerator LevelClearAction()
	{
		yield return new WaitForSeconds(1f);
		if(GlobalInfo.MainGameInfo.currentMission==5)
		{
			comingSoonPanel.SetActive(true);
			GlobalInfo.MainGameInfo.currentMission=4;
			missionSuccess=false;
		}
		else
		{
			clearPanel.SetActive(true);
		}
		yield return new WaitForSeconds(0.1f);
		Time.timeScale=0;
	}
	/// <summary>
	/// Checks the fail causes in this order: time below zero, health at or below zero,
	/// enemyReachedTarget, then missedObjective. It stops at the first match. Each cause hides the
	/// HUD, shows its own label where it has one (the enemyReachedTarget case has none) and starts
	/// LevelFailAction.
	/// </summary>
	void CheckLevelFailure()
	{
		if(GlobalInfo.MainGameInfo.levelFailFlag || GlobalInfo.MainGameInfo.levelCompleteFlag)
		return;
		if(GlobalInfo.MainGameInfo.gameTime<0)
		{
			GlobalInfo.MainGameInfo.levelFailFlag=true;
			mainUIPanel.SetActive(false);
			myTouchController.gameObject.SetActive(false);
			TimeUpLabel.SetActive(true);
			StartCoroutine(LevelFailAction());
			return;
		}
		if(GlobalInfo.MainGameInfo.health<=0)
		{
			GlobalInfo.MainGameInfo.levelFailFlag=true;
			mainUIPanel.SetActive(false);
			myTouchController.gameObject.SetActive(false);
			levelFailLabel.SetActive(true);
			StartCoroutine(LevelFailAction());
			return;
		}
		if(GlobalInfo.MainGameInfo.enemyReachedTarget)
		{
			GlobalInfo.MainGameInfo.levelFailFlag=true;
			mainUIPanel.SetActive(false);
			myTouchController.gameObject.SetActive(false);
			StartCoroutine(LevelFailAction());
			return;
		}
		if(GlobalInfo.MainGameInfo.missedObjective)
		{
			GlobalInfo.MainGameInfo.levelFailFlag=true;
			mainUIPanel.SetActive(false);
			myTouchController.gameObject.SetActive(false);
			missedObjectgive.SetActive(true);
			StartCoroutine(LevelFailAction());
			return;
		}
	}
	/// <summary>
	/// Blocks input at once, waits four seconds before showing the fail panel, and freezes time at
	/// the end of that frame.
	/// </summary>
	IEnumerator LevelFailAction()
	{
		GlobalInfo.MainGameInfo.pauseFlag=true;
		yield return new WaitForSeconds(4f);
		failPanel.SetActive(true);
		yield return new WaitForEndOfFrame();
		Time.timeScale=0;
	}
	/// <summary>
	/// Pause hides the HUD at once but freezes time only after half a second. Any pending
	/// ReverseActionDelay is stopped so it cannot hide the panel that was just opened.
	/// </summary>
	public void OnPauseButtonPressed()
	{
		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);
		GlobalInfo.MainGameInfo.pauseFlag=true;
		pausePanel.SetActive(true);
		// A string-based stop only matches coroutines that were started by name, and both delays
		// are started that way.
		StopCoroutine("ReverseActionDelay");
		StartCoroutine("ActionDelay",0.5f);
	}
	IEnumerator ActionDelay(float val)
	{
		yield return new WaitForSeconds(val);
		Time.timeScale=0f;
	}
	/// <summary>
	/// Time is unfrozen first, because the ReverseActionDelay wait runs on scaled time and would
	/// never finish at timeScale 0. Any pending freeze from ActionDelay is cancelled.
	/// </summary>
	public void OnResumeButtonPressed()
	{
		Time.timeScale=1f;
		mainUIPanel.SetActive(true);
		myTouchController.gameObject.SetActive(true);
		GlobalInfo.MainGameInfo.pauseFlag=false;
		buttonSound.PlayOneShot(tapClip);
		StopCoroutine("ActionDelay");
		StartCoroutine("ReverseActionDelay",0.5f);
	}
	IEnumerator ReverseActionDelay(float val)
	{
		yield return new WaitForSeconds(val);
		pausePanel.SetActive(false);
	}
	public void OnMainMenuButtonPressed()
	{
		buttonSound.PlayOneShot(tapClip);
		StopCoroutine("ActionDelay");
		StartCoroutine(MainMenuDelay());
	}
	/// <summary>
	/// Restores timeScale before waiting, since WaitForSeconds would never elapse while frozen. It
	/// then stores currentMission as MaxLevels if it is higher and loads the scene at build index
	/// 1. For example, clearing mission 2 with a stored MaxLevels of 2 stores 3.
	/// </summary>
	IEnumerator MainMenuDelay()
	{
		Time.timeScale=1;
		yield return new WaitForSeconds(0.5f);
		if(GlobalInfo.MainGameInfo.currentMission > PlayerPrefs.GetInt("MaxLevels"))
		{
			PlayerPrefs.SetInt("MaxLevels",GlobalInfo.MainGameInfo.currentMission);
		}
		Application.LoadLevel(1);
	}
	public void OnNextButtonPressed()
	{
	     Time.timeScale=1;
		buttonSound.PlayOneShot(tapClip);
		StartCoroutine(NextDelay());
	}
	/// <summary>
	/// Saves progress the same way, then loads the scene at build index 3 with the already-advanced
	/// mission index.
	/// </summary>
	IEnumerator NextDelay()
	{
		yield return new WaitForSeconds(0.5f);
		if(GlobalInfo.MainGameInfo.currentMission > PlayerPrefs.GetInt("MaxLevels"))
		{
			PlayerPrefs.SetInt("MaxLevels",GlobalInfo.MainGameInfo.currentMission);
		}
		Application.LoadLevel(3);
	}
	public void OnReplayButtonPressed()
	{
		Time.timeScale=1;
		buttonSound.PlayOneShot(tapClip);
		StopCoroutine("ActionDelay");
		StartCoroutine(ReplayDelay());
	}
	/// <summary>
	/// After saving progress, a cleared mission steps currentMission back so that scene 3 reloads
	/// the same mission. A failed mission keeps its index.
	/// </summary>
	IEnumerator ReplayDelay()
	{
		yield return new WaitForSeconds(0.5f);
		if(GlobalInfo.MainGameInfo.currentMission > PlayerPrefs.GetInt("MaxLevels"))
		{
			PlayerPrefs.SetInt("MaxLevels",GlobalInfo.MainGameInfo.currentMission);
		}
		if(missionSuccess)
		{
			GlobalInfo.MainGameInfo.currentMission--;
			Time.timeScale=1;
			Application.LoadLevel(3);
		}
		else
		{
			Time.timeScale=1;
			Application.LoadLevel(3);
		}
	}
	/// <summary>
	/// Refills the clip to five rounds whatever the current count is.
	/// </summary>
	public void OnReloadButtonPressed()
	{
		Camera.main.GetComponent<AudioSource>().PlayOneShot(reloadClip);
		GlobalInfo.MainGameInfo.currentBulletCount=5;
	}
	public void OnSkip()
	{
		briefFinishedFlag=true;
		// This call starts a new enumerator instead of stopping the running one; briefSkippedFlag is
		// what keeps that coroutine from closing the briefing a second time.
		StopCoroutine(MissionBriefing());
		briefSkippedFlag=true;
		cameraBezier[GlobalInfo.MainGameInfo.currentMission].SetActive(false);
		missionBriefingPanels[GlobalInfo.MainGameInfo.currentMission].SetActive(false);
		GlobalInfo.MainGameInfo.pauseFlag=false;
		mainUIPanel.SetActive(true);
		myTouchController.gameObject.SetActive(true);
		briefingCam.SetActive(false);
	}
	public void OnBriefMessageFinished()
	{
		briefSounds[GlobalInfo.MainGameInfo.currentMission].gameObject.SetActive(false);
	}
	void OnGUI()
	{
		// The crosshair is hidden whenever pauseFlag is set, including during the briefing and
		// after a result.
		if(!GlobalInfo.MainGameInfo.pauseFlag)
		{
			// The 50-pixel crosshair is centred on the tap point.
			GUI.DrawTexture(new Rect(GlobalInfo.MainGameInfo.aimPosX-25,GlobalInfo.MainGameInfo.aimPosY-25,50,50),aimImage);
		}
	}
}
