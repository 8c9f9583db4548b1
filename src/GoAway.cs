/*
 * Hides its game object six seconds after it starts, using a coroutine.
 */
using UnityEngine;
using System.Collections;

public class GoAway : MonoBehaviour {

	
	void Start () {
		StartCoroutine(Progress());
	}
	
	private IEnumerator Progress() {
		yield return new WaitForSeconds (6);
		gameObject.SetActive(false);
	}
}
