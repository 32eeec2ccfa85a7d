/*
 * Shows a tutorial when the Driver enters, choosing the touch or tilt animation from InputType,
 * and slows time to 0.05. Leaving restores normal speed and disables the trigger, so it fires
 * once.
 */
using UnityEngine;

public class TutorialTriggerScript : MonoBehaviour
{
    public Animator tutAnimator;
    public GameObject tutHolder;
    public GameObject tutTrigger;
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnTriggerEnter(Collider hit)
    {   
       
        if(hit.tag == "Driver")
        {
            tutHolder.SetActive(true);
            // Any other InputType value shows the holder with no animation played.
            if (PlayerPrefs.GetInt("InputType")== 0){
                print("touch");
                tutAnimator.Play("TutorialAnimation");
            } 
            else if(PlayerPrefs.GetInt("InputType")== 1){
                print ("tilt");
                tutAnimator.Play("TutorialTiltAnimation");
            }
            Time.timeScale = 0.05f;
           

        }
    }

    void OnTriggerExit(Collider hit)
    {
        if(hit.tag == "Driver")
        {
            Time.timeScale = 1f;
            tutTrigger.SetActive(false);
        }
    }

    
}
