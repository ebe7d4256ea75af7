/*
 * Drives the main menu. Every frame it matches the sound button sprite and the AudioListener
 * volume to MainGameInfo.soundFlag, and Escape toggles the exit panel. Button handlers play the
 * click, then switch panels, open an external page after half a second, or show the loading panel
 * and load the scene at build index 2 after three seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GlobalInfo;
public class MainMenuBehaviour : MonoBehaviour
{
	public GameObject featurePanel;
	public GameObject exitPanel;
	public GameObject openingPanel;
	public Button soundButton;
	public GameObject mainCanvas;
	public GameObject briefSound;
	public GameObject loadingPanel;
	public Sprite sound_On;
	public Sprite sound_Off;
	public AudioSource buttonAudioSource;
	public AudioClip buttonClip;
	/// <summary>
	/// 1 while the feature panel is shown and 0 while the exit panel is open. Escape at 1 opens the
	/// exit panel, and Escape at 0 closes it.
	/// </summary>
	int menustate=1;
	public string AppFireWorks;
	public string AppAD;
	public string AppAudio;
	/// <summary>
	/// Waits a tenth of a second, then resets menustate and reads the saved MaxLevels into
	/// maxLevelIndex.
	/// </summary>
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(0.1f);
		menustate=1;
		GlobalInfo.MainGameInfo.maxLevelIndex=PlayerPrefs.GetInt("MaxLevels");
	}
	
	void Update ()
	{
		if(GlobalInfo.MainGameInfo.soundFlag)
		{
			soundButton.GetComponent<Image>().sprite=sound_On;
		}	
		else
		{
			soundButton.GetComponent<Image>().sprite=sound_Off;
		}

		if(Input.GetKeyUp(KeyCode.Escape))	
		{
		}
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			switch(menustate)
			{
			case 0:
				menustate=1;
				OnNoExitPressed();
				break;
			case 1:
				OnExitButtonPressed();
				menustate=0;
				break;
			}
		}
		// AudioListener.volume is global, so turning the flag off mutes every source in the scene.
		if(GlobalInfo.MainGameInfo.soundFlag)
		{
			AudioListener.volume=1;
		}	
		else
		{
			AudioListener.volume=0;
		}
	}

	public void OnSoundButtonPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		GlobalInfo.MainGameInfo.soundFlag=!GlobalInfo.MainGameInfo.soundFlag;
	}
	public void OnExitButtonPressed()
	{
		menustate=0;
		buttonAudioSource.PlayOneShot(buttonClip);
		featurePanel.SetActive(false);
		exitPanel.SetActive(true);
	}
	public void OnPrivacyButtonPressed()
	{	
		buttonAudioSource.PlayOneShot(buttonClip);
		StartCoroutine(PrivacyDelay());
	}
	public void OnMoreButtonPressed()
	{	
		buttonAudioSource.PlayOneShot(buttonClip);
		StartCoroutine(MoreDelay());
	}

	public void OnRateButtonPressed()
	{	
		buttonAudioSource.PlayOneShot(buttonClip);
		StartCoroutine(RateDelay());
	}

	/// <summary>
	/// Each link coroutine waits half a second after its click sound starts before opening the
	/// page.
	/// </summary>
	IEnumerator PrivacyDelay()
	{
		yield return new WaitForSeconds(0.5f);
		Application.OpenURL("http://www.samplestudio.example/privacy-policy.php");
	}
	IEnumerator MoreDelay()
	{
		yield return new WaitForSeconds(0.5f);
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
	}
	IEnumerator RateDelay()
	{
		yield return new WaitForSeconds(0.5f);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.samplestudio.crime.killer.ultimate.cop");
	}

	public void OnPlayButtonPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		featurePanel.SetActive(false);
		StartCoroutine(Delay());
	}
	IEnumerator Delay()
	{
		loadingPanel.SetActive(true);
		yield return new WaitForSeconds(3);
		Application.LoadLevel(2);
	}

	public void OnYesExitPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		Application.Quit();
	}
	public void OnNoExitPressed()
	{
		menustate=1;
		buttonAudioSource.PlayOneShot(buttonClip);
		exitPanel.SetActive(false);
		featurePanel.SetActive(true);
	}
	public void OnBriefFinished()
	{
		briefSound.SetActive(false);
	}
	public void OnSkip()
	{
		StartCoroutine(SkipDelay());
	}
	/// <summary>
	/// Skipping the opening shows the main canvas with the loading panel, then goes to the same
	/// scene as Play.
	/// </summary>
	IEnumerator SkipDelay()
	{
		openingPanel.SetActive(false);
		mainCanvas.SetActive(true);
		loadingPanel.SetActive(true);
		yield return new WaitForSeconds(3);
		Application.LoadLevel(2);
	}
}
