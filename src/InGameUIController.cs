/*
 * Drives the in-game HUD and its continue popup. Show and Hide switch the panel through Animator
 * triggers, and the carrot counter mirrors PlayerDataManager. ShowContinuePopup prices the
 * continue, starts a countdown coroutine and opens popup 0. That path ends when the player buys
 * with carrots, watches a rewarded video, cancels, or lets the countdown run out. The buy, watch
 * and cancel handlers stop the countdown by name first, so it cannot also end the game. A static
 * instance is set in Awake so other code can reach this controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;

public class InGameUIController : MonoBehaviour, IUIController
{
	/// <summary>
	/// Assigned in Awake, so the last instance to wake is the one stored.
	/// </summary>
	public static InGameUIController instance;

	public Animator animator;
	public RectTransform inGamePopups;
	public RectTransform[] popups;
	public RectTransform continuePopup;
	public Text multiplierText;
	public Text scoreText;
	public Text carrotsText;
	public Animator carrotIcon;
	public Text continueTimer;
	public Text continuePriceText;
	public Image videoAdButton;
	public GameObject videoAdDisabledButton;
	public RectTransform inputBlocker;
	public GameObject scoreContainer;
	public RectTransform carrotsRectTransform;

	private Vector3 carrotsCounterPosition;
	public Vector3 CarrotsCounterPosition { get { return carrotsCounterPosition; } }

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		// Cached once in Start; the stored point is 70 units left of the counter along x.
		carrotsCounterPosition = carrotsRectTransform.position;
		carrotsCounterPosition.x -= 70;
	}

	#region General

	public void Show()
	{
		gameObject.SetActive(true);

		DisablePopups();
		carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

		ResetTriggers();
		animator.SetTrigger("Show");
	}

	public void Hide(bool immediately = false)
	{
		if(!gameObject.activeSelf) return;

		if(immediately)
			gameObject.SetActive(false);
		else
		{
			ResetTriggers();
			animator.SetTrigger("Hide");
		}
	}

	#endregion

	#region Continue popup

	public void ShowContinuePopup(bool watchedAd)
	{
		// The disabled ad button is hidden first; passing watchedAd as true hides the active ad
		// button as well.
		videoAdDisabledButton.SetActive(false);

		videoAdButton.gameObject.SetActive(!watchedAd);

		GameManager.Instance.SetContinuePrice();
		continuePriceText.text = GameManager.Instance.continuePrice.ToString();

		// Started by name so the StopCoroutine calls that use the same string can end it.
		StartCoroutine("ContinueTimer_Coroutine");

		// Index 0 of popups must be the continue popup.
		ShowPopup(0);
	}

	void ShowPopup(int popupIndex)
	{
		//Disable all other popups
		for(int i = 0; i < popups.Length; i++)
			popups[i].gameObject.SetActive(false);

		popups[popupIndex].gameObject.SetActive(true);
		inGamePopups.gameObject.SetActive(true);

		ResetTriggers();
		animator.SetTrigger("ShowPopup");
	}

	public void HidePopup()
	{
		ResetTriggers();
		animator.SetTrigger("HidePopup");
	}

	public void OnBuyContinueClick()
	{
		StopCoroutine("ContinueTimer_Coroutine");
		continueTimer.text = string.Empty;

		int requiredPrice = GameManager.Instance.continuePrice;

		// With a price of 10 and 7 carrots, the count is only refreshed and animated and the
		// method returns; the popup stays open with the countdown already stopped.
		if(PlayerDataManager.Instance.Carrots < requiredPrice)
		{
			UpdateCarrotsText(true);
			return;
		}

		GameManager.Instance.Continue(false);

		PlayerDataManager.Instance.Carrots -= requiredPrice;
		AnalyticsManager.Instance.CarrotsSpent(requiredPrice, "continue");

		UpdateCarrotsText(true);

		HidePopup();
	}

	public void OnWatchVideoClick()
	{
		StopCoroutine("ContinueTimer_Coroutine");
		continueTimer.text = string.Empty;

		MonetizationManager.Instance.ShowRewardedVideoAd(OnWatchedVideoCallback);
	}

	/// <summary>
	/// Re-shows the disabled ad button whatever the result. Only Finished continues the game;
	/// Skipped and Failed leave the popup up with no countdown running.
	/// </summary>
	public void OnWatchedVideoCallback(ShowResult result)
	{
		videoAdDisabledButton.SetActive(true);

		switch(result)
		{
			case ShowResult.Finished:
				GameManager.Instance.Continue(true);
				HidePopup();

				AnalyticsManager.Instance.VideoAdWatched("continue");
				break;
			
			case ShowResult.Skipped:
				break;
			
			case ShowResult.Failed:
				break;
		} 
	}

	IEnumerator ContinueTimer_Coroutine()
	{
		// Counts from 5 down to 0 inclusive, six one-second waits, so game over fires about six
		// seconds after the popup opens.
		for(int secondsLeft = 5; secondsLeft >= 0; secondsLeft--)
		{
			continueTimer.text = secondsLeft.ToString();
			yield return new WaitForSeconds(1.0f);
		}

		GameManager.Instance.OnGameOver();
	}

	public void OnCancelContinue()
	{
		StopCoroutine("ContinueTimer_Coroutine");
		DisablePopups();

		GameManager.Instance.OnGameOver();
	}

	#endregion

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
		inGamePopups.gameObject.SetActive(false);

		for(int i = 0; i < popups.Length; i++)
			popups[i].gameObject.SetActive(false);
	}

	public void UpdateCarrotsText(bool animate = false)
	{
		carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();

		if(animate) this.carrotIcon.SetTrigger("Animate");
	}

	/// <summary>
	/// Adds to the number currently shown, not to the stored count: "12" with incrementBy 3 becomes
	/// "15". The text must hold an integer for int.Parse.
	/// </summary>
	public void IncrementCarrotsText(bool animate = false, int incrementBy = 1)
	{
		int newCarrots = int.Parse(carrotsText.text) + incrementBy;

		this.carrotsText.text = newCarrots.ToString();

		if(animate) this.carrotIcon.SetTrigger("Animate");
	}

	/// <summary>
	/// Clears these three triggers before a new one is set, so a leftover trigger does not fire a
	/// second transition.
	/// </summary>
	void ResetTriggers()
	{
		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("Hide");
	}
}
