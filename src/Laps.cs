/*
 * On the server only, turns a checkpoint crossing into a lap up with giveMissiles, or a lap down.
 */
using UnityEngine;

[System.Serializable]
public class Laps : MonoBehaviour {
	
	public int giveMissiles= 5;
	
	public void ChangeNumLaps (Carposition cp, bool goingForward) {
		if (!Network.isServer) return;
		if (goingForward)
			cp.LapUp (giveMissiles);
		else
			cp.LapDown ();
	}
}
