/*
 * Shows the loading banners, waits five seconds, then clears the ads, enables the level manager
 * object and hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Loading : MonoBehaviour 
{
	public	GameObject	_levelManager;
	private void OnEnable()
	{
		AdsScript.RemoveAllAds ();
		AdsScript.RemoveCenterBanner();
		AdsScript.ShowTopLeftBanner ();
		AdsScript.ShowBottomLeftBanner ();
		StartCoroutine (_Loading ());



	}

	private IEnumerator _Loading()
	{
		yield return new WaitForSeconds (5f);


			AdsScript.RemoveCenterBanner();
			AdsScript.RemoveBottomLeftBanner ();
		AdsScript.RemoveBottomRightBanner ();
		AdsScript.RemoveAllAds ();
			

			Debug.Log ("(Loading Script attached to loading panel)-->> Set Active Level Manager --");
			// The level manager is switched on before this object is turned off, because
			// deactivating it stops this coroutine.
			_levelManager.SetActive (true);
			gameObject.SetActive (false);
		
	}


}
