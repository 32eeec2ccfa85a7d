/*
 * Every interval seconds, adds a fixed offset of -0.25 on X to the material's main texture offset,
 * so the texture jumps in steps on a timer rather than scrolling smoothly.
 */
using UnityEngine;

public class BlinkTextureOffset : MonoBehaviour {
	public Material materialToEdit;
	private float step;
	public float interval = 0.5f;
	Vector2 offsetAmount = new Vector2(-0.25f, 0);

	void Start()
	{	
	}

	void Update()
	{
		BlinkingTextureOffset ();

	}
	
	void BlinkingTextureOffset ()
	{
		if(Time.timeSinceLevelLoad > step)
		{
			materialToEdit.mainTextureOffset = materialToEdit.GetTextureOffset("_MainTex") + offsetAmount;
			// step starts at 0, so the first shift happens on the first frame; with interval 0.5
			// the next comes half a second after it.
			step = Time.timeSinceLevelLoad + interval;
		}
	}

}
