using UnityEngine;

/// <summary>
/// One background layer of the ParallaxCamera: the pivot its strips hang from, their material and
/// how fast the layer drifts.
/// </summary>
[System.Serializable]
public class BackgroundParallax
{
    public Transform pivot;
    public Material material;
    public float speed;
}
