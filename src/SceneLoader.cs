using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour {

    public bool asyncLoad;
    public Texture loadingIcon;
    public Text scenePorgressText;
    public bool sceneBundleSucceed = false;
    /// <summary>
    /// Sized from screen height so the icon stays square, placed near the bottom-right corner;
    /// computed once at Start, as the engine allows no screen reads at construction, so later
    /// resolution changes are not picked up.
    /// </summary>
    private Rect loadingRect;
    private float rotation;

    public float m_CurrentValue;
    public AudioSource thisSource;

    public string[] sceneList = {"Track2", "Track3"};

	// Use this for initialization
	void Start () 
    {
        loadingRect = new Rect(Screen.width - Screen.height * 0.125f, Screen.height * 0.875f, Screen.height * 0.1f, Screen.height * 0.1f);
    }

    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {

    }

    public void LoadNextScene()
    {
        if (asyncLoad)
        {
            // Relies on build order: the next scene is the current build index plus one.
            Application.LoadLevelAsync(Application.loadedLevel + 1);
        }
        else
        {
            Application.LoadLevel(Application.loadedLevel + 1);

        }
    }

    public void PlaySwoosh()
    {
        thisSource.PlayOneShot(thisSource.clip);

    }

    public void LoadScene(string sceneName)
    {
        
        if (asyncLoad)
        {
            // The scene name must match a scene included in the build settings.
            Application.LoadLevelAsync(sceneName);
        }
            else
        {
        
            Application.LoadLevel(sceneName);

        }
    }

    void OnGUI()
    {
        if (Application.isLoadingLevel)
        {
            // Uses unscaled time so the icon keeps spinning at half a turn per second even while
            // the time scale is slowed or zero.
            GUIUtility.RotateAroundPivot(Time.unscaledTime * 180f, loadingRect.center);
            GUI.DrawTexture(loadingRect, loadingIcon);
        }
    }
}
