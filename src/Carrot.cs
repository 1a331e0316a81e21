using UnityEngine;

/// <summary>
/// Base of the small and big carrots: collected when the bunny touches it, and credited only once.
/// </summary>
public class Carrot : MonoBehaviour
{
    /// <summary>
    /// Carrots credited for this one; the big carrot is worth as many as its burst sends to the counter.
    /// </summary>
    [SerializeField]
    protected int value = 1;

    private bool isCollected;

    /// <summary>
    /// Makes a pooled carrot collectable again.
    /// </summary>
    public virtual void Reset()
    {
        isCollected = false;
    }

    public virtual void OnCollected()
    {
        isCollected = true;

        // The saved total goes up at once; the in-game counter follows as the carrot reaches it.
        PlayerDataManager.Instance.Carrots += value;
        GameManager.Instance.carrotsCollected += value;
        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.CARROT);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!isCollected && other.CompareTag("Player"))
        {
            OnCollected();
        }
    }
}
