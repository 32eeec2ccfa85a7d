using UnityEngine;

public class CheckVisibility : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Logs every frame whether any camera renders this object.
		print(gameObject + " visibility : " + renderer.isVisible);
	}
}
