using UnityEngine;
using System.Collections;

public class BundleLoader : MonoBehaviour
{
	//USE THIS IN YOUR OWN SCRIPTS; INSTANTIATE THIS GAMEOBJECT IN THE SCENE
	public string url;
	public int version;
	
	public IEnumerator LoadBundle()
	{
		// A cached copy is reused only when both url and version match; raising version forces a
		// fresh download.
		using (WWW www = WWW.LoadFromCacheOrDownload (url, version))
		{
			//wait for download
			yield return www;
			if (www.error != null)
			{
				Debug.LogError("Download of " + url + " failed: " + www.error);
				yield break;
			}
			
			//load asset bundle
			AssetBundle assetBundle = www.assetBundle;
			
			//extract the main asset (a prefab)
			GameObject mainAsset = assetBundle.mainAsset as GameObject;
			
			//make a copy in the scene
			Instantiate (mainAsset);
			// Passing false frees the bundle data but keeps the instantiated copy and its loaded
			// assets alive.
			assetBundle.Unload (false);
		}
	}
	
	// Start is called before the first frame update
	void Start ()
	{
		
		StartCoroutine (LoadBundle());
		
	}
}
