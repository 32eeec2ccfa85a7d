/*
 * A networkFaked value of 1 disables the coin pickup's CoinHolder, shows the multiplayer pickup
 * and fills the name labels; 0 shows the single player pickup and hides the player name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DummyFake : MonoBehaviour
{
	public GameObject pickup_SP;
	public GameObject pickup_MP;
	public Text playerName;
	public Text aiName1;
	public Text aiName2;
	public Text aiName3;
	public string[] namesList;

	void Start ()
	{
		print (PlayerPrefs.GetInt ("networkFaked"));

		if (PlayerPrefs.GetInt ("networkFaked") == 1)
		{
			GameObject.Find ("Coin pickup").GetComponent<CoinHolder> ().enabled = false;
			pickup_SP.SetActive (false);
			pickup_MP.SetActive (true);
			DisplayFakeNames();
		}
		else if (PlayerPrefs.GetInt ("networkFaked") == 0)
		{
			pickup_SP.SetActive (true);
			pickup_MP.SetActive (false);
			playerName.gameObject.SetActive(false);
		}
	}

	void Update () 
	{
	}

	public void DisplayFakeNames () 
	{
		playerName.text = PlayerPrefs.GetString ("playerName");
		// Range excludes 3, so r is 0 to 2 and namesList needs at least five entries; r = 1 picks
		// entries 1, 2 and 3.
		int r = UnityEngine.Random.Range (0,3);
		aiName1.text = namesList [r];
		aiName2.text = namesList [r + 1];
		aiName3.text = namesList [r + 2];
	}
}
