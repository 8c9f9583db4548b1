/*
 * Steers a rigidbody across the horizontal plane, either toward a random point in a 2000-unit
 * square or toward a followed Transform. Affect changes its complexity between 3, 2 and 1, and
 * each level sets different mass, gravity, texture, color and speed. At complexity 1 it only
 * drifts upward. Once player power is below -2, it flees when the player is within 100 units.
 */
using UnityEngine;

public class SphereBehavior : Affector {
	public Vector3 targetLocation;
	public float forceSize = 15.0f;
	public float maxSpeed = 20.0f;
	public Transform target;
	public float followForceSize = 30.0f;
	public float followMaxSpeed = 30.0f;
	Color naturalColor = Color.black;
	bool fleeing = false;
	Texture tmpTexture;
	// Use this for initialization
	public override void Start () {
		base.Start();
		// Random.value lies in [0,1], so x and z fall in [-1000,1000); for example 0.25 maps to
		// -500.
		targetLocation = new Vector3(Random.value*2000.0f-1000.0f, 0, Random.value*2000.0f-1000.0f);
		// Complexity is set after base.Start, so this starting value of 3 wins.
		complexity = 3;
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		Vector3 thisLocation = transform.position;
		// Zeroing y makes every distance below horizontal only.
		thisLocation.y = 0;
		// Complexity 1 has gravity off, so the upward push lifts it until the rigidbody sleeps.
		if (complexity <= 1) {
			if (!rigidbody.IsSleeping()) {
				rigidbody.AddForce(Vector3.up);
			}
			return;
		}
		if (playerPower.power < -2) {
			Vector3 targetDirection = (player.position - transform.position);
			bool seesPlayer = false;
			RaycastHit seesPlayerHit;
			// While the ray succeeds, the target is reset each frame to 200 units straight away
			// from the player on the horizontal.
			if (targetDirection.magnitude < 100.0f && Physics.Raycast(transform.position,targetDirection, out seesPlayerHit, 100.0f, ~0)) {
				fleeing = true;
				seesPlayer = true;
				targetDirection = targetDirection.normalized;
				targetDirection.y = 0;
				targetLocation = transform.position + -1.0f*targetDirection * 200.0f;
			} 
			// Losing sight ends fleeing and picks a fresh random point.
			if (fleeing && !seesPlayer) {
				fleeing = false;
				targetLocation = new Vector3(Random.value*2000.0f-1000.0f, 0, Random.value*2000.0f-1000.0f);
			}
		}
		float forceSize = fleeing ? followForceSize : this.forceSize;
		if (target) {
			targetLocation = target.position;
			targetLocation.y = 0;
			if ((targetLocation-thisLocation).magnitude < 10) {
				// Inside 10 units the force scales linearly: at 5 units, 15*5/10 = 7.5.
				forceSize = forceSize * (targetLocation-thisLocation).magnitude/10.0f;
			}
		} else if ((targetLocation-thisLocation).magnitude < 40) {
			targetLocation = new Vector3(Random.value*2000.0f-1000.0f, 0, Random.value*2000.0f-1000.0f);
		}
		Vector3 forceDir = (targetLocation-thisLocation).normalized;
		// When slowing down to change direction, keep the same direction while slowing down.
		float dot = Vector3.Dot(forceDir, rigidbody.velocity.normalized);
		// A push is given when moving away from the target (dot < 0) or when under the speed cap.
		// The cap is followMaxSpeed while following or fleeing.
		if (dot < 0 || rigidbody.velocity.magnitude < ((target||fleeing) ? followMaxSpeed : maxSpeed)) {
			// The force acts 0.5 behind and 1 above center with 15 extra up, so it both lifts and
			// tips the body.
			Vector3 pos = transform.position + forceDir * -0.5f + new Vector3(0,1,0);
			Vector3 dir = forceDir * forceSize + new Vector3(0,15,0);
			rigidbody.AddForceAtPosition(dir,pos);
		}
	}
	
	public override bool Affect (int power, RaycastHit hit) {
		// Only hits within 50 count. Any negative power takes 3 to 2, only power below -2 takes 2
		// to 1, and positive power takes 2 back to 3. Anything else returns false with no change,
		// so PlayerPower does not count it.
		if (power < 0 && complexity == 3 && hit.distance < 50) {
			complexity--;
		} else if (power < -2 && complexity == 2 && hit.distance < 50) {
			complexity--;
		} else if (power > 0 && complexity == 2 && hit.distance < 50) {
			complexity++;
		} else {
			return false;
		}
		switch (complexity) {
		case 1:
			// Color is saved here so level 2 can restore it; a black naturalColor means nothing
			// was saved.
			tmpTexture = GetComponent<Renderer>().material.mainTexture;
			naturalColor = renderer.material.color;
			rigidbody.mass = 0.1f;
			rigidbody.useGravity = false;
			renderer.material.color = new Color(1.0f,1.0f,1.0f,0.5f);
			break;
		case 2:
			// The texture is stored before clearing so level 3 can put it back.
			tmpTexture = GetComponent<Renderer>().material.mainTexture;
			GetComponent<Renderer>().material.mainTexture = null;
			if (naturalColor != Color.black) renderer.material.color = naturalColor;
			rigidbody.mass = 8.0f;
			maxSpeed = 10.0f;
			rigidbody.useGravity = true;
			targetLocation = new Vector3(Random.value*2000.0f-1000.0f, 0, Random.value*2000.0f-1000.0f);
			break;
		case 3:
			GetComponent<Renderer>().material.mainTexture = tmpTexture;
			maxSpeed = 20.0f;
			rigidbody.mass = 0.5f;
			targetLocation = new Vector3(Random.value*2000.0f-1000.0f, 0, Random.value*2000.0f-1000.0f);
			break;
		}
		return true;
	}
}
