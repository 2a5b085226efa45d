/*
 * Runs the main menu: it swaps panels and their cameras, plays a sound for each action and stores
 * settings such as control scheme, sound and music in PlayerPrefs. Start shows the saved coin
 * count and seeds LevelCompleted and Car0 so level 1 and the first car are available. A rewarded
 * video advert can be shown through Unity Ads; a finished view adds 250 coins and refreshes both
 * coin labels, and game time is frozen until the advert closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class MainMenuScript : MonoBehaviour 
{
	[Header("Coins Text")]
	public	Text	_mainMenuCoinsText;
	public	Text	_CarSeCoinsText;
	[Header("Panel Sounds")]
	public	AudioClip	_settingPanelAudioClip;
	public	AudioClip	_backToMainMenu;
	public	AudioClip	_buttonClick;
	[Header("Panels")]
	public	GameObject	_rewardVideoIsnotReady;
	public	GameObject	_rewardedPanel;
	public	GameObject	_carSelectionCamera;
	public	GameObject	_packagesPanel;
	public	GameObject	_mainMenuPanel;
	public	GameObject	_mainMenuPanelCamera;
	public	GameObject	_settingPanel;
	public	GameObject	_settingPanelCamera;
	public	GameObject	_liveMenu;
	public	GameObject	_carSelection;
	public	GameObject	_carSelectionPanel;
	public	GameObject	_quitPanel;
	public	GameObject	_quitPanelCamera;
	public	GameObject	_loadingPanel;
	public	GameObject	_morePanel;
	public	GameObject	_morePanelCamera;

	/// <summary>
	/// Shared by every sound method; each sets its clip before Play, so a new sound cuts off the
	/// previous one.
	/// </summary>
	private AudioSource	_audioSource;

	public	GameObject	_LiveCarSelection;
	public	GameObject	_soundON;
	public	GameObject	_soundOFF;
	public	GameObject	_musicOFF;
	public	GameObject	_musicON;
	public	GameObject	_wheelControlButton;
	public	GameObject	_arrowControlButton;

	public	AudioSource	_bgMusicTrack;

	#region-- Function  CloseRewardedPanel()

	public void CloseRewardedPanel()
	{
		_rewardedPanel.SetActive (false);
		Debug.Log ("Close Rewarded Panel..!!");
		buttonClicked ();
	}
	#endregion

	#region -- Function  MoreLink() --
	public void MoreLink(string link)
	{
		Application.OpenURL (link);
	}
	#endregion

	#region --Functino ShowAd() --
	public void ShowAd(string zone = "YOUR_AD_PLACEMENT_ID")
	{
		// An empty zone falls back to the rewardedVideo placement.
		if (string.Equals (zone, string.Empty)) {
			zone = "rewardedVideo";
		}
		ShowOptions options = new ShowOptions
			{ resultCallback = AdCallbackhandler};

		// When no advert is ready the not-ready panel is shown instead and the packages panel is
		// closed.
		if (Advertisement.IsReady (zone)) {
			Advertisement.Show(zone, options);
			StartCoroutine (WaitForAd ());
		}
		else
		{
			_rewardVideoIsnotReady.SetActive (true);
			if (_packagesPanel.activeSelf) {
				_packagesPanel.SetActive (false);
			}
		}
	}
	#endregion

	#region -- Function  AdCallbackhandler() --
	/// <summary>
	/// Only Finished pays out; skipped and failed views just log.
	/// </summary>
	void AdCallbackhandler (ShowResult result)
	{
		switch(result)
		{
		case ShowResult.Finished:
			Debug.Log("Ad Finished. Rewarding player...");


			_rewardedPanel.SetActive (true);
			_packagesPanel.SetActive (false);
			// Coins grow by 250 per finished advert, e.g. 100 becomes 350, and both labels show
			// the new total.
			PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") + 250);
			_mainMenuCoinsText.text = PlayerPrefs.GetInt ("Coins").ToString ();
			_CarSeCoinsText.text  = _mainMenuCoinsText.text;

			break;
		case ShowResult.Skipped:
			Debug.Log("Ad skipped. Son, I am dissapointed in you");
			break;
		case ShowResult.Failed:
			Debug.Log("I swear this has never happened to me before");
			break;
		}
	}
	#endregion

	/// <summary>
	/// Pauses the game while an advert plays and then restores the scale it had before, rather than
	/// forcing 1.
	/// </summary>
	IEnumerator WaitForAd()
	{
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;

		// One frame passes first so that isShowing can report the advert that was just started.
		yield return null;

		while (Advertisement.isShowing)
			yield return null;

		Time.timeScale = currentTimeScale;
	}


	private void Start()
	{
		
		_mainMenuCoinsText.text = PlayerPrefs.GetInt ("Coins").ToString ();
		_CarSeCoinsText.text  = _mainMenuCoinsText.text;
		_audioSource = gameObject.GetComponent<AudioSource> ();
		Debug.Log ("-->> Start Method of MainMenuScript attaced to MainMenuCanvas called -- \n\n");

		// LevelCompleted 0 means nothing is saved yet; setting it to 1 unlocks level 1 and keeps
		// the level list's scroll index at 0 or above.
		if (PlayerPrefs.GetInt ("LevelCompleted") == 0) {
			PlayerPrefs.SetInt ("LevelCompleted", 1);
		}
		PlayerPrefs.SetInt ("Car0", 1);






		// SlowDownInMud lowers the time scale to 0.1 when a race ends; this puts it back to normal
		// speed.
		Time.timeScale = 1;
		// Both are shown only when both are hidden, so a state where just one is active is left as
		// it is.
		if (!_liveMenu.activeSelf && !_mainMenuPanel.activeSelf) {
			_liveMenu.SetActive (true);
			_mainMenuPanel.SetActive (true);
		}
		AdsScript.RemoveCenterNativeAd ();
		AdsScript.RemoveBottomRightBanner ();
		AdsScript.ShowCenterBanner ();
	}
	public void ShowPackagesPanel()
	{
		_packagesPanel.SetActive (true);
	}
	public void closePackagesPanel()
	{
		_packagesPanel.SetActive (false);
		_rewardVideoIsnotReady.SetActive (false);
	}
	/// <summary>
	/// Opens car selection and hides the main menu panel and live menu.
	/// </summary>
	public void Play()
	{
		_carSelectionCamera.SetActive (true);
		_LiveCarSelection.SetActive (true);
		_liveMenu.SetActive (false);
		_mainMenuPanel.SetActive (false);
		_carSelection.SetActive (true);
		_carSelectionPanel.SetActive (true);
	}


	public void More()
	{
		Application.OpenURL ("https://studio.example/privacy-policy/");
	}

	public void RateUs()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
	}

	public void Yes()
	{
		buttonClicked ();
		PlayerPrefs.GetInt ("Restart",0);
		Application.Quit ();
	}

	public void No()
	{
		_audioSource.clip = _backToMainMenu;
		_audioSource.Play ();

		_quitPanel.SetActive (false);
		_quitPanelCamera.SetActive (false);
		_mainMenuPanel.SetActive (true);
		_mainMenuPanelCamera.SetActive (true);
	}

	public void backToMainMenu()
	{
		_audioSource.clip = _backToMainMenu;
		_audioSource.Play ();

		_settingPanel.SetActive (false);
		_settingPanelCamera.SetActive (false);
		_morePanel.SetActive (false);
		_morePanelCamera.SetActive (false);
		_mainMenuPanel.SetActive (true);
		_mainMenuPanelCamera.SetActive (true);

	}

	public void showQuitPanel()
	{
		_audioSource.clip = _backToMainMenu;
		_audioSource.Play ();
		_quitPanelCamera.SetActive (true);
		_quitPanel.SetActive (true);
		_mainMenuPanel.SetActive (false);
		_mainMenuPanelCamera.SetActive (false);
	}
	public void SettingPanel()
	{
		_audioSource.clip = _settingPanelAudioClip;
		_audioSource.Play ();
		_mainMenuPanel.SetActive (false);
		_mainMenuPanelCamera.SetActive (false);
		_settingPanel.SetActive (true);
		_settingPanelCamera.SetActive (true);
	}

	public void buttonClicked()
	{
		_audioSource.clip = _buttonClick;
		_audioSource.Play ();
	}

	/// <summary>
	/// Controls 1 selects the steering wheel in the race and 0 the arrows; child 0 of each button
	/// is the image that marks the active choice.
	/// </summary>
	public void WheelControl()
	{
		PlayerPrefs.SetInt ("Controls", 1);
		buttonClicked ();
		_wheelControlButton.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
		_arrowControlButton.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
	}
	public	void ButtonControl()
	{
		buttonClicked ();
		PlayerPrefs.SetInt ("Controls", 0);
		_wheelControlButton.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		_arrowControlButton.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
	}

	//Sounds
	public void SoundOFF()
	{
		buttonClicked ();
		_soundON.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		_soundOFF.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
		// AudioListener.volume mutes or restores every sound in the game, while the music methods
		// below change only the background track.
		AudioListener.volume = 0f;
		PlayerPrefs.SetInt ("Sound", 0);
		Debug.Log ("sOUND oFF cLICKED");
	}

	public void SoundON()
	{
		AudioListener.volume = 1f;
		PlayerPrefs.SetInt ("Sound", 1);
		buttonClicked ();
		_soundON.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
		_soundOFF.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		Debug.Log ("sOUND oN cLICKED");
	}


	//Music..
	public void BGMusicOFF()
	{
		_bgMusicTrack.volume = 0f;
		PlayerPrefs.SetInt ("Music", 0);
		buttonClicked ();
		_musicON.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		_musicOFF.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
		Debug.Log ("BGMusicOFF cLICKED");
	}

	public void BGMusicON()
	{
		_bgMusicTrack.volume = 1f;
		PlayerPrefs.SetInt ("Music", 1);
		buttonClicked ();
		_musicON.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = true;
		_musicOFF.transform.GetChild (0).gameObject.GetComponent<Image> ().enabled = false;
		Debug.Log ("BGMusicON cLICKED");
	}

}
