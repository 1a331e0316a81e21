using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bunny. Holding the screen squashes it and charges a jump along BASE_JUMP_VELOCITY; letting go jumps,
/// faster the longer the hold. Landing on a flat platform credits it, slopes knock the bunny back, and the
/// waterfall drowns it.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;

    /// <summary>
    /// The bunny's centre stands this far above the centre of its platform, as in Mountain's jump solve.
    /// </summary>
    public const float HEIGHT_ABOVE_PLATFORM = 0.971f;

    /// <summary>
    /// The jump's speed is BASE_JUMP_VELOCITY times the charge, which grows with the hold up to its cap.
    /// </summary>
    private const float MIN_CHARGE = 1f;
    private const float MAX_CHARGE = 4f;
    private const float CHARGE_PER_SECOND = 1.5f;

    /// <summary>
    /// Slower than this into a slope, the bunny slides down it instead of bouncing back.
    /// </summary>
    private const float MIN_BOUNCE_SPEED = 2f;

    private const float TRAJECTORY_TIME_STEP = 0.05f;
    private const float TRAJECTORY_DURATION = 3f;

    /// <summary>
    /// The tutorial's jump must land this far onto the next mountain's platform.
    /// </summary>
    private const float TUTORIAL_LANDING_MARGIN = 1f;

    [Header("Jump")]
    public Vector2 BASE_JUMP_VELOCITY = new Vector2(4f, 12f);

    [HideInInspector] public bool isControllable;
    [HideInInspector] public int timesRevived;

    private Rigidbody2D body;
    private bool isGrounded = true;
    private bool isCharging;
    private float chargeTime;
    private bool isTimeToRelease;
    private bool isSmacked;
    private bool showTrajectory;
    private GameObject lastPlatformLandedOn;
    private GameObject lastCreditedPlatform;
    private Mountain tutorialJumpMountain;
    private List<Vector3> trajectoryPoints = new List<Vector3>();

    public bool Lost { get; private set; }
    public int Score { get; private set; }
    public int NumHops { get; private set; }
    public int NumSuperHops { get; private set; }

    public Transform Transform { get { return transform; } }

    public Bunny SelectedBunny { get { return BunniesManager.Instance.SelectedBunny; } }

    public Vector2 GRAVITY { get { return Physics2D.gravity * body.gravityScale; } }

    public bool IsGrounded { get { return isGrounded; } }

    /// <summary>
    /// The placeholder line of the charged jump's arc, ending where it lands; empty when not shown.
    /// </summary>
    public List<Vector3> TrajectoryPoints { get { return trajectoryPoints; } }

    private Vector2 ChargedJumpVelocity
    {
        get { return BASE_JUMP_VELOCITY * Mathf.Min(MIN_CHARGE + CHARGE_PER_SECOND * chargeTime, MAX_CHARGE); }
    }

    void Awake()
    {
        instance = this;
        body = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (!isCharging)
        {
            return;
        }

        if (!isControllable || !isGrounded || Lost)
        {
            isCharging = false;
            trajectoryPoints.Clear();
            return;
        }

        // In the tutorial the charge stops growing once it clears the gap, so a late release still lands.
        bool isTutorialActive = GameManager.Instance.IsTutorialActive;
        if (!(isTutorialActive && isTimeToRelease))
        {
            chargeTime += Time.deltaTime;
        }

        // The arc is traced for the trajectory boost and for the tutorial, which waits for it to clear the gap.
        bool isTrajectoryShown = showTrajectory || GameManager.Instance.IsTrajectoryActivated;
        if (isTrajectoryShown || isTutorialActive)
        {
            GameObject landingPlatform = TraceTrajectory(ChargedJumpVelocity);
            if (isTutorialActive && !isTimeToRelease && ClearsTheGap(landingPlatform))
            {
                isTimeToRelease = true;
                UIManager.Instance.tutorialUI.OnTimeToRelease();
            }
        }

        if (!isTrajectoryShown)
        {
            trajectoryPoints.Clear();
        }
    }

    #region Input

    public void OnJumpButtonPressed()
    {
        if (!isControllable || !isGrounded || Lost)
        {
            return;
        }

        isCharging = true;
        chargeTime = 0f;
        isTimeToRelease = false;

        SelectedBunny.Animate("Squash");
        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.SQUASH);
    }

    public void OnJumpButtonReleased()
    {
        if (!isCharging)
        {
            return;
        }

        isCharging = false;
        trajectoryPoints.Clear();

        if (GameManager.Instance.IsTutorialActive)
        {
            if (!isTimeToRelease)
            {
                SelectedBunny.Animate("Idle");
                UIManager.Instance.tutorialUI.OnPrematureRelease();
                return;
            }

            UIManager.Instance.tutorialUI.OnCorrectRelease();
            tutorialJumpMountain = WorldManager.Instance.CurrentMountainInPlay;
        }

        Jump(ChargedJumpVelocity);
        SfxManager.Instance.PlayJumpSfx();
    }

    #endregion

    #region Round

    public void ResetPlayer()
    {
        transform.position = GameManager.Instance.playerStartPosition;
        body.isKinematic = false;
        body.velocity = Vector2.zero;

        Lost = false;
        isControllable = false;
        isCharging = false;
        isGrounded = true;
        isSmacked = false;
        Score = 0;
        NumHops = 0;
        NumSuperHops = 0;
        timesRevived = 0;
        lastPlatformLandedOn = null;
        lastCreditedPlatform = null;
        tutorialJumpMountain = null;
        trajectoryPoints.Clear();

        UIManager.Instance.inGameUI.scoreText.text = Score.ToString();
        SelectedBunny.ResetBunny();
        SelectedBunny.Animate("Idle");
    }

    /// <summary>
    /// The round's automatic first hop onto the first mountain; with the head start, the spring's launch
    /// onto the checkpoint mountain.
    /// </summary>
    public void DoInitialJump()
    {
        WorldManager world = WorldManager.Instance;
        bool isHeadStartActivated = GameManager.Instance.IsHeadStartActivated;
        // The first mountain is a hill, landed on at its peak, except in the carrot hoarder challenge.
        GameObject target = isHeadStartActivated ? world.GetStartingPlatformOfMountain(1)
            : world.Mountains[0].Type == Mountain.MountainType.Hill ? world.GetPeakPlatformOfMountain(0) : world.GetStartingPlatformOfMountain(0);

        Vector3 landing = target.transform.position;
        landing.y += HEIGHT_ABOVE_PLATFORM;
        Jump(VelocityToReach(transform.position, landing));

        if (isHeadStartActivated)
        {
            SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.HEADSTART);
            WorldManager.Instance.LowerSpring();
        }
        else
        {
            SfxManager.Instance.PlayJumpSfx();
        }
    }

    public void SetTrajectoryLineOfSight(bool isVisible)
    {
        showTrajectory = isVisible;
    }

    public void Revive()
    {
        timesRevived++;
        RevivingAngels.instance.ReviveBunny();
    }

    /// <summary>
    /// Called by the angels once they have brought the bunny back: it stands again on its last platform.
    /// </summary>
    public void OnReviveAnimationEnded()
    {
        Vector3 position = lastPlatformLandedOn.transform.position;
        position.y += HEIGHT_ABOVE_PLATFORM;
        position.z = transform.position.z;
        transform.position = position;
        body.isKinematic = false;
        body.velocity = Vector2.zero;

        Lost = false;
        isGrounded = true;
        isSmacked = false;
        SelectedBunny.ResetBunny();
        SelectedBunny.Animate("Idle");

        WorldManager.Instance.OnBunnyRevived(lastPlatformLandedOn);
        isControllable = true;
    }

    #endregion

    #region Physics

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (Lost)
        {
            return;
        }

        GameObject platform = collision.gameObject;
        Vector2 normal = collision.contacts[0].normal;
        Vector2 velocity = collision.relativeVelocity;
        if (platform.CompareTag("FlatTerrain") && normal.y > 0.5f)
        {
            Land(platform, velocity.magnitude);
        }
        else if (platform.CompareTag("SlopedTerrain") && !isGrounded && Vector2.Dot(velocity, normal) < -MIN_BOUNCE_SPEED)
        {
            // The slope knocks the bunny back the way it came, flat until it lands; a slower touch only
            // slides it down.
            body.velocity = new Vector2(-Mathf.Abs(velocity.x), Mathf.Abs(velocity.y)) * GameManager.Instance.slopeMaterial.bounciness;
            isGrounded = false;
            isSmacked = true;
            SelectedBunny.Smack();
            SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.SMACK);
            SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.BOUNCEBACK);
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        // A landing that began on a platform's edge counts once the bunny rests on its top.
        if (!Lost && !isGrounded && body.velocity.y <= 0f && collision.gameObject.CompareTag("FlatTerrain") && collision.contacts[0].normal.y > 0.5f)
        {
            Land(collision.gameObject, collision.relativeVelocity.magnitude);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!Lost && other.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            Drown();
        }
    }

    private void Land(GameObject platform, float landingSpeed)
    {
        isGrounded = true;
        body.velocity = Vector2.zero;
        lastPlatformLandedOn = platform;

        // First, so that the current mountain has moved on before the platform is scored.
        WorldManager.Instance.OnBunnyLandedOnPlatform(platform);

        if (lastCreditedPlatform == null || platform.transform.position.x > lastCreditedPlatform.transform.position.x)
        {
            CreditPlatform(platform);
        }

        if (isSmacked)
        {
            isSmacked = false;
            SelectedBunny.ResetBunny();
        }
        SelectedBunny.SetLandingSpeed(landingSpeed);
        SelectedBunny.Animate("Land");
        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.LAND);

        if (GameManager.Instance.IsTutorialActive && tutorialJumpMountain != null && WorldManager.Instance.CurrentMountainInPlay != tutorialJumpMountain)
        {
            GameManager.Instance.OnTutorialEnded();
        }

        Mountain mountain = WorldManager.Instance.CurrentMountainInPlay;
        if (mountain.SkinReward != null && WorldManager.Instance.IsPlatformPeakOfCurrentMountain(platform))
        {
            mountain.SkinReward.Claim();
        }
    }

    private void CreditPlatform(GameObject platform)
    {
        // The first landing of a round is credited without points: there is no hop before it.
        if (lastCreditedPlatform != null)
        {
            bool isSuperHop;
            Score += WorldManager.Instance.CalculateScore(lastCreditedPlatform, platform, out isSuperHop);
            NumHops++;
            if (isSuperHop)
            {
                NumSuperHops++;
            }
            UIManager.Instance.inGameUI.scoreText.text = Score.ToString();
        }

        lastCreditedPlatform = platform;
        WorldManager.Instance.OnNewPlatformCredited(platform);
    }

    private void Drown()
    {
        Lost = true;
        isCharging = false;
        isGrounded = false;
        body.velocity = Vector2.zero;
        body.isKinematic = true;

        SelectedBunny.Drown();
        SfxManager.Instance.PlaySfx(SfxManager.SfxAudioId.SPLASH);
        GameManager.Instance.OnDeath();
    }

    private void Jump(Vector2 velocity)
    {
        isGrounded = false;
        body.isKinematic = false;
        body.velocity = velocity;
        SelectedBunny.Animate("Jump");
    }

    #endregion

    #region Trajectory

    /// <summary>
    /// The velocity along BASE_JUMP_VELOCITY's incline that lands on the point, solved as Mountain solves
    /// its carrot arcs.
    /// </summary>
    private Vector2 VelocityToReach(Vector3 from, Vector3 to)
    {
        float incline = BASE_JUMP_VELOCITY.y / BASE_JUMP_VELOCITY.x;
        float duration = Mathf.Sqrt(Mathf.Max(2f * (to.y - incline * (to.x - from.x) - from.y) / GRAVITY.y, 0.01f));
        float xVelocity = (to.x - from.x) / duration;
        return new Vector2(xVelocity, xVelocity * incline);
    }

    /// <summary>
    /// Follows the arc of the bunny's feet for a jump at this velocity until it meets the ground; returns
    /// the platform it lands on, or null.
    /// </summary>
    private GameObject TraceTrajectory(Vector2 velocity)
    {
        trajectoryPoints.Clear();
        // From just above the feet, so the platform the bunny stands on is not taken for the landing.
        float feet = HEIGHT_ABOVE_PLATFORM - Mountain.DEFAULT_PLATFORM_WIDTH * 0.5f - 0.05f;
        Vector2 start = (Vector2)transform.position + Vector2.down * feet;
        Vector2 previous = start;
        trajectoryPoints.Add(previous);
        int groundMask = LayerMask.GetMask("Ground");

        for (float time = TRAJECTORY_TIME_STEP; time <= TRAJECTORY_DURATION; time += TRAJECTORY_TIME_STEP)
        {
            Vector2 next = start + velocity * time + GRAVITY * (0.5f * time * time);
            Vector2 step = next - previous;
            RaycastHit2D hit = Physics2D.Raycast(previous, step, step.magnitude, groundMask);
            if (hit.collider != null)
            {
                trajectoryPoints.Add(hit.point);
                return hit.collider.gameObject;
            }
            trajectoryPoints.Add(next);
            previous = next;
        }
        return null;
    }

    /// <summary>
    /// True when the jump lands well onto a flat platform of the next mountain.
    /// </summary>
    private bool ClearsTheGap(GameObject landingPlatform)
    {
        if (landingPlatform == null || !landingPlatform.CompareTag("FlatTerrain") ||
            WorldManager.Instance.CurrentMountainInPlay.Platforms.Contains(landingPlatform))
        {
            return false;
        }

        Vector3 landing = trajectoryPoints[trajectoryPoints.Count - 1];
        return landing.x >= Mountain.GetCornerOfPlatform(landingPlatform, PlatformCorner.UpperLeft).x + TUTORIAL_LANDING_MARGIN &&
            landing.x <= Mountain.GetCornerOfPlatform(landingPlatform, PlatformCorner.UpperRight).x - TUTORIAL_LANDING_MARGIN;
    }

    #endregion
}
