/*
 * Draws the entry screen of the main menu on top of the MainMenu singleton. It offers a help
 * toggle, a button that switches to the MobileGlobal server list and opens the multiplayer-join
 * menu, and a log-out button. showMenu gates all drawing, together with GUIsetup being
 * initialized. EnableThisShit sets showMenu, DisableThisShit clears it, and both also set
 * MainMenu's show and back-button flags.
 */
using UnityEngine;

[System.Serializable]
public class SelectServer : MonoBehaviour
{
    public bool showMenu;
    private MainMenu mainMenuScript;
    private Rect freeRect;
    private Rect runsRect;
    private Rect logoutRect;
    private GUIStyle bigButtonStyle;
    public int playForRaceBucks;
    public int playForFree;
    public GameObject enableEnglish;
    public GameObject enableHindi;
    public GameObject sharebutton;
    public GameObject newBG;
    public bool showHelp;

    public virtual void Start()
    {
        mainMenuScript = MainMenu.SP;
        runsRect = new Rect(Screen.width * 0.25f, Screen.height * 0.45f,
            Screen.width * 0.5f, Screen.height * 0.15f);
        freeRect = new Rect(Screen.width * 0.25f, Screen.height * 0.5f,
            Screen.width * 0.5f, Screen.height * 0.15f);
        logoutRect = new Rect(Screen.width * 0.38f, Screen.height * 0.825f,
            Screen.width * 0.25f, Screen.height * 0.075f);
        // Uses a plain style if the skin isn't ready yet. OnGUI draws nothing before
        // initialization anyway, and then takes the skin's style.
        bigButtonStyle = (GUIsetup.isInitialized
            ? GUIsetup.skin.GetStyle("Big button")
            : new GUIStyle());
        // The share button stays hidden until the race button is pressed.
        sharebutton.SetActive(false);
    }

    public virtual void EnableThisShit()
    {
        showMenu = true;
        mainMenuScript.show = true;
        // The back button is shown only if MainMenu has one assigned.
        if (mainMenuScript.backButton) mainMenuScript.showBackButton = true;
    }

    public virtual void DisableThisShit(bool goingBack)
    {
        showMenu = false;
        mainMenuScript.show = false;
        // goingBack decides whether MainMenu keeps its back button visible after this menu closes.
        mainMenuScript.showBackButton = goingBack;
    }

    public virtual void OnGUI()
    {
        // Runs on every GUI pass, even while this menu is hidden, so MainMenu cannot stay
        // disabled.
        if (!mainMenuScript.enabled) mainMenuScript.enabled = true;
        if (!showMenu || !GUIsetup.isInitialized) return;
        GUI.skin = GUIsetup.skin;
        // Read again on each pass so the style always comes from the current skin.
        bigButtonStyle = GUIsetup.skin.GetStyle("Big button");
        // Both the width and the height come from Screen.width, so the toggle stays square on any
        // aspect ratio.
        showHelp = GUI.Toggle(new Rect(Screen.width * 0.9f, Screen.width * .025f, Screen.width * 0.075f, Screen.width * 0.075f), showHelp, "?", GUI.skin.button);
        // While the help text is open, neither button is drawn.
        if (showHelp)
        {
            GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.25f, Screen.width * 0.6f, Screen.height * 0.45f), "MivoLia(C$) are the principal currency of Belvaro Racing. You can buy MivoLia at shop.example, or earn them by challenging other players for their C$.\n\n" +
										  "You can also race against your friends for free. MivoLia can be won or earned in Quick Race.", GUI.skin.box);
        }
        else
        {
            if (GUI.Button(runsRect, "evtedex Race of CHAMPIONS", bigButtonStyle))
            {
                sharebutton.SetActive(true);
                newBG.SetActive(true);
                PlayerPrefs.SetInt("disable/enableRB", 1);
                // The language objects are hidden only when both prefs hold 2.
                if (PlayerPrefs.GetInt("englishClicked") == 2 && PlayerPrefs.GetInt("saveData") == 2)
                {
                    enableEnglish.SetActive(false);
                    enableHindi.SetActive(false);
                }
                if (GoogleAnalyticsV3.instance)
                    GoogleAnalyticsV3.instance.LogScreen("Play For MivoLia");
                // The host list is cleared only when the server type actually changes, so a list
                // from another type is not shown.
                if (!PlayerPrefs.GetString("serverType", "unNAmed").Equals("MobileGlobal"))
                {
                    MasterServer.ClearHostList();
                    PlayerPrefs.SetString("serverType", "MobileGlobal");
                }
                DisableThisShit(false);
                mainMenuScript.OpenMenu("multiplayer-join");
            }

            // Log out is not drawn in web player builds. DisableThisShit(true) keeps MainMenu's
            // back button visible afterwards.
            if (!Application.isWebPlayer && GUI.Button(logoutRect, "Log out"))
            {
                if (PlayerPrefs.GetInt("englishClicked") == 0 && PlayerPrefs.GetInt("saveData") == 2)
                {
                    enableEnglish.SetActive(false);
                    enableHindi.SetActive(false);
                }
                if (PlayerPrefs.GetInt("hindiClicked") == 0 && PlayerPrefs.GetInt("saveData") == 2)
                {
                    enableHindi.SetActive(false);
                    enableEnglish.SetActive(false);
                }
                mainMenuScript.LogOut();
                DisableThisShit(true);
            }
        }
    }

    public virtual void selectServerGUI(int id)
    {
    }
}
