/*
 * Sets the coin on the ground below it at Start. Once BePickedUp is called, it flies the coin into
 * the picker while shrinking it, and destroys it after pickUpTime seconds.
 */
using UnityEngine;

public class CoinPickup : MonoBehaviour
{
	private Transform pickerUpper;
	private Vector3 pickedUpAt;
	private Vector3 initialScale;
	
	public float pickUpTime = 1f;
	private float pickupTimeInv = 1f;

	// Use this for initialization
	void Start ()
	{
		pickupTimeInv = 1f / pickUpTime;
		initialScale = transform.localScale;
		RaycastHit hit;
		if (Physics.Raycast(transform.position, Vector3.down, out hit, 100f, 256))
		{
			transform.position = hit.point + Vector3.up * GetComponent<SphereCollider>().radius * 1.25f;
		}
		numCoins++;
	}

	private static int numCoins = 0;

	public void BePickedUp(Transform pickerUpper)
	{
		this.pickerUpper = pickerUpper;
		pickedUpAt = pickerUpper.InverseTransformPoint(transform.position);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!pickerUpper)
			return;
		pickUpTime -= Time.deltaTime;
		
		// Runs from 1 to 0. With pickUpTime 1, after 0.25 s the coin sits at 75% of its offset and
		// 75% of its scale.
		float normalizedTimeToPickup = pickUpTime * pickupTimeInv;
		transform.position = pickerUpper.TransformPoint(Vector3.Lerp(Vector3.zero, pickedUpAt, normalizedTimeToPickup));
		transform.localScale = initialScale * normalizedTimeToPickup;
		
		if(pickUpTime <= 0f)
			Destroy(gameObject);
	}
}
