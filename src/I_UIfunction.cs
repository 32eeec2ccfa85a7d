using UnityEngine;

/// <summary>
/// Something a UIobject does when touched. UIobject calls start, hold and release; a touch let go
/// while it is still on the object is a click.
/// </summary>
public abstract class I_UIfunction : MonoBehaviour {
	private bool isTouched = false;

	public virtual void OnTouchStart(Vector3 position) {
		isTouched = true;
	}

	public virtual void OnTouch(Vector3 position) {
	}

	public virtual void OnTouchRelease() {
		// UIobject also releases when the finger slides off the object; with the button still down
		// that is no click. The flag stops a second release from clicking twice.
		if (isTouched && !Input.GetMouseButton(0))
			OnClick();
		isTouched = false;
	}

	protected abstract void OnClick();
}
