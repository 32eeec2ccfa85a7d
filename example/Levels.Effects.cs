// Issue 8's part of the levels: screen setup, camera and texture effects, weather, ads and analytics.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Levels
	{
		static partial void MenuEffects()
		{
			Screens();
			GoogleAnalyticsV3 ga = Analytics("Main Menu");
			// GoogleTracking_* holders, one per tracked screen, each given the scene's analytics object.
			var tracking = Make("Google tracking");
			foreach (Type t in typeof(GoogleTracking_SP).Assembly.GetTypes().Where(t => t.Name.StartsWith("GoogleTracking_")).OrderBy(t => t.Name))
			{
				Component holder = Make(t.Name, tracking.transform).AddComponent(t);
				t.GetFields().Single(f => f.FieldType == typeof(GoogleAnalyticsV3)).SetValue(holder, ga);
			}
			Make("Resolution check").AddComponent<CheckResolution>();

			// The menu's background camera, swirled by the two distortion effects.
			var background = Make("Background camera", null, new Vector3(0, 0, -10));
			background.AddComponent<Camera>().depth = -1;
			background.AddComponent<TwirlEffect>().shader = Shader.Find("Hidden/Twirl Effect");
			background.AddComponent<VortexEffect>().shader = Shader.Find("Hidden/Vortex Effect");

			// The car showcase: a turning podium, a pulsing play button and the glowing race events.
			Make("Podium", null, new Vector3(0, -1, 5)).AddComponent<RotatePodium>();
			Make("Play button").AddComponent<animateThis>();
			var glow = Make("Race events glow").AddComponent<Glow>();
			glow.glowImage = Make("Glow image", glow.transform).AddComponent<Image>();
			glow.raceEvent1 = Make("Race event 1", glow.transform);
			glow.raceEvent2 = Make("Race event 2", glow.transform);

			// Ads: an interstitial on entering the menu, a rewarded video on its button (UI OnClick: ShowRewardBasedAd).
			Make("InterstitialAd").AddComponent<ShowInterstitialAd>();
			Make("RewardedVideo").AddComponent<ShowRewardedVideo>();
		}

		static partial void TrackEffects(Race race)
		{
			Screens();
			Analytics("Track " + race.number);

			// The race camera: layer 0 culled at 200, the colour effect and motion blur that Nitrous turns on while boosting.
			GameObject cam = race.mainCamera.gameObject;
			cam.AddComponent<CameraCulling>().cullDistance = 200;
			var sepia = cam.AddComponent<SepiaToneEffect>();
			sepia.shader = Shader.Find("Hidden/Sepiatone Effect");
			sepia.enabled = false;
			cam.AddComponent<MotionBlur>().enabled = false;

			// Trackside: scrolling and blinking signs, a sprite sheet, a turning pickup display, flashing text, start smoke.
			Material Sign(GameObject sign)
			{
				return sign.AddComponent<Renderer>().sharedMaterial = BlankMaterial(sign.name);
			}
			var banner = Make("Scrolling banner", null, new Vector3(-10, 3, 40));
			var scroller = banner.AddComponent<TextureScroller>();
			scroller.scrolledMaterial = Sign(banner);
			scroller.scrollRate = new Vector2(0.5f, 0);
			var arrows = Make("Arrow sign", null, new Vector3(-10, 2, 150));
			arrows.AddComponent<ScrollTextureOffset>().scrollingMaterial = Sign(arrows);
			var blinker = Make("Blinking sign", null, new Vector3(90, 2, 150));
			blinker.AddComponent<BlinkTextureOffset>().materialToEdit = Sign(blinker);

			var flag = Make("Flag sprite", null, new Vector3(-8, 4, 0));
			flag.AddComponent<Renderer>().material = BlankMaterial("Flag sheet");
			var sheet = flag.AddComponent<SpriteSheet>();
			sheet.uvAnimationTileX = 4; sheet.uvAnimationTileY = 2; sheet.framesPerSecond = 8;
			Make("Pickup display", null, new Vector3(8, 1, 20)).AddComponent<MC_AutoRotate>().rotation = new Vector3(0, 90, 0);
			var text = Make("Flashing text", null, new Vector3(0, 5, 10));
			text.AddComponent<TextMesh>();
			text.AddComponent<ColorFlasher>();
			var smoke = Make("Start smoke", null, new Vector3(0, 0, 2));
			smoke.AddComponent<ParticleSystem>();
			smoke.AddComponent<DestroyTimerScript>().secondsToDestroy = 5;
			// A debugging aid that logs every frame: left off, as a developer leaves it in a scene.
			var billboard = Make("Sign board", null, new Vector3(90, 5, 75));
			billboard.AddComponent<Renderer>();
			billboard.AddComponent<CheckVisibility>().enabled = false;

			if (race.number == 3) Weather();
		}

		// GUIsetup reads the first resolution and factor from ResolutionChanger, which is in the same scenes.
		static void Screens()
		{
			var changer = Make("ResolutionChanger").AddComponent<ResolutionChanger>();
			FieldInfo startup = typeof(ResolutionChanger).GetField("onStartup", BindingFlags.NonPublic | BindingFlags.Instance);
			startup.SetValue(changer, Enum.Parse(startup.FieldType, "Set_scale"));
			changer.startupFactor = 1;
		}

		static GoogleAnalyticsV3 Analytics(string screen)
		{
			var ga = Make("GoogleAnalytics");
			ga.AddComponent<analytics>().input = screen;
			return ga.AddComponent<GoogleAnalyticsV3>();
		}

		// Sunny or rainy: the rain's particles, the sun's light animation ("Sunny", "Rainy", "Lightning"), fog and a tinted sky.
		static void Weather()
		{
			var sun = Make("Sun", null, new Vector3(0, 50, 0));
			sun.AddComponent<Light>();
			sun.AddComponent<Animator>();
			var weather = Make("Weather").AddComponent<WeatherChanger>();
			weather.light = sun.GetComponent<Light>();
			Make("Rain", weather.transform).AddComponent<ParticleSystem>().emissionRate = 300;
			Make("Rain splashes", weather.transform).AddComponent<ParticleSystem>().emissionRate = 100;
			weather.tintSkybox = true;
			weather.skyboxSunny = new Color(0.5f, 0.7f, 1f);
			weather.skyboxRainy = new Color(0.3f, 0.3f, 0.35f);
		}
	}
}
