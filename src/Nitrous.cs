/*
 * Runs a vehicle's nitrous gauge (nosAmount) each frame. The gauge drains while boosting and
 * refills after a delay once boosting stops. A boost needs useNosCmd, a speed above 5 units per
 * second and a gauge above gaugeStartsAt. With autoUse the component sets useNosCmd itself on
 * straight road and skips the player-only extras: the GUI bar, trails, camera effects and motion
 * blur. In multiplayer only the owner runs Update, and peers only switch the exhaust particles on
 * and off through the two RPCs.
 */
using UnityEngine;

public class Nitrous : MonoBehaviour {

	public float nosForce = 10.0f;
	public ParticleSystem nitrousFX;
    public ParticleSystem nitrousFX1;
	public ParticleSystem pickupFX;
	public Texture2D progressBarEmpty;
	public Texture2D progressBarFull;
	public Texture2D progressBarActive;
	public bool autoUse = false;
    public float nosAmount = 0.5f;
    public float gaugeStartsAt = 0.4f;
    [SerializeField] private Rect barPosition;
	private float refillRate = 0.02f;
    public float useRate = 0.1f;
    public float refillDelay = 0.5f;
    public float[] difficultyMultipliers = new float[3];
	public float[] difficultyRefillRates = new float[3];
	public float autoUseThreshold = 0.4f;
	
	private float refillStartsAt;
	private float startPosition = float.NegativeInfinity;
	private float nosFXspeed;
    private float targetNos = 0.0f;
    private bool isMultiplayer;
    private bool usingNitrous = false;
    private GUIStyle transparentBox;
    private MotionBlur cmb;
    public float i;

    public bool useNosCmd { get; set; }

	// Use this for initialization
	void Start () {
        transparentBox = new GUIStyle();
		if(autoUse == false)
			barPosition = new Rect(Screen.width * 0.4f, Screen.height * 0.02f, Screen.width * 0.3f, Screen.width * 0.3f * progressBarFull.height / progressBarFull.width);
		else
			nosForce *= difficultyMultipliers[PlayerPrefs.GetInt("Difficulty", 0)];
		
		// The Difficulty pref (default 0) indexes both difficulty arrays, so each array needs an
		// entry for every difficulty value.
		refillRate = difficultyRefillRates[PlayerPrefs.GetInt("Difficulty", 0)];
        isMultiplayer = Network.isClient || Network.isServer;
        useNosCmd = false;
        nosFXspeed = nitrousFX.startSpeed;
        nosFXspeed = nitrousFX1.startSpeed;
		if(autoUse == false)
			cmb = Camera.main.GetComponent<MotionBlur>();
	}
	
    
	// Update is called once per frame
	void Update () {
        // Remote copies stop here, and their effects come only from NitroStartSync and
        // NitroStopSync.
        if (isMultiplayer && !networkView.isMine)
            return;

        // When the gauge falls to the threshold the command is cleared, so the boost must be asked
        // for again.
        if (useNosCmd && nosAmount <= gaugeStartsAt)
            useNosCmd = false;

        // Compares squared speeds, so the check means faster than 5 units per second.
        bool canNitro = rigidbody.velocity.sqrMagnitude > (5.0f * 5.0f);

		if(autoUse) {
			// The road counts as straight when a 30-unit forward ray from 10 units up hits nothing
			// on layer 8.
			bool roadIsStraight = !Physics.Raycast(transform.position + Vector3.up * 10.0f, transform.forward, 30.0f, 1 << 8);
			if(canNitro && !useNosCmd && roadIsStraight)
				useNosCmd = nosAmount >= autoUseThreshold;
			
			if(useNosCmd && !roadIsStraight)
				useNosCmd = false;
		}
		
        if (useNosCmd && canNitro && nosAmount > gaugeStartsAt) {
            if (usingNitrous == false) {
                // start using the nitrous
                if (isMultiplayer) {
                    // Peers get only the particle RPC. The SetStateTrue message stays on this
                    // object.
                    networkView.RPC("NitroStartSync", RPCMode.Others);
                    SendMessage("SetStateTrue");
                }
                usingNitrous = true;

				if(autoUse == false) {
					if(PlayerPrefs.GetInt("Settings_VFX", 1) == 1) {
						TrailRenderer[] trs = FindObjectsOfType<TrailRenderer>();
						foreach(TrailRenderer tr in trs) {
							if(tr.tag == "NOS trail")
								tr.enabled = true;
						}
					}
					Camera.main.SendMessage("TurnCCOnOff", true);
				}

                nitrousFX.startSpeed = nosFXspeed;
                nitrousFX.enableEmission = true;
                nitrousFX1.startSpeed = nosFXspeed;
                nitrousFX1.enableEmission = true;
            }

            // The push follows a sine of speed. At 0 units per second v is 0.3 and the factor is
            // about 0.81. The factor peaks at 1 near 23.5 units per second and falls to 0 from
            // about 82.4 units per second up.
            float v = Mathf.Clamp01(0.3f + rigidbody.velocity.magnitude * 0.0085f);
            float x = Mathf.Sin(v * Mathf.PI);
            rigidbody.AddRelativeForce(0, 0, nosForce * x * Time.deltaTime, ForceMode.Acceleration);
			if(autoUse == false)
				CamFollow.currCam.isNosActive = true;
        }
        else if (usingNitrous) {
            // stop using the nitrous
            if (isMultiplayer) {
                networkView.RPC("NitroStopSync", RPCMode.Others);
                SendMessage("SetStateFalse");
            }
            usingNitrous = false;

            TrailRenderer[] trs = FindObjectsOfType<TrailRenderer>();
			if(autoUse == false) {
				foreach(TrailRenderer tr in trs) {
					if(tr.tag == "NOS trail")
						tr.enabled = false;
				}
				Camera.main.SendMessage("TurnCCOnOff", false);
			}

            // The refill waits refillDelay seconds after a boost ends.
            refillStartsAt = Time.timeSinceLevelLoad + refillDelay;
			if(autoUse == false)
				CamFollow.currCam.isNosActive = false;
        }

        if (nosAmount < targetNos) {
            // nosAmount climbs at 1 per second toward targetNos, and targetNos resets to 0 once
            // reached.
            nosAmount = Mathf.Min(nosAmount + Time.deltaTime, targetNos);
        }
        else {
            targetNos = 0.0f;
        }

        if (usingNitrous && nosAmount >= gaugeStartsAt)
        {
            // With useRate 0.1, draining from 0.5 to 0.4 takes one second. Outside a boost the
            // gauge refills at refillRate per second while below 1.
            nosAmount -= Time.deltaTime * useRate;
            targetNos -= Time.deltaTime * useRate;
        }
        else if (nosAmount < 1.0f && refillStartsAt < Time.timeSinceLevelLoad)
        {

            nosAmount += Time.deltaTime * refillRate;
        }

		// Motion blur (the main camera's) is used only above VFX level 1 and fades at 1 per second.
		if(cmb && PlayerPrefs.GetInt("Settings_VFX", 1) > 1) {
			// motion blur
			if(usingNitrous && nosAmount >= gaugeStartsAt && cmb.blurAmount < 0.7f) {
				cmb.enabled = true;
				cmb.blurAmount = Mathf.Clamp(cmb.blurAmount + Time.deltaTime, 0.0f, 0.7f);
			}
			if(!usingNitrous && cmb.blurAmount > 0.0f) {
				cmb.blurAmount = Mathf.Clamp(cmb.blurAmount - Time.deltaTime, 0.0f, 0.7f);
				if(cmb.blurAmount == 0.0f)
					cmb.enabled = false;
			}
		}

		if(!usingNitrous) {
			// Start speed falls at three times its full value per second, so the exhaust fades
			// over about a third of a second before emission stops.
			if(nitrousFX.startSpeed > 0.0f)
				nitrousFX.startSpeed -= Time.deltaTime * nosFXspeed * 3.0f;
			else
				nitrousFX.enableEmission = false;
            if (nitrousFX1.startSpeed > 0.0f)
                nitrousFX1.startSpeed -= Time.deltaTime * nosFXspeed * 3.0f;
            else
                nitrousFX1.enableEmission = false;
		}
	}

