/*
 * Lets other code stop this object's Animator for good: once DisableAnimationsOnceAndForAll is
 * called, each later enable switches the Animator off.
 */
using UnityEngine;

public class Rough : MonoBehaviour {
	public TextMesh tMesh;
	public float factor;
	float newR;
	float newG;
	float newB;
	float white;
	float x;
	Vector3 yellowRGB;
	Color lerpedColor;

	bool playIt = true;
	void OnEnable(){
		// This runs only on enable, so an Animator that is already playing keeps playing until the
		// object is next re-enabled.
		if(!playIt)GetComponent<Animator> ().enabled  = false;
	}
	public void DisableAnimationsOnceAndForAll(){
		playIt = false;
	}

	void Start () {
		
	}
	

	void Update () {



	}


}
