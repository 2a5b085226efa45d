/*
 * Waits three seconds after start, then loads the scene at build index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrivacyPolicy : MonoBehaviour {

	void Start()
	{
		StartCoroutine ("wait");
	}
	IEnumerator wait()
	{
		yield return new WaitForSeconds (3f);
		SceneManager.LoadScene (1);
	}
}
