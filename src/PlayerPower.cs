using UnityEngine;

/// <summary>
/// Holds the current power stage and advances it after enough successful Affect calls while the
/// mouse is held.
/// </summary>
public class PlayerPower : MonoBehaviour {
	/**
	 * Key of Power
	 * -n: power to simplify things
	 * -1: click on a red menace to minimize it
	 * -2: click closer to minimize
	 * -3: hold to minimize
	 * -4: ?
	 *  n: power to complicate things
	 *  1: click on a green menace to maximize it
	 *  2: click closer to maximize
	 *  3: hold to maximize
	 *  4: eat monolith
	 */
	public int power = 0;
	public int appliedThisLevel = 0;
	public int annihilatedThings = 0;
	public bool monolithRemoved=false;
	public bool nukedTerrain = false;
	Transform wisp;
	Transform monolith;
	// Use this for initialization
	void Start () {
		wisp = GameObject.Find("Wisp").transform;
		monolith = GameObject.Find("Monolith").transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame the button is held, so one hold can apply power to many targets in
		// sequence.
		if (power != 0 && Input.GetMouseButton(0)) {
			Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit)) {
				Affector affector = hit.collider.GetComponent<Affector>();
				if (affector && affector.Affect(power,hit)) {
					appliedThisLevel++;
					if (power == -1 && appliedThisLevel >= 5) {
						power = -2;
						appliedThisLevel=0;
					} else if (power == -2 && appliedThisLevel >= 15) {
						power = -3;
						appliedThisLevel=0;
					} else if (power == -3 && appliedThisLevel >= 10) {
						power = -4;
						appliedThisLevel=0;
					} else if (power == -4 && annihilatedThings == 10) {
						power = -5;
					} else if (power == 1 && appliedThisLevel >= 5) {
						power = 2;
					} else if (power == 2 && appliedThisLevel >= 20) {
						power = 3;
					} else if (power == 3 && appliedThisLevel >= 30) {
						power = 4;
					} else if (power == 4 && monolithRemoved) {
						power = 5;
					}
				}
			}
		}
	}
}
