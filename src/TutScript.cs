/*
 * Shows the steering tutorial object as soon as the scene starts.
 */
using UnityEngine;

public class TutScript : MonoBehaviour
{
    public GameObject steerTut;
    void Start()
    {
        steerTut.SetActive(true);
    }

    void Update()
    {
        
    }
}
