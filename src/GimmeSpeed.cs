/*
 * Tints the superspeed particles with the player's chosen car colour and scales their emission
 * with the rigidbody's speed.
 */
using UnityEngine;

public class GimmeSpeed : MonoBehaviour {
    public ParticleSystem superspeed;
    private float maxEmission;
    private Color speedcolor;
	// Use this for initialization
	void Start ()
    {
        TextureChanger texturechange;
        texturechange = GetComponentInChildren<TextureChanger>();

        speedcolor = texturechange.options[PlayerPrefs.GetInt("CarColour", 0)].colour;
        // Averages the car colour with white, so pure red becomes (1, 0.5, 0.5), and then sets
        // alpha to half.
        speedcolor = speedcolor * 0.5f + Color.white * 0.5f;
        speedcolor.a = 0.5f;
        superspeed.startColor = speedcolor;
        maxEmission = superspeed.emissionRate;


    }

    // Update is called once per frame
    void Update () {
        // Lerp clamps its factor: a squared speed of 500 or less emits nothing, 2300 or more emits
        // maxEmission, and 1400 gives half.
        superspeed.emissionRate = Mathf.Lerp(0.0f,  maxEmission, (rigidbody.velocity.sqrMagnitude - 500.0f) / 1800.0f);
	}
}
