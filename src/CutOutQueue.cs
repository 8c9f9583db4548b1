using System;
using UnityEngine;

/// <summary>
/// Assignes a custom RenderQueue to a object, that is initially set to the AlphaTest queue in its material.
/// Assigning a higher value makes the object render afterwards and therfore avoids some z-artifacts on not-solid objects.
/// This replacement component is used because using a higher RenderQueue from within the material script it 
/// would also effect the rendering of shadows. The transparent part of objects CastShadow in AlphaTest.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class CutOutQueue : MonoBehaviour
{
    /// <summary>
    /// Custom RenderQueue assigned to the material upon awake. If left blank nothing is assigned.
    /// </summary>
    [SerializeField]
    protected Int32[] m_queues = new int[] { 3000 };


    protected void Awake()
    {
        Material[] mats = renderer.materials;
        for( int i = 0; i < mats.Length && i < m_queues.Length; ++i)
        {
            mats[i].renderQueue = m_queues[i];
        }
    }
}
