using UnityEngine;
public class DownloadLinks : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Opens each store or direct link in the platform's browser or store app.
	/// </summary>
	public void DirectDownload(){
		Application.OpenURL("http://downloads.example/R2S.apk");
	}
	public void GooglePlayDownload(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.Obneren.BelvaroMobile");
	}
	public void DownloadAmazon(){
		Application.OpenURL("https://goo.gl/HlbptW");
	}

}
