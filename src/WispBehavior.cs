/*
 * Moves like SphereBehavior, wandering to random points or following a target, but with no fleeing
 * or complexity changes. Affect always returns false, so clicks never count toward PlayerPower
 * progress.
 */
using UnityEngine;

public class WispBehavior : Affector {
	public Vector3 targetLocation;
	public float forceSize = 150.0f;
	public float maxSpeed = 20.0f;
	public Transform target;
	public float followForceSize = 30.0f;
	public float followMaxSpeed = 30.0f;
	// Use this for initialization
	public override void Start () {
		base.Start();
		// Each channel is 0.2 to 1.2, and the child light gets half that color.
		GetComponent<Light>().color = new Color(Random.value+0.2f, Random.value+0.2f, Random.value+0.2f);
		transform.GetChild(0).GetComponent<Light>().color = GetComponent<Light>().color * 0.5f;
		Color color = GetComponent<Light>().color;
		color.a = .4f;
		// The mesh uses the light color with alpha 0.4.
		transform.GetComponentInChildren<MeshRenderer>().material.color = color;
		targetLocation = new Vector3(Random.value*2000.0f-1000.0f, 0, Random.value*2000.0f-1000.0f);
		complexity = 3;
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		Vector3 thisLocation = transform.position;
		thisLocation.y = 0;
		// The default force of 150 is ten times the sphere's, which lets a wisp turn sharply.
		float forceSize = this.forceSize;
		if (target) {
			targetLocation = target.position;
			targetLocation.y = 0;
			if ((targetLocation-thisLocation).magnitude < 10) {
				forceSize = forceSize * (targetLocation-thisLocation).magnitude/10.0f;
			}
		} else if ((targetLocation-thisLocation).magnitude < 40) {
			targetLocation = new Vector3(Random.value*2000.0f-1000.0f, 0, Random.value*2000.0f-1000.0f);
		}
		Vector3 forceDir = (targetLocation-thisLocation).normalized;
		// When slowing down to change direction, keep the same direction while slowing down.
		float dot = Vector3.Dot(forceDir, rigidbody.velocity.normalized);
		// The cap is followMaxSpeed when following, otherwise maxSpeed.
		if (dot < 0 || rigidbody.velocity.magnitude < ((target) ? followMaxSpeed : maxSpeed)) {
			Vector3 pos = transform.position + forceDir * -0.5f + new Vector3(0,1,0);
			Vector3 dir = forceDir * forceSize + new Vector3(0,15,0);
			rigidbody.AddForceAtPosition(dir,pos);
		}
	}
	
	public override bool Affect (int power, RaycastHit hit) {
		return false;
	}
}
