/*
 * Once the tutorial pref is nonzero, opens the daily reward canvas and shows the top-right banner
 * one second after start.
 */
using UnityEngine;

public class MyGooglePlayServices : MonoBehaviour 
{
	public 	GameObject	achievement;
	public 	GameObject	dailyRewardCanvas;

	void Start()
	{
		if (PlayerPrefs.GetInt ("tutorial") != 0) {
			Invoke ("ShowMyBanner", 1f);
			if (!dailyRewardCanvas.activeSelf) {
				dailyRewardCanvas.SetActive (true);
			}
		}
	}



	public	void	ShowMyBanner()
	{
		AdsScript.ShowTopRightBanner ();
	}
}
