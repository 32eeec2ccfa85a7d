/*
 * Each button stores its language in PlayerPrefs, setting englishClicked 1 or hindiClicked 2 and
 * clearing the other, along with langPrefSet and skpLanguage. It then asks for the Menu scene and
 * shows loadingImage.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour {

        public GameObject loadingImage;
        public void OnClickToEnglish() {
        PlayerPrefs.SetInt("englishClicked",1);
        PlayerPrefs.SetInt("hindiClicked", 0);
        Application.LoadLevel("Menu");
        PlayerPrefs.SetInt("langPrefSet", 1);
        PlayerPrefs.SetInt("skpLanguage", 1);
        loadingImage.SetActive(true);
    }

        public void OnClickToHindi() {
        PlayerPrefs.SetInt("hindiClicked", 2);
        PlayerPrefs.SetInt("englishClicked", 0);
        Application.LoadLevel("Menu");
        PlayerPrefs.SetInt("langPrefSet", 1);
        PlayerPrefs.SetInt("skpLanguage", 1);
        loadingImage.SetActive(true);
    }
}
