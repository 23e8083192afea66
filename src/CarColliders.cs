using UnityEngine;



public class CarColliders : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Anything not tagged "Ground" counts as a crash, so normal driving contact never triggers
	/// crash effects.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		if( col.gameObject.tag != "Ground" )
		{
			GetComponent<CarVisuals>().CarCollide();
		}
		Debug.Log( "CarCollide" + col.gameObject.name );
	}

	// Update is called once per frame
	void Update () {
	
	}
}
