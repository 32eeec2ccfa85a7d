/*
 * Places the camera at an offset in the target's local space and aims it at a point above the
 * target. The offset, field of view, shake and particle effects scale with the speed of the
 * target's rigidbody. Nitrous slowly stretches the offset, and road textures from TextureBlur are
 * swapped at speed thresholds. Awake publishes the instance in currCam.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour {

    public Transform target;
    public Vector3 displacement = Vector3.zero;
    public float lookHeight;
    public bool getDisplacementFromPosition;
    public bool shakyCam;
    public float shakiness = 0.1f;
    public bool lockRotation;

    public bool isNosActive;
    /// <summary>
    /// Multiplier on the offset's z, eased between 1 and about 1.125.
    /// </summary>
    float nosZshift = 1;
    public ParticleSystem speedFX;
    public ParticleSystem nosFX;

    public float targetSpeed { get; private set; }

    public TextureBlur roadTextures;

        
    public static CamFollow currCam;

	Animator animator;
    Camera cam;
    float baseFOV;
    Vector3 initialUp;

    float baseSpeedFxEmission;
    Color speedFXcolor;

	void Start ()
    {
        animator = GetComponent<Animator>();
        cam = Camera.main;
        baseFOV = cam.fieldOfView;
        initialUp = transform.up;
	
        if (speedFX)
        {
            // The base emission is saved before being zeroed, because Update scales from it.
            baseSpeedFxEmission = speedFX.emissionRate;
            speedFXcolor = speedFX.startColor;
            speedFX.emissionRate = 0;
        }

        if (nosFX)
        {
            nosFX.enableEmission = false;
        }
	}
	
	void Update ()
    {
        if (!target) //no target we exit
            return;

        targetSpeed = target.rigidbody ? target.rigidbody.velocity.magnitude : 0;        

        float displacementAngle = 0;
    

        Vector3 dis = displacement;

        if (isNosActive)
        {
            // The multiplier rises 0.25 per second, so a full stretch takes about half a second,
            // and falls back at 0.2 per second.
            if (nosZshift < 1.125f)
                nosZshift += Time.deltaTime * 0.25f;
        }
        else
        {
            if (nosZshift > 1f)
                nosZshift -= Time.deltaTime * 0.2f;
        }

        dis.z *= nosZshift;

        if (shakyCam && target.rigidbody)
        {

            // At a speed of 40, camAmt is 1: FOV ×1.4, offset z ×0.8, and speed particles at alpha
            // 0.6 and half emission.
            float camAmt = targetSpeed*0.025f;

            if (speedFX)
            {
                speedFXcolor.a = Mathf.Clamp01(camAmt - 0.4f);
                speedFX.startColor = speedFXcolor;
                speedFX.emissionRate = baseSpeedFxEmission * Mathf.Clamp01(camAmt - 0.5f);
            }
            
            cam.fieldOfView = baseFOV * (1 + camAmt * 0.4f);
            dis.z *= 1 - camAmt * 0.2f;
            
            float animWeight = Mathf.Clamp01(camAmt * shakiness - shakiness * 0.5f);
            animator.SetLayerWeight(1, animWeight);
            animator.speed = 1 + camAmt;
            animator.SetBool("UseShake3", Random.value > 0.5f);


        }

        transform.position = target.TransformPoint(dis + Vector3.right*displacementAngle);

        if (lockRotation)
            transform.LookAt(target.position + Vector3.up * lookHeight, initialUp);
        else
            transform.LookAt(target.position + Vector3.up * lookHeight);
        
        if (nosFX)
            nosFX.enableEmission = isNosActive;
            
        if (!roadTextures.roadRenderer)
            return;

        int speedIndex = 0;

        // Counts the thresholds the speed has passed: with speeds 10, 20, 30 and a speed of 25,
        // the index is 2.
        while(speedIndex < (isNosActive ? roadTextures.nosSpeeds : roadTextures.speeds).Length && targetSpeed >= (isNosActive ? roadTextures.nosSpeeds: roadTextures.speeds)[speedIndex]){
            speedIndex++;
        }

        // The index is clamped to the texture count, so when there are fewer textures than
        // thresholds the last texture is reused.
        if((isNosActive ? roadTextures.nosTextures: roadTextures.textures).Length > 0)
            roadTextures.roadRenderer.material.SetTexture(roadTextures.texPropName,
                    (isNosActive ? roadTextures.nosTextures : roadTextures.textures)[Mathf.Clamp(speedIndex,0, (isNosActive ? roadTextures.nosTextures : roadTextures.textures).Length - 1)]);


    
	}

    void Awake()
    {
        currCam = this;
    }
}
