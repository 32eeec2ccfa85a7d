// The language choice, the main menu's screens, the track picker, dialogs and links, and the in-race tutorials.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests walk the language scene, the main menu and the in-race tutorials of Tracks 2 and 3. Each
/// test loads a level with Play.Level, acts through taps, clicks, prefs and method calls by name,
/// and checks the objects shown, PlayerPrefs and the log. The constructor calls Dispose, so the
/// statics are reset both before and after every test. On checks that a scene path exists, Car
/// returns the player's transform, and Until polls in 0.1 s steps.
/// </summary>
public class ScreensTests : IDisposable
{
	// The game keeps these in statics across levels; each test starts and leaves them as a fresh start would.
	public ScreensTests() { Dispose(); }
	public void Dispose()
	{
		// timeScale goes back to 1 because the tutorials set it to 0.05 or 0.1.
		ChangeModel.changemodel = 0; MutliplayerRaycastHolder.mpButtonClicked = 0; MutliplayerRaycastHolder.sp_clicked = 10;
		TimeSlowCoin.coinTimeTrigger = 0; coinTriggerT3.cointrack3 = 0; LapDisplay.displayFlag = 0; Time.timeScale = 1;
	}

	static bool On(string path) { return GameObject.Find(path) != null; }
	static Transform Car() { return Play.All<PositionTracker>().Single(t => t.isPlayerCar).transform; }
	// Runs until the condition holds (or 30 s), for the driver reaching a trigger.
	static void Until(Func<bool> condition) { for (int i = 0; i < 300 && !condition(); i++) Play.Act("wait 0.1"); Assert.True(condition()); }

	[Fact]
	public void LanguageChoiceIsSavedAndPicksTheMenuAndTrackObjects()
	{
		Play.Level("Language");
		// Choosing Hindi saves hindiClicked 2, englishClicked 0 and the two language flags, then
		// loads Menu; the menu and Track 2 then show their Hindi objects and hide the English
		// ones.
		Play.Act("wait 0.5", "call LanguageManager OnClickToHindi", "wait 0.5");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(new[] { 2, 0, 1, 1 }, new[] { "hindiClicked", "englishClicked", "langPrefSet", "skpLanguage" }.Select(Play.Pref));
		Assert.True(On("MenuLanguage/HindiMenu") && !On("MenuLanguage/EnglishMenu"));
		Play.Act("call SceneLoader LoadScene Track 2", "wait 0.5");
		Assert.True(On("DummyFake/HindiDummy") && !On("DummyFake/EnglishDummy"));
		var pick = Play.Find<DisableGameObjects>();
		Assert.True(pick.triggerCoinHindi.activeSelf && pick.triggerNosHindi.activeSelf && !pick.coinTrigger.activeSelf && !pick.nosTrigger.activeSelf);
		Assert.True(On("TutorialTriggers/TutorialHindi/TutTriggerHindi") && !On("TutorialTriggers/TutorialEnglish"));
	}

	[Fact]
	public void MenuButtonsSetTheModeHelpAndCar()
	{
		Play.Level("Menu");
		var help = Play.Find<tutorialManagerScript>();
		// The tap at (880, 150) is the multiplayer button: mpButtonClicked and the buttonMPClicked
		// pref become 1, and the help's single-player panel shows.
		Play.Act("wait 0.5", "tap 880 150");
		Assert.Equal(1, MutliplayerRaycastHolder.mpButtonClicked);
		Assert.Equal(1, Play.Pref("buttonMPClicked"));
		Assert.True(Play.Logged("LogScreen: Multiplayer button") && help.spPanel.activeSelf);
		// The tap at (400, 150) is single player: sp_clicked goes from 10 to 1, the colour panel
		// replaces spPanel, and saveData is 1.
		Play.Act("tap 400 150");
		Assert.Equal(1, MutliplayerRaycastHolder.sp_clicked);
		Assert.True(Play.Logged("LogScreen: Singleplayer button") && Play.Find<SPButtonClicked>().spButtonClickCheck == 1);
		Assert.True(!help.spPanel.activeSelf && help.colorPanel.activeSelf && Play.Pref("saveData") == 1);
		Assert.True(Play.Find<BelvaroCarChangeBack>().changeToBelvaroCar.activeSelf);

		var mp = Play.Find<NewMpMenu>();
		// MPActive 1 opens the multiplayer menu in place of the main background, and the pref then
		// reads 2.
		Play.Act("pref MPActive 1", "wait 0.2");
		Assert.True(On("MPMenu") && mp.mpText.activeSelf && !mp.mainBG.activeSelf && Play.Pref("MPActive") == 2);

		// Seven clicks go round the six cars to the second.
		Play.Act(Enumerable.Repeat("call ChangeModel OnClick", 7).Concat(new[] { "call SceneLoader LoadScene Menu", "wait 0.2" }).ToArray());
		// The pointer still resting on the single-player button is no click.
		Assert.False(Play.Find<tutorialManagerScript>().spPanel.activeSelf || Play.Find<SPButtonClicked>().spButtonClickCheck == 1);
		// The second car is index 1, so Track 2 spawns "Player car 1(Clone)".
		Play.Act("call SceneLoader LoadScene Track 2", "wait 0.5");
		Assert.Equal("Player car 1(Clone)", Car().name);
	}

