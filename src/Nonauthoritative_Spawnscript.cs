using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Online race: spawns this peer's car over the network, keeps every car in race order for
/// Carposition, counts the cars that are ready and takes each car's finish.
/// </summary>
public class Nonauthoritative_Spawnscript : MonoBehaviour
{
	public Transform playerPrefab;
	public Transform[] spawnPoints;
	// The spawned car shows its missile count on this text, as Connect's cars do.
	public GUIText missileDisplay;

	// Every car in the race, the leader first. Carposition keeps this same list, so it is only
	// ever changed in place.
	public List<Transform> carList = new List<Transform>();

	private Transform myCar;
	private int readyCars;
	private bool gameEnded;
	private List<Carposition> finishers = new List<Carposition>();

	void Start()
	{
		// A race level loaded from the lobby starts already connected. Connections made later in
		// the level are Connect's LAN mode, which spawns its own car.
		if (Network.isServer || Network.isClient)
			SpawnPlayer();
	}

	void SpawnPlayer()
	{
		// The dedicated server does not race, and no car spawns once the race is over.
		if (myCar || gameEnded || StartGlobalServer.isGlobalServer) return;
		// Each car takes the next spawn point, counting the cars already here.
		Transform spawnPoint = spawnPoints[FindObjectsOfType(typeof(Carposition)).Length % spawnPoints.Length];
		myCar = (Transform)Network.Instantiate(playerPrefab, spawnPoint.position, spawnPoint.rotation, 0);
		CamFollow.currCam.target = myCar;
		TouchInput touchInput = FindObjectOfType<TouchInput>();
		if (touchInput != null)
			myCar.SendMessage("SetPlayerControl", touchInput.transform);
		if (missileDisplay)
			myCar.SendMessage("SetMissileDisplay", missileDisplay);
	}

	void Update()
	{
		// Cars of other peers arrive through the network, so the list is gathered here.
		foreach (Carposition cp in FindObjectsOfType(typeof(Carposition)))
			if (!carList.Contains(cp.transform))
				carList.Add(cp.transform);
		carList.RemoveAll(car => car == null);
		carList.Sort(CompareCars);
	}

	// Finished cars stay ahead in the order they finished; the others go by distance covered,
	// the furthest first.
	int CompareCars(Transform a, Transform b)
	{
		Carposition cpA = (Carposition)a.GetComponent(typeof(Carposition));
		Carposition cpB = (Carposition)b.GetComponent(typeof(Carposition));
		int finishA = finishers.Contains(cpA) ? finishers.IndexOf(cpA) : int.MaxValue;
		int finishB = finishers.Contains(cpB) ? finishers.IndexOf(cpB) : int.MaxValue;
		if (finishA != finishB)
			return finishA.CompareTo(finishB);
		return cpB.distanceCovered.CompareTo(cpA.distanceCovered);
	}

	// The server counts a car once its name and colour have arrived.
	public void Ready()
	{
		readyCars++;
		print("Cars ready: " + readyCars + " / " + carList.Count);
	}

	// Each car that completes the race comes here on every peer: no car spawns after this, and
	// the car keeps the place it finished in.
	public void EndGame(string playerName, Carposition cp)
	{
		gameEnded = true;
		if (finishers.Contains(cp)) return;
		finishers.Add(cp);
		cp.finished = true;
		print(playerName + " finished in place " + finishers.Count);
	}
}
