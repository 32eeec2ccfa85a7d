/*
 * For two seconds after each enable the text pulses between yellow and cyan. After that it eases
 * back toward yellow by 2% of the remaining difference each frame.
 */
using UnityEngine;

public class ColorFlasher : MonoBehaviour
{
	private TextMesh tMesh;
	private Color lerpedColor;

	void OnEnable()
	{
		timeStart = Time.time;
		tMesh = GetComponent<TextMesh>();
		tMesh.color = Color.yellow;
		lerpedColor = Color.white;
		pulsate = true;
	}
	
	private float timeStart;
	private int counter;
	private bool pulsate;

	void Update ()
	{

		if(Time.time > timeStart+2)
		{
			pulsate = false;
		}
		else
		{
			pulsate = true;
		}

		if(pulsate)
		{
			// PingPong runs on absolute Time.time, so the pulse phase does not restart on enable.
			lerpedColor = Color.Lerp(Color.yellow, Color.cyan, Mathf.PingPong(Time.time, 1));
			tMesh.color = lerpedColor;
		}
		else
		{
			Color colorChanger = tMesh.color;
			colorChanger = Color.Lerp(colorChanger, Color.yellow, 0.02f);
			tMesh.color = colorChanger;
		}
	}
}
