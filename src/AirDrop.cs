/*
 * A MonoBehaviour whose Start and Update hooks are both empty.
 */
using UnityEngine;

[System.Serializable]
public class AirDrop : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
