/*
 * Animates a decorative bunny that hops along a shared list of jump targets on one background
 * mountain. FixedUpdate cycles it through Idle, Squashing and Jumping, with each state's length
 * timed by stateToggleTime. Jump solves a ballistic arc whose slope copies the player's base jump
 * velocity, using the player's gravity scaled down. After the bunny lands on the last target, a
 * flag makes LateUpdate move it to the next mountain. Initialize must run after Awake and before
 * the first FixedUpdate.
 */
using UnityEngine;
public class BackgroundBunny : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Lifts the bunny above each target point; while squashing, this offset shrinks with the scale
    /// so the bunny stays on the ground.
    /// </summary>
    private const float VERTICAL_OFFSET_FROM_JUMP_TARGET = 0.036123f;
    private const float MIN_IDLE_TIME = 1f;
    private const float MAX_IDLE_TIME = 3f;
    private const float SQUASH_TIME = 2f;
    private Vector3 SQUASH_START_SCALE; // Initialized in Awake
    private const float SQUASH_END_SCALE = 0.33f;
    private const float GRAVITY_SCALE = 0.001f;
    #endregion
    #region Enums
    private enum BackgroundBunnyState
    {
        Idle,
        Jumping,
        Squashing
    }
    #endregion
    #region Variables
    private Transform transform;
    private int mountainIndex;
    private Transform mountainTransform;
    private int currentJumpTargetIndex;
    private Transform[] jumpTargetTransforms;
    private BackgroundBunnyState state;
    private float stateTime;
    /// <summary>
    /// Seconds the current state lasts; SetState fills it for Idle and Squashing, while Jump sets
    /// it itself just before switching to Jumping.
    /// </summary>
    private float stateToggleTime;
    private Vector3 velocity;
    private bool switchMountains;
    #endregion
    #region Unity Methods
    private void Awake()
    {
        transform = GetComponent<Transform>();
        SQUASH_START_SCALE = transform.localScale;
    }
    #endregion
    #region Public Methods
    public void Initialize(int mountainIndex, Transform mountainTransform, Transform[] jumpTargetTransforms)
    {
        this.mountainIndex = mountainIndex;
        this.mountainTransform = mountainTransform;
        this.jumpTargetTransforms = jumpTargetTransforms;
        transform.parent = mountainTransform;
        SetState(BackgroundBunnyState.Idle);
    }
    #endregion
    #region Private Methods
    private void SetState(BackgroundBunnyState state)
    {
        this.state = state;
        stateTime = 0f;
        switch (state)
        {
            case BackgroundBunnyState.Idle:
                stateToggleTime = Random.Range(MIN_IDLE_TIME, MAX_IDLE_TIME);
                break;
            case BackgroundBunnyState.Squashing:
                stateToggleTime = SQUASH_TIME;
                break;
        }
    }
    public void RandomizePosition()
    {
        // Random.Range with ints excludes the upper bound, so the start index is 0 to Length - 2
        // and at least one jump remains on this mountain.
        currentJumpTargetIndex = Random.Range(0, jumpTargetTransforms.Length - 1);
        SnapPositionToJumpTarget();
    }
    private void SnapPositionToJumpTarget()
    {
        Transform jumpTargetTransform = jumpTargetTransforms[currentJumpTargetIndex];
        Vector3 worldPosition = mountainTransform.position + jumpTargetTransform.localPosition;
        worldPosition.y += VERTICAL_OFFSET_FROM_JUMP_TARGET;
        transform.position = worldPosition;
    }
    private void Squash()
    {
        SetState(BackgroundBunnyState.Squashing);
    }
    private void Jump()
    {
        currentJumpTargetIndex += 1;
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = mountainTransform.position + jumpTargetTransforms[currentJumpTargetIndex].localPosition;
        targetPosition.y += VERTICAL_OFFSET_FROM_JUMP_TARGET;
        // Calculate tangent
        float tangent = PlayerController.instance.BASE_JUMP_VELOCITY.y / PlayerController.instance.BASE_JUMP_VELOCITY.x;
        // Solve quadratic equation
        float insideRadical = 2 * ((targetPosition.y - tangent * (targetPosition.x - startPosition.x)) - startPosition.y);
        // With launch slope k, horizontal gap dx, height change dy and flight time t, the arc
        // gives dy = k*dx + g*t*t/2, so t = sqrt(2*(dy - k*dx)/g); for a real root the bracket and
        // g must share a sign. Example: k = 1, dx = 2, dy = 0 and a scaled g of -0.01 give t =
        // sqrt(400) = 20 s, then vx = 0.1 and vy = 0.1.
        insideRadical /= PlayerController.instance.GRAVITY.y * GRAVITY_SCALE;
        insideRadical = Mathf.Sqrt(insideRadical);
        // The flight time becomes the Jumping duration, which SetState leaves untouched.
        stateToggleTime = insideRadical;
        // Calculate velocity
        float xVelocity = (targetPosition.x - startPosition.x) / insideRadical;
        velocity = new Vector3(xVelocity, xVelocity * tangent, 0);
        SetState(BackgroundBunnyState.Jumping);
    }
    #endregion
    #region Unity Methods
    private void FixedUpdate()
    {
        switch (state)
        {
            case BackgroundBunnyState.Idle:
                if (stateTime >= stateToggleTime)
                    Squash();
                break;
            case BackgroundBunnyState.Squashing:
                if (stateTime >= stateToggleTime)
                {
                    Jump();
                }
                else
                {
                    // Over SQUASH_TIME the height eases from the original scale to 33 percent,
                    // keeping x and z unchanged.
                    transform.localScale = new Vector3(SQUASH_START_SCALE.x, Mathf.Lerp(SQUASH_START_SCALE.y, SQUASH_END_SCALE, (stateTime / SQUASH_TIME)), SQUASH_START_SCALE.z);
                    Vector3 worldPosition = mountainTransform.position + jumpTargetTransforms[currentJumpTargetIndex].localPosition;
                    worldPosition.y += VERTICAL_OFFSET_FROM_JUMP_TARGET * (transform.localScale.y / SQUASH_START_SCALE.y);
                    transform.position = worldPosition;
                }
                break;
            case BackgroundBunnyState.Jumping:
                if (stateTime >= stateToggleTime)
                {
                    SnapPositionToJumpTarget();
                    SetState(BackgroundBunnyState.Idle);
                    // Reaching the last target only sets a flag; LateUpdate then resets the index
                    // to 0 before the next Idle period, at least one second long, can end.
                    if (currentJumpTargetIndex == jumpTargetTransforms.Length - 1)
                        switchMountains = true;
                }
                else
                {
                    transform.Translate(velocity * Time.fixedDeltaTime);
                    velocity.y += PlayerController.instance.GRAVITY.y * GRAVITY_SCALE * Time.fixedDeltaTime;
                    // For the first SQUASH_TIME seconds of flight the squash runs in reverse,
                    // stretching the bunny back toward its original height.
                    if (stateTime < SQUASH_TIME)
                        transform.localScale = new Vector3(SQUASH_START_SCALE.x, Mathf.Lerp(SQUASH_START_SCALE.y, SQUASH_END_SCALE, 1f - (stateTime / SQUASH_TIME)), SQUASH_START_SCALE.z);
                }
                break;
        }
        // Added after any state change, so a new state begins with one step already counted.
        stateTime += Time.fixedDeltaTime;
    }
    private void LateUpdate()
    {
        if (switchMountains)
        {
            // The out parameter advances mountainIndex to the next mountain, wrapping to 0 after
            // the last.
            mountainTransform = BackgroundMountainsManager.instance.GetNextMountainTransform(mountainIndex, out mountainIndex);
            currentJumpTargetIndex = 0;
            transform.parent = mountainTransform;
            SnapPositionToJumpTarget();
            switchMountains = false;
        }
    }
    #endregion
}
