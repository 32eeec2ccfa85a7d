/*
 * Pulses the object's x and y scale between 0.91 and 1.09.
 */
using UnityEngine;

public class animateThis : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
      transform.localScale = new Vector3(1+Mathf.Sin(4*Time.time)*0.09f,1+Mathf.Sin(4*Time.time)*0.09f,0);
    }
}
