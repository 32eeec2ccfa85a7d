using UnityEngine;

public class RotatePodium : MonoBehaviour
{
	
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		// Spins the podium about local Z at 10 degrees per second, independent of frame rate.
		gameObject.transform.Rotate(0, 0,10 * Time.deltaTime);
	}
}
