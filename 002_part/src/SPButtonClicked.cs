using UnityEngine;

public class SPButtonClicked : MonoBehaviour
{


	public int spButtonClickCheck;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		
		// Only colliders within 100 units of the camera count; the flag is set once and never
		// reset here.
		if (Physics.Raycast (ray, out hit, 100)) 
		{
			if (hit.collider.tag == "SPButton") 
			{
				spButtonClickCheck = 1;
				print("ButtonClickBitchs");	
			}
		}
		
		
		
	}
}
