/*
 * Coin slowdown for track 3. When the Driver enters, it slows time to 0.1 and shows the lap
 * display and coin pickup animations. When the Driver leaves, it restores speed and saves the
 * Track3Time flag, so later loads hide the coin and tutorial triggers in Awake.
 */
using UnityEngine;

public class coinTriggerT3 : MonoBehaviour
{
    public GameObject coinTrigger3;
    public static int cointrack3;
    public GameObject CanvasTrack3;
    public GameObject lapDisplay;
    public GameObject tutorialHolder;
    public GameObject tutTrigger_t3;
    public Animator coinWiperT3;
    public Animator textCoinAnimation;
    public Animator grayBackgroundT3Coin;

    void Awake()
    {
        if(PlayerPrefs.GetInt("Track3Time") == 1){
            coinTrigger3.SetActive(false);
            tutorialHolder.SetActive(false);
            tutTrigger_t3.SetActive(false);
        }
    }
    void Start()
    {
       // Reads TimeSlowCoin's static, so a coin taken on track 2 in this session hides this one
       // too.
       if(TimeSlowCoin.coinTimeTrigger == 1){
           coinTrigger3.SetActive(false);
       }
    }

    
    void Update()
    {
       
    }
    void OnTriggerEnter(Collider other){
        if(other.tag == "Driver" && PlayerPrefs.GetInt("Track3Time")==0){
            Debug.Log("Bla Bla Bla Bla");
            Time.timeScale = 0.1f;
            lapDisplay.SetActive(true);
            textCoinAnimation.gameObject.SetActive(true);
            grayBackgroundT3Coin.gameObject.SetActive(true);
            grayBackgroundT3Coin.Play("GrayBackground");
            textCoinAnimation.Play("CoinPickupTextAnimation");
            cointrack3 = 1;
        }
        // Runs for any collider entering, not only the Driver.
        tutorialHolder.SetActive(false);
    }
    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Driver")
        {
            Time.timeScale = 1f;
            coinTrigger3.SetActive(false);
            grayBackgroundT3Coin.gameObject.SetActive(false);
            PlayerPrefs.SetInt("Track3Time",cointrack3);
        }
    }

   
}
