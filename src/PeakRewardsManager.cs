using UnityEngine;

/// <summary>
/// Which bunny waits at which peak: rewardBunnies[i] waits at the peak of mountain number
/// mountainIndices[i], counted from 1, the number the shop shows for it.
/// </summary>
public class PeakRewardsManager : MonoBehaviour
{
    public static PeakRewardsManager Instance;

    public int[] mountainIndices;
    public Bunny[] rewardBunnies;

    void Awake()
    {
        Instance = this;
    }
}
