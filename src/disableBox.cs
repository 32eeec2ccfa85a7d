/*
 * Hides the goToPittshop object when something calls the public ExitDialogBox method.
 */
using UnityEngine;

public class disableBox : MonoBehaviour
{
    public GameObject goToPittshop;
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }

    public void ExitDialogBox()
    {
        goToPittshop.SetActive(false);
    }
}
