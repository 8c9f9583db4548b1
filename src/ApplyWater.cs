/*
 * Colours a water mesh with a random hue and steps its complexity in Affect. Power -4 or lower
 * lowers complexity unless it is already 1, and positive power within 50 units raises 2 to 3. At 2
 * the water moves to y 15; at 1 it is deactivated and counted in annihilatedThings. Affect returns
 * false when no step applies.
 */
using UnityEngine;
using LibNoise.Unity;
using LibNoise.Unity.Generator;
using LibNoise.Unity.Operator;


public class ApplyWater : Affector
{

    public override void Start()
    {
        base.Start();

        Color randColor1 = new Color(Random.value, Random.value, Random.value);

        GetComponent<MeshRenderer>().material.color = randColor1 * 0.6f;
        GetComponent<MeshRenderer>().material.SetColor("_SpecColor", randColor1 * 0.9f);

    }
    public override bool Affect(int power, RaycastHit hit)
    {

        if (power <= -4 && complexity != 1)
        {
            complexity--;
        }
        else if (power > 0 && complexity == 2 && hit.distance < 50f)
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
                this.transform.position = new Vector3(0, 0, 0);
                this.transform.gameObject.SetActive(false);
                this.playerPower.annihilatedThings++;
                break;
            case 2:
                this.transform.position = new Vector3(0, 15, 0);
                break;
        }

        return true;

    }
}
