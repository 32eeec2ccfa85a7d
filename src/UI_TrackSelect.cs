using UnityEngine;

/// <summary>
/// Immediate-mode track picker over mobileTracks. It shows only while trackGUI is true, which
/// OnEnable sets when enableWhenActive is on and ActivateTrackSelection can set or clear. Arrow
/// buttons and the two public step methods move selectedTrack and store the chosen track's name
/// under the Track pref.
/// </summary>
public class UI_TrackSelect : MonoBehaviour {

    public TrackInfo[] mobileTracks;
    public TrackInfo[] webplayerTracks;
    public Texture2D previous;
    public Texture2D next;
    public bool enableWhenActive;
    public GameObject StartButton;
    public GameObject track2NotSelected;
    public GameObject track3NotSelected;

    private bool trackGUI = false;
    private TrackInfo[] tracks;
    public int selectedTrack = 0;
    private GUIStyle trackBtns;
    private GUIStyle arrowGUI;
    private Rect labelRect;
    private Rect prevRect;
    private Rect nextRect;
    private Rect trackRect;
    public GameObject bg1;
    public GameObject bg2;
    public bool showTitle = true;

    // Use this for initialization
    void Start () {
        selectedTrack = 0;
        tracks = mobileTracks;
        // All rects are fractions of the screen size, taken once at Start.
        labelRect = new Rect(Screen.width * 0.25f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.2f);
        prevRect = new Rect(Screen.width * 0.08f, Screen.height * 0.4f, Screen.width * 0.12f, Screen.height * 0.2f);
        nextRect = new Rect(prevRect);
        nextRect.x = Screen.width * 0.8f;
        trackRect = new Rect(Screen.width * 0.05f, Screen.height* 0.095f, Screen.width * .9f, Screen.height*.9f);
        arrowGUI = new GUIStyle();
	}

    void OnEnable()
    {
        if (enableWhenActive)
        {
            trackGUI = true;
        }
    }

    public void ActivateTrackSelection(bool isActive)
    {
        trackGUI = isActive;
    }

    private int labelFontSize = 0;

    void Update () {
        // The style is fetched once GUIsetup is ready. The label font size is copied, and
        // labelFontSize keeps twice that value.
        if(trackBtns == null && GUIsetup.isInitialized)
        {
            trackBtns = GUIsetup.skin.GetStyle("Track select");
            trackBtns.fontSize = labelFontSize = GUIsetup.skin.label.fontSize;
            labelFontSize *= 2;
        }
    }

    void OnGUI()
    {
        if (trackGUI == false) return;

        GUI.skin = GUIsetup.skin;
        // An arrow is drawn only when a step that way exists, which keeps selectedTrack within
        // 0..Length-1. Going back shows bg2, and going forward shows bg1.
        if (selectedTrack > 0 && GUI.Button(prevRect, previous,arrowGUI))
        {
            selectedTrack--;
            bg1.SetActive(false);
            bg2.SetActive(true);
        }
        if (selectedTrack < tracks.Length - 1 && GUI.Button(nextRect, next, arrowGUI))
        {
            selectedTrack++;
            bg1.SetActive(true);
            bg2.SetActive(false);
        }
        GUI.Label(trackRect, tracks[selectedTrack].picture, trackBtns);
        // The pref is rewritten on every GUI pass, so it always holds the visible track.
        PlayerPrefs.SetString("Track", tracks[selectedTrack].trackName);
        if (showTitle && tracks.Length > 1)
        {
        }
    }
	
    public void ChangeTrackNow()
    {
        if (trackGUI == false) return;

        // The index stops at the last track, but the highlight objects switch even when it cannot
        // move.
        if (selectedTrack < tracks.Length - 1)
        {
            selectedTrack++;
        }

        track2NotSelected.SetActive(false);
        track3NotSelected.SetActive(true);
	
        PlayerPrefs.SetString("Track", tracks[selectedTrack].trackName);
        if (showTitle && tracks.Length > 1)
        {
        }
    }	
    public void ShowPrevTrackNow()
    {
        if (trackGUI == false) return;


        if (selectedTrack > 0)
        {
            selectedTrack--;
        }

        track2NotSelected.SetActive(true);
        track3NotSelected.SetActive(false);

        PlayerPrefs.SetString("Track", tracks[selectedTrack].trackName);
        if (showTitle && tracks.Length > 1)
        {
        }
    }
}
