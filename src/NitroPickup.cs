/*
 * Works like the missile pickup, but it refills the Nitrous gauge of the camera's target vehicle.
 * It snaps to the ground below at start, then hides on collection and returns after respawnTime.
 */
using UnityEngine;

public class NitroPickup : MonoBehaviour {

	public GameObject pickupDisplay;
	public float refillAmount = 0.5f;
	public float respawnTime = 5.0f;

	private float timeToBeBack;
	
	// Use this for initialization
	void Start () {
		RaycastHit hit;
		if(Physics.Raycast(transform.position, Vector3.down, out hit, 200.0f, 1<<8)) {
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
		if(other.transform.root != CamFollow.currCam.target)
			return;

        // The achievement is counted before the Nitrous check. A vehicle without a Nitrous
        // component still counts the pickup but leaves it in place.
        AchievementTracker.Instance.IncrementAchievement("Pickup NOS", 1,false);

        Nitrous nitrous = other.transform.root.GetComponent<Nitrous>();
		if(nitrous == null)
			return;

		// AddNitrous clamps the gauge to 0..1, so extra refill is lost.
		nitrous.AddNitrous(refillAmount);
		if(Network.isClient || Network.isServer)
			networkView.RPC("Disappear", RPCMode.All);
		Disappear();
	}
}