	[Fact]
	public void TrackPickerStepsTracksAndClosesOnTheTouchUI()
	{
		Play.Level("Menu");
		var picker = Play.Find<UI_TrackSelect>();
		Play.Act("wait 2.5");
		// Items with "picture" or "arrow", sorted descending so the picture comes first: on Track
		// 2 only the next arrow shows.
		Assert.Equal(new[] { "Track 2 picture", "Next arrow" }, Play.Screen().Where(s => s.Contains("picture") || s.Contains("arrow")).OrderByDescending(s => s));
		// A tap at (1100, 360) steps to Track 3, saves it as Track and swaps in the previous
		// arrow.
		Play.Act("tap 1100 360");
		Assert.Equal(new[] { "Track 3 picture", "Previous arrow" }, Play.Screen().Where(s => s.Contains("picture") || s.Contains("arrow")).OrderByDescending(s => s));
		Assert.True(picker.bg1.activeSelf && !picker.bg2.activeSelf && PlayerPrefs.GetString("Track") == "Track 3");
		// Two steps back from Track 3 leave index 0, so stepping back stops at the first track.
		Play.Act("call TrackSelect ShowPrevTrackNow", "call TrackSelect ShowPrevTrackNow");
		Assert.True(picker.selectedTrack == 0 && picker.track2NotSelected.activeSelf && !picker.track3NotSelected.activeSelf);
		// The tap at (640, 600), then ChangeTrackNow, closes the picker with Track 2 saved.
		Play.Act("tap 640 600", "call TrackSelect ChangeTrackNow");
		Assert.DoesNotContain(Play.Screen(), s => s.Contains("picture"));
		Assert.Equal("Track 2", PlayerPrefs.GetString("Track"));
		// Through its own GUITexture (here over the lower left quarter): held, it stays open; let go, it closes.
		picker.gameObject.AddComponent<GUITexture>().pixelInset = new Rect(0, -3492, 0, 0);
		// A 0.5 s touch: at 0.3 s the picker is still open, and at 0.6 s, after release, it has
		// closed.
		Play.Act("call TrackSelect ActivateTrackSelection true", "touch 100 100 0.5", "wait 0.3");
		Assert.Contains(Play.Screen(), s => s.Contains("picture"));
		Play.Act("wait 0.3");
		Assert.DoesNotContain(Play.Screen(), s => s.Contains("picture"));
	}

	[Fact]
	public void UImasterFitsTheViewAndIgnoresTouchesUnderTheAchievementList()
	{
		Play.Level("Menu");
		Play.Act("wait 2.5");
		// At 1024x768 the view's field of view becomes 76.
		Screen.SetResolution(1024, 768, true);
		// An AchievementTracker showing an empty list takes the tap at (640, 600), which closed
		// the picker in the previous test, so the picture stays.
		var list = new GameObject("List").AddComponent<AchievementTracker>();
		list.achievementDetails = new AchievementDetails[0];
		list.showAchievements = true;
		Play.Act("wait 0.1", "tap 640 600");
		Assert.Equal(76f, Camera.main.fieldOfView, 1);
		Assert.Contains(Play.Screen(), s => s.Contains("Track 2 picture"));
	}

