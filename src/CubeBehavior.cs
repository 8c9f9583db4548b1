/*
 * Drives a physics cube that wanders the ground plane toward random points in a 2000-unit square,
 * or follows a nearby full-complexity cube, and fires a pushing beam at the player while player
 * power is below -2. Affect lets the player's power raise or lower complexity between 1 and 3 and
 * recolors the cube; Update reads that level to pick the behavior.
 */
using UnityEngine;

public class CubeBehavior : Affector {
		public Vector3 targetLocation;
		public Transform target;
		private GameObject beam;
		private Vector3 beamOffset;
		public float forceSize = 15;
		public float maxSpeed = 20;
		public float followForceSize = 30;
		public float followMaxSpeed = 30;
		public Color normalColor = Color.red;

		public override void Start () {
			base.Start();
			// Picks a random point in [-1000, 1000) on X and Z at ground height.
			targetLocation = new Vector3(Random.value*2000-1000, 0, Random.value*2000-1000);
			complexity = 3;
		}
		
		// Update is called once per frame
		public override void Update () {
			base.Update();
			
			// At complexity 1 or less the cube is inert: the beam is hidden, the color is restored
			// and there is no steering.
			if(complexity <= 1) {
				if(beam) {
					beam.SetActive(false);
				}
				if(!rigidbody.IsSleeping()) {
					rigidbody.AddForce(Vector3.zero);
				}
				if(renderer.material.color != normalColor) {
					renderer.material.color = normalColor;
				}
				return;
			}
			// Distances are taken on the XZ plane only, so height never affects arrival.
			Vector3 thisXZ = transform.position;
			thisXZ.y = 0;

			if(complexity < 3 && target) {
				target = null;
				targetLocation = new Vector3(Random.value*2000-1000, 0, Random.value*2000-1000);
			}
			
			if(complexity >= 3 && target == null) {
				RaycastHit[] hits;
				// A radius-300 sphere swept 1 unit upward on the Cubes layer serves as a proximity
				// query.
				hits = Physics.SphereCastAll (transform.position, 300, Vector3.up, 1, 1 << LayerMask.NameToLayer("Cubes") );
				foreach(RaycastHit hit in hits) {
					CubeBehavior other = hit.collider.GetComponent<CubeBehavior>();
					// The first match wins: a cube at full complexity, not this one, and not
					// already following another.
					if(other != null && other.complexity >= 3 && other != this && other.target == null) {
						target = other.transform;
						break;
					}
				}
			}
			if(target && target.GetComponent<CubeBehavior>().complexity < 3) {
				target = null;
				targetLocation = new Vector3(Random.value*2000-1000, 0, Random.value*2000-1000);
			}

			float thisForceSize = target ? followForceSize : forceSize;
						
			if(target) {
				targetLocation = target.position;
				targetLocation.y = 0;
				// Within 10 units the force scales with distance: at 5 units with followForceSize
				// 30, the force is 15.
				if((targetLocation-thisXZ).magnitude < 10) {
					thisForceSize = thisForceSize * ( (targetLocation - thisXZ).magnitude/10 );
				}
			}
			else if((targetLocation-thisXZ).magnitude < 10) {
				targetLocation = new Vector3(Random.value*2000-1000, 0, Random.value*2000-1000);
			}
			
			Vector3 moveTowards = (targetLocation - thisXZ).normalized;
			
			// Force is only added below the speed cap; nothing brakes above it.
			if(rigidbody.velocity.magnitude < ( target ? followMaxSpeed : maxSpeed ) ) {
				// The push lands half a unit behind and one unit above the center, so it tips the
				// cube forward, and a constant upward 15 is added.
				Vector3 torquePosition = transform.position + moveTowards*-.5f +new Vector3(0,1,0);
				Vector3 force = moveTowards * thisForceSize + new Vector3(0,15,0);
				rigidbody.AddForceAtPosition ( force, torquePosition );
			}
			
			if(playerPower.power < -2) {
				Vector3 toPlayer = player.position - transform.position;
				renderer.material.color = normalColor;
				bool fired = false;
				RaycastHit hit;
				// The raycast hits all layers up to 100 units, and the beam fires only if its
				// first hit is the player, which requires line of sight.
				if(toPlayer.magnitude < 100 && Physics.Raycast( transform.position, toPlayer, out hit, 100, -1) && hit.collider.transform == player) {
						fired = true;
						renderer.material.color = Color.red+Color.yellow;
						if(!beam) {
							beam = GameObject.Instantiate( Resources.Load("Beam") ) as GameObject;
							beam.transform.parent = transform;
							beam.transform.localPosition = Vector3.zero;
						}
						LineRenderer laser = beam.GetComponent<LineRenderer>();
						if(!beam.activeSelf) {
							beam.SetActive(true);
							// A new offset of length 0.5 is drawn only when the beam is
							// reactivated, not every frame.
							beamOffset = new Vector3(Random.value-.5f, Random.value-.5f, Random.value-.5f).normalized * .5f;
						}
						Vector3 relHitPoint = hit.point - transform.position;
						laser.SetPosition(0, transform.position);
						laser.SetPosition(1, transform.position + relHitPoint.normalized*(relHitPoint.magnitude+1) + beamOffset);
						player.rigidbody.AddForceAtPosition(toPlayer.normalized*18, hit.point);
				}
				if(!fired && beam && beam.activeSelf) {
					beam.SetActive(false);
				}
			}
			
		}
		
	/// <summary>
	/// Returns true only when complexity changed, and only for hits closer than 50. Negative power
	/// lowers 3 to 2 and sets the Monolith flag, 2 to 1 needs power -3 or less, and positive power
	/// raises 1 to 2 to 3.
	/// </summary>
	public override bool Affect(int power, RaycastHit hit ) {
		if(power < 0 && complexity == 3 && hit.distance < 50) {
			GameObject.Find("Monolith").GetComponent<MonolithBehavior>().minimizedCube = true;
			complexity--;
		}
		else if(power <= -3 && complexity == 2 && hit.distance < 50) {
			complexity--;
		}
		else if(power > 0 && complexity == 2 && hit.distance < 50) {
			complexity++;
		}
		else if(power > 0 && complexity == 1 && hit.distance < 50) {
			complexity++;
		}
		else return false;
		// normalColor is stored so Update can restore it after the beam tint.
		switch(complexity) {
			case 1:
				normalColor = Color.white;
				GetComponent<Renderer>().material.color = Color.white;
				break;
			case 2:
				normalColor = Color.gray;
				GetComponent<Renderer>().material.color = Color.gray;
				break;
			case 3:
				normalColor = Color.red;
				GetComponent<Renderer>().material.color = Color.red;
				break;
		}
		return true;
	}
}
