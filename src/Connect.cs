/*
 * Builds a race and, outside single-player mode, shows the network controls. Start sets
 * singlePlayerMode when there are no network connections. In that mode it spawns the player car
 * and up to numOpponents AI cars at once; otherwise spawning waits for OnServerInitialized. Each
 * spawned car's PositionTracker goes into posTracks, which Update ranks every frame once StartGame
 * has set raceStarted, and GetCarAtPos reads that ranking. StartGame must follow spawning, because
 * it releases the kinematic hold put on opponents at spawn, while EndGame, run on disconnect,
 * destroys the camera's target and the opponents and stops the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Creates the player car and the computer controlled opponents. Responsible for connecting to hosts when testing
/// on local area networks.
/// </summary>
public class Connect : MonoBehaviour
{
	/// <summary>
	/// Player car prefabs, indexed by ChangeModel.changemodel; SpawnPlayers reads entries 0 to
	/// 5, so six are required.
	/// </summary>
	public Transform[] newplayerPrefab;	
	/// <summary>
	/// Prefab of a computer controlled car to instantiate.
	/// </summary>
	public Transform aiPrefab;
	/// <summary>
	/// Opponent prefabs; SpawnPlayers picks from indices 0 to 4 only, so at least five entries are
	/// needed.
	/// </summary>
	public Transform[] aiPrefabs;

	/// <summary>
	/// Location to spawn player car at.
	/// </summary>
	public Transform playerPosition;
	/// <summary>
	/// Locations to spawn opponent cars at.
	/// </summary>
	public Transform[] opponentPositions;

	/// <summary>
	/// The route for AI drivers.
	/// </summary>
	public BezierCurveManager agentRoute;
	/// <summary>
	/// Optional; when assigned it is pointed at the player car and enabled during spawning.
	/// </summary>
	public SetPositionToObject mapCam;

	/// <summary>
	/// GUI element for showing missile count.
	/// </summary>
	public GUIText missileDisplay;
	/// <summary>
	/// Handed to the static PositionTracker.displayText in Start, so every tracker shares it.
	/// </summary>
	public GUIStyle positionDisplay;
	/// <summary>
	/// Address and port used by the Join server button; listenPort is also the port opened by Start
	/// server.
	/// </summary>
	public string ipAddress = "127.0.0.1";
	public int listenPort = 56040;
	/// <summary>
	/// Copied to the static PositionTracker.totalLaps in Start.
	/// </summary>
	public int totalLaps = 3;
	/// <summary>
	/// Start clamps this to the number of opponentPositions only after SpawnPlayers has run, so
	/// SpawnPlayers applies the same clamp itself.
	/// </summary>
	public int numOpponents = 3;

	/// <summary>
	/// Set once in Start, so the mode does not change later even when connections are made.
	/// </summary>
	private bool singlePlayerMode;
	/// <summary>
	/// Time.timeSinceLevelLoad when spawning or hosting began; -1 means not running, and OnGUI
	/// shows the elapsed time only while it is above zero.
	/// </summary>
	private float timerReset = -1f;
	private Rect labelRect;
	/// <summary>
	/// Connect and disconnect share the right quarter of the top strip; join sits in the quarter to
	/// its left.
	/// </summary>
	private Rect connectRect, disconnRect, joinRect;
	private TouchInput touchInput;
	/// <summary>
	/// Transform of the scene's TouchInput, given to the player car as its input source; stays null
	/// when no TouchInput is found.
	/// </summary>
	private Transform inputTransmitter;
	/// <summary>
	/// Every spawned car mapped to its tracker; Dictionary.Add throws on a repeated key, so each
	/// car can be registered only once.
	/// </summary>
	private Dictionary<Transform, PositionTracker> posTracks = new Dictionary<Transform, PositionTracker>();
	/// <summary>
	/// Starts empty so StartGame and EndGame can loop over it before any AI car exists.
	/// </summary>
	private CarAI[] opponents = new CarAI[0];
	/// <summary>
	/// raceStarted gates the ranking in Update and is set only by StartGame.
	/// </summary>
	private bool raceStarted, raceEnded;
	public Transform playerCar { get; private set; }
	/// <summary>
	/// Rebuilt each Update while racing, ascending by trackLengthTraversed, so the last entry is
	/// the leader; null until the first ranked frame.
	/// </summary>
	private SortedList<float, PositionTracker> posCars;

	void Awake(){
	}

	void Start ()
	{
		// Pixel layout: the status label starts 20 pixels above the bottom edge and spans the full
		// width.
		labelRect = new Rect(5f, Screen.height - 20, Screen.width, Screen.height * 0.33f);
		connectRect = new Rect ( Screen.width*.75f, 0, Screen.width*.25f, Screen.height*.1f);
		disconnRect = connectRect;
		joinRect = new Rect ( Screen.width*.5f, 0, Screen.width*.25f, Screen.height*.1f);
		touchInput = FindObjectOfType<TouchInput>();
		if ( touchInput != null ){
			inputTransmitter = touchInput.transform;
		}
		// With no connections at scene start the race runs locally; otherwise cars are spawned
		// through the network path.
		singlePlayerMode = Network.connections.Length <= 0;
		if ( singlePlayerMode ){
			SpawnPlayers();
		}
		// Statics on PositionTracker, shared by every tracker in the scene.
		PositionTracker.totalLaps = totalLaps;
		PositionTracker.displayText = positionDisplay;
		numOpponents = Mathf.Min( numOpponents, opponentPositions.Length );
	}

	/// <summary>
	/// Spawns the car chosen by ChangeModel.changemodel; any value outside 0 to 5 spawns nothing
	/// and leaves playerCar null. Each branch differs only in the prefab index.
	/// </summary>
	private void SpawnPlayers(){
		if (ChangeModel.changemodel == 0) {
			// Plain Instantiate in single-player mode; otherwise Network.Instantiate in group 0,
			// so the car also appears on connected peers.
			playerCar = singlePlayerMode ? (Transform)Instantiate (newplayerPrefab [0], playerPosition.position, playerPosition.rotation) : (Transform)Network.Instantiate (newplayerPrefab [0], playerPosition.position, playerPosition.rotation, 0);
			// StartGame and EndGame later reach the player car through this camera target.
			CamFollow.currCam.target = playerCar;
			// A car with a Car component gets the input source directly; other prefabs are handed
			// it through SendMessage to a SetPlayerControl receiver.
			if (playerCar.GetComponent<Car> ()) {
				playerCar.GetComponent<Car> ().inputTransmitter = inputTransmitter;
			} else {
				playerCar.SendMessage ("SetPlayerControl", inputTransmitter);
			}
			// The player's tracker is registered first, and isPlayerCar marks it as the local
			// player's.
			posTracks.Add (playerCar, playerCar.GetComponent<PositionTracker> ());
			playerCar.GetComponent<PositionTracker> ().isPlayerCar = true;
			if (mapCam) {
				mapCam.target = playerCar;
				mapCam.enabled = true;
			}
			playerCar.SendMessage ("SetMissileDisplay", missileDisplay);
			// Counts the player plus each opponent spawned; with numOpponents 3 and 3 positions it
			// ends at 4.
			int opponentCount = 1;
			if (singlePlayerMode) {
				// One slot per opponent spawned, so StartGame and EndGame find no null slot.
				opponents = new CarAI[Mathf.Min (numOpponents, opponentPositions.Length)];
				for (int i = 0; i < opponents.Length && i < numOpponents; i++) {
					// Random.Range with int bounds excludes the upper one, so rnd is 0 to 4, and
					// two opponents may get the same prefab.
					int rnd = Random.Range (0, 5);
					Transform opponentCar = (Transform)Instantiate (aiPrefabs [rnd], opponentPositions [i].position, opponentPositions [i].rotation);
					// Held kinematic so the AI car stays on its grid slot until StartGame releases
					// it.
					opponentCar.rigidbody.isKinematic = true;
					CarAI carAI = opponentCar.GetComponent<CarAI> ();
					carAI.isComputerControlled = true;
					carAI.route = agentRoute;
					opponents [i] = carAI;
					posTracks.Add (opponentCar, opponentCar.GetComponent<PositionTracker> ());
					opponentCount++;
				}
				// Runs after the loop so every tracker, the player's included, gets the final car
				// count.
				foreach (PositionTracker pos in posTracks.Values) {
					pos.numCars = opponentCount;
				}
				timerReset = Time.timeSinceLevelLoad;
	            // The touch controls also get the player car directly, besides the input source
	            // given to the car.
	            touchInput.myCar = playerCar;
			}	

		} else if (ChangeModel.changemodel == 1) {
			playerCar = singlePlayerMode ? (Transform)Instantiate (newplayerPrefab [1], playerPosition.position, playerPosition.rotation) : (Transform)Network.Instantiate (newplayerPrefab [1], playerPosition.position, playerPosition.rotation, 0);
			CamFollow.currCam.target = playerCar;
			if (playerCar.GetComponent<Car> ()) {
				playerCar.GetComponent<Car> ().inputTransmitter = inputTransmitter;
			} else {
				playerCar.SendMessage ("SetPlayerControl", inputTransmitter);
			}
			posTracks.Add (playerCar, playerCar.GetComponent<PositionTracker> ());
			playerCar.GetComponent<PositionTracker> ().isPlayerCar = true;
			if (mapCam) {
				mapCam.target = playerCar;
				mapCam.enabled = true;
			}
			playerCar.SendMessage ("SetMissileDisplay", missileDisplay);
			int opponentCount = 1;
			if (singlePlayerMode) {
				opponents = new CarAI[Mathf.Min (numOpponents, opponentPositions.Length)];
				for (int i = 0; i < opponents.Length && i < numOpponents; i++) {
					int rnd = Random.Range (0, 5);
					Transform opponentCar = (Transform)Instantiate (aiPrefabs [rnd], opponentPositions [i].position, opponentPositions [i].rotation);
					opponentCar.rigidbody.isKinematic = true;
					CarAI carAI = opponentCar.GetComponent<CarAI> ();
					carAI.isComputerControlled = true;
					carAI.route = agentRoute;
					opponents [i] = carAI;
					posTracks.Add (opponentCar, opponentCar.GetComponent<PositionTracker> ());
					opponentCount++;
				}
				foreach (PositionTracker pos in posTracks.Values) {
					pos.numCars = opponentCount;
				}
				timerReset = Time.timeSinceLevelLoad;
	            touchInput.myCar = playerCar;
			}	

		} else if (ChangeModel.changemodel == 2) {
			playerCar = singlePlayerMode ? (Transform)Instantiate (newplayerPrefab [2], playerPosition.position, playerPosition.rotation) : (Transform)Network.Instantiate (newplayerPrefab [2], playerPosition.position, playerPosition.rotation, 0);
			CamFollow.currCam.target = playerCar;
			if (playerCar.GetComponent<Car> ()) {
				playerCar.GetComponent<Car> ().inputTransmitter = inputTransmitter;
			} else {
				playerCar.SendMessage ("SetPlayerControl", inputTransmitter);
			}
			posTracks.Add (playerCar, playerCar.GetComponent<PositionTracker> ());
			playerCar.GetComponent<PositionTracker> ().isPlayerCar = true;
			if (mapCam) {
				mapCam.target = playerCar;
				mapCam.enabled = true;
			}
			playerCar.SendMessage ("SetMissileDisplay", missileDisplay);
			int opponentCount = 1;
			if (singlePlayerMode) {
				opponents = new CarAI[Mathf.Min (numOpponents, opponentPositions.Length)];
				for (int i = 0; i < opponents.Length && i < numOpponents; i++) {
					int rnd = Random.Range (0, 5);
					Transform opponentCar = (Transform)Instantiate (aiPrefabs [rnd], opponentPositions [i].position, opponentPositions [i].rotation);
					opponentCar.rigidbody.isKinematic = true;
					CarAI carAI = opponentCar.GetComponent<CarAI> ();
					carAI.isComputerControlled = true;
					carAI.route = agentRoute;
					opponents [i] = carAI;
					posTracks.Add (opponentCar, opponentCar.GetComponent<PositionTracker> ());
					opponentCount++;
				}
				foreach (PositionTracker pos in posTracks.Values) {
					pos.numCars = opponentCount;
				}
				timerReset = Time.timeSinceLevelLoad;
	            touchInput.myCar = playerCar;
			}	

		} else if (ChangeModel.changemodel == 3) {
			playerCar = singlePlayerMode ? (Transform)Instantiate (newplayerPrefab [3], playerPosition.position, playerPosition.rotation) : (Transform)Network.Instantiate (newplayerPrefab [3], playerPosition.position, playerPosition.rotation, 0);
			CamFollow.currCam.target = playerCar;
			if (playerCar.GetComponent<Car> ()) {
				playerCar.GetComponent<Car> ().inputTransmitter = inputTransmitter;
			} else {
				playerCar.SendMessage ("SetPlayerControl", inputTransmitter);
			}
			posTracks.Add (playerCar, playerCar.GetComponent<PositionTracker> ());
			playerCar.GetComponent<PositionTracker> ().isPlayerCar = true;
			if (mapCam) {
				mapCam.target = playerCar;
				mapCam.enabled = true;
			}
			playerCar.SendMessage ("SetMissileDisplay", missileDisplay);
			int opponentCount = 1;
			if (singlePlayerMode) {
				opponents = new CarAI[Mathf.Min (numOpponents, opponentPositions.Length)];
				for (int i = 0; i < opponents.Length && i < numOpponents; i++) {
					int rnd = Random.Range (0, 5);
					Transform opponentCar = (Transform)Instantiate (aiPrefabs [rnd], opponentPositions [i].position, opponentPositions [i].rotation);
					opponentCar.rigidbody.isKinematic = true;
					CarAI carAI = opponentCar.GetComponent<CarAI> ();
					carAI.isComputerControlled = true;
					carAI.route = agentRoute;
					opponents [i] = carAI;
					posTracks.Add (opponentCar, opponentCar.GetComponent<PositionTracker> ());
					opponentCount++;
				}
				foreach (PositionTracker pos in posTracks.Values) {
					pos.numCars = opponentCount;
				}
				timerReset = Time.timeSinceLevelLoad;
	            touchInput.myCar = playerCar;
			}	

		} else if (ChangeModel.changemodel == 4) {
			playerCar = singlePlayerMode ? (Transform)Instantiate (newplayerPrefab [4], playerPosition.position, playerPosition.rotation) : (Transform)Network.Instantiate (newplayerPrefab [4], playerPosition.position, playerPosition.rotation, 0);
			CamFollow.currCam.target = playerCar;
			if (playerCar.GetComponent<Car> ()) {
				playerCar.GetComponent<Car> ().inputTransmitter = inputTransmitter;
			} else {
				playerCar.SendMessage ("SetPlayerControl", inputTransmitter);
			}
			posTracks.Add (playerCar, playerCar.GetComponent<PositionTracker> ());
			playerCar.GetComponent<PositionTracker> ().isPlayerCar = true;
			if (mapCam) {
				mapCam.target = playerCar;
				mapCam.enabled = true;
			}
			playerCar.SendMessage ("SetMissileDisplay", missileDisplay);
			int opponentCount = 1;
			if (singlePlayerMode) {
				opponents = new CarAI[Mathf.Min (numOpponents, opponentPositions.Length)];
				for (int i = 0; i < opponents.Length && i < numOpponents; i++) {
					int rnd = Random.Range (0, 5);
					Transform opponentCar = (Transform)Instantiate (aiPrefabs [rnd], opponentPositions [i].position, opponentPositions [i].rotation);
					opponentCar.rigidbody.isKinematic = true;
					CarAI carAI = opponentCar.GetComponent<CarAI> ();
					carAI.isComputerControlled = true;
					carAI.route = agentRoute;
					opponents [i] = carAI;
					posTracks.Add (opponentCar, opponentCar.GetComponent<PositionTracker> ());
					opponentCount++;
				}
				foreach (PositionTracker pos in posTracks.Values) {
					pos.numCars = opponentCount;
				}
				timerReset = Time.timeSinceLevelLoad;
	            touchInput.myCar = playerCar;
			}	

		} else if (ChangeModel.changemodel == 5) {
			playerCar = singlePlayerMode ? (Transform)Instantiate (newplayerPrefab [5], playerPosition.position, playerPosition.rotation) : (Transform)Network.Instantiate (newplayerPrefab [5], playerPosition.position, playerPosition.rotation, 0);
			CamFollow.currCam.target = playerCar;
			if (playerCar.GetComponent<Car> ()) {
				playerCar.GetComponent<Car> ().inputTransmitter = inputTransmitter;
			} else {
				playerCar.SendMessage ("SetPlayerControl", inputTransmitter);
			}
			posTracks.Add (playerCar, playerCar.GetComponent<PositionTracker> ());
			playerCar.GetComponent<PositionTracker> ().isPlayerCar = true;
			if (mapCam) {
				mapCam.target = playerCar;
				mapCam.enabled = true;
			}
			playerCar.SendMessage ("SetMissileDisplay", missileDisplay);
			int opponentCount = 1;
			if (singlePlayerMode) {
				opponents = new CarAI[Mathf.Min (numOpponents, opponentPositions.Length)];
				for (int i = 0; i < opponents.Length && i < numOpponents; i++) {
					int rnd = Random.Range (0, 5);
					Transform opponentCar = (Transform)Instantiate (aiPrefabs [rnd], opponentPositions [i].position, opponentPositions [i].rotation);
					opponentCar.rigidbody.isKinematic = true;
					CarAI carAI = opponentCar.GetComponent<CarAI> ();
					carAI.isComputerControlled = true;
					carAI.route = agentRoute;
					opponents [i] = carAI;
					posTracks.Add (opponentCar, opponentCar.GetComponent<PositionTracker> ());
					opponentCount++;
				}
				foreach (PositionTracker pos in posTracks.Values) {
					pos.numCars = opponentCount;
				}
				timerReset = Time.timeSinceLevelLoad;
	            touchInput.myCar = playerCar;
			}	

		}
	}

	void Update(){
		if ( raceStarted ){
			// Ties never compare equal, so cars at exactly equal distance both keep a place.
			posCars = new SortedList<float, PositionTracker>( Comparer<float>.Create( (a, b) => a < b ? -1 : 1 ) );
			foreach ( PositionTracker pos in posTracks.Values ){
				// A tracker listed under more than one key in posTracks is ranked only once.
				if ( !posCars.ContainsValue( pos ) ){
					posCars.Add( pos.trackLengthTraversed, pos );
				}
			}
			// Keys ascend, so index 0 has covered the least track; with 4 cars, index 0 gets
			// position 4 and index 3 gets position 1.
			for ( int i = 0; i < posCars.Count; i++ ){
				posCars.Values[i].currentPosition = posCars.Count - i;
			}
		}
	}

	/// <summary>
	/// Position 0 is the leader, 1 the car behind it, and so on; negative input returns null. A pos
	/// at or past the car count clamps to the last car.
	/// </summary>
	public PositionTracker GetCarAtPos( int pos ){
		if ( pos < 0 ){
			return null;
		}
		// Maps into the ascending list from its end: with 4 cars, pos 0 reads index 3, and pos 5
		// clamps to 3 and reads index 0.
		return posCars.Values[posCars.Count-1 - Mathf.Clamp( pos, 0, posCars.Count-1)];
	}
	
	void OnGUI ()
	{
		string label = string.Empty;
		// Single-player mode draws nothing here.
		if ( singlePlayerMode ){
		}else{
			// A server or client with a connection gets Disconnect; a peer with no connection gets
			// Start server and Join server.
			switch ( Network.peerType ){
			case NetworkPeerType.Server:
				label += "Server: " + Network.player.ipAddress + "  Connections: " + Network.connections.Length.ToString();
				if ( GUI.Button ( disconnRect, "Disconnect" ) ){
					Network.Disconnect();
				}
				break;
			case NetworkPeerType.Client:
				// A client's only connection is the server, at index 0.
				label += "Client! Connected to " + Network.connections[0].externalIP;
				if ( GUI.Button ( disconnRect, "Disconnect" ) ){
					Network.Disconnect();
				}
				break;
			default:
				if ( GUI.Button ( connectRect, "Start server" ) ){
					// Allows up to 4 connections with NAT punchthrough off; on success Unity calls
					// OnServerInitialized, which spawns the player.
					Network.InitializeServer( 4, listenPort, false );
				}
				if ( GUI.Button ( joinRect, "Join server" ) ){
					Network.Connect ( ipAddress, listenPort );
				}
				break;
			}
			// Example: timerReset 10 and timeSinceLevelLoad 72.35 show 62.4 seconds, since format
			// f1 keeps one decimal.
			if ( timerReset > 0 ){
				label += " | Server active for " + (Time.timeSinceLevelLoad - timerReset).ToString("f1") + " seconds";
			}
			GUI.Label( labelRect, label );
		}
	}
	
	/// <summary>
	/// Acts only in single-player mode, and reaches the player car through
	/// CamFollow.currCam.target, which SpawnPlayers set.
	/// </summary>
	public void StartGame(){
		if ( singlePlayerMode ){
			raceStarted = true;
			playerCar.SendMessage ("SetRaceStarted");
			CamFollow.currCam.target.rigidbody.isKinematic = false;
			// Each opponent is enabled and made non-kinematic, so it starts driving only from
			// here.
			foreach ( CarAI car in opponents ){
				car.enabled = true;
				car.rigidbody.isKinematic = false;
			}
		}
	}

	/// <summary>
	/// Destroys whatever the camera follows and every opponent, then empties opponents so a
	/// repeated call finds none, and stops the timer.
	/// </summary>
	private void EndGame(){
		Destroy( CamFollow.currCam.target.gameObject );
		foreach ( CarAI car in opponents ){
			Destroy( car.gameObject );
		}
		opponents = new CarAI[0];
		timerReset = -1;
	}

	/// <summary>
	/// Unity calls this on the host after InitializeServer succeeds; it starts the timer and then
	/// spawns the player car.
	/// </summary>
	void OnServerInitialized(){
		timerReset = Time.timeSinceLevelLoad;
		SpawnPlayers();
	}

	void OnDisconnectedFromServer(){
		EndGame();
	}
	
	/// <summary>
	/// No car is spawned here on a client; the camera follows whichever Car FindObjectOfType
	/// returns.
	/// </summary>
	void OnConnectedToServer(){
		CamFollow.currCam.target = FindObjectOfType<Car>().transform;
	}
}
