/*
 * Flies a rigidbody camera with WASD forces and mouse-look, records first movement and first look
 * to pick on-screen hints, and ends control with a Monolith message when the camera falls below
 * -80 or goes more than 50 units past the ±1000 square.
 */
using UnityEngine;

public class FlyCamera : MonoBehaviour {
	public bool hasMoved;
	public bool hasLooked;
	
	float mainSpeed = 100.0f; //regular speed

	float camSens = .25f;

	private Vector3 lastMouse = new Vector3(255, 255, 255); //kind of in the middle of the screen, rather than at the top (play)
	
	float totalRun = 1.0f;
	
	public bool canMove = true;
	

	void Update () {
		// lastMouse holds last frame's mouse position. Vertical motion becomes pitch and
		// horizontal motion becomes yaw, scaled by 0.25, so a 40-pixel move to the right adds 10
		// degrees of yaw.
		lastMouse = Input.mousePosition - lastMouse ;
		lastMouse = new Vector3(-lastMouse.y * camSens, lastMouse.x * camSens, 0 );
		lastMouse = new Vector3(transform.eulerAngles.x + lastMouse.x , transform.eulerAngles.y + lastMouse.y, 0);
		if (Input.GetMouseButton(1) || Input.GetKey(KeyCode.LeftShift)) {
			if(Input.GetKey(KeyCode.LeftShift))
				hasLooked = true;
			transform.eulerAngles = lastMouse;
			//Mouse  camera angle done.  
		}
		// The position is stored every frame, so pressing the look button does not cause a jump.
		lastMouse = Input.mousePosition;
		//Keyboard commands
		Vector3 p = GetBaseInput();
			totalRun = Mathf.Clamp(totalRun * 0.5f, 1f, 1000f);

			p = p * mainSpeed;
		
		
		// Drag is 0 while thrusting and 1 when idle, which brakes the camera.
		if( p != Vector3.zero && canMove) {
			rigidbody.drag = 0;
			p = p * Time.deltaTime;
			hasMoved = true;
			// Input is turned into the camera's facing direction, and force is only added below
			// speed 50.
			p = transform.TransformDirection(p);
			if(rigidbody.velocity.magnitude < 50) {
				rigidbody.AddForce(p*50);
			}
		} else {
			rigidbody.drag = 1;
		}
		
		// Past 5 units beyond the border drag is removed, so the camera keeps drifting.
		if(transform.position.x < -1000-5 || transform.position.x > 1000+5 || transform.position.z < -1000-5 || transform.position.z > 1000+5)
			rigidbody.drag = 0;
		
		if(transform.position.x < -1000-50 || transform.position.x > 1000+50 || transform.position.z < -1000-50 || transform.position.z > 1000+50) {
			GameObject.Find("Monolith").GetComponentInChildren<TextMesh>().text = "That is suboptimal";
			GameObject.Find("Monolith").GetComponentInChildren<TextMesh>().fontSize = 800;			canMove = false;
		}
		if(transform.position.y < -80) {
			GameObject.Find("Monolith").GetComponentInChildren<TextMesh>().text = "You potato...";
			GameObject.Find("Monolith").GetComponentInChildren<TextMesh>().fontSize = 800;
			canMove = false;
		}
	}

	/// <summary>
	/// Opposite keys cancel, and diagonals are not normalized (length √2).
	/// </summary>
	private Vector3 GetBaseInput() { //returns the basic values, if it's 0 than it's not active.
		Vector3 p_Velocity = new Vector3();
		if (Input.GetKey (KeyCode.W)){
			p_Velocity += new Vector3(0, 0 , 1);
		}
		if (Input.GetKey (KeyCode.S)){
			p_Velocity += new Vector3(0, 0 , -1);
		}
		if (Input.GetKey (KeyCode.A)){
			p_Velocity += new Vector3(-1, 0 , 0);
		}
		if (Input.GetKey (KeyCode.D)){
			p_Velocity += new Vector3(1, 0 , 0);
		}
		return p_Velocity;
	}
	
	public void OnCollisionEnter(Collision c) {
		
	}
	
	/// <summary>
	/// Shows one hint at a time: movement first, then looking.
	/// </summary>
	public void OnGUI() {
		if(!hasMoved) {
			GUI.Label( new Rect(Screen.width/2-50, Screen.height-100, 100, 30), "Move: AWSD" );
		}
		else if(!hasLooked) {
			GUI.Label( new Rect(Screen.width/2-150, Screen.height-100, 300, 30), "Look: Hold Right Mouse Button OR Left Shift" );
		}
	}
}
