/*
 * Sets the parent monolith's nearObilisk when the object named "Main Camera" enters.
 */
using UnityEngine;

public class WelcomeTrigger : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.name == "Main Camera") {
			transform.parent.GetComponent<MonolithBehavior>().nearObilisk = true;
		}
	}
}
