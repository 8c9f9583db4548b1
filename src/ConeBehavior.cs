/*
 * Flies a physics cone toward random points 100–120 high within ±1000 x/z, turning to face its
 * target each frame. At complexity 3 it follows another free cone on the "Cones" layer. While
 * playerPower.power is below -2, it instead targets the player whenever a raycast within 300 units
 * reaches the player, with four times the follow force and speed. Affect steps complexity for hits
 * within 50 units: at 2 the cone floats without gravity, and at 1 it falls under gravity and is no
 * longer steered. Hitting the terrain picks a new point, and hitting the player above complexity 1
 * pushes the player away.
 */
using UnityEngine;

public class ConeBehavior : Affector
{

    public Vector3 targetLocation;
    public Transform target;

    public float forceSize = 10;
    public float maxSpeed = 20;

    public float followForceSize = 20;
    public float followMaxSpeed = 30;

    public float preferredHeight = 85;
    public float targetHeightMin = 100;
    public float targetHeightMax = 120;

    private Transform nose;

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // x and z are uniform in -1000..1000, and the height lies between targetHeightMin and
        // targetHeightMax.
        targetLocation = new Vector3(Random.value * 2000 - 1000, Random.Range(targetHeightMin, targetHeightMax), Random.value * 2000 - 1000);
        // Starts at 3, overriding the base default of 4.
        this.complexity = 3;

        nose = gameObject.GetComponentInChildren<Transform>();
    }


    // Update is called once per frame

    public override void Update()
    {

        base.Update();

        if (this.complexity <= 1)
        {
            if (!this.rigidbody.IsSleeping())
            {
                this.rigidbody.AddForce(Vector3.zero);
            }
            return;
        }

        Vector3 location = this.transform.position;


        // While the player's power is below -2, the cone-pairing logic is skipped. The cone keeps
        // its current target unless a ray toward the player within 300 units hits the player's
        // transform, which makes the player the target.
        if (playerPower.power < -2)
        {
            Vector3 relativePos = player.position - this.transform.position;

            bool close = false;
            RaycastHit hit;

            if (relativePos.magnitude < 300 && Physics.Raycast(this.transform.position, relativePos, out hit, 300, ~0))
            {
                // The cone turns cyan when the ray hits anything in range, whether or not it is
                // the player.
                this.renderer.material.color = Color.cyan;
                if (hit.collider.transform == player)
                {
                    close = true;
                    target = player;
                }
            }

        }
        else
        {
            if (complexity < 3 && target)
            {
                target = null;
                targetLocation = new Vector3(Random.value * 2000 - 1000, Random.Range(targetHeightMin, targetHeightMax), Random.value * 2000 - 1000);
            }

            if (complexity >= 3 && target == null)
            {

                RaycastHit[] hitColliders = Physics.SphereCastAll(transform.position, 300, Vector3.up, 1, 1 << LayerMask.NameToLayer("Cones"));

                foreach (RaycastHit coll in hitColliders)
                {

                    ConeBehavior tBehavior = coll.collider.GetComponent<ConeBehavior>();
                    if (tBehavior != null && tBehavior.complexity >= 3 && tBehavior != this && tBehavior.target == null)
                    {
                        this.target = tBehavior.transform;
                        break;
                    }

                }

            }

            // Once the power is back at -2 or above, a player target is dropped, as is a cone that
            // has fallen below complexity 3.
            if (target && (target == player || target.GetComponent<ConeBehavior>().complexity < 3))
            {
                target = null;
                this.targetLocation = new Vector3(Random.value * 2000 - 1000, Random.Range(targetHeightMin, targetHeightMax), Random.value * 2000 - 1000);
            }
        }

  
        // With the defaults the force is 80 toward the player, 20 toward another cone, and 10 when
        // wandering.
        float forceSize = target == player ? this.followForceSize * 4 : target ? this.followForceSize : this.forceSize;

        if (target)
        {
            this.targetLocation = target.position;
            // Within 20 units of the target the force shrinks linearly; for example, at 10 units
            // it is halved.
            if ((this.targetLocation - location).magnitude < 20.0f)
            {
                forceSize *= (this.targetLocation - location).magnitude / 20.0f;
            }

        }
        else if ((this.targetLocation - location).magnitude < 20.0f)
        {
            // A reached wander point is replaced.
            this.targetLocation = new Vector3(Random.value * 2000 - 1000, Random.Range(targetHeightMin, targetHeightMax), Random.value * 2000 - 1000);
        }

        Vector3 targetDir = (this.targetLocation - location).normalized;

        // A dot below 0.8 means the velocity points more than about 37 degrees off target, so
        // force is applied even above the speed cap to turn the cone. At rest the normalised
        // velocity is zero, so the dot is 0 and force is applied.
        float dot = Vector3.Dot(targetDir, this.rigidbody.velocity.normalized);

        if (dot < 0.8f || this.rigidbody.velocity.magnitude < (target == player ? this.followMaxSpeed * 4 : target ? this.followMaxSpeed : this.maxSpeed))
        {
            
            Vector3 force = targetDir * forceSize;
            
            this.rigidbody.AddForceAtPosition(force, this.nose.position);
        }

        // Each frame the cone rotates a Time.deltaTime fraction of the way toward facing the
        // target, using its current up as the up hint.
        Quaternion targetRotation = Quaternion.LookRotation(this.targetLocation - this.transform.position, this.transform.up);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, Time.deltaTime);

    }

    public override bool Affect(int power, RaycastHit hit)
    {

        // Within 50 units, any negative power lowers 3 to 2, -3 or lower lowers 2 to 1, and
        // positive power raises 2 to 3. Complexity 1 is final, and the method returns false when
        // no step applies.
        if (power < 0 && complexity == 3 && hit.distance < 50.0f)
        {
            complexity--;
        }
        else if (power < -2 && complexity == 2 && hit.distance < 50.0f)
        {
            complexity--;
        }
        else if (power > 0 && complexity == 2 && hit.distance < 50.0f)
        {
            complexity++;
        }
        else
        {
            return false;
        }

        switch (complexity)
        {
            case 1:
                GetComponent<Renderer>().material.color = Color.white;
                // Gravity is restored and rotation is unfrozen, so the cone falls, and the early
                // return in Update stops all steering.
                this.rigidbody.useGravity = true;
                this.rigidbody.constraints = RigidbodyConstraints.None;
                break;
            case 2:
                GetComponent<Renderer>().material.color = Color.grey;
                // The cone hovers without gravity, and physics rotation is frozen.
                this.rigidbody.useGravity = false;
                this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                break;
            case 3:
                GetComponent<Renderer>().material.color = Color.green;
                break;
        }

        return true;


    }

    public void OnCollisionEnter(Collision c)
    {

        // The terrain is recognised by its object name.
        if (c.gameObject.name == "Terrain")
        {
            targetLocation = new Vector3(Random.value * 2000 - 1000, Random.Range(targetHeightMin, targetHeightMax), Random.value * 2000 - 1000);
        }
        else if (c.transform == this.player && complexity > 1)
        {

            // Pushes the player with an impulse of 300 against the contact normal, applied at the
            // first contact point.
            player.rigidbody.AddForceAtPosition(c.contacts[0].normal * -300, c.contacts[0].point, ForceMode.Impulse);
        }

    }

}
