/*
 * Spins its object each frame by rotation, in degrees per second.
 */
using UnityEngine;

public class MC_AutoRotate : MonoBehaviour
{
    public Vector3 rotation;



    void Update()
    {
        transform.Rotate(rotation * Time.deltaTime);
    }
}
