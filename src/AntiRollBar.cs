/*
 * Works as an anti-roll bar for one left and right wheel pair. Each physics step it compares how
 * far each grounded wheel's suspension is extended, then pushes the body up at the more compressed
 * wheel and down at the other. Start disables the component when the parent has no Rigidbody or a
 * wheel set is missing.
 */
using UnityEngine;

public class AntiRollBar : MonoBehaviour {
	
	public WheelSet wheelL;
	public WheelSet wheelR;
	public float AntiRoll = 5000.0f;
	
	Rigidbody carBody;
	
	void Start () {
		
		carBody = transform.parent.rigidbody;
		
		if(!carBody || wheelL == null || wheelR == null) { enabled = false; return; }
	}
	
	void FixedUpdate () {
		
		// The colliders are created by Car.SetupWheel, so any step before that is skipped.
		if(!wheelL.wCollider || !wheelR.wCollider) return;
		
		WheelHit hit;
		// An airborne wheel counts as fully extended and gets no force, so the grounded wheel
		// opposite a lifted one gets the largest force.
		float travelL = 1.0f;
		float travelR = 1.0f;
		
		bool groundedL = wheelL.wCollider.GetGroundHit(out hit);
		if (groundedL)
		travelL = (-wheelL.wCollider.transform.InverseTransformPoint(hit.point).y - wheelL.wCollider.radius) / wheelL.wCollider.suspensionDistance;
		
		bool groundedR = wheelR.wCollider.GetGroundHit(out hit);
		if (groundedR)
		travelR = (-wheelR.wCollider.transform.InverseTransformPoint(hit.point).y - wheelR.wCollider.radius) / wheelR.wCollider.suspensionDistance;
		
		// Example: travel 0.2 left and 0.8 right gives -3000, so the left wheel is pushed up by
		// 3000 and the right one down by 3000.
		float forceFactor = (travelL - travelR) * AntiRoll;
		
		if (groundedL)
		carBody.AddForceAtPosition(wheelL.wCollider.transform.up * -forceFactor, wheelL.wCollider.transform.position);
		if (groundedR)
		carBody.AddForceAtPosition(wheelR.wCollider.transform.up * forceFactor, wheelR.wCollider.transform.position);
	}
}
