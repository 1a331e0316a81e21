/*
 * Holds a terrain object's 2D collider and thickness as public fields.
 */
using UnityEngine;

public class TerrainAttributes : MonoBehaviour
{
    public Collider2D collider;
    public float thickness;
}
