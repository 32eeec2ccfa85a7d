// The loading job's part of the levels: the bundle downloads of "Download", the "Level loader", the menu's scene
// loader and unlock date check, and each track's bundle loader and online billboard. The bundles (and the
// billboard's image) are small placeholder files in bundles/ next to this file, served by file://.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Levels
	{
		/// <summary>The placeholder bundle folder as a file:// URL ending in "/".</summary>
		public static string BundleURL { get { return new Uri(Path.Combine(SourceFolder(), "bundles") + "/").AbsoluteUri; } }
		static string SourceFolder([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

		// The first level: the manager (kept across loads, with the reader of Track2's bundle on it) and the loader
		// with its progress bar and text, which goes on to the menu once every bundle is in.
		static partial void Download()
		{
			GameObject manager = Make("DownloadManager");
			manager.AddComponent<DownloadManager>().baseURL = BundleURL;
			manager.AddComponent<DownloadManager2>();

			GameObject canvas = Make("Canvas");
			var loader = Make("DownloadStartLoader").AddComponent<DownloadStartLoader>();
			loader.loadingBar = Make("Loading bar", canvas.transform).AddComponent<Slider>();
			loader.scenePorgressText = Make("Progress text", canvas.transform).AddComponent<Text>();
			loader.toMenu = Make("To menu", canvas.transform).AddComponent<Button>();
		}

		static partial void LevelLoader()
		{
			Make("Level loader").AddComponent<DelayedLevelLoader>().loadIcon = Blank("Level loader icon");
		}

		// The menu's buttons load scenes through SceneLoader; ReadFromServer checks the unlock date of a track.
		static partial void MenuLoading()
		{
			GameObject go = Make("SceneLoader");
			var loader = go.AddComponent<SceneLoader>();
			loader.asyncLoad = true;
			loader.loadingIcon = Blank("Loading icon");
			loader.thisSource = go.AddComponent<AudioSource>();
			loader.thisSource.clip = new AudioClip { name = "Swoosh" };
			loader.thisSource.playOnAwake = false;
			Make("ReadFromServer").AddComponent<ReadFromServer>();
		}

		// The track's scenery comes from its bundle; the trackside billboard shows an online image on Track 2 and
		// its default texture on Track 3.
		static partial void TrackLoading(Race race)
		{
			var bundle = Make("BundleLoader").AddComponent<BundleLoader>();
			bundle.url = BundleURL + "Track" + race.number + ".assetBundle";
			bundle.version = 1;

			GameObject billboard = Make("Billboard", null, new Vector3(-20, 5, 75));
			var online = billboard.AddComponent<OnlineTexture>();
			billboard.AddComponent<Renderer>().sharedMaterial = online._BillboardMaterial = BlankMaterial("Billboard");
			online._DefaultTexture = Blank("Billboard default");
			if (race.number == 2) online._URL = BundleURL + "Billboard.png";
		}
	}
}
