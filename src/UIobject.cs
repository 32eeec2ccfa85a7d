using UnityEngine;

/// <summary>
/// Turns touches, from the raycast in UImaster or from its own GUITexture, into start, hold and
/// release calls on its I_UIfunction children.
/// </summary>
public class UIobject : MonoBehaviour {
    private I_UIfunction[] uiFunctions;
    private Camera cam;
    private bool isTouching = false;
    private bool wasTouching = false;
    private Vector3 lastTouchPos;

	// Use this for initialization
	void Start () {
        // Also gathers inactive children; every collider moves to layer 5 so the UImaster raycast
        // finds it.
        uiFunctions = GetComponentsInChildren<I_UIfunction>(true);
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
            c.gameObject.layer = 5;
	}

    public void TouchRegister(Vector3 position) {
        isTouching = true;
        lastTouchPos = position;
	}

	// Update is called once per frame
	void Update () {
        // The GUITexture path only runs while the pointer is over this object's screen rectangle.
        if (!guiTexture || guiTexture.GetScreenRect().Contains(Input.mousePosition) == false)
            return;

        // A press there registers a touch as the UImaster raycast does, and LateUpdate turns it
        // into start, hold and release.
        if (Input.GetMouseButton(0))
            TouchRegister(Input.mousePosition);
	}

    // since the UIobject will likely be the last to be touched or released, check for these cases in LateUpdate
    private void LateUpdate() {
        // Compares this frame's touch (raycast or GUITexture) with the last frame's to know whether
        // the touch began, goes on, or was let go.
        if (isTouching && !wasTouching) {
            foreach (I_UIfunction i in uiFunctions) {
                i.OnTouchStart(lastTouchPos);
            }
        }
        else if (isTouching) {
            foreach (I_UIfunction i in uiFunctions) {
                i.OnTouch(lastTouchPos);
            }
        }
        else if (wasTouching && !isTouching) {
            foreach (I_UIfunction i in uiFunctions) {
                i.OnTouchRelease();
            }
        }

        wasTouching = isTouching;
        // Cleared every frame; UImaster has to register the touch again each frame while the
        // button is held.
        isTouching = false;
    }
}
