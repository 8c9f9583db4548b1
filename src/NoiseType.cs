/*
 * Five noise kinds with implicit values 0 to 4.
 */
using UnityEngine;
using LibNoise;
using LibNoise.Unity;
using LibNoise.Unity.Generator;
using LibNoise.Unity.Operator;
 
public enum NoiseType {
    Perlin,Billow,RidgedMultifractal,Voronoi,Mix
}