	[Fact]
	public void DialogsAndLinksInTheMenu()
	{
		Play.Level("Menu");
		var rate = Play.Find<CheckIfFifthTime>();
		// whichtime 5 makes the exit call show the rate dialog along with an Exit prompt; No
		// closes only the prompt.
		Play.Act("pref whichtime 5", "wait 0.2", "call ExitMeYo ExitTheApp", "wait 0.1");
		Assert.True(rate.RateUsDialog.activeSelf);
		Assert.Contains(Play.Screen(), t => t.StartsWith("Exit "));
		Play.Act("click No");
		Assert.DoesNotContain(Play.Screen(), t => t.StartsWith("Exit "));
		// Each remaining call fires once and is checked through its log line: quit, the store and
		// web links, the share intent, and two swoosh sounds.
		Play.Act("call ExitMeYo ExitTheApp", "wait 0.1", "click Yes", "call RateCheck TakeUsToReview", "call PittShop GoToPittShop",
			"call Links DirectDownload", "call Share shareText", "call SPButton jackAss", "call Swoosh PlaySwooshSFX", "call SceneLoader PlaySwoosh");
		Assert.True(new[] { "Application.Quit", "OpenURL: https://play.google.com", "OpenURL: http://www.pitstop-games.example", "OpenURL: http://downloads.example/R2S.apk",
			"Call(startActivity", "ij;oijp9,8hp,mo08" }.All(Play.Logged));
		Assert.True(!rate.RateUsDialog.activeSelf && Play.Find<PlaySwoosh>().GetComponent<AudioSource>().isPlaying && Play.Find<SceneLoader>().thisSource.lastOneShot);
		// The pit shop shows its first page, and after 5.1 s its second.
		Play.Act("click Pit shop button");
		Assert.Contains("Pit shop 1", Play.Screen());
		Play.Act("wait 5.1");
		Assert.Contains("Pit shop 2", Play.Screen());

		// The close calls after opening the network panel remove its holder and the gray overlay;
		// the button animation calls stop their animators for good.
		Play.Act("call NetworkOn OnClickToNetwork", "call NetworkTitle DisableAnimationsOnceAndForAll", "call TextCloser OnClickToDisable");
		Assert.False(On("NetworkHolder") || On("GrayOverlay"));
		Play.Act("call NetworkOn OnClickToNetwork", "call ButtonAnim DisableAnimationsOnceAndForAll", "call DialogClose ExitDialogBox");
		Assert.False(Play.Find<Rough>().GetComponent<Animator>().enabled || On("PitShopDialog"));
		// With whichtime 9 the reloaded menu shows no rate dialog, and the button animator stays
		// off.
		Play.Act("pref whichtime 9", "call SceneLoader LoadScene Menu", "wait 0.2");
		Assert.False(Play.Find<CheckIfFifthTime>().RateUsDialog.activeSelf || Play.Find<ButtonAnimationScript>().GetComponent<Animator>().enabled);
	}

	[Fact]
	public void FakedOnlineRaceShowsNamesAndTheBannerPlaysOnQ()
	{
		Play.Level("Track 2");
		// networkFaked 1 turns on the multiplayer pickups and the names, turns off CoinHolder, and
		// Q plays the start banner's Cheer and Start.
		Play.Act("pref networkFaked 1", "pref playerName Asha", "wait 0.5", "key Q");
		var fake = Play.Find<DummyFake>();
		Assert.True(fake.pickup_MP.activeSelf && !fake.pickup_SP.activeSelf && !Play.Find<CoinHolder>().enabled);
		Assert.Equal("Asha", fake.playerName.text);
		// The three AI names are consecutive entries of namesList, starting at the first AI name's
		// index.
		Assert.Equal(fake.namesList.Skip(Array.IndexOf(fake.namesList, fake.aiName1.text)).Take(3), new[] { fake.aiName1, fake.aiName2, fake.aiName3 }.Select(t => t.text));
		var banner = Play.Find<StartAnimation>();
		Assert.True(banner.animationComponent.IsPlaying("Cheer") && banner.animatorComponent.lastTrigger == "Start");
		// The coin lines and the gift box are single-player pickups: the car passes them by, counting none.
		// The banner, lowered to the cars, also meets their bodies: colliders with no parent, which it skips.
		banner.transform.position += Vector3.down * 4;
		Play.Act("pref ShowAnimation 1", "pref coinSlow 1", "call Countdown StartGame", "wait 8");
		// After 8 s the car is past z 115 with no exception logged, and Coins was never written.
		Assert.True(Car().position.z > 115 && !Play.Logged("Exception") && !PlayerPrefs.HasKey("Coins"));
	}

