/*
 * In network games the server respawns each child coin, or coinPrefab, through Network.Instantiate
 * at the same pose, and every peer destroys the scene copies. Offline play keeps them.
 */
using UnityEngine;

public class CoinSet : MonoBehaviour
{
	public Transform coinPrefab;
	// Use this for initialization
	void Start ()
	{
		if(!Network.isClient && !Network.isServer)
			return;
		CoinPickup[] coins = GetComponentsInChildren<CoinPickup>(true);
		
		foreach(CoinPickup coin in coins)
		{
			if(Network.isServer)
				Network.Instantiate(coinPrefab != null ? coinPrefab.gameObject : coin.gameObject, coin.transform.position, coin.transform.rotation, 0);
			
			Destroy(coin.gameObject);
		}
	}
}
