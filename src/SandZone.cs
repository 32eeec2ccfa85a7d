/*
 * Sends SandKickup with true on entry and false on exit to the root object of any collider
 * touching this trigger.
 */
using UnityEngine;

public class SandZone : MonoBehaviour {

	void OnTriggerEnter(Collider other){
		other.transform.root.SendMessage ("SandKickup",true);
	}

	void OnTriggerExit(Collider other){
		other.transform.root.SendMessage ("SandKickup",false);
	}

}
