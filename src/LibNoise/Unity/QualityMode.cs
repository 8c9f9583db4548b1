/*
 * Three quality levels with fixed integer values: Low 0, Medium 1, High 2.
 */
using UnityEngine;
using LibNoise;
using LibNoise.Unity.Generator;
using LibNoise.Unity.Operator;

namespace LibNoise.Unity
{
	public enum QualityMode
	{
		Low=0,
		Medium=1,
		High=2
	}
}
