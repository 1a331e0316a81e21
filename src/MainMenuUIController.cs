/*
 * Runs the main-menu panel. Show and ShowSlide share PrepareToShow, which refreshes the carrot
 * count and shows or animates boosts and buttons from PlayerDataManager flags; the entry animation
 * trigger is set afterwards. Popups are chosen by GameObject name. A boost popup redirects to the
 * already-activated popup when that boost is live, and buying a boost without enough carrots
 * redirects to the get-carrots popup. The feedback and gift handlers grant carrots, record
 * analytics and refresh the animated counter.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MainMenuUIController : MonoBehaviour, IUIController
{
	[Header("References")]
	public Animator animator;
	public RectTransform inputBlocker;
	public Text carrotsText;
	public Animator carrotIcon;
	public RectTransform mainMenuPopups;
	public RectTransform[] popups;
	public RectTransform trajectoryPopup;
	public GameObject trajectoryDisabledButton;
	public RectTransform headstartPopup;
	public GameObject headstartDisabledButton;
	public RectTransform getCarrotsPopup;
	public RectTransform powerupAlreadyActivatedPopup;

	public GameObject trajectoryBoost;
	public GameObject headstartBoost;
	public GameObject rewardsButton;
	public GameObject feedbackButton;
	public GameObject multiplayerButton;

	#region General

	public void Show()
	{
		PrepareToShow();
		animator.SetTrigger("Show");
	}

	public void ShowSlide()
	{
		PrepareToShow();
		animator.SetTrigger("ShowSlide");
	}

	void PrepareToShow()
	{
		gameObject.SetActive(true);

		DisablePopups();
		carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

		trajectoryBoost.SetActive(PlayerDataManager.Instance.UnlockedTrajectoryBoost);
		headstartBoost.SetActive(PlayerDataManager.Instance.UnlockedHeadstartBoost);
		multiplayerButton.SetActive(PlayerDataManager.Instance.TutorialCompleted);

		feedbackButton.SetActive(PlayerDataManager.Instance.UnlockedFeedbackReward && !PlayerDataManager.Instance.CollectedFeedbackReward);

		// The trajectory boost animates only when it is unlocked and exactly one round has been
		// played; the headstart boost animates while it is unlocked and the feedback reward is
		// not.
		trajectoryBoost.GetComponent<Animator>().enabled = (PlayerDataManager.Instance.UnlockedTrajectoryBoost && PlayerDataManager.Instance.RoundsPlayed == 1);
		headstartBoost.GetComponent<Animator>().enabled = (PlayerDataManager.Instance.UnlockedHeadstartBoost && !PlayerDataManager.Instance.UnlockedFeedbackReward);

		// Triggers are cleared at the end of setup; Show or ShowSlide then sets its own trigger.
		ResetTriggers();
	}

	public void Hide(bool immediately = false)
	{
		if(!gameObject.activeSelf) return;

		if(immediately) Disable();
		else
		{
			ResetTriggers();
			animator.SetTrigger("Hide");
		}
	}

	public void HideSlide()
	{
		if(!gameObject.activeSelf) return;

		ResetTriggers();
		animator.SetTrigger("HideSlide");
	}

	#endregion

	public void ShowPopup(GameObject popup)
	{
		// Every listed popup is turned off first, so at most the chosen one is visible afterwards.
		foreach(RectTransform go in popups)
			go.gameObject.SetActive(false);

		// Matches on the popup's GameObject name, so a popup with any other name skips these
		// checks and is shown directly.
		switch(popup.name)
		{
			case "TrajectoryPopup":
				if(GameManager.Instance.IsTrajectoryActivated)
				{
					// Hides the current popup and calls ShowPopup again with the already-activated
					// popup instead.
					HidePopup();
					ShowPopup(powerupAlreadyActivatedPopup.gameObject);
					return;
				}
				break;
			case "HeadstartPopup":
				if(GameManager.Instance.IsHeadStartActivated)
				{
					HidePopup();
					ShowPopup(powerupAlreadyActivatedPopup.gameObject);
					return;
				}
				break;
		}

		popup.gameObject.SetActive(true);
		mainMenuPopups.gameObject.SetActive(true);

		ResetTriggers();
		animator.SetTrigger("ShowPopup");
	}

	public void HidePopup()
	{
		ResetTriggers();
		animator.SetTrigger("HidePopup");
	}

	public void OnBuyBoostClick(GameObject popup)
	{
		// Also keyed on the popup name; an unmatched name only hides the popup and buys nothing.
		switch(popup.name)
		{
			case "TrajectoryPopup":
				// When carrots are short, the get-carrots popup is shown and the method returns
				// before the final HidePopup; otherwise GameManager handles the purchase.
				if(PlayerDataManager.Instance.Carrots < GameManager.TRAJECTORY_PRICE)
				{
					HidePopup();
					ShowPopup(getCarrotsPopup.gameObject);
					return;
				}
				else GameManager.Instance.OnTrajectoryBoostPurchased();
				break;
			case "HeadstartPopup":
				if(PlayerDataManager.Instance.Carrots < GameManager.HEADSTART_PRICE)
				{
					HidePopup();
					ShowPopup(getCarrotsPopup.gameObject);
					return;
				}
				else GameManager.Instance.OnHeadStartBoostPurchased();
				break;
		}

		HidePopup();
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

	public void DisablePopups()
	{
		mainMenuPopups.gameObject.SetActive(false);

		for(int i = 0; i < popups.Length; i++)
			popups[i].gameObject.SetActive(false);
	}

	public void OnFeedbackButtonClicked()
	{
		// The 50-carrot reward and its collected flag are saved before analytics runs and the mail
		// client opens. The button is hidden afterwards, matching the check in PrepareToShow.
		PlayerDataManager.Instance.Carrots += 50;
		PlayerDataManager.Instance.CollectedFeedbackReward = true;
		PlayerDataManager.Instance.SaveData();

		AnalyticsManager.Instance.CarrotsEarned(50, "feedback");
		
		UpdateCarrotsText(true);

		Application.OpenURL("mailto:feedback@studio.example?subject=%5BFat%20Bunny%20Feedback%5D");

		feedbackButton.gameObject.SetActive(false);
	}

	public void OnGiftCollect()
	{
		// Grants 100 carrots, counts the claim and stamps it with local time, then marks the gift
		// as not ready through GiftManager.
		PlayerDataManager.Instance.Carrots += 100;
		PlayerDataManager.Instance.NumberOfGiftBoxesClaimed++;
		PlayerDataManager.Instance.LastTimeGiftBoxWasClaimed = DateTime.Now;

		AnalyticsManager.Instance.CarrotsEarned(100, "gift");
		
		UpdateCarrotsText(true);

		GiftManager.Instance.SetGiftReady(false);
	}

	public void UpdateCarrotsText(bool animate = false)
	{
		carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

		if(animate) this.carrotIcon.SetTrigger("Animate");
	}

	/// <summary>
	/// Clears every trigger this controller sets, so only the next SetTrigger takes effect.
	/// </summary>
	void ResetTriggers()
	{
		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("ShowSlide");
		animator.ResetTrigger("Hide");
		animator.ResetTrigger("HideSlide");

		animator.ResetTrigger("ShowPopup");
		animator.ResetTrigger("HidePopup");
	}
}
