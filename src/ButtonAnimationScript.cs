/*
 * Turns the Animator off on enable when the saved ButtonAnim flag is 1;
 * DisableAnimationsOnceAndForAll stores that flag, so it applies from the next enable.
 */
using UnityEngine;

public class ButtonAnimationScript : MonoBehaviour 
{
	private bool playIt = true;

	void OnEnable () 
	{
		int checkIt = PlayerPrefs.GetInt("ButtonAnim");
		switch (checkIt) 
		{
		case 0:
			playIt = true;
			break;
		case 1:
			playIt = false;
			break;
		}
		if (playIt == false)
			GetComponent<Animator> ().enabled = false;
	}

	public void DisableAnimationsOnceAndForAll()
	{
		PlayerPrefs.SetInt("ButtonAnim", 1);
	}
}
