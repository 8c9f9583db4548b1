/*
 * Turns the object toward the main camera every frame, keeping it upright unless full is set.
 */
using UnityEngine;

public class FacePlayer : MonoBehaviour {
	Transform player;
	public bool full;
	
	void Start () {
		player = Camera.mainCamera.transform;
	}
	
	void Update () {
		Vector3 pos = player.transform.position;
		if(!full)
			pos.y = transform.position.y;
		transform.LookAt(pos);
	}
}
