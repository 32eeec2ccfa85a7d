/*
 * Empty component: Start and the notification handler have no bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneSignalScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
    }
}
