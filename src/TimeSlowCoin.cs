/*
 * Slows the game to a tenth of normal speed while the Driver passes a coin trigger and plays the
 * coin pickup animations. On exit it saves the "coinSlow" flag, so later loads hide the trigger in
 * Awake. The static coinTimeTrigger is shared with coinTriggerT3.
 */
using UnityEngine;

public class TimeSlowCoin : MonoBehaviour
{
   public GameObject coinTrigger;
   public GameObject greyBGTrack2;
   public Animator wiperForCoin;
   public Animator coinText;
   public Animator grayBackgroundT2Coin;
   /// <summary>
   /// Static so coinTriggerT3.Start can read it; it is set to 1 on the first Driver entry.
   /// </summary>
   public static int coinTimeTrigger = 0;

   private void Awake() {
       if(PlayerPrefs.GetInt("coinSlow") == 1){
           coinTrigger.SetActive(false);

       }
   }

   void Start()
    {
       // Also hides this trigger when the track 3 coin was already taken in this session.
       if(coinTriggerT3.cointrack3 == 1){
           coinTrigger.SetActive(false);
       }
    }

    
    void Update()
    {
        
    }
    void OnTriggerEnter(Collider other)
    {
        
        if(other.tag == "Driver" && PlayerPrefs.GetInt("coinSlow")==0){
            Debug.Log("You enterd timeSlow for coins");
            Time.timeScale = 0.1f;
            coinText.gameObject.SetActive(true);
            greyBGTrack2.SetActive(true);
            grayBackgroundT2Coin.Play("Track2Anim");
            coinText.Play("CoinPickupTextAnimation");
            coinTimeTrigger = 1;

        }
        
    }
    void OnTriggerExit(Collider other){
     
     if(other.tag == "Driver"){
         Time.timeScale = 1f;
         coinTrigger.SetActive(false);
         PlayerPrefs.SetInt("coinSlow",coinTimeTrigger);
     }
   }

    
}
