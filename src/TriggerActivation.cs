using UnityEngine;

public class TriggerActivation : MonoBehaviour {
	
	public Animator component;
	public bool onlyOnce;
	
	/// <summary>
	/// Any collider toggles the animator; with onlyOnce this script is disabled, and as Unity still
	/// sends trigger messages to disabled scripts, a disabled one ignores them.
	/// </summary>
	void OnTriggerEnter () 
	{
		if (!enabled)
			return;
		component.enabled = !component.enabled;
		if (onlyOnce)
			enabled = false;
	}
}
