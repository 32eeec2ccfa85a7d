/*
 * Drives a car along a looping list of route markers with a NavMeshAgent. With a CarPhys present,
 * a separate follow-agent object is made. Within 8 units of the player, physics and that follow
 * agent run; farther away, the car's own agent moves it and LateUpdate aligns it to the ground.
 * Speed per leg mixes the difficulty speed table, a per-car offset, distance and angle to the next
 * marker, a catch-up factor against the player's track progress, and missile slowdown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent))]
public class CarAI : MonoBehaviour {
    public float[] difficultySpeeds;
    public BezierCurveManager route;
    public Transform debugPointer;
	
	//Private member variables
    CarPhys carPhys;

    GameObject agentObj;
	
	Connect connect;
	PositionTracker posTracker;

    NavMeshAgent myAgent;
    NavMeshAgent followAgent;
    Vector3[] routeMap;
    int currentDest = 0;

    int difficulty;
    float minTurn; //defaults to half of the max
    float maxTurn; //defaults to acceleration

    float baseSpeed;

    Quaternion currRot, targetRot;

    PositionTracker carInFront;
	PositionTracker playerPosTracker;
	
	private float distanceFromPlayer = 1.0f;
	public static int lastTexture = 0;
	
	//Variability in the calculated speed of cars at the same difficult level
	public float speedVarianceFactor = 0.2f;
	
	//How much car speed is decreased by when car has been hit by a missile
	public float missileHitSlowdown = 0.5f;
	
	public bool isComputerControlled = true;
	public bool distanceBasedPhysicsSwitch = true;
	
	public NavMeshAgent agent {get; private set;}
	
	bool textureChanged = false;
	private float currentSpeed = 1.0f;
	private float speedAvgFactor = 0.5f;
	
	private bool missiled = false;
	
	static float lastOffset = 0;
	
	float catchUpTime = 0.0f;
	
	void Awake()
	{
        connect = FindObjectOfType<Connect>();
		posTracker = GetComponent<PositionTracker>();
		difficulty = PlayerPrefs.GetInt("Difficulty", 2);
	    
		GameObject dbg = GameObject.FindGameObjectWithTag("Debug pointer");
		if(dbg) {
			debugPointer = dbg.transform;
		}
		
        myAgent = agent = GetComponent<NavMeshAgent>();

        carPhys = GetComponent<CarPhys>();

        if (carPhys != null)
        {
			// The follow object starts 10 units ahead. Its agent copies the car agent's size and
			// takes a lower avoidancePriority number. From here on, agent refers to it and the
			// car's own agent is off.
			agentObj = debugPointer ?((Transform)Instantiate(debugPointer)).gameObject : new GameObject();	//We need a thing to move instead!
			agentObj.name = name + "_agent";
			agentObj.transform.position = transform.position + transform.forward*10.0f;

            followAgent = agentObj.AddComponent<NavMeshAgent>();

            followAgent.radius = agent.radius;
            followAgent.height = agent.height;
            followAgent.baseOffset = agent.baseOffset;
            followAgent.obstacleAvoidanceType = agent.obstacleAvoidanceType;
            followAgent.avoidancePriority = agent.avoidancePriority - 1;

            agent.enabled = false;
            agent = followAgent;
        }
		
		// Indexes difficultySpeeds by the saved Difficulty (default 2), so the array needs an
		// entry for every difficulty used.
		agent.speed = difficultySpeeds[difficulty];
		
		float maxSpeedVariance = agent.speed*speedVarianceFactor;
		float randomVariance = Random.Range(0, maxSpeedVariance);
		// Offsets step round a range of twice the variance. Example: speed 20, factor 0.2 gives a
		// variance of 4. With lastOffset 0 and a random 1, the offset is (0+2+1)%8 = 3, so
		// baseSpeed is 20+3-4 = 19. The static lastOffset shifts each next car by half the
		// variance plus a random part.
		randomVariance = ((lastOffset + maxSpeedVariance*0.5f) + randomVariance) % (2.0f*maxSpeedVariance);
		lastOffset = randomVariance;
		
        baseSpeed = currentSpeed = agent.speed + randomVariance - maxSpeedVariance;
        maxTurn = agent.acceleration;
        minTurn = maxTurn / 2.0f;

        currRot = targetRot = transform.rotation;
		
		speedAvgFactor = 0.5f;
		
		missileHitSlowdown = Mathf.Clamp01(missileHitSlowdown);
		
		UpdateState();
	}
	
	public void UpdateState() {
		if(!textureChanged) {
			TextureChanger t = GetComponentInChildren<TextureChanger>();
			// Each car picks a texture only once; the static counter hands out options in turn
			// across cars.
			int opts = t.options.Length;
			t.SetTexture(lastTexture++ % opts);
			textureChanged = true;
		}
	}
	
	public void MissileHit() {
		// This holds only until Update next sets the speed; the missiled flag makes Update reapply
		// the slowdown every frame.
		agent.speed = currentSpeed*missileHitSlowdown;
		missiled = true;
	}
	
	public void MissileHitEnd() {
		agent.speed = currentSpeed;
		missiled = false;
	}
	
	public bool waitForCatchup {get;set;}
	
    // Update is called once per frame
    void Update()
    {
		if(!route) {
			return;
		}
		
		if(routeMap == null) {
			routeMap = route.routeMarkers;
		}
		
		if(!isComputerControlled) return;
		
        //Disable/Enable our carPhys if we're close to the player for physics
		if(distanceBasedPhysicsSwitch && connect.playerCar != null && carPhys != null) {
			float playerSqrDist = (transform.position - connect.playerCar.position).sqrMagnitude;
			// 64 is 8 units squared; the switch runs only when the wanted physics state differs
			// from the current one.
			if((playerSqrDist < 64.0f) != carPhys.enabled) {
				carPhys.enabled = playerSqrDist < 64.0f;
				
				agentObj.GetComponent<NavMeshAgent>().enabled = carPhys.enabled;
				agentObj.transform.position = transform.position + transform.forward*10.0f;
				GetComponent<NavMeshAgent>().enabled = !carPhys.enabled;
				
				// The follow object is moved back ahead of the car, and the path is recomputed for
				// whichever agent is now active.
				agent = carPhys.enabled ? agentObj.GetComponent<NavMeshAgent>() : GetComponent<NavMeshAgent>();
				SetNewDestination(currentDest);
			}
		}

        // Slow down distance away from the player!

        if (playerPosTracker != null)
        {
            // Catch-up factor: at difficulty 2 a car ahead of the player keeps 1, while one 100000
            // units behind gets 1.33, capped at 1.5. Lower difficulties let leading cars slow
            // down, to 0.85 at difficulty 1.
            distanceFromPlayer = 1.0f - Mathf.Clamp((posTracker.trackLengthTraversed - playerPosTracker.trackLengthTraversed) * 0.0000033f * (3 - difficulty), -0.5f, (2 - difficulty) * 0.15f);
        }
        else if (connect.playerCar != null)
        {
            playerPosTracker = connect.playerCar.GetComponent<PositionTracker>();
        }
		
		
		// The next marker is requested once within 15 units of the current path's end, wrapping
		// after the last marker.
		if(agent.enabled && agent.remainingDistance <= 15.0f && routeMap.Length > 0) {
			SetNewDestination(currentDest + 1);
		}
		
		carInFront = connect.GetCarAtPos(posTracker.currentPosition-1);
		
		// waitForCatchup stops the car outright; otherwise the leg speed is scaled by the catch-up
		// factor.
		agent.speed = waitForCatchup? 0.0f : currentSpeed*distanceFromPlayer;
		
		if(missiled) {
			agent.speed *= missileHitSlowdown;
		}
    }
	
	void SetNewDestination(int newDestIndex) {
		// The modulo wraps the index back to the first marker.
		currentDest = newDestIndex % routeMap.Length;
		
		Vector3 newDest = routeMap[currentDest];
		
		if(debugPointer) {
			debugPointer.position = newDest;
		}
		
		NavMeshPath newPath = new NavMeshPath();
		agent.CalculatePath(newDest, newPath);
		agent.SetPath(newPath);
		
		float distToTarget = (agent.transform.position - newDest).magnitude;
		float angleToTarget = Vector3.Angle(Vector3.forward, agent.transform.InverseTransformPoint(newDest));
		angleToTarget = Mathf.Clamp01(Mathf.Sin(angleToTarget * Mathf.Deg2Rad));
		
		
		// The leg speed is at most baseSpeed, shrinks for near targets, has a random 0.75 to 1
		// factor, and is cut by up to a quarter for sideways targets. Example: base 19, target 30
		// units away straight ahead gives min(19, 0.5*(19+9.9)) = 14.45 before the random factor.
		currentSpeed = Mathf.Min(baseSpeed, speedAvgFactor*(baseSpeed + distToTarget*0.33f))*Random.Range(0.75f,1.0f)*(1.0f - angleToTarget*0.25f);
		agent.speed = currentSpeed*(missiled ? missileHitSlowdown : 1.0f);
		// Sharper turns get more acceleration, from half to the full starting agent acceleration.
		// The value is tripled when the physics car follows the agent.
		agent.acceleration = Mathf.Lerp(minTurn, maxTurn, angleToTarget);
		
		if(carPhys != null && carPhys.enabled) {
			agent.acceleration *= 3.0f;
		}
	}

    void LateUpdate () {
		
		if(carPhys != null && carPhys.enabled) return;
		
		RaycastHit hit;
		// Casts from 1 unit above the car down to 5 units, against layer 8 only. On a hit the
		// car's up matches the surface normal, then it yaws to face the agent's velocity.
		if( Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 5.0f, 1 << 8) )
		{
			targetRot = Quaternion.FromToRotation(transform.forward, agent.velocity);
			
			transform.up = hit.normal;
			if(Quaternion.FromToRotation(transform.forward, agent.velocity).eulerAngles.y != 0.0f) {
				transform.Rotate(0, Quaternion.FromToRotation(transform.forward, agent.velocity).eulerAngles.y, 0, Space.Self);
			} else {
				transform.rotation = Quaternion.LookRotation(transform.forward, hit.normal);
			}
		}
    }
}
