using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

/// <summary>
/// Empty behaviour; it only pulls in the mobile ads namespaces and does nothing per frame.
/// </summary>
public class fagdg : MonoBehaviour {



    void Start () {

}


// Update is called once per frame
void Update () {

}


}
