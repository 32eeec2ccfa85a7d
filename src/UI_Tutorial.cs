/*
 * Tutorial overlay that picks its image from prefs and swaps groups of objects when clicked.
 */
using UnityEngine;

[System.Serializable]
public class PrefBasedImage {
	public string prefKey;
	public int prefValue;
	public Texture image;
}

public class UI_Tutorial : MonoBehaviour {
	public PrefBasedImage[] images;
	public GameObject[] disable;
	public GameObject[] enable;
	public bool touchWithinRect;
	public UI_Tutorial skipAhead;

	// Use this for initialization
	void Start () {
		// Networked games skip the overlay and activate right away, through skipAhead if one is
		// set.
		if(Network.isClient || Network.isServer) {
			if(skipAhead)
				skipAhead.Activate();
			else
				Activate();
			gameObject.SetActive(false);
			return;
		}
		else if(!guiTexture) {
			Activate();
			Destroy(gameObject);
			return;
		}

		foreach(PrefBasedImage pb in images) {
			if(PlayerPrefs.HasKey(pb.prefKey) && PlayerPrefs.GetInt(pb.prefKey) == pb.prefValue) {
				string key = "TutorialShown_" + pb.prefKey + "_" + pb.prefValue;
				// Once an image has been shown, it is skipped if skipAhead exists and shown again
				// if not. Only the key's presence matters, not the value 0 stored in it. If
				// several entries match, the last one sets the texture.
				if(PlayerPrefs.HasKey(key) && skipAhead) {
					skipAhead.Activate();
					gameObject.SetActive(false);
					return;
				}
				else {
					PlayerPrefs.SetInt(key, 0);
					guiTexture.texture = pb.image;
				}
			}
		}
	}

	void Update () {
		if(Input.GetMouseButtonUp(0) && (!touchWithinRect || guiTexture.GetScreenRect().Contains(Input.mousePosition)))
			Activate();
	}

	void Activate() {
		if(Network.isClient || Network.isServer) {
			// When networked, objects switch directly without animations.
			foreach(GameObject go in disable)
				go.SetActive(false);
			foreach(GameObject go in enable)
				go.SetActive(true);
			return;
		}

		foreach(GameObject go in disable) {
			if(go.animation)
				go.animation.Play("deactivate");
			else
				go.SetActive(false);
		}
		foreach(GameObject go in enable) {
			go.SetActive(true);
			if(go.animation) {
				if(go.animation.GetClip("activate"))
					go.animation.Play("activate");
				else
					go.animation.Play();
			}
		}
	}

	public void DestroySelf() {
		Destroy(gameObject);
	}
}
