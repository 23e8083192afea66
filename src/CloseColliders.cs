/*
 * Handles triggers on a car: a "finish" trigger ends the game through GUIManager, and entering or
 * leaving a "close" trigger calls CarVisuals' CloseCornerIn or CloseCornerOut.
 */
using UnityEngine;

public class CloseColliders : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	void Update()
	{	}
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "finish")
			GUIManager.Instance.gameOver();
		if( col.gameObject.tag == "close" )
		{
			Debug.Log( "Collision " + gameObject.name );
			GetComponent<CarVisuals>().CloseCornerIn();
		}
	}
	void OnTriggerExit(Collider col)
	{
		if( col.gameObject.tag == "close" )
		{
			Debug.Log( "Collision " + gameObject.name );
			GetComponent<CarVisuals>().CloseCornerOut();
		}
	}
}
