using UnityEngine;

public class LightSwitching : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Runs only if Unity calls it by this exact name and signature; the light is taken from the
	/// colliding object itself.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		Light light = col.gameObject.GetComponent<Light>();
		if (col.gameObject.tag == "player") {
			light.enabled = true;
		}
	}
}
