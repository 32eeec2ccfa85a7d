using UnityEngine;

/// <summary>
/// A gift box: its coins and messages for CoinHolder and MissileGiftBox, and the PlayerPrefs key
/// that marks it taken.
/// </summary>
public class SetNumberofCoins : MonoBehaviour
{
	public GameObject messagetoShow;
	public GameObject goToPittshop;
	public GameObject coinCollectMessage;
	public int toBeIncremented;
	public int incrementnow;
	public int isGiftTaken;
	public string valuetoSet;

	void Start()
	{
		// A box taken before (its key saved as 1) stays away.
		isGiftTaken = PlayerPrefs.GetInt(valuetoSet, 0);
		if (isGiftTaken == 1)
			gameObject.SetActive(false);
	}
}
