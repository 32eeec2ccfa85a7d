// The race on the player's side (issue 3): the parts of the player's car that the input, nitro, coins, gift boxes,
// missiles and sand reach, and the pickups along the track's first leg (x = 0, driven from the grid at z = 0).
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Levels
	{
		static partial void TrackPlay(Race race)
		{
			// The start line turns on one of two coin lines ahead of it; they and the gift box are the single-player
			// pickups that a faked online race (DummyFake) turns off.
			Transform pickups = Make("PickupsSP").transform;
			var start = race.checkpoints.Find("0").GetComponent<Checkpoint>();
			start.activateCoinSets = new[] { CoinLine("Coin line A", 38, pickups), CoinLine("Coin line B", 50, pickups) };
			// The next checkpoint hands the player a missile once a lap.
			race.checkpoints.Find("1").GetComponent<Checkpoint>().getMissiles = 1;

			var nitro = Trigger("Nitro pickup", 70, new Vector3(3, 2, 3)).AddComponent<NitroPickup>();
			nitro.gameObject.AddComponent<NetworkView>();
			nitro.pickupDisplay = Make("NOS canister", nitro.transform);
			nitro.pickupDisplay.AddComponent<Renderer>();
			// A second pickup left with no missiles takes itself away.
			foreach (int missiles in new[] { 2, 0 })
			{
				var pickup = Trigger("Missile pickup " + missiles, missiles > 0 ? 85 : 95, new Vector3(3, 2, 3)).AddComponent<MissilePickup>();
				pickup.numMissiles = missiles;
				pickup.gameObject.AddComponent<NetworkView>();
				pickup.pickupDisplay = Make("Missile crate", pickup.transform);
				pickup.pickupDisplay.AddComponent<Renderer>();
			}

			// A gift box once per player: its messages sit on the HUD canvas, whose audio plays the gift sound.
			GameObject canvas = Make("Canvas");
			canvas.AddComponent<AudioSource>().playOnAwake = false;
			Message(canvas, "giftBoxMessage", "A gift box is hidden on this track", true);
			GameObject box = Make("Gift box", pickups, new Vector3(0, 1, 110), "GiftBox");
			box.AddComponent<SphereCollider>().isTrigger = true;
			box.AddComponent<Renderer>();
			box.AddComponent<ParticleSystem>().playOnAwake = false;
			box.AddComponent<CoinPickup>().pickUpTime = 3;
			var gift = box.AddComponent<SetNumberofCoins>();
			gift.toBeIncremented = 50;
			gift.valuetoSet = "GiftBoxTrack" + race.number;
			// The box's own message goes with the box (no trigger exit comes once its collider is off).
			gift.messagetoShow = Make("Gift box message", box.transform, new Vector3(0, 2.5f, 0));
			gift.messagetoShow.AddComponent<TextMesh>().text = "You found a gift box!";
			gift.messagetoShow.SetActive(false);
			gift.goToPittshop = Message(canvas, "Pit shop message", "50 coins! Spend them in the pit shop", false);
			gift.coinCollectMessage = Make("Coin collect message", box.transform, new Vector3(0, 1.5f, 0));
			gift.coinCollectMessage.AddComponent<TextMesh>().text = "+50";

			// A sand trap in the run-off past the first corner.
			Trigger("Sand trap", 165, new Vector3(30, 3, 10)).AddComponent<SandZone>();
		}

		static partial void PlayerCarParts(GameObject car)
		{
			// The player's colour counts towards the colour achievements when the car spawns.
			car.GetComponentInChildren<TextureChanger>().updateAchievementOnSpawn = true;
			// The rear wheels hold the handbrake that both thumbs pull.
			foreach (AntiRollBar bar in car.GetComponent<Car>().antiRollBars)
				if (bar.wheelL.powered) bar.wheelL.handbraked = bar.wheelR.handbraked = true;
			car.GetComponent<Car>().sandFX = Effect(car, "Sand spray", false);
			car.GetComponent<Nitrous>().nosForce = 600;
			foreach (float x in new[] { -0.6f, 0.6f })
				Make("NOS trail", car.transform, new Vector3(x, 0, -2), "NOS trail").AddComponent<TrailRenderer>().enabled = false;
			car.AddComponent<GimmeSpeed>().superspeed = Effect(car, "Speed streaks", true);

			// Coins and gift boxes within reach of the car fly into it; the car takes the gift.
			car.AddComponent<MissileGiftBox>();
			GameObject catcher = Make("Coin pickup", car.transform);
			var sphere = catcher.AddComponent<SphereCollider>();
			sphere.radius = 3;
			sphere.isTrigger = true;
			catcher.AddComponent<AudioSource>().playOnAwake = false;
			var holder = catcher.AddComponent<CoinHolder>();
			holder.coinIcon = Blank("Coin icon");
			holder.pfxOnPickup = catcher.AddComponent<ParticleSystem>();
			holder.pfxOnPickup.playOnAwake = false;
		}

		static GameObject Trigger(string name, float z, Vector3 size)
		{
			GameObject go = Make(name, null, new Vector3(0, 1, z));
			Box(go, size, true);
			return go;
		}

		static GameObject CoinLine(string name, float z, Transform parent)
		{
			GameObject line = Make(name, parent);
			line.AddComponent<CoinSet>();
			for (int i = 0; i < 3; i++)
			{
				GameObject coin = Make("Coin", line.transform, new Vector3(0, 1, z + 3 * i));
				coin.AddComponent<SphereCollider>().isTrigger = true;
				coin.AddComponent<Renderer>();
				coin.AddComponent<CoinPickup>();
			}
			return line;
		}

		static GameObject Message(GameObject canvas, string name, string text, bool shown)
		{
			GameObject go = Make(name, canvas.transform);
			go.AddComponent<Text>().text = text;
			go.SetActive(shown);
			return go;
		}

		static ParticleSystem Effect(GameObject car, string name, bool emitting)
		{
			var fx = Make(name, car.transform).AddComponent<ParticleSystem>();
			fx.emissionRate = 40;
			fx.enableEmission = emitting;
			return fx;
		}
	}
}
