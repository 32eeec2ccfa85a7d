/*
 * When the Driver enters, turns the first trigger off and the second on; when any collider leaves,
 * turns endGameTriggerOff off.
 */
using UnityEngine;

public class Track2EndGameMenu : MonoBehaviour
{
    public GameObject firstTriggerOff;
    public GameObject secondTriggerOn;
    public GameObject endGameTriggerOff;
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.tag == "Driver"){
            firstTriggerOff.SetActive(false);
            secondTriggerOn.SetActive(true);
        }
    }

    void OnTriggerExit(Collider col){
        endGameTriggerOff.SetActive(false);
    }
}
