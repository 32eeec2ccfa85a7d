using UnityEngine;

/// <summary>
/// Prints or logs the screen name in the inspector field "input".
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
        else if( GoogleAnalyticsV3.instance )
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
