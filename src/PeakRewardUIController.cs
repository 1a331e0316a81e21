/*
 * Names the bunny through SetBunnyName, which only writes the text, so it can be called before
 * Show. Show activates the object and fires the Show trigger. Hide either deactivates at once or
 * fires the Hide trigger. Input is blocked while the blocker object is active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when the bunny waiting at a peak is claimed; it names the unlocked bunny.
/// </summary>
public class PeakRewardUIController : MonoBehaviour, IUIController
{
    public Animator animator;
    public RectTransform inputBlocker;
    public Text bunnyNameText;

    public void SetBunnyName(string bunnyName)
    {
        bunnyNameText.text = bunnyName;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        ResetTriggers();
        animator.SetTrigger("Show");
    }

    public void Hide(bool immediately = false)
    {
        // Hiding a screen that is already inactive sets no trigger, so nothing is left pending for
        // its next Show.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (immediately)
        {
            Disable();
        }
        else
        {
            ResetTriggers();
            animator.SetTrigger("Hide");
        }
    }

    public void EnableInput()
    {
        inputBlocker.gameObject.SetActive(false);
    }

    public void DisableInput()
    {
        inputBlocker.gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    private void ResetTriggers()
    {
        animator.ResetTrigger("Idle");
        animator.ResetTrigger("Show");
        animator.ResetTrigger("Hide");
    }
}
