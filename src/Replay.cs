/*
 * Declares a component whose Start and StartReplay methods do nothing.
 */
using UnityEngine;

public class Replay : MonoBehaviour 
{

	void Start () {
	
	}
	
	void StartReplay()
	{
		
	}
}
