/*
 * Declares a behaviour whose Start and Update methods are both empty.
 */
using UnityEngine;

public class disableMP : MonoBehaviour
{
    
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
