using UnityEngine;
using LibNoise.Unity.Operator;
using LibNoise.Unity;
using LibNoise.Unity.Generator;

public class ApplySky : MonoBehaviour {

    // Use this for initialization
	void Start () {
        GetComponent<Camera>().backgroundColor = Color.white;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
