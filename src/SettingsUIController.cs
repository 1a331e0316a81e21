/*
 * Runs the settings panel, which shows and hides through animator triggers. It mirrors the music
 * and sfx mute state of MusicManager and SfxManager in two indicator images and passes the reset
 * request to PlayerDataManager, which wipes all saved data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUIController : MonoBehaviour, IUIController
{
    public Animator animator;
    public Image musicMuteIndicator;
    public Image sfxMuteIndicator;
    public GameObject resetConfirmation1;
    public GameObject resetConfirmation2;
    public RectTransform inputBlocker;

    // Show / hide
    public void Show () {
        gameObject.SetActive (true);

        // Both reset confirmation objects are switched back on each time the panel opens.
        resetConfirmation1.SetActive (true);
        resetConfirmation2.SetActive (true);

        // Clearing pending triggers first keeps a queued Hide or Idle from firing after Show.
        ResetTriggers ();
        animator.SetTrigger ("Show");
        musicMuteIndicator.gameObject.SetActive (MusicManager.Instance.IsMuted);
        sfxMuteIndicator.gameObject.SetActive (SfxManager.Instance.IsMuted);
    }
    public void Hide (bool immediately = false) {
        if (!gameObject.activeSelf) {
            return;
        }

        if (immediately) {
            gameObject.SetActive (false);
        }
        else {
            ResetTriggers ();
            // The animated path leaves the object active; Disable is the public way to deactivate
            // it afterwards.
            animator.SetTrigger ("Hide");
        }
    }

    public void ToggleMusicMute () {
        // The indicator image is visible exactly when music is muted.
        if (MusicManager.Instance.IsMuted) {
            MusicManager.Instance.UnMuteMusic ();
            musicMuteIndicator.gameObject.SetActive (false);
        }
        else {
            MusicManager.Instance.MuteMusic ();
            musicMuteIndicator.gameObject.SetActive (true);
        }
    }

    public void ToggleSfxMute () {
        if (SfxManager.Instance.IsMuted) {
            SfxManager.Instance.UnMuteSfx ();
            sfxMuteIndicator.gameObject.SetActive (false);
        }
        else {
            SfxManager.Instance.MuteSfx ();
            sfxMuteIndicator.gameObject.SetActive (true);
        }
    }

    public void OnFeedbackButtonClicked () {
        Application.OpenURL("mailto:contact@studio.example?subject=%5BFat%20Bunny%20Feedback%5D");
    }

    public void OnResetProgressClick () {
        PlayerDataManager.Instance.ResetData ();
    }

    public void EnableInput () {
        // The blocker is active while input is blocked, so enabling input hides it.
        inputBlocker.gameObject.SetActive (false);
    }
    public void DisableInput () {
        inputBlocker.gameObject.SetActive (true);
    }

    public void Disable () {
        gameObject.SetActive (false);
    }

    void ResetTriggers () {
        animator.ResetTrigger ("Idle");
        animator.ResetTrigger ("Show");
        animator.ResetTrigger ("Hide");
    }
}
