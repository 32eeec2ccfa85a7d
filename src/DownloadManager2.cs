using UnityEngine;
using System.Collections;

public class DownloadManager2 : MonoBehaviour {

	public float loading;
	/// <summary>
	/// Waits for the shared download to finish before reading the bundle.
	/// </summary>
	IEnumerator Start() {
		yield return StartCoroutine(DownloadManager.Instance.WaitDownload("Track2.assetBundle")); //indicare il nome del file (con l'estensione)

		//Il download è finito, carichiamo l'asset        
		WWW www = DownloadManager.Instance.GetWWW("Track2.assetBundle");
		// Never yields, so if progress is below 1 this loop blocks the frame indefinitely.
		while (www.progress<1)
		{
			loading = www.progress * 100;
			Debug.Log("loading"+loading+"%");
		}
		AssetBundle bundle = www.assetBundle;
	}
}
