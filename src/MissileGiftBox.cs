/*
 * Handles a collider touching a "GiftBox": plays a sound, adds coins to the player's CoinHolder,
 * and saves the result to PlayerPrefs. It then removes the box after a delay.
 */
using UnityEngine;

public class MissileGiftBox : MonoBehaviour 
{
	public GameObject sourceAudio;
	void Start () 
	{
		// The Canvas object's AudioSource supplies the pickup sound.
		sourceAudio = GameObject.Find ("Canvas");
	}
	
	void Update ()
	{

	}

	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "GiftBox")
		{
			sourceAudio.GetComponent<AudioSource> ().Play ();

			other.gameObject.GetComponent<ParticleSystem> ().Play ();
			int coins = other.gameObject.GetComponent<SetNumberofCoins>().toBeIncremented;
			// The incrementnow flag ensures the box's coins are added only once.
			if(other.gameObject.GetComponent<SetNumberofCoins>().incrementnow == 0)
			{
				GameObject.FindGameObjectWithTag ("Player").GetComponentInChildren<CoinHolder> ().numCoins+=coins;
				other.gameObject.GetComponent<SetNumberofCoins>().incrementnow = 1;
			}

			other.gameObject.GetComponent<SetNumberofCoins>().isGiftTaken = 1;
			// Records the box as taken under the PlayerPrefs key named by valuetoSet.
			PlayerPrefs.SetInt(other.gameObject.GetComponent<SetNumberofCoins>().valuetoSet , other.gameObject.GetComponent<SetNumberofCoins>().isGiftTaken);

			// Disabling the box's collider stops further trigger events from it.
			other.enabled = false;

			PlayerPrefs.SetInt ("Coins", GameObject.FindGameObjectWithTag ("Player").GetComponentInChildren<CoinHolder> ().numCoins);
			other.gameObject.GetComponent<SetNumberofCoins> ().goToPittshop.SetActive (true);
			GameObject giftBoxMessage = GameObject.Find("giftBoxMessage");
			if(giftBoxMessage!=null)
				GameObject.Find("giftBoxMessage").SetActive (false);
			
			// The message goes after 2 seconds and the box after 3, which leaves time for the
			// particles to play.
			Destroy(other.gameObject , 3f);
			Destroy(other.gameObject.GetComponent<SetNumberofCoins>().coinCollectMessage , 2f);	
		}
	}

	public void OnTriggerStay(Collider other)
	{
		if(other.gameObject.tag == "GiftBox")
		{
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "GiftBox")
		{
			// Leaving the box hides its message early.
			other.gameObject.GetComponent<SetNumberofCoins>().coinCollectMessage.SetActive(false);
		}
	}

}
