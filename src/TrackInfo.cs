using UnityEngine;

/// <summary>
/// A track in the picker: the level name saved under "Track" and the picture shown for it.
/// </summary>
[System.Serializable]
public class TrackInfo
{
	public string trackName;
	public Texture picture;
}
