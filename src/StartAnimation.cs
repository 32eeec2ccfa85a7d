/*
 * Restarts a named legacy animation and either fires an Animator trigger or jumps the Animator to
 * the named state, when called from outside, when a player enters the trigger, or when Q is
 * pressed with debugOutput set.
 */
using UnityEngine;

public class StartAnimation : MonoBehaviour {
	
	public Animation animationComponent;
	public Animator animatorComponent;
	public string animationName;
	public string triggerName;
	public bool debugOutput;
	
	public void PlayAnimation () 
	{
		if (animationComponent != null) 
		{
			animationComponent.Stop();
			animationComponent.Play(animationName);
			print ("Playing animation");
		}

		if (animatorComponent != null) 
		{
			if (triggerName != string.Empty) 
			{
				animatorComponent.SetTrigger(triggerName);
			}
			else 
			{
				animatorComponent.StopPlayback();
				animatorComponent.Play(animationName);
				print ("Activating animator");
			}
		}
	}

	void OnTriggerEnter (Collider other)
	{
		// Only a collider under the player's root counts; a collider with no parent is skipped.
		if(other.transform.parent && other.transform.parent.tag == "Player")
		{
			// In a networked session only the locally owned player starts it; with no connections
			// any player does.
			if(Network.connections.Length > 0? other.transform.parent.networkView.isMine: true)
			{
				PlayAnimation();
			}
		}
	}
	
	void OnGUI () 
	{
		if (!debugOutput)
			return;

		if (Input.GetKeyDown(KeyCode.Q)) 
			PlayAnimation();
	}
}
