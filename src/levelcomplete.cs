/*
 * Prints "vehicle" whenever a collider on layer 9 enters this object's trigger.
 */
using UnityEngine;

public class levelcomplete : MonoBehaviour {



	void OnTriggerEnter(Collider col)
	{

		if (col.gameObject.layer == 9) {
			
			print ("vehicle");

						
			
		}		
		
		
		
		
	}

}
