using UnityEngine;

public class LastTriger : MonoBehaviour {

	public GameObject lap2ImageTrigger;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter (Collider other){
		// Only a collider tagged Driver counts, so other objects pass through ignored.
		if(other.tag == "Driver") {
			lap2ImageTrigger.SetActive (true);
		}
	}
}
