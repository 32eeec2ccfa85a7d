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
		
		// Only a press on a collider within 100 units of the camera counts; the flag is set once
		// and never reset here.
		if (Input.GetMouseButtonDown(0) && Physics.Raycast (ray, out hit, 100)) 
		{
			if (hit.collider.tag == "SPButton") 
			{
				spButtonClickCheck = 1;
				print("ButtonClickBitchs");	
			}
		}
		
		
		
	}
}
