using UnityEngine;

public class addRigidbody : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Gives objects tagged "rigidbody" physics when they enter this trigger, and only if they have
	/// no Rigidbody yet.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if( col.gameObject.tag == "rigidbody" )
		{
			Debug.Log( "Collision " + gameObject.name );
			if( !col.gameObject.rigidbody )
			{
				col.gameObject.AddComponent(typeof(Rigidbody));
				col.collider.isTrigger = false;

			}
		}
	}

}
