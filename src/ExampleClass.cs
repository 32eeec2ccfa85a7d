/*
 * Shows a pit shop slideshow of three images, opened and closed by a button at the right edge.
 * While the shop is open, FixedUpdate moves imagedisp from 1 to 2 to 3 and back to 1 whenever
 * Time.fixedTime reaches timeToChange. OnGUI draws the current image, and clicking it also
 * advances the slideshow.
 */
using UnityEngine;

public class ExampleClass : MonoBehaviour
{
	public Texture2D pitshopimage, pitshopimage2, pitshopimage3;
	public Texture2D buttonimage;
	bool openshop = false;
	public GUIStyle buttonstyle;
	/// <summary>
	/// Fixed time of the next automatic change: 5 s ahead on opening, then 3 s after each change.
	/// </summary>
	float timeToChange;
	int imagedisp=1;

	void FixedUpdate () {
		if (openshop && Time.fixedTime >= timeToChange) {
			if (imagedisp == 3) {
				imagedisp = 1;
			} else {
				imagedisp ++;
			}
		timeToChange = Time.fixedTime + 3.0f;
		} 
		
	}
	void OnGUI (){
		// The button is a tenth of buttonimage's size; a 400x300 texture gives a 40x30 button, 100
		// pixels in from the right edge.
		if (GUI.Button (new Rect (Screen.width - 100, Screen.height / 2 - 50, buttonimage.width / 10, buttonimage.height / 10), buttonimage, buttonstyle)) {
			if (openshop == false) {
				timeToChange = Time.fixedTime + 5.0f;
				openshop = true;
			} else {
				if (openshop == true) {
					openshop = false;
				}
			}
		}
		if (openshop){
			if (imagedisp == 1){
				// Each image is drawn at four fifths of its size, centred horizontally and 20
				// pixels below the vertical centre.
				if (GUI.Button (new Rect (Screen.width/2 - pitshopimage.width*2/5, Screen.height/2 - pitshopimage.height * 2 / 5 + 20, pitshopimage.width * 4 / 5, pitshopimage.height * 4 / 5), pitshopimage)) {
					imagedisp = 2;
					// A click adds 2 s only when fewer than 2 s remain, so an automatic change
					// does not follow a manual one at once; 1 s left becomes 3 s.
					if (timeToChange < Time.fixedTime + 2.0f) {
						timeToChange += 2.0f;
					}
				}
			}
			if (imagedisp == 2){
				if (GUI.Button (new Rect (Screen.width/2 - pitshopimage2.width*2/5, Screen.height/2 - pitshopimage2.height * 2 / 5 + 20, pitshopimage2.width * 4 / 5, pitshopimage2.height * 4 / 5), pitshopimage2)) {
					imagedisp = 3;
					if (timeToChange < Time.fixedTime + 2.0f) {
						timeToChange += 2.0f;
					}
				}
			}
			if (imagedisp == 3){
				if (GUI.Button (new Rect (Screen.width/2 - pitshopimage3.width*2/5, Screen.height/2 - pitshopimage3.height * 2 / 5 + 20, pitshopimage3.width * 4 / 5, pitshopimage3.height * 4 / 5), pitshopimage3)) {
					imagedisp = 1;
					if (timeToChange < Time.fixedTime + 2.0f) {
						timeToChange += 2.0f;
					}
				}
			}
		}
	}
}
