/*
 * Downloads a text file once at start and logs any error. Otherwise it parses the text as a date
 * and logs an unlock message when the current local time is past it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReadFromServer : MonoBehaviour {

	public string date;

	void Start () {
		StartCoroutine(Check());
	}

	void Update () {
		
	}
	IEnumerator Check() {
		
		WWW w = new WWW("http://www.gamehost.example/play/read.txt");
		yield return w; 
		if (w.error != null) {
			Debug.Log("Error .. "+w.error);
		}
		else {
			
			Debug.Log("Found ... ==>"+w.text+"<==");
			Debug.Log(System.DateTime.Parse(w.text));
			if (System.DateTime.Now > System.DateTime.Parse(w.text))
			{
				Debug.Log("Unlock track");
			}
		}
	}
}
