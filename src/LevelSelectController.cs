/*
 * Builds the level-select screen from the saved MaxLevels preference and starts the chosen
 * mission. Awake clamps the saved value to 0–4 into maxLevelIndex, hides the lock image of each
 * mission up to that index, shows the rest, and restores timeScale. Each mission button plays the
 * click and returns if its index is above maxLevelIndex. Otherwise it sets currentMission and
 * loads the scene at build index 3 after half a second.
 */
using UnityEngine;
using System.Collections;
public class LevelSelectController : MonoBehaviour
{
	public GameObject [] unlock_Images;
	public AudioSource buttonAudioSource;
	public AudioClip buttonClip;
	void Awake()
	{
		GlobalInfo.MainGameInfo.maxLevelIndex=PlayerPrefs.GetInt("MaxLevels");
		GlobalInfo.MainGameInfo.maxLevelIndex=Mathf.Clamp(GlobalInfo.MainGameInfo.maxLevelIndex,0,4);
		// For example, a saved value of 2 hides locks 0–2 and shows locks 3 and 4. unlock_Images
		// needs five entries.
		for(int i=0;i<GlobalInfo.MainGameInfo.maxLevelIndex+1;i++)
		{
			unlock_Images[i].SetActive(false);
		}
		for(int i=GlobalInfo.MainGameInfo.maxLevelIndex+1;i<5;i++)
		{
			unlock_Images[i].SetActive(true);
		}
		Time.timeScale=1;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnMainMenuBackButtonPressed();	
		}
	}

	public void OnMainMenuBackButtonPressed()
	{	
		StartCoroutine(Delay());
	}
	
	IEnumerator Delay()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(1);
	}

	public void OnMission_1()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		GlobalInfo.MainGameInfo.currentMission=0;
		StartCoroutine(ButtonDelay());
	}
	public void OnMission_2()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		if(GlobalInfo.MainGameInfo.maxLevelIndex<1)
			return;
		GlobalInfo.MainGameInfo.currentMission=1;
		StartCoroutine(ButtonDelay());
	}
	public void OnMission_3()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		if(GlobalInfo.MainGameInfo.maxLevelIndex<2)
			return;
		GlobalInfo.MainGameInfo.currentMission=2;
		StartCoroutine(ButtonDelay());
	}
	public void OnMission_4()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		if(GlobalInfo.MainGameInfo.maxLevelIndex<3)
			return;
		GlobalInfo.MainGameInfo.currentMission=3;
		StartCoroutine(ButtonDelay());
	}
	public void OnMission_5()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		if(GlobalInfo.MainGameInfo.maxLevelIndex<4)
			return;
		GlobalInfo.MainGameInfo.currentMission=4;
		StartCoroutine(ButtonDelay());
	}
	public void OnMission_6()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		if(GlobalInfo.MainGameInfo.maxLevelIndex<5)
			return;
		GlobalInfo.MainGameInfo.currentMission=5;
		StartCoroutine(ButtonDelay());
	}
	IEnumerator ButtonDelay()
	{
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(3);
	}
}
