/*
 * Holds an inspector-assigned array of prefab transforms for other components to read.
 */
using UnityEngine;

public class PrefabsHolder : MonoBehaviour {

	public Transform[] prefabs;

}
