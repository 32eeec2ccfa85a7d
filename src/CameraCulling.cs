/*
 * Sets the camera's cull distance for layer 0, reassigning the whole array because Unity returns a
 * copy.
 */
using UnityEngine;

public class CameraCulling : MonoBehaviour {
    public float cullDistance = 200f;

	// Use this for initialization
	void Start () {
        float[] distances = camera.layerCullDistances;
        distances[0] = cullDistance;
        camera.layerCullDistances = distances;
	}

}
