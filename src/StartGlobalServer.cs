/*
 * Decides at scene start whether this process is the dedicated server, either from a -server
 * command-line argument or from a GameLobby already marked isTheServer. If it is, the frame rate
 * is capped at twice the network send rate and every object in deleteIfServer is destroyed. For
 * example, a send rate of 15 gives 30 frames per second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StartGlobalServer : MonoBehaviour
{
    public GameLobby gameLobby;
    [System.NonSerialized]
    public static bool isGlobalServer;
    public GameObject[] deleteIfServer;

    public virtual IEnumerator Start()
    {
        // Static, so it survives scene loads: later scenes skip the wait and the argument scan.
        if (isGlobalServer)
        {
            Application.targetFrameRate = (int)(Network.sendRate * 2);
            for (int i = 0; i < deleteIfServer.Length; i++)
                Destroy(deleteIfServer[i]);
            yield break;
        }
        // Waits one frame at a time until GUIsetup is initialized.
        while (!GUIsetup.isInitialized)
            yield return null;
        string[] clargs = System.Environment.GetCommandLineArgs();
        bool startServer = false;
        for (int i = 0; i < clargs.Length; i++)
            if (clargs[i] == "-server")
                startServer = true;
        if (startServer && gameLobby != null)
        {
            gameLobby.isTheServer = true;
            gameLobby.gameObject.SetActive(true);
        }
        if (gameLobby != null && gameLobby.isTheServer)
        {
            Application.targetFrameRate = (int)(Network.sendRate * 2);
            print("Frame rate: " + Application.targetFrameRate);
            isGlobalServer = true;
            for (int i = 0; i < deleteIfServer.Length; i++)
                Destroy(deleteIfServer[i]);
        }
    }
}
