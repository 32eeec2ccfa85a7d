/*
 * When skipScene is set and ifPC is not, Start loads the next scene by build index.
 */
using UnityEngine;

public class SceneSkipper : MonoBehaviour {
	
	public bool skipScene;
    public bool ifPC;

	// Use this for initialization
	void Start () 
    {
	    if(skipScene)
        {
            if (!ifPC && skipScene)
            {
                Application.LoadLevel(Application.loadedLevel + 1);
            }
        }
	}
}
