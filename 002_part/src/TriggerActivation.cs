using UnityEngine;

public class TriggerActivation : MonoBehaviour {
	
	public Animator component;
	public bool onlyOnce;
	
	/// <summary>
	/// Any collider toggles the animator; with onlyOnce this script is disabled, though Unity still
	/// sends trigger messages to disabled scripts.
	/// </summary>
	void OnTriggerEnter () 
	{
		component.enabled = !component.enabled;
		if (onlyOnce)
			enabled = false;
	}
}
