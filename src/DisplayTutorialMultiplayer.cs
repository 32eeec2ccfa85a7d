/*
 * Keeps references to two plane objects; its lifecycle methods do nothing.
 */
using UnityEngine;

public class DisplayTutorialMultiplayer : MonoBehaviour
{
	public GameObject plane1;
	public GameObject plane2;

	void Awake()
	{	
	}

	void Start()
	{

	}

	void Update()
	{

	}
}