	[Fact]
	public void TrackTwoTutorialsOnTheDriversWay()
	{
		Play.Level("Track 2");
		Play.Act("pref englishClicked 1", "wait 3", "call Countdown StartGame");
		var lesson = Play.Find<TutorialTriggerScript>();
		// The first lesson slows time to 0.05 and plays TutorialAnimation.
		Until(() => Time.timeScale == 0.05f);
		Assert.True(lesson.tutHolder.activeSelf && lesson.tutAnimator.lastPlayed == "TutorialAnimation");
		var steps = Play.Find<ShowInstructionAnimation>();
		bool right = false, left = false, brakes = false;
		// Sticky flags record that the right-thumb, left-steer and brake steps each showed before
		// the instructions closed.
		Until(() => { right |= steps.showThumbR.gameObject.activeSelf; left |= steps.StLeft.gameObject.activeSelf; brakes |= steps.showThumbBrakeR.gameObject.activeSelf; return !steps.gameObject.activeSelf; });
		// Once the lesson is done its trigger is off and ShowAnimation is 1.
		Assert.True(right && left && brakes && !lesson.tutTrigger.activeSelf && Play.Pref("ShowAnimation") == 1);
		var coin = Play.Find<TimeSlowCoin>();
		// The coin lesson slows time to 0.1 and plays the coin text animation; when it ends,
		// coinSlow is 1, time is back to 1 and the nitro hint component is on.
		Until(() => Time.timeScale == 0.1f);
		Assert.True(coin.coinText.gameObject.activeSelf && coin.coinText.lastPlayed == "CoinPickupTextAnimation");
		Until(() => !coin.gameObject.activeSelf);
		Assert.True(Play.Pref("coinSlow") == 1 && Time.timeScale == 1 && Play.Logged("Playing animation") && Play.Find<TriggerActivation>().component.enabled);
		// The lesson's brake step queued while inside is not shown after it ended.
		Assert.False(steps.braketxtL.gameObject.activeSelf || steps.carTail.gameObject.activeSelf);
	}

	[Fact]
	public void TrackThreeCoinLessonArmsTheLapOneBannerWhichArmsTheFinishOnTheSecondLap()
	{
		Play.Level("Track 3");
		Play.Act("pref ShowAnimationTrack3 1", "wait 1", "call Countdown StartGame", "wait 5.2");
		var coin = Play.Find<coinTriggerT3>();
		// The coin lesson slows time on the first curve, so the thumb stays down longer there.
		Play.Act("touch 1000 300 10.7", "wait 1");
		// Time slowed to 0.1 with the lap banner active means the coin lesson has started on the
		// first curve.
		Assert.True(Time.timeScale == 0.1f && coin.lapDisplay.activeSelf && coin.textCoinAnimation.lastPlayed == "CoinPickupTextAnimation");
		// The rest of the first lap reaches the banner: it shows its image, hides itself and turns
		// on the second trigger, and Track3Time and DisplayLap become 1.
		Play.Act("wait 14.5", "touch 1000 300 8.2", "wait 13");
		var banner = coin.lapDisplay.GetComponent<LapDisplay>();
		Assert.True(banner.displayLapImage.gameObject.activeSelf && !banner.gameObject.activeSelf && banner.secondTrigger.activeSelf);
		Assert.True(Play.Pref("Track3Time") == 1 && Play.Pref("DisplayLap") == 1 && Play.Pref("EndOfRace") == 0 && !coin.gameObject.activeSelf);
		// A flying lap on that second trigger ends the race: EndOfRace 1 and three laps counted.
		Play.Lap(flying: true);
		Assert.Equal((1, 3), (Play.Pref("EndOfRace"), Play.All<PositionTracker>().Single(t => t.isPlayerCar).numLaps));
	}

	[Fact]
	public void NonPCBuildSkipsTheLanguageAndMultiplayerHidesTheTriggers()
	{
		Play.Level("Language");
		// With ifPC false the language scene loads Menu without a choice.
		Play.Find<SceneSkipper>().ifPC = false;
		Play.Act("wait 0.1");
		Assert.Equal("Menu", Application.loadedLevelName);
		Play.Level("Track 3");
		// Once multiplayer has been chosen, Track 3 keeps its nitro, coin and tutorial triggers
		// off, even in English.
		Play.Act("pref buttonMPClicked 1", "pref englishClicked 1", "wait 0.1");
		var pick = Play.Find<DisableGameObjectsT3>();
		Assert.False(pick.nosTrigger.activeSelf || pick.coinTrigger.activeSelf || pick.tutTrigger.activeSelf);
	}

	[Fact]
	public void TapThroughTutorialShowsTheImageByInputAndSkipsWhenSeen()
	{
		Play.Level("Track 2");
		// Tilt input picks the "Tutorial tilt" image; each tap steps on, and after the second the
		// HUD shows.
		Play.Act("pref InputType 1", "wait 0.1");
		var first = Play.Find<UI_Tutorial>();
		Assert.Equal("Tutorial tilt", first.guiTexture.texture.name);
		Play.Act("tap 640 360", "wait 0.1");
		Assert.True(!first.gameObject.activeSelf && On("Tutorial2") && On("TutorialUI/SteerTutorial"));
		Play.Act("tap 640 360");
		Assert.True(On("HUD") && !On("Tutorial2"));
		// The second load of the track goes straight to the HUD with neither tutorial shown.
		Play.Level("Track 2");
		Play.Act("pref InputType 1", "pref TutorialShown_InputType_1 0", "wait 0.1");
		Assert.True(On("HUD") && !On("Tutorial1") && !On("Tutorial2"));
	}
}
