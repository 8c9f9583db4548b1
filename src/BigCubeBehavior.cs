/*
 * Drives a physics cube that wanders toward random points on the ±1000 x/z plane and, at
 * complexity 3, follows another free cube nearby. Each Update picks or drops a target, then pushes
 * the rigidbody with a force applied above and behind its centre, which tips the cube toward the
 * target with an upward kick. Affect steps complexity between 1 and 3 for hits within 50 units,
 * and it resizes and recolours the cube. At 1, Update stops steering it.
 */
using UnityEngine;

public class BigCubeBehavior : Affector
{

    public Vector3 targetLocation;
    public Transform target;

    public float forceSize = 100;
    public float maxSpeed = 10;

    public float upForce = 90;
    public float spikeUpForce = 120;

    public float followForceSize = 30;
    public float followMaxSpeed = 30;

    public float size = 50;

    // Use this for initialization
    public override void Start()
    {

        base.Start();

        // x and z are each uniform in -1000..1000; y is 0 because distances are measured in the
        // ground plane.
        this.targetLocation = new Vector3(Random.value * 2000 - 1000, 0, Random.value * 2000 - 1000);
        // Starts at 3, overriding the base default of 4.
        this.complexity = 3;
    }


    public override void Update()
    {
        base.Update();

        
        Vector3 location = this.transform.position;
        location.y = 0;

        if (complexity <= 1)
        {
            if (!this.rigidbody.IsSleeping())
            {
                this.rigidbody.AddForce(Vector3.zero);
            }
            return;
        }

        if (complexity < 3 && target)
        {
            target = null;
            this.targetLocation = new Vector3(Random.value * 2000 - 1000, 0, Random.value * 2000 - 1000);
        }

        if (complexity >= 3 && target == null)
        {

            // Sweeps a 300-unit sphere 1 unit upward on the "BigCubes" layer. Only complexity-3
            // cubes that have no target of their own qualify.
            RaycastHit[] hitColliders = Physics.SphereCastAll(this.transform.position, 300, Vector3.up, 1, 1 << LayerMask.NameToLayer("BigCubes"));

            foreach (RaycastHit coll in hitColliders)
            {

                BigCubeBehavior tBehavior = coll.collider.GetComponent<BigCubeBehavior>();
                if (tBehavior != null && tBehavior.complexity >= 3 && tBehavior != this && tBehavior.target == null)
                {
                    target = tBehavior.transform;
                    break;
                }

            }

        }

        // Drops a target that has fallen below complexity 3 and picks a new wander point.
        if (target && target.GetComponent<BigCubeBehavior>().complexity < 3)
        {

            target = null;
            this.targetLocation = new Vector3(Random.value * 2000 - 1000, 0, Random.value * 2000 - 1000);
        }

        float forceSize = target ? followForceSize : this.forceSize;

        if (target)
        {
            this.targetLocation = target.position;
            this.targetLocation.y = 0;
            // Within 10 units the follow force scales with distance; for example, at 5 units it is
            // halved.
            if ((this.targetLocation - location).magnitude < 10.0f)
            {
                forceSize *= (this.targetLocation - location).magnitude / 10.0f;
            }

        }
        else if ((this.targetLocation - location).magnitude < 60.0f)
        {
            this.targetLocation = new Vector3(Random.value * 2000 - 1000, 0, Random.value * 2000 - 1000);
        }
        
        Vector3 targetDir = (this.targetLocation - location).normalized;

        // Force is applied only while the cube is under the speed cap, which is followMaxSpeed
        // when following and maxSpeed otherwise.
        if (this.rigidbody.velocity.magnitude < (target ? followMaxSpeed : maxSpeed))
        {

            // The force acts half a size behind the centre along the travel direction and one size
            // above it.
            Vector3 targetPos = this.transform.position + targetDir * -size / 2 + new Vector3(0, size, 0);
            // Below half of maxSpeed the stronger lift is used; with the defaults, under 5 units/s
            // the lift is 120 instead of 90.
            Vector3 force = targetDir * forceSize + new Vector3(0, this.rigidbody.velocity.magnitude < maxSpeed / 2 ? spikeUpForce : upForce, 0);


            this.rigidbody.AddForceAtPosition(force, targetPos);

        }

        if (playerPower.power < -2)
        {
            Vector3 relativePos = player.position - this.transform.position;

            bool close = false;

        }


    }

    /// <summary>
    /// Within 50 units, any negative power lowers 3 to 2, only -3 or lower lowers 2 to 1, and
    /// positive power raises 2 to 3. Complexity 1 is final, and the method returns false when no
    /// step applies.
    /// </summary>
    public override bool Affect(int power, RaycastHit hit)
    {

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
            // Each level sets both localScale and size, so the force offsets in Update follow the
            // cube's scale.
            case 1:
                GetComponent<Renderer>().material.color = Color.white;
                this.transform.localScale = new Vector3(30, 30, 30);
                this.size = 30;
                break;
            case 2:
                GetComponent<Renderer>().material.color = new Color(0.6f, 0.5f, 0.3f);
                this.transform.localScale = new Vector3(40, 40, 40);
                this.size = 40;
                break;
            case 3:
                GetComponent<Renderer>().material.color = new Color(0.5f, 0.25f, 0.0f);
                this.transform.localScale = new Vector3(60, 60, 60);
                this.size = 60;
                break;
        }

        return true;

    }

}
