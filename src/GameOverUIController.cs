/*
 * Shows the round result panel with animator triggers and fills it with the score, carrots
 * collected and highscore from GameManager. It switches an input blocker on and off, and passes a
 * submitted profile and score to ProfileManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUIController : MonoBehaviour, IUIController {

	public ProfileManager profileManager;
    public Animator animator;
	public RectTransform inputBlocker;

    public Text scoreText;
    public Text carrotsText;

	public Text highscoreText;
	public Image newHighscoreImage;

    public void Show()
    {
        gameObject.SetActive(true);

        // Unity triggers stay set until consumed, so clearing all three first stops a leftover
        // Hide or Idle from firing after Show.
        ResetTriggers();
        animator.SetTrigger("Show");

        scoreText.text = GameManager.Instance.player.Score.ToString();
        // Earned carrots are those collected in the round, whatever a continue cost.
        carrotsText.text = GameManager.Instance.carrotsCollected.ToString();

        highscoreText.text = GameManager.Instance.Highscore.ToString();
    }

    /// <summary>
    /// Does nothing when already inactive. An immediate hide deactivates the object; otherwise the
    /// Hide trigger starts the animation.
    /// </summary>
    public void Hide(bool immediately = false)
	{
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

	/// <summary>
	/// The name typed here keeps that player's best: the round's score goes to the profile.
	/// </summary>
	public void OnProfileSubmitted()
	{
		profileManager.SetProfile();
		profileManager.SetCurrentPlayerScore(GameManager.Instance.player.Score);
		profileManager.DisplayGameOver();
		profileManager.DisplayLeaderboard();
	}

	public void OnBingoButtonClicked()
	{
		UIManager.Instance.ShowBingoUI(true);
	}
}
