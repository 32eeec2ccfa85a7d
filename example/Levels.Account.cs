// The account job's part of the levels: DBhandler (pointed at the account server by the ACCOUNT_SERVER_URL setting)
// and AchievementTracker with its achievements, in the menu and the tracks; they draw with GUIsetup's skin once it is ready.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Levels
	{
		/// <summary>
		/// Account sets up the account objects first, then a "Racebucks" Text that ShowRBMainMenu
		/// is given to write into.
		/// </summary>
		static partial void MenuAccount()
		{
			Account();
			var runs = Make("Racebucks").AddComponent<Text>();
			runs.gameObject.AddComponent<ShowRBMainMenu>().RBText = runs;
		}

		/// <summary>
		/// The race is not used here: tracks get the same account objects as the menu, without the
		/// racebucks text.
		/// </summary>
		static partial void TrackAccount(Race race) { Account(); }

		static void Account()
		{
			var db = Make("DBhandler").AddComponent<DBhandler>();
			// The web player is served by the account server, so its relative URL points there too.
			string url = Environment.GetEnvironmentVariable("ACCOUNT_SERVER_URL");
			// When the variable is unset or empty, DBhandler keeps its own URLs; otherwise both
			// URL fields get the same value.
			if (!string.IsNullOrEmpty(url)) db.userInfoURL = db.webplayerURL = url;

			var tracker = Make("AchievementTracker").AddComponent<AchievementTracker>();
			tracker.showNotifications = true;
			// These three blanks go into private fields through Serialized, so each string must
			// match the field's name exactly.
			Serialized(tracker, "progressBack", Blank("Progress back"));
			Serialized(tracker, "progressFront", Blank("Progress front"));
			Serialized(tracker, "lockedBack", Blank("Locked back"));
			// Each entry is an achievement name with one or more tiers of (id, title, text, steps,
			// reward); for example "Coins" has two tiers, 100 steps for a reward of 1 and 1000
			// steps for a reward of 5.
			tracker.achievementDetails = new[]
			{
				Achievement("Coins", ("coins-100", "Pocket money", "collected 100 coins", 100, 1), ("coins-1000", "Coin hoarder", "collected 1000 coins", 1000, 5)),
				Achievement("Pickup NOS", ("nos-10", "Nitro junkie", "picked up 10 nitros", 10, 1)),
				Achievement("Car colours", ("colours-4", "Painter", "raced in 4 colours", 4, 1)),
				Achievement("Chameleon forever", ("chameleon", "Chameleon forever", "changed colours 1000 times", 1000, 10)),
				Achievement("Convert coins", ("convert-10", "Saver", "converted coins into 10 racebucks", 10, 2)),
				Achievement("Hot lap", ("hot-lap", "Hot lap", "drove a hot lap", 1, 2)),
				Achievement("First online 1st", ("first-win", "First blood", "won your first online race", 1, 2)),
				Achievement("Win online", ("win-10", "Champion", "won 10 online races", 10, 5)),
				Achievement("Hot streak 3", ("streak-3", "Hot streak", "won 3 races in a row", 1, 2)),
				Achievement("Hot streak 5", ("streak-5", "On fire", "won 5 races in a row", 1, 3)),
				Achievement("Hot streak 10", ("streak-10", "Unstoppable", "won 10 races in a row", 1, 5)),
				Achievement("Photo finish", ("photo-finish", "Photo finish", "won by a nose", 1, 2)),
				Achievement("Lose races", ("lose-10", "Good sport", "lost 10 races", 10, 1)),
				Achievement("Be overtaken", ("overtaken-50", "Sunday driver", "were overtaken 50 times", 50, 1)),
				Achievement("Overtake", ("overtake-50", "Overtaker", "overtook 50 cars", 50, 2)),
				Achievement("Overtake boost", ("boost-10", "Boost past", "overtook 10 cars on nitro", 10, 2)),
			};
		}

		/// <summary>
		/// Each tuple becomes one AchievementStructure, in the order given, with a blank icon named
		/// after its id, such as "Icon coins-100".
		/// </summary>
		static AchievementDetails Achievement(string name, params (string id, string title, string name, int steps, int reward)[] parts)
		{
			return new AchievementDetails
			{
				name = name,
				structures = parts.Select(p => new AchievementStructure { id = p.id, title = p.title, name = p.name, steps = p.steps, reward = p.reward, icon = Blank("Icon " + p.id) }).ToArray(),
			};
		}

		// A private [SerializeField] value, as the scene file sets it.
		static void Serialized(object component, string field, object value)
		{
			// The field is looked up on the component's runtime type; a name not found there makes
			// GetField return null, and SetValue then throws.
			component.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
		}
	}
}
