// The language screen, the main menu's screens (3D single/multiplayer buttons, car choice, help panels, track picker,
// dialogs and links) and the track's tutorials, lap banners and finish on the route.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Levels
	{
		static GameObject SObj(string name, Transform parent = null, bool active = true)
		{
			GameObject go = Make(name, parent);
			go.SetActive(active);
			return go;
		}
		static T SAdd<T>(string name, Transform parent = null, bool active = true) where T : Component { return SObj(name, parent, active).AddComponent<T>(); }

		static partial void Language()
		{
			var manager = Make("LanguageManager").AddComponent<LanguageManager>();
			manager.loadingImage = SObj("LoadingImage", null, false);
			manager.loadingImage.AddComponent<Image>();
			foreach (string label in new[] { "English", "Hindi" })
			{
				GameObject button = Make(label);
				button.AddComponent<Button>();
				button.AddComponent<Text>().text = label;
			}
			// The example is the PC build, where the language is asked; a mobile build (ifPC off) skips on to Menu.
			var skipper = Make("SceneSkipper").AddComponent<SceneSkipper>();
			skipper.skipScene = true;
			skipper.ifPC = true;
		}

		static partial void MenuScreens()
		{
			// The camera whose ray finds the 3D buttons: a tap at (400, 150) hits SPButton, (880, 150) MPButton,
			// (640, 600) the track picker's close button.
			Make("Main Camera", null, new Vector3(0, 1, -10), "MainCamera").AddComponent<Camera>().fieldOfView = 60;
			Make("GAv3").AddComponent<GoogleAnalyticsV3>();
			GameObject sp = Make("SPButton", null, new Vector3(-3.85f, -2.37f, 0), "SPButton");
			Box(sp, new Vector3(3, 1.5f, 0.5f), false);
			sp.AddComponent<IfSPButtonClicked>();
			Box(Make("MPButton", null, new Vector3(3.85f, -2.37f, 0), "MPButton"), new Vector3(3, 1.5f, 0.5f), false);
			GameObject raycaster = Make("RaycastHolder");
			raycaster.AddComponent<MutliplayerRaycastHolder>();
			raycaster.AddComponent<SPButtonClicked>();

			var language = Make("MenuLanguage").AddComponent<GetLanguage>();
			language.englishLanguage = Make("EnglishMenu", language.transform);
			language.hindiLanguage = SObj("HindiMenu", language.transform, false);

			// The multiplayer menu: TempActive shows its holder and NewMpMenu swaps the main menu's parts for it.
			GameObject mpMenu = SObj("MPMenu", null, false);
			Make("TempActive").AddComponent<TempActive>().newMPMenu = mpMenu;
			var mp = Make("NewMpMenu").AddComponent<NewMpMenu>();
			GameObject M(string n) { return SObj(n, mpMenu.transform, false); }
			mp.mpText = M("MPText"); mp.mpColor = M("MPColor"); mp.mpInput = M("MPInput"); mp.carButtonHolder = M("CarButtons");
			mp.mpBG = M("MPBackground"); mp.mpBackToMainMenu = M("MPBack"); mp.mpButtonNext = M("MPNext");
			mp.rotationHolder = SObj("RotationHolder", null, false); mp.podium = SObj("Podium", null, false);
			mp.mainBG = Make("MainBackground"); mp.disableActiveMP = Make("DisableActiveMP"); mp.tempMPButton = Make("TempMPButton");
			mp.tempSPButton = Make("TempSPButton"); mp.shareAPP = Make("ShareAppButton");

			// Help panels: the single/multiplayer intro first, the customise panels after the second click.
			var help = Make("Help").AddComponent<tutorialManagerScript>();
			GameObject P(string n, bool on) { return SObj(n, help.transform, on); }
			help.spPanel = P("SPPanel", true); help.mpPanel = P("MPPanel", true); help.settingInfo = P("SettingInfo", true);
			help.spMpBGFront = P("SPMPFront", true); help.spMpBGBack = P("SPMPBack", true);
			help.colorPanel = P("ColorPanel", false); help.changeModelPanel = P("ChangeModelPanel", false); help.changeDifficulty = P("DifficultyPanel", false);
			help.changeInput = P("InputPanel", false); help.bgOnCeling = P("BGCeiling", false); help.bgFrontOfCar = P("BGFrontOfCar", false); help.bgForFloor = P("BGFloor", false);

			Make("ChangeModel").AddComponent<ChangeModel>();
			Make("CarChangeBack").AddComponent<BelvaroCarChangeBack>().changeToBelvaroCar = SObj("FirstCar", null, false);

			// The track picker, open while active, among the main menu's parts that the multiplayer menu hides (so the
			// online menus keep the track joined or hosted); its own collider is the 3D button that closes it.
			Make("UImaster").AddComponent<UImaster>().cameras = new Camera[0];
			GameObject picker = Make("TrackSelect", mp.disableActiveMP.transform, new Vector3(0, 4.85f, 0));
			Box(picker, new Vector3(4, 1.5f, 0.5f), false);
			picker.AddComponent<UIobject>();
			picker.AddComponent<UI_TrackSelectButton>();
			var select = picker.AddComponent<UI_TrackSelect>();
			select.mobileTracks = select.webplayerTracks = new[] { 2, 3 }.Select(n => new TrackInfo { trackName = "Track " + n, picture = Blank("Track " + n + " picture") }).ToArray();
			select.previous = Blank("Previous arrow");
			select.next = Blank("Next arrow");
			select.enableWhenActive = true;
			select.StartButton = Make("StartButton", picker.transform);
			select.bg1 = SObj("TrackBG1", picker.transform, false);
			select.bg2 = Make("TrackBG2", picker.transform);
			select.track2NotSelected = Make("Track2NotSelected", picker.transform);
			select.track3NotSelected = SObj("Track3NotSelected", picker.transform, false);

			// Dialogs and links, each called by its UI button.
			Make("ExitMeYo").AddComponent<ExitMeYo>();
			Make("RateCheck").AddComponent<CheckIfFifthTime>().RateUsDialog = SObj("RateUs", null, false);
			Make("PittShop").AddComponent<OpenPittShop>();
			Make("Links").AddComponent<DownloadLinks>();
			Make("Share").AddComponent<ShareApp>();
			var banner = Make("PitShopBanner").AddComponent<ExampleClass>();
			banner.buttonimage = new Texture2D(400, 400) { name = "Pit shop button" };
			banner.pitshopimage = Blank("Pit shop 1"); banner.pitshopimage2 = Blank("Pit shop 2"); banner.pitshopimage3 = Blank("Pit shop 3");
			banner.buttonstyle = new GUIStyle();
			Make("DialogClose").AddComponent<disableBox>().goToPittshop = Make("PitShopDialog");
			// The network notice: NetworkOn shows it, DisableHolderForText closes it; its title is a Rough text.
			GameObject notice = SObj("NetworkHolder", null, false);
			Make("NetworkOn").AddComponent<NetworkOn>().networkHolder = notice;
			var closer = Make("TextCloser").AddComponent<DisableHolderForText>();
			closer.holderForText = notice;
			closer.backGrayOverlay = Make("GrayOverlay");
			GameObject title = Make("NetworkTitle", notice.transform);
			title.AddComponent<Animator>();
			var rough = title.AddComponent<Rough>();
			rough.tMesh = title.AddComponent<TextMesh>();
			rough.tMesh.text = "Go online";
			GameObject animated = Make("ButtonAnim");
			animated.AddComponent<Animator>();
			animated.AddComponent<ButtonAnimationScript>();
			GameObject swoosh = Make("Swoosh");
			swoosh.AddComponent<AudioSource>().playOnAwake = false;
			swoosh.AddComponent<PlaySwoosh>();
		}

		// A trigger across the route, d metres along the loop from its start (the start line is at 23); a high
		// one is reached only by the driver, above the cars' bodies.
		static GameObject STrigger(string name, Transform parent, float d, bool high = false, bool active = true, float depth = 2)
		{
			GameObject go = SObj(name, parent, active);
			go.transform.position = AlongLoop(d / LoopLength, out Quaternion facing) + Vector3.up * (high ? 5 : 0);
			go.transform.rotation = facing;
			Box(go, new Vector3(30, high ? 2 : 12, depth), true);
			return go;
		}

		static partial void TrackScreens(Race race)
		{
			bool two = race.number == 2;
			// The player's car carries the "Driver" the tutorial triggers wait for, high above its body so it touches
			// no checkpoint or pickup, and its coin counter on "Coin pickup" where DummyFake finds it.
			Engine.Prefab(() =>
			{
				foreach (Transform car in race.connect.newplayerPrefab)
				{
					if (!car.GetComponentsInChildren<Collider>().Any(c => c.tag == "Driver"))
						Box(Make("Driver", car, new Vector3(0, 4, 0), "Driver"), Vector3.one, false);
					if (!car.GetComponentInChildren<CoinHolder>())
					{
						GameObject coins = Make("Coin pickup", car);
						coins.AddComponent<SphereCollider>().isTrigger = true;
						coins.AddComponent<CoinHolder>();
					}
				}
				return 0;
			});

			Transform ui = Make("TutorialUI").transform, route = Make("TutorialTriggers").transform;
			GameObject U(string n, bool on = false) { return SObj(n, ui, on); }
			T C<T>(string n, bool on = false) where T : Component { return U(n, on).AddComponent<T>(); }
			Sprite[] Sprites(string n, int count) { return Enumerable.Range(0, count).Select(i => Sprite.Create(Blank(n + " " + i), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))).ToArray(); }

			// The HUD (shown by the last tutorial step, hidden at the finish) and the fake-online names.
			GameObject hud = SObj("HUD", null, false), wheel = Make("SteeringWheel", hud.transform), hudBackground = Make("HudBackground", hud.transform);
			var fake = Make("DummyFake").AddComponent<DummyFake>();
			fake.pickup_SP = GameObject.Find("PickupsSP");
			fake.pickup_MP = SObj("PickupsMP", null, false);
			Text Name(string n) { return SAdd<Text>(n, fake.transform); }
			fake.playerName = Name("PlayerName"); fake.aiName1 = Name("AIName1"); fake.aiName2 = Name("AIName2"); fake.aiName3 = Name("AIName3");
			fake.namesList = new[] { "Aarav", "Kabir", "Rohan", "Vikram", "Zoya" };
			var inGame = Make("InGameLanguage").AddComponent<InGameLanguageManager>();
			inGame.englishDummy = Make("EnglishDummy", fake.transform);
			inGame.hindiDunny = SObj("HindiDummy", fake.transform, false);

			// The touch/tilt lesson, one trigger per language in TutorialManager's holders.
			var tutorials = Make("TutorialManager").AddComponent<TutorialManager>();
			tutorials.englishTutorial = SObj("TutorialEnglish", route, false);
			tutorials.hindiTutorial = SObj("TutorialHindi", route, false);
			Animator tutorialAnimator = C<Animator>("TutorialHolder");
			GameObject Lesson(string n, GameObject holder)
			{
				GameObject go = STrigger(n, holder.transform, 30);
				var lesson = go.AddComponent<TutorialTriggerScript>();
				lesson.tutAnimator = tutorialAnimator; lesson.tutHolder = tutorialAnimator.gameObject; lesson.tutTrigger = go;
				return go;
			}
			GameObject tutEnglish = Lesson("TutTrigger", tutorials.englishTutorial), tutHindi = Lesson("TutTriggerHindi", tutorials.hindiTutorial);

			// The steering and braking lesson: long enough to hold its right, left and brake steps.
			var steps = STrigger("InstructionTrigger", route, 55, false, true, 40).AddComponent<ShowInstructionAnimation>();
			Image I(string n, bool on = false) { return C<Image>(n, on); }
			Text X(string n, string text) { var t = C<Text>(n, true); t.text = text; return t; }
			steps.rightGlow = I("RightGlow", true); steps.leftGlow = I("LeftGlow", true); steps.toShow = I("ToShow"); steps.phone = I("Phone"); steps.phoneBG = I("PhoneBG");
			steps.brakes = I("Brakes", true); steps.brakes2 = I("Brakes2", true); steps.brakesTilt = I("BrakesTilt"); steps.brakesTilt2 = I("BrakesTilt2");
			steps.car = I("TutorialCar"); steps.carTail = I("CarTail", true);
			steps.StRight = X("SteerRight", "Thumb right: steer right"); steps.StLeft = X("SteerLeft", "Thumb left: steer left");
			steps.braketxtL = X("BrakeL", "Both thumbs:"); steps.braketxtR = X("BrakeR", "brake"); steps.braketxtL2 = X("BrakeL2", ""); steps.braketxtR2 = X("BrakeR2", "");
			foreach (string n in new[] { "ThumbL", "ThumbR", "ThumbBrakeR", "ThumbBrakeL" }) I(n, true);
			steps.thumbs = Sprites("Thumb left", 6); steps.thumbsR = Sprites("Thumb right", 6); steps.thumbsBrakeR = Sprites("Thumb brake", 3);

			// The nitro hint (an animator toggled by the driver) and the cheering banner.
			GameObject Nitro(string n, bool on)
			{
				GameObject go = STrigger(n, route, 85, true, on);
				var toggle = go.AddComponent<TriggerActivation>();
				toggle.component = C<Animator>(n + "Hint", true);
				toggle.component.enabled = false;
				toggle.onlyOnce = true;
				return go;
			}
			GameObject nosEnglish = Nitro("NosTrigger", true), nosHindi = Nitro("NosTriggerHindi", false);
			GameObject bannerObject = STrigger("Banner", route, 95, true);
			var cheer = bannerObject.AddComponent<StartAnimation>();
			cheer.animationComponent = bannerObject.AddComponent<Animation>();
			cheer.animatorComponent = bannerObject.AddComponent<Animator>();
			cheer.animationName = "Cheer"; cheer.triggerName = "Start"; cheer.debugOutput = true;

			// The finish at the line, armed on the last lap; the lap banners before it.
			GameObject finish = STrigger("FinishTrigger", route, 25, false, false);
			var end = finish.AddComponent<Track4End>();
			end.finishLine = true; end.dummyFake = fake.gameObject; end.playerName = fake.playerName.gameObject;
			end.steeringWheelUI = wheel; end.hudBackground = hudBackground; end.endGame = C<Animator>("EndGame", true);
			Animator coinText = C<Animator>("CoinText"), grayCoin = C<Animator>("GrayCoinBG"), wiper = C<Animator>("CoinWiper", true);
			GameObject lap1 = null, grey = U("GreyBG");
			if (two)
			{
				// The last trigger of a lap arms the lap-2 banner, the second-lap message and the end-game switch,
				// which arms the finish on the second lap. Both stand on the back straight, the end-game switch
				// before the last trigger, so neither is entered before the car reaches it.
				GameObject lap2Triggers = SObj("Lap2Triggers", route, false);
				GameObject last = STrigger("LastTrigger", route, 360);
				last.AddComponent<LastTriger>().lap2ImageTrigger = lap2Triggers;
				var lap2 = STrigger("Lap2Trigger", lap2Triggers.transform, 27).AddComponent<Lap2ImageStay>();
				lap2.lap2Display = I("Lap2Image");
				lap2.lap2Animation = lap2.lap2Display.gameObject.AddComponent<Animator>();
				lap2.grayBackgroundT2 = C<Animator>("GrayBGT2");
				lap2.hideLastTrigger = last;
				GameObject second = STrigger("SecondDisplayTrigger", lap2Triggers.transform, 29);
				var message = second.AddComponent<SecondDisplayTriggerT2>();
				message.secondDisplayTriggerOff = second; message.secoundLapDisplayEnglish = U("Lap2English"); message.secoundLapDisplayHindi = U("Lap2Hindi");
				GameObject menu = STrigger("EndGameMenuTrigger", lap2Triggers.transform, 300, true);
				var swap = menu.AddComponent<Track2EndGameMenu>();
				swap.firstTriggerOff = lap2.gameObject; swap.secondTriggerOn = finish; swap.endGameTriggerOff = menu;
			}
			else
			{
				// The coin lesson arms the lap-1 banner, which arms the finish.
				lap1 = STrigger("Lap1Trigger", route, 27, false, false);
				var banner = lap1.AddComponent<LapDisplay>();
				banner.displayLapImage = I("Lap1Image");
				banner.lapOneEnd = banner.displayLapImage.gameObject.AddComponent<Animator>();
				banner.grayBG = C<Animator>("GrayBGT3");
				banner.grayOverlay = U("GrayOverlay");
				banner.lapDisplay = lap1; banner.secondTrigger = finish;
			}

			// The coin lesson, once: TimeSlowCoin on Track 2, coinTriggerT3 on Track 3.
			GameObject Coins(string n, bool on)
			{
				GameObject go = STrigger(n, route, 105, false, on);
				if (two)
				{
					var slow = go.AddComponent<TimeSlowCoin>();
					slow.coinTrigger = go; slow.greyBGTrack2 = grey; slow.wiperForCoin = wiper; slow.coinText = coinText; slow.grayBackgroundT2Coin = grayCoin;
				}
				else
				{
					var slow = go.AddComponent<coinTriggerT3>();
					slow.coinTrigger3 = go; slow.CanvasTrack3 = ui.gameObject; slow.lapDisplay = lap1; slow.tutorialHolder = tutorialAnimator.gameObject;
					slow.tutTrigger_t3 = tutEnglish; slow.coinWiperT3 = wiper; slow.textCoinAnimation = coinText; slow.grayBackgroundT3Coin = grayCoin;
				}
				return go;
			}
			GameObject coinEnglish = Coins("CoinTrigger", true), coinHindi = Coins("CoinTriggerHindi", false);
			if (two)
			{
				var pick = route.gameObject.AddComponent<DisableGameObjects>();
				pick.nosTrigger = nosEnglish; pick.coinTrigger = coinEnglish; pick.tutTrigger = tutEnglish;
				pick.triggerNosHindi = nosHindi; pick.triggerCoinHindi = coinHindi; pick.triggerTutHindi = tutHindi;
			}
			else
			{
				var pick = route.gameObject.AddComponent<DisableGameObjectsT3>();
				pick.nosTrigger = nosEnglish; pick.coinTrigger = coinEnglish; pick.tutTrigger = tutEnglish;
				pick.nosTriggerHindi = nosHindi; pick.coinTriggerHindi = coinHindi; pick.tutTriggerHindi = tutHindi;
			}

			// The tap-through tutorial before the race: its image by input type, then the controls, then the HUD.
			UI_Tutorial Step(GameObject go, string image, GameObject next)
			{
				go.AddComponent<GUITexture>();
				var step = go.AddComponent<UI_Tutorial>();
				step.images = new[] { 0, 1 }.Select(v => new PrefBasedImage { prefKey = "InputType", prefValue = v, image = Blank(image + (v == 0 ? " touch" : " tilt")) }).ToArray();
				step.disable = new[] { go };
				step.enable = new[] { next };
				return step;
			}
			GameObject controls = SObj("Tutorial2", null, false);
			Step(Make("Tutorial1"), "Tutorial", controls).skipAhead = Step(controls, "Controls", hud);
			controls.AddComponent<TutScript>().steerTut = U("SteerTutorial");
		}
	}
}
