/*
 * Shares a fixed subject and body through an Android ACTION_SEND intent of type text/plain.
 * shareText builds the intent through Unity's Java bridge, sets its action, type and two extras,
 * and starts it from the current Unity activity. It then disposes the Java handles.
 */
using UnityEngine;

public class ShareApp : MonoBehaviour
{
	string subject = "belvaRo TOWN Racing";
	string body = "India's own e-Sport Racing. Invite your FRIENDS & join the revolution. DOWNLOAD NOW https://download.example/app";
	void Start () {
	
	}
	
	public void shareText(){
		
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		
		// setAction and putExtra return the intent itself as a new Java handle, so each one is
		// disposed at once and intentObject stays the only reference kept.
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND")).Dispose();
		
		intentObject.Call<AndroidJavaObject>("setType", "text/plain").Dispose();
		
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject).Dispose();
		
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body).Dispose();
		
		// startActivity is called on the activity that UnityPlayer exposes as currentActivity, so
		// this path only works when running on Android.
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		currentActivity.Call("startActivity", intentObject);
		// The Java objects held here, like those the calls above returned, are released once used.
		currentActivity.Dispose();
		unity.Dispose();
		intentObject.Dispose();
		intentClass.Dispose();
	}
}
