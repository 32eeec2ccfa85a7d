/*
 * Picks which tutorial language to show from PlayerPrefs: English when englishClicked is 1, Hindi
 * when hindiClicked is 2.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public GameObject englishTutorial;
    public GameObject hindiTutorial;

    void Awake()
    {
        if(PlayerPrefs.GetInt("tutTrigger") == 1){
            englishTutorial.SetActive(false);
            hindiTutorial.SetActive(false);

        }
    }
    /// <summary>
    /// Start runs after Awake, so these checks can re-enable a tutorial that Awake hid.
    /// </summary>
    void Start()
    {
        if(PlayerPrefs.GetInt("englishClicked") == 1){
            englishTutorial.SetActive(true);
        }

        if(PlayerPrefs.GetInt("hindiClicked") == 2){
            hindiTutorial.SetActive(true);
        }
        
    }

    void Update()
    {
     }
}
