/*
 * Handles a finish line. When finishLine is set and the Driver enters, it writes end-of-race flags
 * to PlayerPrefs and plays the EndGame animation. When the Driver leaves, it hides part of the
 * racing HUD.
 */
using UnityEngine;
using UnityEngine.UI;

public class Track4End : MonoBehaviour
{
    public bool finishLine;
    public GameObject restart;
    public GameObject mainMenu;
    public GameObject toMPMenu;
    public GameObject background;
    public GameObject dummyFake;
    public GameObject playerName;
    public GameObject camera;
    public GameObject hudMap;
    public GameObject hudBackground;
    public GameObject steeringWheelUI;
    public GameObject raceOver;
    public Animator endGame;
    public GameObject enableEndGame;

    void Start()
    {

    }

    void OnTriggerEnter(Collider col)
    {
        // With finishLine false, this object ignores the Driver on both enter and exit.
        if( finishLine == true )
        {
            if( col.tag == "Driver" )
            {
                PlayerPrefs.SetInt("EndOfRace", 1);
                PlayerPrefs.SetInt("DisplayForPos", 1);
                PlayerPrefs.SetInt("ForMulti", 0);
                endGame.Play("EndGame");
            }
        } 
    }

    void OnTriggerExit(Collider col)
    {
          if(finishLine == true)
          {
              if(col.tag == "Driver")
              {
                // Only these four of the referenced objects are hidden here.
                dummyFake.SetActive(false);
                steeringWheelUI.SetActive(false);
                playerName.SetActive(false);
                hudBackground.SetActive(false);
              }
          }
    }

    void Update()
    {

    }
}
