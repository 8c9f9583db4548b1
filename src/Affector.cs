/*
 * Abstract base for objects that the player's power acts on. Start caches the main camera's
 * transform and its PlayerPower. Update calls the subclass's Affect with power -4 and an empty hit
 * whenever the object leaves the ±1050 x/z square or falls below y -80, unless complexity is 1.
 */
using UnityEngine;


public abstract class Affector : MonoBehaviour
{

    public abstract bool Affect(int power, RaycastHit hit);

    protected Transform player;
    protected PlayerPower playerPower;
    public int complexity = 4;

    public virtual void Start()
    {

        this.player = Camera.mainCamera.transform;
        this.playerPower = this.player.GetComponent<PlayerPower>();
    }


    public virtual void Update()
    {

        if (complexity != 1)
        {

            if (transform.position.x < -1050 || transform.position.x > 1050 || transform.position.z < -1050 || transform.position.z > 1050)
            {
                this.Affect(-4, new RaycastHit());
            }

            if (transform.position.y < -80)
            {
                this.Affect(-4, new RaycastHit());
            }

            

        }

    }

}
