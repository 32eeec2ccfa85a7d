/*
 * Destroys its game object secondsToDestroy seconds after it starts.
 */
using UnityEngine;

[System.Serializable]
public class DestroyTimerScript : MonoBehaviour {
	
	public int secondsToDestroy;
	
	
	public void Start() {
		Destroy(gameObject, secondsToDestroy);
	}
}
