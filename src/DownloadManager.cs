using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads asset bundles by file name from baseURL, once each, and keeps them for the scripts
/// that wait for them. Kept across level loads, since later levels read the bundles.
/// </summary>
public class DownloadManager : MonoBehaviour {

	public static DownloadManager Instance;
	// Where the bundle files are, ending with a slash; the level sets it.
	public string baseURL = string.Empty;

	private Dictionary<string, WWW> downloads = new Dictionary<string, WWW>();

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void StartDownload(string name, int version) {
		if (IsUrlRequested(name)) return;
		WWW www = WWW.LoadFromCacheOrDownload(baseURL + name, version);
		downloads.Add(name, www);
		StartCoroutine(ReportError(name, www));
	}

	IEnumerator ReportError(string name, WWW www) {
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			Debug.LogError("Download of " + name + " failed: " + www.error);
	}

	public bool IsUrlRequested(string name) {
		return downloads.ContainsKey(name);
	}

	// The download once it has finished well; null while it runs, when it failed or was never asked for.
	public WWW GetWWW(string name) {
		if (!IsUrlRequested(name)) return null;
		WWW www = downloads[name];
		return www.isDone && string.IsNullOrEmpty(www.error) ? www : null;
	}

	public IEnumerator WaitDownload(string name) {
		while (GetWWW(name) == null)
			yield return null;
	}

	// Progress of all the named bundles together, from 0 to 1; exactly 1 once each has finished
	// well. A failed or unrequested bundle counts 0.
	public float ProgressOfBundles(string[] names) {
		float progress = 0;
		foreach (string name in names) {
			if (GetWWW(name) != null)
				progress += 1;
			else if (IsUrlRequested(name) && string.IsNullOrEmpty(downloads[name].error))
				progress += downloads[name].progress;
		}
		return progress / names.Length;
	}
}
