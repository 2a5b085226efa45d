/*
 * Drives the level selection screen: on enable it unlocks buttons up to the number of completed
 * levels and scrolls the list to the newest one. Picking a level stores LevelNumber, plays the
 * click sound and, after a short delay, swaps this panel for the loading panel. At some completion
 * milestones it raises a car shop advert, and carIndex and isClickedOnCarAd record which car was
 * advertised and whether the advert was tapped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class LevelSelectionPanel : MonoBehaviour 
{
	public	GameObject	carShopAd;

	public	Sprite	carShop1;
	public	Sprite	carShop2;
	public	Sprite	carShop3;
	public	Sprite	carShop4;
	public	GameObject	_carSelection;
	public	GameObject	_loadingPanel;
	public	GameObject	_carSelectionPanel;
	public	GameObject	_carSelectionCamera;
	public	RectTransform	_content;
	public	GameObject[]	_levels;
	public	GameObject[]	_lockImages;
	public	Text[]	_levelTexts;
	public	Color	_color;
	/// <summary>
	/// Static, so one value is shared by every instance; both flags are reset on each enable.
	/// </summary>
	public	static int isCarAdshow;
	public	static bool isClickedOnCarAd;
	public	static int carIndex;





	/// <summary>
	/// Scroll x positions indexed by completed levels minus one, so the 15 entries cover 1 to 15
	/// completed levels.
	/// </summary>
	private float[] _anchoredPosition = new float[] { 279f, 227f, 174f, 128f, 72f, 27f, -24f, -73.8f,
		-123.6f, -175.2f, -227.3f, -277.7f, -325f, -365f, -365f
	};

	private void OnEnable()
	{
		isClickedOnCarAd = false;
		carIndex = 0;
		int levelsCompleted = PlayerPrefs.GetInt ("LevelCompleted");
		Debug.Log ("Number of levels Completed: " + levelsCompleted);
		// The main menu sets LevelCompleted to at least 1, so the index starts at 0; e.g. 3
		// completed levels scroll the content to x = 174.
		_content.anchoredPosition = new Vector2 (_anchoredPosition [levelsCompleted-1], 0);
		if (!_carSelection.activeSelf) {
			_carSelection.SetActive (true);
		}
		// Buttons, labels and lock images share an index, so the first levelsCompleted levels
		// become playable.
		for (int i = 0; i < levelsCompleted; i++) {
			_levels [i].GetComponent<Button> ().interactable = true;
			_levelTexts [i].color = _color;
			_lockImages [i].SetActive (false);
		}
		AdsScript.ShowCenterBanner ();
	}
	public void LeveSelected(int levelNumber)
	{
		AdsScript.RemoveAllAds ();
		AdsScript.ShowAdmob ();
		buttonClicked ();
		PlayerPrefs.SetInt ("LevelNumber", levelNumber);
		// The 0.7 s wait lets the click sound play before this object, which runs the coroutine,
		// is deactivated.
		StartCoroutine (click ());
	}
	public void Back()
	{
		buttonClicked ();
		_carSelectionPanel.SetActive (true);
		_carSelection.SetActive (true);
		_carSelectionCamera.SetActive (true);
		closeShopAdvertisment ();
		gameObject.SetActive (false);
	}
	public void buttonClicked()
	{
		gameObject.GetComponent<AudioSource> ().Play ();
	}
	private IEnumerator click()
	{
		yield return new WaitForSeconds (0.7f);
		gameObject.SetActive (false);
		_carSelection.SetActive (false);
		_loadingPanel.SetActive (true);
	}
	public void shopAdvertisement()
	{
		

		// Minus one, so this counts levels finished rather than the highest unlocked.
		int levelsCompleted = PlayerPrefs.GetInt ("LevelCompleted")-1;

		Debug.Log ("ShopAdvertisement() completedlevels: " + levelsCompleted);
		Debug.Log ("ShopAdvertisement() isCarAdshow: " + PlayerPrefs.GetInt ("carAdShow"));

		// carAdShow stores the highest count already checked, so each milestone can raise the
		// advert only once; it is updated even when no advert follows.
		if (levelsCompleted > PlayerPrefs.GetInt ("carAdShow")) {
			PlayerPrefs.SetInt ("carAdShow", levelsCompleted);



			// At a milestone, the first of Car1 to Car4 whose pref is still 0 is advertised; if
			// all are set, nothing appears and carIndex stays 0.
			if (levelsCompleted == 4 || levelsCompleted == 8 || levelsCompleted == 12 || levelsCompleted == 15) {
				if (PlayerPrefs.GetInt ("Car1") == 0) {
					carShopAd.transform.GetChild (0).GetComponent<Image> ().sprite = carShop1;
					carShopAd.SetActive (true);
					carIndex = 1;
				} else if (PlayerPrefs.GetInt ("Car2") == 0) {
					carShopAd.transform.GetChild (0).GetComponent<Image> ().sprite = carShop2;
					carShopAd.SetActive (true);
					carIndex = 2;
				} else if (PlayerPrefs.GetInt ("Car3") == 0) {
					carShopAd.transform.GetChild (0).GetComponent<Image> ().sprite = carShop3;
					carShopAd.SetActive (true);
					carIndex = 3;
				} else if (PlayerPrefs.GetInt ("Car4") == 0) {
					carShopAd.transform.GetChild (0).GetComponent<Image> ().sprite = carShop4;
					carShopAd.SetActive (true);
					carIndex = 4;
				}
					
			}
		}


	}

	public void closeShopAdvertisment()
	{
		carShopAd.SetActive (false);
	} 
	/// <summary>
	/// Tapping the advert sets the flag and opens the same car selection panels that Back opens.
	/// </summary>
	public void clickedOnShopCarAd()
	{
		isClickedOnCarAd = true;
		buttonClicked ();
		closeShopAdvertisment ();

		_carSelectionPanel.SetActive (true);
		_carSelection.SetActive (true);
		_carSelectionCamera.SetActive (true);
		gameObject.SetActive (false);
	}

}
