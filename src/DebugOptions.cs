/*
 * Holds switches for testing and publishes them through the static Instance in Awake. Outside
 * debug builds, Awake clears every switch, so the rest of the game reads them as false.
 */
using UnityEngine;

public class DebugOptions : MonoBehaviour
{
    [Header("Options")]
    public bool DisableBingo;
    public bool ForceNewBingoCard;
    public bool ForceCarrotArcs;
    public bool InfiniteCarrots;
    public bool UnlockAllBunnies;

    public static DebugOptions Instance;

    private void Awake()
    {
        if (!Debug.isDebugBuild)
        {
            DisableBingo = false;
            ForceNewBingoCard = false;
            ForceCarrotArcs = false;
            InfiniteCarrots = false;
            UnlockAllBunnies = false;
        }

        Instance = this;
    }
}
