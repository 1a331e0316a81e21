using UnityEngine;

/// <summary>
/// The copy of a reward bunny waiting on a mountain's peak. Landing on that peak claims it: the bunny is
/// owned from then on and the peak reward screen names it.
/// </summary>
public class PeakSkin : MonoBehaviour
{
    private Mountain mountain;
    private Bunny bunny;

    public void Initialize(Mountain mountain, bool faceLeft)
    {
        this.mountain = mountain;
        bunny = GetComponent<Bunny>();

        Vector3 position = mountain.PeakPlatform.transform.position;
        position.y += PlayerController.HEIGHT_ABOVE_PLATFORM;
        transform.position = position;
        transform.rotation = faceLeft ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.identity;
    }

    public void Claim()
    {
        PlayerDataManager.Instance.SetBunnyOwnership(bunny.bunnyId, true);
        UIManager.Instance.ShowPeakRewardUI(bunny.bunnyName);
        mountain.OnSkinClaimed();

        Destroy(gameObject);
    }
}
