// Issue 8: GUI skin and resolution, camera effects, texture animation, weather, ads, analytics and the data table.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	// The game keeps the first resolution and the skin in statics for the whole run: each test starts as a fresh game.
	static void FreshGame(string level)
	{
		// Reset before Play.Level, so the new level's scripts see them cleared.
		typeof(ResolutionChanger).GetField("initialResolution", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Vector2.zero);
		GUIsetup.isInitialized = false;
		Play.Level(level);
	}
	/// <summary>
	/// Finds the object by name; an object that isn't in the level gives a NullReferenceException
	/// here.
	/// </summary>
	static T On<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	[Fact]
	public void GuiSetupSizesTheSkinTwoSecondsAfterWaking()
	{
		FreshGame("Menu");
		// At 1.5 s the skin is not set yet; by 2.5 s it is.
		Play.Act("wait 1.5");
		Assert.False(GUIsetup.isInitialized);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// The logged mode is the engine's starting 1280 x 720 screen.
		Assert.True(Play.Logged("1280 x 720 @ 60Hz"));
		Play.Act("wait 1");
		GUISkin level = Play.Find<GUIsetup>().guiSkin, skin = GUIsetup.skin;
		// The sized skin is a copy: the level's skin keeps its own 4-pixel-wide button texture,
		// checked below.
		Assert.NotSame(level, skin);
		// sqrt(1280 * 720) * 0.01 * 3 = 28.8
		Assert.All(skin.Where(s => s.name != "Big button"), s => Assert.Equal(28, s.fontSize));
		// 28.8 gave 28 above, so sizes are truncated; the big button is set apart at 43.
		Assert.Equal(43, skin.GetStyle("Big button").fontSize);
		Texture2D normal = skin.button.normal.background, pressed = skin.button.onNormal.background;
		// Button backgrounds are new 70 × 70 textures, with a different one for the pressed state.
		Assert.Equal(70 * 70, normal.GetPixels().Length);
		Assert.Equal(70 * 70, pressed.GetPixels().Length);
		Assert.NotSame(normal, pressed);
		Assert.Equal(4, level.button.normal.background.width);
		Assert.Equal(42, skin.button.border.left);

		// Two calls at 0.5 give 640 x 360, not 320 x 180, and only one change is logged: the
		// factor applies to the first resolution.
		Play.Act("call ResolutionChanger ChangeRes 0.5", "call ResolutionChanger ChangeRes 0.5");
		Assert.Equal(new[] { 640, 360 }, new[] { Screen.width, Screen.height });
		Assert.Single(Engine.log, l => l.Contains("Changing resolution to 640x360"));

		FreshGame("Track 2");
		Play.Act("wait 0.1");
		// On a track the camera's culling distance for layer 0 is 200.
		Assert.Equal(200f, Camera.main.layerCullDistances[0]);
	}

	[Fact]
	public void ResolutionScalesFromTheFirstSizeByDpiAndKeepsTheAspectUnderAMaximum()
	{
		FreshGame("Menu");
		var changer = Play.Find<ResolutionChanger>();
		FieldInfo startup = typeof(ResolutionChanger).GetField("onStartup", BindingFlags.NonPublic | BindingFlags.Instance);
		// The private enum field is set by its member's name, parsed against the field's own type.
		startup.SetValue(changer, Enum.Parse(startup.FieldType, "Set_DPI"));
		changer.startupFactor = 160;
		Screen.width = 1334; Screen.height = 750; Screen.dpi = 320;
		Play.Act("wait 0.1");
		// A factor of 160 at 320 dpi is 160 / 320 = 0.5: 1334 x 750 becomes 667 x 375.
		Assert.Equal(new[] { 667, 375 }, new[] { Screen.width, Screen.height });
		changer.ChangeRes(1);
		// ChangeRes(1) goes back to the first size, not the current one.
		Assert.Equal(new[] { 1334, 750 }, new[] { Screen.width, Screen.height });

		Screen.width = 1920; Screen.height = 1080;
		ResolutionChanger.ChangeMaximumRes(1280, 1280);
		// 1920 x 1080 under a 1280 maximum scales by 2/3 to 1280 x 720; a second call finds it
		// within bounds and leaves it.
		Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
		ResolutionChanger.ChangeMaximumRes(1280, 1280);
		Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
		Screen.width = 750; Screen.height = 1334;
		ResolutionChanger.ChangeMaximumRes(1280, 1280);
		// Portrait: 1334 is cut to 1280 and 750 × 1280 / 1334 = 719.6 is truncated to 719.
		Assert.Equal(new[] { 719, 1280 }, new[] { Screen.width, Screen.height });
	}

	[Fact]
	public void CameraEffectsRenderEachFrameAndNitrousFadesMotionBlur()
	{
		FreshGame("Menu");
		Play.Act("wait 0.5");
		int blits = Graphics.blitCount;
		Play.Act("wait 1");
		// One second adds 2 × 30 blits, two per frame at 30 frames.
		Assert.Equal(blits + 2 * 30, Graphics.blitCount);
		Assert.Equal("Hidden/Vortex Effect", Graphics.lastBlitMaterial.shader.name);
		// The menu's last blit uses the vortex shader with its x radius at 0.4.
		Assert.Equal(0.4f, Graphics.lastBlitMaterial.GetFloat("_RadiusX"));

		FreshGame("Track 2");
		Play.Act("pref ShowAnimation 1", "pref coinSlow 1", "wait 1", "call Countdown StartGame", "wait 4");
		var nitro = Play.Find<Nitrous>();
		var blur = Camera.main.GetComponent<MotionBlur>();
		var sepia = Camera.main.GetComponent<SepiaToneEffect>();
		// Half a tank of nitro turns on sepia but not motion blur; the sepia is gone a second
		// later.
		nitro.nosAmount = 0.5f;
		nitro.useNosCmd = true;
		Play.Act("wait 0.5");
		Assert.True(sepia.enabled);
		Assert.Equal("Hidden/Sepiatone Effect", Graphics.lastBlitMaterial.shader.name);
		Assert.False(blur.enabled);
		Play.Act("wait 1");
		Assert.False(sepia.enabled);

		// With VFX at 2 and a full tank the blur is used: it reaches 0.7 by 1.4 s after pressing,
		// then 0 and off by 0.9 s after release.
		Play.Act("pref Settings_VFX 2");
		nitro.nosAmount = 1;
		nitro.useNosCmd = true;
		Play.Act("wait 0.4");
		Assert.True(blur.enabled);
		Assert.InRange(blur.blurAmount, 0.3f, 0.5f);
		Play.Act("wait 1");
		Assert.Equal(0.7f, blur.blurAmount);
		nitro.useNosCmd = false;
		Play.Act("wait 0.4");
		Assert.InRange(blur.blurAmount, 0.2f, 0.4f);
		Play.Act("wait 0.5");
		Assert.Equal(0f, blur.blurAmount);
		Assert.False(blur.enabled);
	}

	[Fact]
	public void TexturesScrollBlinkAndAnimateAndObjectsTurnPulseAndExpire()
	{
		FreshGame("Track 2");
		Play.Act("wait 1");
		float t = Time.time;
		// The banner scrolls at 0.5 a second and the arrow at -1; the blinking sign sits at -0.5
		// at this moment.
		Assert.Equal(0.5f * t, On<Renderer>("Scrolling banner").sharedMaterial.mainTextureOffset.x, 2);
		Assert.Equal(-t, On<Renderer>("Arrow sign").sharedMaterial.mainTextureOffset.x, 2);
		Assert.Equal(-0.5f, On<Renderer>("Blinking sign").sharedMaterial.mainTextureOffset.x, 3);
		Material sheet = On<Renderer>("Flag sprite").material;
		// A 4 × 2 sheet at 8 frames a second: frame 5, for example, is column 1 of the lower row,
		// offset (0.25, 0).
		int frame = (int)(t * 8) % 8;
		Assert.Equal(new Vector2(0.25f, 0.5f), sheet.mainTextureScale);
		Assert.Equal(new Vector2(frame % 4 * 0.25f, 0.5f - frame / 4 * 0.5f), sheet.mainTextureOffset);
		// The flag faces the camera: its forward is the camera's, reversed.
		Assert.True(Vector3.Distance(-Camera.main.transform.forward, GameObject.Find("Flag sprite").transform.forward) < 1e-3f);
		// 90 degrees a second around y, to the nearest degree.
		Assert.Equal(90f * t, GameObject.Find("Pickup display").transform.eulerAngles.y, 0);
		// Yellow to cyan and back, a one-second sweep each way; only green and blue are compared.
		Color flash = Color.Lerp(Color.yellow, Color.cyan, Mathf.PingPong(t, 1));
		Assert.Equal(flash.g, On<TextMesh>("Flashing text").color.g, 3);
		Assert.Equal(flash.b, On<TextMesh>("Flashing text").color.b, 3);

		On<CheckVisibility>("Sign board").enabled = true;
		// After 4.5 s more the board's visibility is logged and the start smoke has been removed.
		Play.Act("wait 4.5");
		Assert.True(Play.Logged("Sign board (UnityEngine.GameObject) visibility : True"));
		Assert.Null(GameObject.Find("Start smoke"));
		Assert.True(On<TextMesh>("Flashing text").color.b < 0.5f);

		// Built by hand, outside any level: SetVFX puts the on or off material on the renderer as
		// its shared material.
		var setting = new MaterialSetting { mesh = On<Renderer>("Sign board"), vfxOn = new Material(Shader.Find("Diffuse")) { name = "VFX on" }, vfxOff = new Material(Shader.Find("Diffuse")) { name = "VFX off" } };
		setting.SetVFX(true);
		Assert.Equal("VFX on", setting.mesh.sharedMaterial.name);
		setting.SetVFX(false);
		Assert.Equal("VFX off", setting.mesh.sharedMaterial.name);

		FreshGame("Menu");
		Play.Act("wait 1");
		// Menu motion: the podium turns 10 degrees a second, the play button and glow pulse at 4
		// radians a second, the event card at 3.
		Assert.Equal(10f * Time.time, GameObject.Find("Podium").transform.eulerAngles.z, 0);
		Assert.Equal(1 + Mathf.Sin(4 * Time.time) * 0.09f, GameObject.Find("Play button").transform.localScale.x, 3);
		Assert.Equal(0.4f + Mathf.Sin(4 * Time.time) * 0.4f, On<UnityEngine.UI.Image>("Glow image").color.a, 3);
		Assert.Equal(0.6f + Mathf.Sin(3 * Time.time) * 0.1f, GameObject.Find("Race event 2").transform.localScale.y, 3);
	}

	[Fact]
	public void WeatherStartsSunnyTurnsRainyWithABlendAndStrikesLightning()
	{
		FreshGame("Track 3");
		var weather = Play.Find<WeatherChanger>();
		// A fixed 10 s interval puts the first change within the 11 s waited by the next check.
		weather.minChangeInterval = weather.maxChangeInterval = 10;
		weather.lightningFrequency = 4;
		Material shared = RenderSettings.skybox;
		ParticleSystem rain = On<ParticleSystem>("Rain");
		Animator sun = On<Animator>("Sun");
		Play.Act("wait 1");
		Assert.Equal(0f, rain.emissionRate);
		Assert.Equal(0.002f, RenderSettings.fogDensity);
		Assert.Equal("Sunny", sun.lastPlayed);
		// The level's skybox material is copied before tinting, so the shared one keeps its white
		// tint.
		Assert.NotSame(shared, RenderSettings.skybox);
		Assert.Equal(weather.skyboxSunny, RenderSettings.skybox.GetColor("_Tint"));
		Assert.Equal(Color.white, shared.GetColor("_Tint"));

		Play.Act("wait 10");
		Assert.False(weather.isSunny);
		Assert.Equal("Rainy", sun.lastPlayed);
		// Partway through the blend: rain between 0 and 300, fog between 0.002 and 0.008.
		Assert.InRange(rain.emissionRate, 100f, 200f);
		Assert.InRange(RenderSettings.fogDensity, 0.004f, 0.006f);
		Play.Act("wait 1.5");
		Assert.Equal(300f, rain.emissionRate);
		Assert.Equal(0.008f, RenderSettings.fogDensity, 3);
		// Only the particles are snapped when the blend ends: fog and tint stay at the last blended frame's value.
		Assert.InRange(RenderSettings.skybox.GetColor("_Tint").b - weather.skyboxRainy.b, 0f, 0.02f);
		Play.Act("wait 6");
		// Lightning plays within these 6 s.
		Assert.Equal("Lightning", sun.lastPlayed);
		Play.Act("wait 5");
		// The next change, on the same 10 s interval, brings the sun back and stops the rain.
		Assert.True(weather.isSunny);
		Assert.Equal(0f, rain.emissionRate);
	}

	[Fact]
	public void MenuShowsTheInterstitialOnceLoadedAndARewardedVideoOnEachCall()
	{
		FreshGame("Menu");
		Play.Act("wait 0.1");
		// The interstitial shows once it has loaded, here within 0.1 s; each rewarded call shows a
		// video.
		Assert.True(Play.Logged("InterstitialAd.Show: YOUR_INTERSTITIAL_AD_UNIT_ID"));
		Play.Act("call RewardedVideo ShowRewardBasedAd", "call RewardedVideo ShowRewardBasedAd");
		Assert.Equal(2, Engine.log.Count(l => l.Contains("RewardBasedVideoAd.Show: YOUR_REWARDED_VIDEO_AD_UNIT_ID")));
		Assert.False(Play.Logged("damn, ads not loaded"));
	}

	[Fact]
	public void AnalyticsLogsTheScreenForSingleOrMultiplayerAndSendsIt()
	{
		// The static outlives the level and the test; 10 is set again at the end so later tests
		// start from it.
		MutliplayerRaycastHolder.sp_clicked = 10;
		FreshGame("Menu");
		Play.Act("wait 0.1");
		Assert.True(Play.Logged("GoogleAnalyticsV3.LogScreen: Main Menu"));
		var holders = Play.All<MonoBehaviour>().Where(b => b.GetType().Name.StartsWith("GoogleTracking_")).ToArray();
		// Eighteen tracking behaviours sit in the menu, each with its first field pointing at the
		// one analytics instance.
		Assert.Equal(18, holders.Length);
		Assert.All(holders, h => Assert.Same(GoogleAnalyticsV3.instance, h.GetType().GetFields()[0].GetValue(h)));

		MutliplayerRaycastHolder.sp_clicked = 1;
		FreshGame("Track 2");
		Play.Act("wait 0.1");
		// 1 logs the track as single player and 0 as multi player.
		Assert.True(Play.Logged("Track 2- Single Player"));
		MutliplayerRaycastHolder.sp_clicked = 0;
		FreshGame("Track 3");
		Play.Act("wait 0.1");
		Assert.True(Play.Logged("LogScreen: Track 3- Multi Player"));
		MutliplayerRaycastHolder.sp_clicked = 10;
	}

	[Fact]
	public void DataTableAddsRowsByColumnAndRefusesAWrongLength()
	{
		var table = new DataTable();
		table.Columns.AddRange(new[] { "name", "runs" });
		table.AddRow(new object[] { "Ana", 12 });
		Assert.Equal("Ana", table[0]["name"]);
		Assert.Equal(12, table[0]["runs"]);
		// A column that isn't there reads as null.
		Assert.Null(table[0]["coins"]);
		// A row of the wrong length throws and is not added.
		var e = Assert.Throws<IndexOutOfRangeException>(() => table.AddRow(new object[] { "Bo" }));
		Assert.Equal("The number of values in the row must match the number of column", e.Message);
		Assert.Single(table.Rows);
	}
}
