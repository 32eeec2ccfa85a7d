/*
 * Flips between sunny and rainy weather after random intervals of minChangeInterval to
 * maxChangeInterval seconds, crossfading child particle emission, fog density and optionally the
 * skybox tint over transitionTime seconds. Start records each particle system's authored rate as
 * its rainy target and applies the starting weather at once. Update counts down and toggles, then
 * blends, and finally snaps to end values and schedules lightning while rainy.
 */
using UnityEngine;

public class WeatherChanger : MonoBehaviour 
{

	public bool isSunny = true;
	public float minChangeInterval = 30f;
	public float maxChangeInterval = 60f;
	public float transitionTime = 2f;
	public Light light;
	public float lowFogDensity = 0.002f, highFogDensity = 0.008f;
	public Color skyboxSunny, skyboxRainy;
	public float lightningFrequency = 30f;
	public bool tintSkybox;

	private float timeToNextChange = -1;

	private ParticleSystem[] weatherSys;
	private float[] emissionRates;
	private float timeOfLastChange;
	private float transTimeInv;
	private Animator lightAnim;
	private float nextLightningStrike = Mathf.Infinity;
	private Material skyMat;

	void Start () 
	{
		weatherSys = GetComponentsInChildren<ParticleSystem>();
		emissionRates = new float[weatherSys.Length];

		for (int i = 0; i < weatherSys.Length; i++)
		{
			ParticleSystem p = weatherSys[i];
			emissionRates[i] = p.emissionRate;
			if (isSunny)
				p.emissionRate = 0;
		}

		timeToNextChange = Random.Range (minChangeInterval, maxChangeInterval);
		// Puts the last change in the past so no blend runs at load: with transitionTime 2,
		// progress at time 0 is (0 + 3) × 0.5 = 1.5.
		timeOfLastChange = -transitionTime - 1;


		lightAnim = light.GetComponent<Animator>();
		lightAnim.Play(isSunny ? "Sunny" : "Rainy");

		transTimeInv = 1 / transitionTime;

		RenderSettings.fogDensity = isSunny ? lowFogDensity : highFogDensity;

		// The skybox material is copied so tinting does not alter the shared asset.
		skyMat = Instantiate(RenderSettings.skybox) as Material;
		RenderSettings.skybox = skyMat;
		if (tintSkybox)
			skyMat.SetColor("_Tint", isSunny ? skyboxSunny : skyboxRainy);
	}
	
	void Update () 
	{
		// Count down to the next
		timeToNextChange -= Time.deltaTime;

		// If we have reached the next change, toggle the weather and set up for the next change
		if (timeToNextChange <= 0)
		{
			isSunny = !isSunny;
			timeOfLastChange = Time.timeSinceLevelLoad;
			timeToNextChange = Random.Range (minChangeInterval, maxChangeInterval);

			light.GetComponent<Animator>().Play(isSunny ? "Sunny" : "Rainy");
		}

		// See based on time since level load, how far we have to go in the transition
		float changeProgress = (Time.timeSinceLevelLoad - timeOfLastChange) * transTimeInv;
		// Example: with transitionTime 2, 1 s after turning rainy gives 0.5, so emission is half
		// the stored rate and fog is 0.005 with the default densities.
		if (changeProgress < 1)
		{	
			// Transitioning
			for (int i = 0; i < weatherSys.Length; i++) 
			{
				ParticleSystem p = weatherSys[i];
				p.emissionRate = Mathf.Lerp(0, emissionRates[i], isSunny ? 1 - changeProgress : changeProgress);
			}
			RenderSettings.fogDensity = Mathf.Lerp(lowFogDensity, highFogDensity, isSunny ? 1 - changeProgress : changeProgress);
			if (tintSkybox)
				skyMat.SetColor("_Tint", Color.Lerp(skyboxSunny, skyboxRainy, isSunny ? 1 - changeProgress : changeProgress));
		}
		else 
		{	
			// Transition done
			if (Time.timeSinceLevelLoad - (timeOfLastChange + transitionTime) <= Time.deltaTime)	// first frame since transition done
				for (int i = 0; i < weatherSys.Length; i++)
				{
					// On the first frame past the blend, emission is set to its exact end value
					// and any scheduled strike is cleared.
					nextLightningStrike = Mathf.Infinity;
					weatherSys[i].emissionRate = isSunny ? 0 : emissionRates[i];
				}

			if (!isSunny && nextLightningStrike < Time.timeSinceLevelLoad)
			{
				lightAnim.Play("Lightning");
				nextLightningStrike = Mathf.Infinity;
			}

			// The next strike lands 0.5 to 1.5 times lightningFrequency ahead, which is 15 to 45 s
			// by default.
			if (!isSunny && nextLightningStrike == Mathf.Infinity)
				nextLightningStrike = Time.timeSinceLevelLoad + Random.Range (lightningFrequency * 0.5f, lightningFrequency * 1.5f);
		}
	}
}
