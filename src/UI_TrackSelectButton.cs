using UnityEngine;

/// <summary>
/// On click, turns track selection off through a message to this GameObject.
/// </summary>
public class UI_TrackSelectButton : I_UIfunction {
    protected override void OnClick() {
        SendMessage("ActivateTrackSelection", false);
    }
}
