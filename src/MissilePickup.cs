/*
 * Drops the pickup onto the layer-8 surface below it, gives its missile count to the camera's
 * target vehicle on touch, then hides it until respawnTime has passed. In a networked game the
 * hiding is sent to every peer by RPC.
 */
using UnityEngine;

public class MissilePickup : MonoBehaviour {

	public GameObject pickupDisplay;
	public int numMissiles = 1;
	public float respawnTime = 5.0f;

	private float timeToBeBack;
	
	void Start () {
		// A pickup set to hold fewer than one missile removes itself at start.
		if(numMissiles < 1) {
			Destroy(gameObject);
			return;
		}

		RaycastHit hit;
		if(Physics.Raycast(transform.position, Vector3.down, out hit, 200.0f, 1<<8)) {
			// Lifts the pickup by half its display height so it rests on the ground. For example,
			// a display 2 units tall sits 1 unit above the hit point.
			transform.position = hit.point + Vector3.up*pickupDisplay.renderer.bounds.size.y*0.5f;
		}
	}

	// Update is called once per frame
	void Update () {
		if(Time.timeSinceLevelLoad >= timeToBeBack && !pickupDisplay.activeSelf) {
			pickupDisplay.SetActive(true);
			collider.enabled = true;
		}
	}

	[RPC]
	void Disappear() {
		pickupDisplay.SetActive(false);
		collider.enabled = false;

		timeToBeBack = Time.timeSinceLevelLoad + respawnTime;
	}

	void OnTriggerEnter(Collider other) {
		// Only the root object that the camera follows can collect the pickup.
		if(other.transform.root != CamFollow.currCam.target)
			return;

		other.transform.root.SendMessage("ChangeNumMissiles", numMissiles);
		if(Network.isClient || Network.isServer)
			networkView.RPC("Disappear", RPCMode.All);
		Disappear();
	}
}
