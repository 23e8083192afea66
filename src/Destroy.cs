using UnityEngine;

/// <summary>
/// Both handlers are empty, so entering this object's trigger does nothing.
/// </summary>
public class Destroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider col)
	{
	}
	void Update () {
	}
}
