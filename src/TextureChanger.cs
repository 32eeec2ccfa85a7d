using UnityEngine;

[System.Serializable]
public class TextureWithColour {
	public Texture texture;
	public Color colour;
}

// Changes its materials in the given material slot to use the given texture
public class TextureChanger : MonoBehaviour {
	public TextureWithColour[] options;	// set in inspector
	public Texture currentTexture {get {return options[Mathf.Clamp(currentTexNum, 0, options.Length - 1)].texture;} private set {}}
	public Color currentColour {get {return options[Mathf.Clamp(currentTexNum, 0, options.Length - 1)].colour;} private set {}}
	
	public Renderer bodyRenderer = null;
	
	public int materialIndex;
	public int currentTexNum;
	
	public bool randomTexture = false;
	public bool updateAchievementOnSpawn;
	
	public bool resetPrefs;
	
	public bool networked = true;
	
	#region Initialisation
	
	void Awake() {
		if (bodyRenderer == null) bodyRenderer = renderer;
		// Fewer than two options leaves nothing to cycle, so the component turns itself off.
		if (bodyRenderer == null || options.Length < 2) {enabled = false; return;}
		
		// The integer Range excludes its maximum, so this is always a valid index.
		if (randomTexture) currentTexNum = Random.Range(0, options.Length);	// pick a random option
		else if (currentTexNum < 0) currentTexNum = PlayerPrefs.GetInt("CarColour", 0);	// if we haven't specified a number use the saved one
		
		// Set up saved textures
		bodyRenderer.materials[materialIndex].SetTexture("_MainTex", options[currentTexNum].texture);
		if (!networked || transform.root.networkView.isMine) {
			// Set up material for new texture
			bodyRenderer.materials[materialIndex].SetTexture("_MainTex", options[currentTexNum].texture);
		}
	}
	
	void Start() {
		// Remote players are skipped only while connected; offline, every instance records
		// achievements.
		if (networked && Network.connections.Length > 0 && !transform.root.networkView.isMine) return; // only local player resets prefs/receives achievement
		if (resetPrefs) for (int i = 0; i < options.Length; i++) PlayerPrefs.DeleteKey("UsedCarColor_" + i);
		
		string usedColourKey = "UsedCarColor_" + currentTexNum;
		if (updateAchievementOnSpawn) {
			int numTimesTexUsed = PlayerPrefs.GetInt(usedColourKey, 0) + 1;
			PlayerPrefs.SetInt(usedColourKey, numTimesTexUsed);
			if (numTimesTexUsed == 1) AchievementTracker.Instance.IncrementAchievement("Car colours", 1, true);	// first time using this colour
			// The saved count keeps rising past 1000, but this achievement only counts the first
			// 1000 uses.
			if (numTimesTexUsed <= 1000) AchievementTracker.Instance.IncrementAchievement("Chameleon forever", 1, true);	// counts up to 1000 uses of this colour
		}
	}
	
	#endregion
	
	#region Changing textures
	
	public int CycleTexture(bool forward) {
		// Adding Length keeps the left operand non-negative, since C# % keeps the sign: going back
		// from 0 with 4 options gives (0 - 1 + 4) % 4 = 3.
		currentTexNum = (currentTexNum + (forward ? 1 : -1) + options.Length) % options.Length;
		bodyRenderer.materials[materialIndex].SetTexture("_MainTex", options[currentTexNum].texture);
		
		print("Changed texture of " + bodyRenderer.materials[materialIndex].name);
		return currentTexNum;
	}
	
	public int SetTexture(int texNum) {
		if (texNum < 0 || texNum >= options.Length) return currentTexNum;
		currentTexNum = texNum;
		
		SetTextureNow();
		return currentTexNum;
	}
	
	void SetTextureNow() {
		// Retries every 0.1 seconds until a renderer is assigned.
		if (!bodyRenderer) {
			Invoke("SetTextureNow", 0.1f);
			return;
		}
		bodyRenderer.materials[materialIndex].SetTexture("_MainTex", options[currentTexNum].texture);
	}
	
	#endregion
}
