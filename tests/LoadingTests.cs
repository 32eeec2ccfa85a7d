// Level loading, bundle downloads, the online billboard and the unlock date check, through the example's levels.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadingTests
{
	static long Size(string file) { return new FileInfo(new System.Uri(Example.Levels.BundleURL + file).LocalPath).Length; }

	[Fact]
	public void DownloadGetsEveryBundleThenGoesToTheMenuOrTheNextLevel()
	{
		// skpLanguage 1 goes straight to the menu after downloading; 0 goes to the language
		// screen.
		foreach (var (skip, next) in new[] { (1, "Menu"), (0, "Language") })
		{
			Play.Level("Download");
			Play.Act("pref skpLanguage " + skip, "wait 0.5");
			Assert.Equal(next, Application.loadedLevelName);
			Assert.True(Play.Logged("Worked!!"));
			Assert.NotNull(Play.Find<DownloadStartLoader>());
			string[] bundles = { "Menu.assetBundle", "Track2.assetBundle", "Track3.assetBundle", "LevelLoader.assetBundle" };
			Assert.All(bundles, b => Assert.NotNull(DownloadManager.Instance.GetWWW(b)));
			// The cache holds each of the four bundles once, so its total equals their file sizes
			// in both passes.
			Assert.Equal(bundles.Sum(Size), Caching.spaceOccupied);
		}
	}

	[Fact]
	public void AMissingBundleIsReportedAndTheDownloadScreenStays()
	{
		Play.Level("Download");
		// The second scene has no bundle, so only one of two downloads completes.
		Play.Find<DownloadStartLoader>().sceneList = new[] { "Menu", "Track9" };
		Play.Act("wait 1");
		Assert.True(Play.Logged("Download of Track9.assetBundle failed"));
		// Progress stops at 1 of 2, 50 %, and the level stays.
		Assert.Contains("Progress text: Downloading Additional Files 50.00 % ", Play.Screen());
		Assert.Equal(0.5f, Play.Find<UnityEngine.UI.Slider>().value);
		Assert.Equal("Download", Application.loadedLevelName);
		// A failed download is not kept.
		Assert.Null(DownloadManager.Instance.GetWWW("Track9.assetBundle"));
	}

	[Fact]
	public void TracksLoadTheirBundleAndTheBillboardShowsTheOnlineOrDefaultTexture()
	{
		Play.Level("Track 2");
		Play.Act("wait 0.2");
		// The bundle's main object is instantiated as Track2(Clone); the cache then holds just
		// that bundle.
		Assert.NotNull(GameObject.Find("Track2(Clone)"));
		Assert.Equal(Size("Track2.assetBundle"), Caching.spaceOccupied);
		var online = Play.Find<OnlineTexture>();
		Texture shown = online._BillboardMaterial.mainTexture;
		Assert.Same(shown, online.GetComponent<Renderer>().sharedMaterial.mainTexture);
		Assert.Equal((16, 8), (shown.width, shown.height));

		Play.Level("Track 3");
		Play.Act("wait 0.2");
		Assert.NotNull(GameObject.Find("Track3(Clone)"));
		online = Play.Find<OnlineTexture>();
		// Here the billboard keeps its default texture.
		Assert.Same(online._DefaultTexture, online._BillboardMaterial.mainTexture);

		// A bundle that can't be had is reported, and the track goes on without it.
		Play.Level("Track 2");
		// With the url changed to a missing bundle, the failure is logged and nothing throws.
		Play.Act("set BundleLoader url " + Example.Levels.BundleURL + "Track9.assetBundle", "wait 0.2");
		Assert.True(Play.Logged("Download of " + Example.Levels.BundleURL + "Track9.assetBundle failed") && !Play.Logged("Exception"));
	}

	[Fact]
	public void ScenesLoadByOrderThroughTheLevelLoaderOrByName()
	{
		Play.Level("Menu");
		Play.Act("wait 0.5", "call SceneLoader LoadNextScene");
		// Right after the call the loading icon shows and "Level loader" is up; 0.03 s later Track
		// 2, the next in order, has loaded.
		Assert.Contains("Loading icon", Play.Screen());
		Assert.Equal("Level loader", Application.loadedLevelName);
		Play.Act("wait 0.03");
		Assert.Contains("Level loader icon", Play.Screen());
		Assert.Equal("Track 2", Application.loadedLevelName);

		Play.Level("Menu");
		Play.Act("wait 0.5", "call SceneLoader LoadScene Track 3");
		Assert.Equal("Track 3", Application.loadedLevelName);

		// A level named to the delayed loader is loaded through "Level loader".
		DelayedLevelLoader.LoadLevel("Track 3");
		// Named straight to the delayed loader, with no menu step: "Level loader" comes first,
		// then the named track.
		Play.Act("wait 0.03");
		Assert.Equal("Level loader", Application.loadedLevelName);
		Play.Act("wait 0.03");
		Assert.Equal("Track 3", Application.loadedLevelName);
	}

	[Fact]
	public void TheUnlockDateServerIsNotReachedAndTheErrorIsLogged()
	{
		Play.Level("Menu");
		// Waits up to 20 × 0.5 = 10 s for the error; the date server is never reached, so nothing
		// is found.
		for (int i = 0; i < 20 && !Play.Logged("Error .. "); i++) Play.Act("wait 0.5");
		Assert.True(Play.Logged("Error .. "));
		Assert.False(Play.Logged("Found ... "));
	}
}
