using UnityEngine;

/// <summary>
/// Prints the screen name in the inspector field "input" with the single- or multiplayer mode,
/// and logs it to analytics with the mode when one is set.
/// </summary>
public class analytics : MonoBehaviour
{
    public string input;
    void Start()
    {
        if( MutliplayerRaycastHolder.sp_clicked == 1 )
        {
            print(input + "- Single Player");
        }
        else if( MutliplayerRaycastHolder.sp_clicked == 0 )
        {
            print(input + "- Multi Player");
        }
        if( GoogleAnalyticsV3.instance )
        {
            if( MutliplayerRaycastHolder.sp_clicked == 1 )
            {
                GoogleAnalyticsV3.instance.LogScreen(input + "- Single Player");
            }
            else if( MutliplayerRaycastHolder.sp_clicked == 0 )
            {
                GoogleAnalyticsV3.instance.LogScreen(input + "- Multi Player");
            }
            else
            {
                GoogleAnalyticsV3.instance.LogScreen(input);
            }
        }
    }

    
    void Update()
    {
        
    }
}
