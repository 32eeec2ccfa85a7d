/*
 * Keeps the coin count, stored under the "Coins" PlayerPrefs key, and draws it on screen. Touching
 * a CoinPickup sends the coin flying here, counts it and queues the moment its flight ends. At
 * that moment Update plays the particles and a sound whose pitch climbs with quick pickups.
 * GiftBox objects are not counted and only show their message while the car is inside them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoinHolder : MonoBehaviour
{
	private Queue<float> pickupFlashTimes = new Queue<float>();

	public int numCoins = 0;
	public ParticleSystem pfxOnPickup;
	public Texture coinIcon;
	public AudioClip pickupSound;
	public GameObject disableThis;
	
	Rect coinRect;
	Rect displayRect;
	GUIStyle displayStyle;
	int baseFontSize = 0;
	
	/// <summary>
	/// Falls by 0.1 per second down to 0.75, and rises by 0.05 for each played pickup up to 1.75.
	/// </summary>
	float pitchModulator = 0.75f;

	void Start()
	{
		numCoins = PlayerPrefs.GetInt("Coins", 0);
		displayRect = new Rect(Screen.width * 0.05f, Screen.height * 0.28f, Screen.width * 0.5f, Screen.height * 0.1f);
		if(coinIcon)
		{
			coinRect = new Rect(Screen.width * 0.05f, Screen.height * 0.28f, Screen.height * 0.1f, Screen.height * 0.1f);
			// With an icon, the text starts just right of the square icon, 0.11 screen heights
			// across.
			displayRect.xMin += Screen.height * 0.11f;
		}
	}	
	
	public void AddCoins(int addNum)
	{
		numCoins += addNum;
	}


		void OnTriggerEnter(Collider other)
		{
		CoinPickup coin = other.GetComponent<CoinPickup>();
		if (coin == null)
			return;
		print(other.gameObject.tag);
		if (other.gameObject.tag != "GiftBox") {
			other.enabled = false;
				}
		else if (other.gameObject.tag == "GiftBox")
		{
			other.gameObject.GetComponent<SetNumberofCoins>().messagetoShow.SetActive(true);
		}
		coin.BePickedUp(transform);
		if (pfxOnPickup && other.gameObject.tag != "GiftBox")
			pickupFlashTimes.Enqueue(Time.timeSinceLevelLoad + coin.pickUpTime);
		if (other.gameObject.tag != "GiftBox") {
						numCoins += 1;
				}

		print("HIT IT WITH THE CAR");
		SetFontSize();
		PlayerPrefs.SetInt("Coins", numCoins);
		if (other.gameObject.tag != "GiftBox")
			AchievementTracker.Instance.IncrementAchievement("Coins", 1, false);
	}

	void OnTriggerExit(Collider col)
	{

		if(col.gameObject.tag == "GiftBox")
		{
			col.gameObject.GetComponent<SetNumberofCoins>().messagetoShow.SetActive(false);
		}
	}
	
	void Update()
	{

		pitchModulator = Mathf.Max(pitchModulator - Time.deltaTime * 0.1f, 0.75f);

		// i can't belive I have to do this
		if (displayStyle == null && PositionTracker.displayText != null)
		{
			displayStyle = new GUIStyle(PositionTracker.displayText);
			SetFontSize();
			displayStyle.alignment = TextAnchor.MiddleLeft;
		}
		
		try
		{
			// Peek on an empty queue throws, and the catch absorbs it, which ends the loop when no
			// flash is pending.
			while(Time.timeSinceLevelLoad >= pickupFlashTimes.Peek())
			{
				pfxOnPickup.Play();
				if(audio)
				{
					pitchModulator = Mathf.Min(pitchModulator + 0.05f, 1.75f);
					audio.pitch = pitchModulator;
					audio.Play();
				}
				pickupFlashTimes.Dequeue();
			}
		}
		catch(System.Exception)
		{ }
	}
	
	void OnGUI()
	{
		if(coinIcon)
		{
			GUI.Label(coinRect, coinIcon);
		}
		
		GUI.Label(displayRect, (coinIcon ? string.Empty : "Fuel points: ") + numCoins.ToString(), displayStyle);
	}
	
	void SetFontSize()
	{
		// lazy caching
		if(baseFontSize == 0)
		{
			baseFontSize = Mathf.FloorToInt(Mathf.Sqrt(Screen.width * Screen.height) * 0.04f);
		}
		
		// each extra digit in the score means the font is smaller
		int newFontSize = Mathf.FloorToInt(baseFontSize * (1 - Mathf.Floor(Mathf.Max(0, Mathf.Log10(numCoins) - 2)) * 0.1f));
		displayStyle.fontSize = newFontSize;
	}
}
