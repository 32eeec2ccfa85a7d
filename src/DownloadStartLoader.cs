/*
 * Requests every scene asset bundle, survives scene loads, and polls each frame until every bundle
 * download exists, showing their combined progress and moving on when the bar is full.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DownloadStartLoader : MonoBehaviour
{
	public bool sceneBundleSucceed = false;
	public float m_CurrentValue;
	public Slider loadingBar;
	public Text scenePorgressText;
	public string[] sceneList = new string[]{ "Menu", "Track2", "Track3", "LevelLoader" };
	public Button toMenu;

	IEnumerator Start ()
	{
		Debug.Log (Caching.spaceOccupied);
		DontDestroyOnLoad (gameObject);

		foreach (string sceneBundleName in sceneList)
		{
			DownloadManager.Instance.StartDownload (sceneBundleName + ".assetBundle", 1);
		}

		//Test IsUrlRequested
		if (!DownloadManager.Instance.IsUrlRequested ("Track2.assetBundle"))
		{
			Debug.LogError ("TEST:IsUrlRequested() ERORR");
		}
		else 
		{
			Debug.Log("TEST:IsUrlRequested() test finished.");
		}

		sceneBundleSucceed = false;

		do
		{
			sceneBundleSucceed = true;

			foreach (string sceneBundleName in sceneList)
			{
				WWW sceneBundle = DownloadManager.Instance.GetWWW (sceneBundleName + ".assetBundle");

				if (sceneBundle == null)
				{
					sceneBundleSucceed = false;
				}
			}
			List <string> sceneBundles = new List <string> ();

			foreach (string sceneBundleName in sceneList)
			{
				sceneBundles.Add (sceneBundleName + ".assetBundle");
			}

			float progressOfScenes = DownloadManager.Instance.ProgressOfBundles (sceneBundles.ToArray ());

			// A combined progress of 0.4567 shows as 45.67 % and sets the bar to 0.4567.
			m_CurrentValue = progressOfScenes * 100;
			scenePorgressText.text = "Downloading Additional Files " + m_CurrentValue.ToString("F2") + " % ";
			loadingBar.value = m_CurrentValue / 100f;

			if (loadingBar.value == 1)
			{
				ToNextMenu();
			}

			yield return null;
		}
		while (!sceneBundleSucceed);
	}
	
	public void ToNextMenu()
	{
		Debug.Log ("Worked!!");
		// A saved value of 1 goes to Menu, 0 goes to the next scene in build order, and any other
		// value loads nothing.
		if(PlayerPrefs.GetInt ("skpLanguage") == 1)
		{
			Application.LoadLevel ("Menu");
		}
		else if(PlayerPrefs.GetInt ("skpLanguage") == 0)
		{
			Application.LoadLevel (Application.loadedLevel+1);
		}
	}
}
