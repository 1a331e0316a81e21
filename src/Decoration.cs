/*
 * Tags a scene object with its decoration type and an outline object.
 */
using UnityEngine;

public class Decoration : MonoBehaviour {

    [Header("Type")]
    public DecorationType decorationType;

    [Header("References")]
    public GameObject decorationOutline;
}
