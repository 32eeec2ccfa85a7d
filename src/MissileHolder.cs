using UnityEngine;

/// <summary>
/// Counts the car's missiles and shows the count on the display Connect hands over.
/// </summary>
public class MissileHolder : MonoBehaviour
{
	private int numMissiles;
	private GUIText missileDisplay;

	public void ChangeNumMissiles(int change)
	{
		numMissiles += change;
		ShowCount();
	}

	void SetMissileDisplay(GUIText display)
	{
		missileDisplay = display;
		ShowCount();
	}

	// Only the player's car has a display.
	void ShowCount()
	{
		if (missileDisplay)
			missileDisplay.text = numMissiles.ToString();
	}
}
