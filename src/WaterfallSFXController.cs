/*
 * Plays the waterfall sound wherever the waterfall is moved: Awake caches the components and
 * publishes the instance, and each reposition moves the source and starts its sound again.
 */
using UnityEngine;

public class WaterfallSFXController : MonoBehaviour
{
    public static WaterfallSFXController instance;
    
    private Transform transform;
    private AudioSource audioSource;

    void Awake()
    {
        instance = this;
        CacheComponents();
    }

    void CacheComponents()
    {
        transform = GetComponent<Transform>();
        audioSource = GetComponent<AudioSource>();
    }
    
    public void OnWaterfallRepositioned(Vector3 newPosition)
    {
        // Depth is copied from the player, x comes from the waterfall, and y is raised by 2.4.
        newPosition.z = PlayerController.instance.Transform.position.z;
        newPosition.y += 2.4f; // slightly above terrain
        transform.position = newPosition;
        audioSource.Play();
    }
}