    public void AddNitrous(float amount) {
        nosAmount = Mathf.Clamp01(nosAmount + amount);
        if(pickupFX)
            pickupFX.Play();
    }
    
    void OnGUI() {
		// No bar is drawn for autoUse vehicles or while the rigidbody is kinematic.
		if(autoUse || rigidbody.isKinematic)
			return;

        if (startPosition < barPosition.y) {
            // The bar starts one screen height above the screen and slides down at 0.2 screen
            // heights per second until it reaches barPosition.y.
            if (startPosition == float.NegativeInfinity)
                startPosition = -Screen.height;

            GUI.BeginGroup(new Rect(barPosition.x, startPosition, barPosition.width, barPosition.height));
            startPosition += Screen.height * Time.deltaTime * 0.2f;
        }
        else {
            GUI.BeginGroup(barPosition);
        }

        // i gathers deltaTime on every OnGUI call, and the bar textures are drawn only once it
        // reaches 12.
        i = i + 1f * Time.deltaTime;

        if (i >= 12f) {
            GUI.Box(new Rect(0, 0, barPosition.width, barPosition.height), progressBarEmpty, transparentBox);
        }
        // This inner group clips the filled texture to the gauge fraction, so at nosAmount 0.5
        // only the left half shows.
        GUI.BeginGroup (new Rect (0, 0, barPosition.width*nosAmount, barPosition.height));

        if (i >= 12f) {
            GUI.Box(new Rect(0, 0, barPosition.width, barPosition.height), usingNitrous ? progressBarActive : progressBarFull, transparentBox);
        }
        
        GUI.EndGroup ();
		GUI.EndGroup();
	}

    [RPC]
    void NitroStartSync() {
        nitrousFX.enableEmission = true;
        nitrousFX1.enableEmission = true;
    }

    [RPC]
    void NitroStopSync() {
        nitrousFX.enableEmission = false;
        nitrousFX1.enableEmission = false;
    }
}
