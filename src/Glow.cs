/*
 * Makes a glow image pulse in transparency and two race event buttons pulse in scale, driven each
 * frame by sine waves of Time.time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Glow : MonoBehaviour {
	public Color glowColor;
    public Image glowImage;
    public GameObject raceEvent1;
    public GameObject raceEvent2;
    public Vector3 buttonScale1;
    public Vector3 buttonScale2;
	// Use this for initialization
	void Start () {
		glowColor = glowImage.color;
        buttonScale1 = raceEvent1.transform.localScale;
        buttonScale2 = raceEvent2.transform.localScale;
    }

    // Update is called once per frame
    void Update () {
		// Alpha swings between 0 and 0.8 at 4 radians per second.
		glowColor.a = 0.4f + Mathf.Sin(4*Time.time)*0.4f;
		glowImage.color = glowColor;
        // Both buttons pulse together between scale 0.5 and 0.7; the scales read in Start are
        // overwritten on the first frame.
        buttonScale1 = new Vector3(0.6f + Mathf.Sin(3 * Time.time) * 0.1f, 0.6f+Mathf.Sin(3 * Time.time) * 0.1f, 0.6f + Mathf.Sin(3 * Time.time) * 0.1f);
        raceEvent1.transform.localScale = buttonScale1;
        buttonScale2 = new Vector3(0.6f + Mathf.Sin(3 * Time.time) * 0.1f, 0.6f + Mathf.Sin(3 * Time.time) * 0.1f, 0.6f + Mathf.Sin(3 * Time.time) * 0.1f);
        raceEvent2.transform.localScale = buttonScale2;
    }
}
