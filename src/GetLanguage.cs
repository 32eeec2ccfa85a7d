/*
 * Start shows the English or the Hindi object from the flags that LanguageManager stores in
 * PlayerPrefs: englishClicked 1 or hindiClicked 2. If neither flag matches, both objects keep
 * their scene state; if both match, Hindi wins because it is checked last.
 */
using UnityEngine;

public class GetLanguage : MonoBehaviour {

        public GameObject englishLanguage;
        public GameObject hindiLanguage;
        public GameObject multiPlayEnglishLanguage;
        public GameObject multiPlayHindiLanguage;
        // Use this for initialization
        void Start () {

        ButtonManager();

    }

    public void ButtonManager() {
        if (PlayerPrefs.GetInt("englishClicked") == 1) {
            Debug.Log("SP Button has worked");
            englishLanguage.SetActive(true);
            hindiLanguage.SetActive(false);
        }
        if (PlayerPrefs.GetInt("hindiClicked") == 2) {
            Debug.Log("MP Button has worked");
            hindiLanguage.SetActive(true);
            englishLanguage.SetActive(false);
        }
    }
}
