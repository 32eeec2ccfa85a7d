/*
 * Checks every frame and shows newMPMenu once the MPActive preference is 1.
 */
using UnityEngine;

public class TempActive : MonoBehaviour
{
    public GameObject newMPMenu;
    void Start()
    {
        
    }

    void Update()
    {
        if(PlayerPrefs.GetInt("MPActive") == 1){
            newMPMenu.SetActive(true);
        }
    }
}
