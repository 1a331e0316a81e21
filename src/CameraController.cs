using UnityEngine;

/// <summary>
/// Follows the bunny, looking ahead and down the way it goes, and zooms out on later mountains.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    public static CameraController Instance;

    /// <summary>
    /// Where the camera stands from the bunny: ahead of it and above, so the next platforms show.
    /// </summary>
    public static readonly Vector3 DefaultDownhillOffsetFromBunny = new Vector3(4f, 4f, -10f);

    private const float FOLLOW_SPEED = 4f;
    private const float ZOOM_SPEED = 2f;

    private Camera attachedCamera;
    private float defaultSize;
    private float targetSize;

    public Transform Transform { get { return transform; } }

    /// <summary>
    /// The width of the world the camera shows at its default size.
    /// </summary>
    public float MinimumWidth { get { return 2f * defaultSize * attachedCamera.aspect; } }

    void Awake()
    {
        Instance = this;
        attachedCamera = GetComponent<Camera>();
        defaultSize = attachedCamera.orthographicSize;
        targetSize = defaultSize;
    }

    void LateUpdate()
    {
        Vector3 target = PlayerController.instance.Transform.position + DefaultDownhillOffsetFromBunny;
        transform.position = Vector3.Lerp(transform.position, target, FOLLOW_SPEED * Time.deltaTime);
        attachedCamera.orthographicSize = Mathf.MoveTowards(attachedCamera.orthographicSize, targetSize, ZOOM_SPEED * Time.deltaTime);
    }

    public void ResetCamera()
    {
        targetSize = defaultSize;
        attachedCamera.orthographicSize = defaultSize;
        transform.position = GameManager.Instance.playerStartPosition + DefaultDownhillOffsetFromBunny;
    }

    public void OnNewMountainInPlay(Mountain mountain)
    {
        // The zoom of the first peak, of the second, and of the third for every one after.
        float zoomPercentage = mountain.MountainIndex <= 0 ? WorldManager.FIRST_PEAK_ZOOM_PERCENTAGE :
            mountain.MountainIndex == 1 ? WorldManager.SECOND_PEAK_ZOOM_PERCENTAGE : WorldManager.THIRD_PEAK_ZOOM_PERCENTAGE;
        // A negative percentage widens the view.
        targetSize = defaultSize * (1f - zoomPercentage);
    }
}
