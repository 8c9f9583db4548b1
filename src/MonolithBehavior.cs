/*
 * Runs the monolith's scripted tutorial as one coroutine that writes messages to a child TextMesh
 * and plays its AudioSource as stages change. Stages are keyed on PlayerPower.power going 0, -1,
 * -2, -3, -4. Each wait ends either on a flag or when power leaves the stage's value. Update sets
 * clicked and nearCube, and WelcomeTrigger sets nearObilisk. After the last stage the coroutine
 * simplifies every Affector under "Affected" and shows the elapsed minutes.
 */
using UnityEngine;
using System.Collections;

public class MonolithBehavior : MonoBehaviour {
	Transform player;
	PlayerPower playerPower;
	
	public bool clicked;
	public bool nearCube;
	public bool nearObilisk;
	public bool minimizedCube;
	// Use this for initialization
	void Start () {
		// The player is the main camera's transform, so PlayerPower must be on the camera object.
		player = Camera.mainCamera.transform;
		playerPower = player.GetComponent<PlayerPower>();
		StartCoroutine(Progress());
	}
	
	IEnumerator Progress() {
		// Each stage first checks power, so a stage whose value has already passed is skipped,
		// though the sound before later stages still plays.
		if (playerPower.power == 0) {
			GetComponentInChildren<TextMesh>().text = "Come";
			// The flag is cleared before waiting so an earlier trigger entry cannot skip the
			// greeting; WelcomeTrigger sets it.
			nearObilisk = false;
			while(!nearObilisk && playerPower.power == 0) {
				yield return null;
			}
		}
		GetComponent<AudioSource>().Play();
		
		if (playerPower.power == 0) {
			yield return new WaitForSeconds(0.5f);
			GetComponentInChildren<TextMesh>().text = "Welcome";
			yield return new WaitForSeconds(4.5f);
			GetComponentInChildren<TextMesh>().text = "Reach out to me";
			clicked = false;
			while(!clicked && playerPower.power == 0) {
				yield return null;
			}
			GetComponentInChildren<TextMesh>().text = "Good";
			yield return new WaitForSeconds(2.0f);
			GetComponentInChildren<TextMesh>().text = "I have given you power";
			// Granting power -1 is what lets PlayerPower.Update start applying clicks to
			// Affectors.
			player.GetComponent<PlayerPower>().power = -1;
			yield return new WaitForSeconds(4.0f);
			
			GetComponentInChildren<TextMesh>().text = "Seek a Red Menace";
			// nearCube is set by the sphere cast in Update once clicked is true.
			nearCube = false;
			while(!nearCube && playerPower.power == -1) {
				yield return null;
			}
			GetComponentInChildren<TextMesh>().text = "Good";
			yield return new WaitForSeconds(2.0f);
			GetComponentInChildren<TextMesh>().text = "Reach out to the Menace";
			minimizedCube = false;
			// This wait also ends when PlayerPower moves -1 to -2 after five successful Affect
			// calls, so the player can bypass minimizing the cube.
			while(!minimizedCube && playerPower.power == -1) {
				yield return null;
			}
			GetComponentInChildren<TextMesh>().text = "Precisely";
			yield return new WaitForSeconds(2.0f);
			GetComponentInChildren<TextMesh>().text = "The menace is minimized";
			yield return new WaitForSeconds(3.0f);
		}
		if (playerPower.power == -1) {
			GetComponentInChildren<TextMesh>().text = "Continue and experiment";
			while(playerPower.power == -1) {
				yield return null;
			}
		}
		
		GetComponent<AudioSource>().Play();
		if (playerPower.power == -2) {
			GetComponentInChildren<TextMesh>().text = "Congratulations";
			yield return new WaitForSeconds(4.0f);
			GetComponentInChildren<TextMesh>().text = "You can now do more";
			yield return new WaitForSeconds(4.0f);
			GetComponentInChildren<TextMesh>().text = "The sky is the limit";
			while(playerPower.power == -2) {
				yield return null;
			}
		}
		GetComponent<AudioSource>().Play();
		if (playerPower.power == -3) {
			GetComponentInChildren<TextMesh>().text = "The world resists.\n       Minimalize";
			while(playerPower.power == -3) {
				yield return null;
			}
		}
		GetComponent<AudioSource>().Play();
		if (playerPower.power == -4) {
			GetComponentInChildren<TextMesh>().text = "The final steps";
			yield return new WaitForSeconds(5.0f);
			GetComponentInChildren<TextMesh>().text = "Think big";
			// Besides a power change, the nukedTerrain flag on PlayerPower ends this final stage.
			while(playerPower.power == -4 && !playerPower.nukedTerrain) {
				yield return null;
			}
		}
		
		GetComponent<AudioSource>().Play();
		GetComponentInChildren<TextMesh>().text = "It is done";
		yield return new WaitForSeconds(4.0f);
		GetComponentInChildren<TextMesh>().text = "Don't you feel better now?";
		yield return new WaitForSeconds(4.0f);
		
		// Affect(-4) is called three times per affector with a default hit, whose distance is 0.
		// For a SphereBehavior at complexity 3 the first call drops it to 2, the second to 1, and
		// the third returns false. The 0.1 s wait staggers the affectors.
		foreach (Affector affector in GameObject.Find("Affected").transform.GetComponentsInChildren<Affector>()) {
			affector.Affect(-4,new RaycastHit());
			affector.Affect(-4,new RaycastHit());
			affector.Affect(-4,new RaycastHit());
			yield return new WaitForSeconds(0.1f);
		}
		
		// Time.time counts seconds since startup and the cast truncates, so 754 s gives 754/60 =
		// 12.57, shown as 12 Minutes.
		GetComponentInChildren<TextMesh>().text = " Minimized.\n  Simplified.\nIn "+((int)(Time.time/60.0f))+" Minutes";
		GameObject.Find("WispText").renderer.enabled = true;
	}
	
	public void Update() {
		// A left click whose ray first hits this monolith's own collider sets clicked; clicks on
		// anything else are ignored.
		if (!clicked && Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit)) {
				if (hit.collider.gameObject == gameObject) {
					clicked = true;
				}
			}
		} else if (clicked && !nearCube) {
			// After the click, a radius-50 sphere is swept 1 unit along world forward from the
			// player, on the Cubes layer only. The first hit carrying CubeBehavior sets nearCube
			// and stops further casts.
			RaycastHit[] hits = Physics.SphereCastAll(player.position, 50.0f, Vector3.forward, 1.0f, 1 << LayerMask.NameToLayer("Cubes"));
			foreach (RaycastHit hit in hits) {
				if (hit.collider.GetComponent<CubeBehavior>()) {
					nearCube = true;
					break;
				}
			}
		}
	}
}
