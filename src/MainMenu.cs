using UnityEngine;

/// <summary>
/// Opens the online menus by name and draws the back button they share. The menus reach it
/// through SP.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public static MainMenu SP;

	// Set by the join menu when the server type is "MobileLocal".
	[System.NonSerialized]
	public static bool localPlay;

	public Texture backButton;
	// show is set while the server type menu is open; the back button is drawn while
	// showBackButton is set, even with no menu open (after logging out).
	public bool show;
	public bool showBackButton;

	void Awake()
	{
		SP = this;
	}

	public void OpenMenu(string menuName)
	{
		OpenMenu(menuName, false);
	}

	// The flag goes to the join menu, where it means quickplay.
	public void OpenMenu(string menuName, bool quickplay)
	{
		print("Opening " + menuName);
		if (menuName == "server type")
		{
			SelectServer selectServer = (SelectServer)FindObjectOfType(typeof(SelectServer));
			selectServer.enabled = true;
			selectServer.EnableThisShit();
		}
		else if (menuName == "multiplayer-join")
		{
			JoinMenu joinMenu = (JoinMenu)FindObjectOfType(typeof(JoinMenu));
			joinMenu.enabled = true;
			joinMenu.EnableMenu(quickplay);
		}
		else if (menuName == "multiplayer-host")
		{
			GameLobby gameLobby = (GameLobby)FindObjectOfType(typeof(GameLobby));
			gameLobby.enabled = true;
			gameLobby.EnableLobby(true);
		}
	}

	// Forgets the saved login, so DBhandler no longer logs in by itself.
	public void LogOut()
	{
		PlayerPrefs.DeleteKey("playerName");
		PlayerPrefs.DeleteKey("Password");
		print("Logged out");
	}

	void OnGUI()
	{
		if (!showBackButton || !backButton || !GUIsetup.isInitialized) return;
		GUI.skin = GUIsetup.skin;
		Rect backButtonRect = new Rect(Screen.width * 0.05f, Screen.height * 0.8f, Screen.height * 0.15f * backButton.width / backButton.height, Screen.height * 0.15f);
		// Back leaves the online menus: the server type menu closes and the button goes.
		if (GUI.Button(backButtonRect, backButton, GUIsetup.skin.GetStyle("Back button")))
		{
			SelectServer selectServer = (SelectServer)FindObjectOfType(typeof(SelectServer));
			selectServer.DisableThisShit(false);
		}
	}
}
