/*
 * Plays this GameObject's AudioSource whenever PlaySwooshSFX is called.
 */
using UnityEngine;

public class PlaySwoosh : MonoBehaviour
{
    public void PlaySwooshSFX()
    {
        GetComponent<AudioSource>().Play();
    }
}
