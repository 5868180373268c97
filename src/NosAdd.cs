using UnityEngine;

public class NosAdd : MonoBehaviour {
	public GameObject noss;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// The pickup removes itself when anything tagged "Motor" enters its trigger.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Motor"){
			Destroy(gameObject);
		}
	}
}
