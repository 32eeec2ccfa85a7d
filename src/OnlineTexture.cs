/*
 * Sets a material's texture from an image downloaded from _URL, or from _DefaultTexture when no
 * URL is given.
 */
using System.Collections;
using UnityEngine;

public class OnlineTexture : MonoBehaviour
{
    public Material _BillboardMaterial;
    public string _URL;
    public Texture _DefaultTexture;

    void Awake()
    {
		
		if (!string.IsNullOrEmpty(_URL))
		{
        StartCoroutine("LoadImage");
		}
		else
		{	
			_BillboardMaterial.mainTexture=_DefaultTexture;	
		}
    }

    IEnumerator LoadImage()
    {
        // A 2x2 placeholder, which LoadImageIntoTexture resizes to the downloaded image.
        Texture2D tex = new Texture2D(2, 2);

        // Downloads again as soon as each one finishes and replaces the texture every time.
        while (true)
        {
            WWW www = new WWW(_URL);
            yield return www;
            www.LoadImageIntoTexture(tex);
            tex.Apply();
            // A failed download shows the default texture, not the error image.
            _BillboardMaterial.mainTexture = www.error == null ? tex : _DefaultTexture;
            www.Dispose();
        }
    }
}
