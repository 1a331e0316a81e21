/*
 * Runs the hold-and-release tutorial as a small state machine and shows or hides its panel through
 * an Animator. PlayTutorial activates the panel and enters IDLE. While the player is controllable,
 * Update waits for Fire1 and then moves to HOLDING. Outside callers drive the rest:
 * OnTimeToRelease switches to TIMETORELEASE and reveals the release indicator, OnPrematureRelease
 * restarts from IDLE, and OnCorrectRelease finishes and hides the panel with its animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUIController : MonoBehaviour, IUIController
{
    public Animator animator;
    public RectTransform releaseIndicator;

    private bool gotButtonDown = false;

    public enum TutorialState { NONE, IDLE, HOLDING, TIMETORELEASE, FINISHED }
    /// <summary>
    /// The field is public, so writing it directly skips the indicator changes that the State
    /// setter makes.
    /// </summary>
    public TutorialState _state;
    public TutorialState State
    {
        get { return _state; }
        set
        {
            // Assigning the current state again does nothing, so the indicator only changes on a
            // real transition.
            if (_state == value) return;
            switch (value)
            {
                case TutorialState.IDLE:
                    releaseIndicator.gameObject.SetActive(false);
                    break;
                case TutorialState.HOLDING:
                    break;
                case TutorialState.TIMETORELEASE:
                    releaseIndicator.gameObject.SetActive(true);
                    break;
                case TutorialState.FINISHED:
                    break;
                default:
                    break;
            }
            _state = value;
        }
    }

    void Update()
    {
        // Nothing advances while the player is not controllable; a held button is ignored until
        // control returns.
        if (!GameManager.Instance.player.isControllable)
            return;

        if (State == TutorialState.NONE)
            return;

        switch (State)
        {
            case TutorialState.IDLE:
                // gotButtonDown is cleared when the tutorial starts again, so Update starts one
                // hold per try.
                if (Input.GetButton("Fire1") && !gotButtonDown)
                {
                    gotButtonDown = true;
                    OnHoldStarted();
                }
                break;
            case TutorialState.HOLDING:
                break;
            case TutorialState.TIMETORELEASE:
                break;
            default:
                break;
        }
    }

    public void PlayTutorial()
    {
        gameObject.SetActive(true);
        gotButtonDown = false;
        // The assignment goes through State, so the release indicator is hidden; if the state is
        // already IDLE, nothing changes.
        State = TutorialState.IDLE;
    }

    public void OnHoldStarted()
    {
        State = TutorialState.HOLDING;
    }

    public void OnPrematureRelease()
    {
        PlayTutorial();
    }

    public void OnTimeToRelease()
    {
        State = TutorialState.TIMETORELEASE;
    }

    public void OnCorrectRelease()
    {
        State = TutorialState.FINISHED;
        // FINISHED is set first, and EndTutorial then plays the hide animation instead of
        // deactivating at once.
        EndTutorial();
    }

    public void EndTutorial()
    {
        Hide();
    }

    public void Show()
    {
        // The object is activated first, then all four triggers are cleared before Show is set, so
        // a trigger still pending from an earlier call cannot fire afterwards.
        gameObject.SetActive(true);

        // Reset all triggers (set to false)
        ResetTriggers();
        // Play show animation
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        // An inactive panel counts as already hidden. Otherwise, immediately deactivates it at
        // once, while the default only sets the Hide trigger and leaves the object active here.
        if (!gameObject.activeSelf)
            return;

        if (immediately)
        {
            gameObject.SetActive(false);
            return;
        }

        // Reset all triggers (set to false)
        ResetTriggers();
        // Play hide animation
        animator.SetTrigger("Hide");
    }

    public void EnableInput()
    {

    }

    public void DisableInput()
    {

    }

    public void Disable()
    {
        // Deactivates without any animation or trigger reset, unlike Hide.
        gameObject.SetActive(false);
    }

    void ResetTriggers()
    {
        // Idle and Release are cleared as well, though this class never sets them.
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
        animator.ResetTrigger("Release");
    }
}
