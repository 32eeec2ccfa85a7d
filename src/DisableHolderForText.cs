using UnityEngine;

public class DisableHolderForText : MonoBehaviour {

	public GameObject holderForText;
	public GameObject backGrayOverlay;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	/// <summary>
	/// Button handler. Hides the text holder and its gray backdrop together.
	/// </summary>
	public void OnClickToDisable()
	{
		holderForText.SetActive (false);
		backGrayOverlay.SetActive(false);
	}
}
