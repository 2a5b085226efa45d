/*
 * Tracks race progress from trigger contacts: checkpoints are counted in turn, a Fail trigger ends
 * the race and the finish line counts only after every checkpoint. The level's checkpoint layout
 * and count come from the LevelManager's arrays, using the same 1-based LevelNumber. _checkpoint
 * holds the current target, which FixedUpdate keeps the guide arrow pointed at. Winning unlocks
 * the next level, adds coins and shows the complete panel; both endings slow time shortly after.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlowDownInMud : MonoBehaviour 
{
	public	Text	_checkpointText;
	public	GameObject	_arrow;
	public LevelManager	_levelManager;
	public	GameObject	_levelFailPanel;
	public	GameObject	_levelCompletePanel;
	public	GameObject	_controlPanel;
	public	GameObject	_cameracheckpointParticles;
	public	GameObject	_cameraFinishLineParticles;
	public	int	_totalCheckpoints;
	public	int	_currentCheckpointNumber;
	public	int	_currentLevelNumber;
	private	bool	isSlowSpeed;
	private	GameObject	_checkpoint;
	private	GameObject	_finishline;
	public	bool	isLevelFailed;
	public	bool	isLevelComplete;


	private void OnEnable()
	{
		AdsScript.RemoveCenterBanner ();
		isLevelFailed = false;
		isLevelComplete = false;
		_currentCheckpointNumber = 0;
		_currentLevelNumber = PlayerPrefs.GetInt ("LevelNumber")-1;
		// Checkpoint 0 is made active and its marker (child 2) becomes the arrow target; child 1
		// of the level root is the finish line.
		_levelManager._levels [_currentLevelNumber].transform.GetChild (0).transform.GetChild (_currentCheckpointNumber).gameObject.SetActive (true);
		_checkpoint = _levelManager._levels [_currentLevelNumber].transform.GetChild (0).transform.GetChild (_currentCheckpointNumber).transform.GetChild(2).gameObject;
		_finishline = _levelManager._levels [_currentLevelNumber].transform.GetChild (1).gameObject;

		_totalCheckpoints = _levelManager._checkpointsInEachLevel [_currentLevelNumber];
		_checkpointText.text = _currentCheckpointNumber.ToString () + "/" + _totalCheckpoints.ToString ();
	}


	private void OnTriggerEnter(Collider col)
	{
		// The flag keeps repeated Fail contacts from reopening the panel or repeating the ad call.
		if (col.tag == "Fail" && !isLevelFailed) {
			isLevelFailed = true;
			_controlPanel.SetActive (false);
			_levelFailPanel.SetActive (true);

			AdsScript.LevelFailCall ();

			StartCoroutine (hide ());
		}
		// A passed checkpoint's marker is hidden and its collider disabled so it cannot count
		// twice, then the counter advances, e.g. 2/5 becomes 3/5.
		if (col.tag == "Checkpoint") {
			StartCoroutine (hideCheckpointFX ());
			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<AudioSource> ().Play ();
			_levelManager._levels [_currentLevelNumber].transform.GetChild (0).transform.GetChild (_currentCheckpointNumber).transform.GetChild(2).gameObject.SetActive(false);
			_levelManager._levels [_currentLevelNumber].transform.GetChild (0).transform.GetChild (_currentCheckpointNumber).GetComponent<BoxCollider> ().enabled = false;
			_currentCheckpointNumber++;
			_checkpointText.text = _currentCheckpointNumber.ToString () + "/" + _totalCheckpoints.ToString ();
			if (_currentCheckpointNumber < _totalCheckpoints) {
				_levelManager._levels [_currentLevelNumber].transform.GetChild (0).transform.GetChild (_currentCheckpointNumber).transform.GetChild(2).gameObject.SetActive (true);
				_checkpoint = _levelManager._levels [_currentLevelNumber].transform.GetChild (0).transform.GetChild (_currentCheckpointNumber).transform.GetChild(2).gameObject;
			}  
			else
			{
				// After the last checkpoint the arrow points at the finish line.
				_checkpoint = _finishline;
			}
		}
		// With 5 checkpoints, the finish counts only once the counter reads 5.
		if (col.tag == "finish" && !isLevelComplete && _currentCheckpointNumber == _totalCheckpoints) {
			
			_cameraFinishLineParticles.SetActive (true);	

			col.gameObject.GetComponent<AudioSource> ().Play ();
			int levelsCompleted = PlayerPrefs.GetInt ("LevelCompleted");
			// Only finishing the highest unlocked level unlocks another, capped at 15:
			// LevelCompleted 3 with LevelNumber 3 gives 4, while replaying level 2 leaves it at 3.
			if (PlayerPrefs.GetInt ("LevelNumber") == levelsCompleted && levelsCompleted < 15) {
				PlayerPrefs.SetInt ("LevelCompleted", levelsCompleted + 1);
			}
			PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") + 250);
			_controlPanel.SetActive (false);
			_levelCompletePanel.SetActive (true);

			AdsScript.LevelCompleteCall ();


			isLevelComplete = true;
			gameObject.transform.GetChild (2).gameObject.SetActive (true);
			StartCoroutine (hide ());
		}
	}
	private IEnumerator hideCheckpointFX()
	{
		yield return new WaitForSeconds (0.4f);
	}

	private IEnumerator hide()
	{

		// Runs for both endings: after 0.2 s the finish particles go off and time drops to a tenth
		// of normal speed.
		yield return new WaitForSeconds (0.2f);
		_cameraFinishLineParticles.SetActive (false);
		Time.timeScale = 0.1f;
		Debug.Log ("Level Complete");
	}

	void FixedUpdate()
	{
		_arrow.transform.LookAt (_checkpoint.transform.position);
	}


}
