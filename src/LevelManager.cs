/*
 * Sets up a race when this object is enabled, reading the chosen level, car and control scheme
 * from PlayerPrefs. LevelNumber is stored 1-based and becomes a 0-based index that picks, in
 * parallel arrays, a camera pose, a level root, a checkpoint count and a spawn point, while
 * SelectedCar picks the vehicle. Checkpoints are reset first, then every level and vehicle is
 * hidden so only the chosen pair is shown again, and the camera is switched on last.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.UI;
using EVP;

public class LevelManager : MonoBehaviour
{
	public	GameObject	_arrows;
	public	GameObject	_wheel;
	public	GameObject	_rccCanvas;
	public	GameObject	_321Canvas;
	public	GameObject	_321Panel;
	public	GameObject	_carCamera;
	public	int[]	_checkpointsInEachLevel;
	public	GameObject[]	_levels;
	public	Transform[]	PlayerPositions;
	public	Transform[]	CamerPositions;
	public	GameObject[]	PlayerVehicles;

	private int	_selectedCarIndex;
	private int	_selectedCarCamerIndex;
	private int	_selectedLevelIndex;

	private void OnEnable()
	{
		// Every banner slot is cleared before the one in-race banner is shown.
		AdsScript.RemoveTopLeftBanner ();
		AdsScript.RemoveTopRightBanner ();
		AdsScript.RemoveBottomLeftBanner ();
		AdsScript.RemoveBottomRightBanner ();
		AdsScript.RemoveCenterBanner ();
		AdsScript.RemoveAllAds ();



		AdsScript.ShowBottomRightBanner ();
		// Controls is 0 for on-screen arrows and any other value for the steering wheel.
		if (PlayerPrefs.GetInt ("Controls") == 0) {
			_arrows.SetActive (true);
			_wheel.SetActive (false);
		} else {
			_wheel.SetActive (true);
			_arrows.SetActive (false);

		}
			
		// The event name carries the level number, e.g. LevelNumber 3 gives an event named Level3
		// with Level = 3.
		string levelName = "Level" + PlayerPrefs.GetInt ("LevelNumber");
		var level = new Dictionary<string, object> ();

		level.Add ("Level", PlayerPrefs.GetInt ("LevelNumber"));
		Analytics.CustomEvent (levelName, level);

		_selectedCarIndex = PlayerPrefs.GetInt ("SelectedCar");
		// LevelNumber 1 maps to index 0, so it must be at least 1 for the lookups below.
		_selectedCarCamerIndex = PlayerPrefs.GetInt ("LevelNumber") - 1;
		_carCamera.transform.position = CamerPositions [_selectedCarCamerIndex].position;
		_carCamera.transform.rotation = CamerPositions [_selectedCarCamerIndex].rotation;

		// Under a level root, child 0 holds the checkpoints and each checkpoint's child 2 is its
		// marker; only the first marker starts shown, while every checkpoint collider is switched
		// on.
		_levels [_selectedCarCamerIndex].transform.GetChild (0).transform.GetChild (0).transform.GetChild (2).gameObject.SetActive (true);
		_levels [_selectedCarCamerIndex].transform.GetChild (0).transform.GetChild (0).GetComponent<BoxCollider> ().enabled = true;
		for (int i = 1; i < _checkpointsInEachLevel [_selectedCarCamerIndex]; i++) {
			_levels [_selectedCarCamerIndex].transform.GetChild (0).transform.GetChild (i).transform.GetChild (2).gameObject.SetActive (false);
			_levels [_selectedCarCamerIndex].transform.GetChild (0).transform.GetChild (i).GetComponent<BoxCollider> ().enabled = true;
		}

		Debug.Log ("Curent Level Selected:--->> " + PlayerPrefs.GetInt ("LevelNumber"));
		if (!_321Canvas.activeSelf) {
			_321Canvas.SetActive (true);
		}
		if (!_321Panel.activeSelf) {
			_321Panel.SetActive (true);
		}
		// Hiding a level root leaves its children's own active flags alone, so the checkpoint
		// setup above survives.
		for (int i = 0; i < _levels.Length; i++) {
			_levels [i].SetActive (false);
		}
		for (int i = 0; i < PlayerVehicles.Length; i++) {
			PlayerVehicles [i].SetActive (false);
		}

		_selectedCarIndex = PlayerPrefs.GetInt ("SelectedCar");
		_selectedCarCamerIndex = PlayerPrefs.GetInt ("LevelNumber")-1;
		_selectedLevelIndex = _selectedCarCamerIndex;

		Debug.Log ("Level Manager Selected Car Index: " + _selectedCarIndex);
		PlayerVehicles [_selectedCarIndex].SetActive (true);
		_carCamera.gameObject.GetComponent<VehicleCameraController> ().target = PlayerVehicles [_selectedCarIndex].gameObject.transform;
		_carCamera.gameObject.GetComponent<VehicleCameraController> ().attachTo.attachTarget =PlayerVehicles [_selectedCarIndex].gameObject.transform.GetChild(0);
		PlayerVehicles [_selectedCarIndex].transform.position = PlayerPositions [_selectedLevelIndex].position;
		PlayerVehicles [_selectedCarIndex].transform.rotation = PlayerPositions [_selectedLevelIndex].rotation;
		_levels [_selectedLevelIndex].SetActive (true);
		_carCamera.SetActive (true);
	}
}
