/*
 * Runs the shop screen: tabbed panels, a popup per bunny category, carrot purchases of bunnies and
 * a rewarded video ad that grants carrots. Show, Hide and the popups are animated through Animator
 * triggers, and ResetTriggers runs before every SetTrigger. pressedShopBunny links the calls:
 * ShowPopup sets it, OnBuyBunnyClick, OnVisitElraTixClick and OnPurchaseCompleted read it, and
 * HidePopup clears it, so ShowPopup must come before those handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ShopUIController : MonoBehaviour, IUIController
{
	[Header("References")]
	public Animator animator;
	public Text carrotsText;
	public Animator carrotIcon;
	public ShopBunnyController[] shopBunnies;
	public RectTransform[] shopTabs_Enabled;
	public RectTransform[] shopTabs_Disabled;
	public RectTransform[] shopPanels;
	public GameObject videoAdDisabledButton;
	public Sprite hiddenSprite;
	public RectTransform inputBlocker;

	[Header("Popup References")]
	public RectTransform shopPopupsContainer;
	public RectTransform[] popups;
	public RectTransform shopBunnyPopup;
	public RectTransform getCarrotsPopup;
	public RectTransform mountainBunnyPopup;
	public RectTransform bingoBunnyPopup;
	public RectTransform premiumBunny1Popup;
	public RectTransform premiumBunny2Popup;
	public Text shopBunnyPopupText;
	public Text shopBunnyPopupPrice;
	public Text mountainBunnyPopupNumber;
	public RectTransform IAPWarningPopup;
	public RectTransform IAPWarningContinueButton;

	[Header("Parameters")]
	public Color32 disabledTabTint;

	/// <summary>
	/// Set only by ShowPopup, for SHOP when the player can afford the bunny and for PREMIUM1 and
	/// PREMIUM2; null after HidePopup.
	/// </summary>
	private ShopBunnyController pressedShopBunny;

	public void Show()
	{
		gameObject.SetActive(true);
		// Shows the current count without playing the carrot icon animation.
		UpdateCarrotsText(false);
		DisablePopups();
		// Panel 0 also makes every bunny refresh its displayed state.
		ShowPanel(0);
		shopPopupsContainer.gameObject.SetActive(false);

		// Clears any trigger not yet consumed so it cannot fire after the new one.
		ResetTriggers();
		animator.SetTrigger("Show");
	}

	public void Hide(bool immediately = false)
	{
		// Hiding an already inactive shop does nothing.
		if (!gameObject.activeSelf) return;

		if (immediately)
		{
			gameObject.SetActive(false);
			return;
		}
		
		ResetTriggers();
		animator.SetTrigger("Hide");
	}

	/// <summary>
	/// shopTabs_Enabled and shopTabs_Disabled need at least shopPanels.Length entries. Example:
	/// index 1 with three panels shows panel 1 and enabled tab 1, and disabled tabs 0 and 2; an
	/// index out of range hides every panel.
	/// </summary>
	public void ShowPanel(int panelIndex)
	{
		if (panelIndex == 0)
		{
			RefreshBunnyStates();
		}
		else if (panelIndex == 1)
		{
			// VideoAdCallback turns this button back on once an ad result arrives.
			videoAdDisabledButton.SetActive(false);
		}

		for (int c = 0; c < shopPanels.Length; c++)
		{
			shopPanels[c].gameObject.SetActive(c == panelIndex);
			shopTabs_Enabled[c].gameObject.SetActive(c == panelIndex);
			shopTabs_Disabled[c].gameObject.SetActive(!(c == panelIndex));
		}
	}

	public void DeselectShopBunnies()
	{
		foreach (ShopBunnyController s in shopBunnies) s.IsSelected = false;
	}


	public void RefreshBunnyStates()
	{
		foreach (ShopBunnyController b in shopBunnies) b.ShowState();
	}
	#region PURCHASE

	public void ShowPopup(ShopBunnyController shopBunny)
	{
		//	Disable popups
		foreach (RectTransform r in popups) r.gameObject.SetActive(false);

		switch (shopBunny.category)
		{
			case ShopBunnyController.Category.FREE:
				break;

			case ShopBunnyController.Category.SHOP:

				// If the player doesn't have enough carrots
				if (PlayerDataManager.Instance.Carrots < shopBunny.carrotPrice)
				{
					getCarrotsPopup.gameObject.SetActive(true);
				}
				else
				{
					shopBunnyPopup.gameObject.SetActive(true);
					pressedShopBunny = shopBunny;
					shopBunnyPopupText.text = "Buy " + pressedShopBunny.BunnyName + "?";
					shopBunnyPopupPrice.text = shopBunny.carrotPrice.ToString();
				}

				break;

			case ShopBunnyController.Category.MOUNTAIN:

				mountainBunnyPopup.gameObject.SetActive(true);

				if (shopBunny.locked || shopBunny.secret)
				{
					UIManager.Instance.shopUI.mountainBunnyPopupNumber.text = "???";
				}
				else
				{
					mountainBunnyPopupNumber.text = shopBunny.mountainUnlockedAt.ToString();
				}

				break;

			case ShopBunnyController.Category.BINGO:

				bingoBunnyPopup.gameObject.SetActive(true);

				if (!shopBunny.locked && !shopBunny.secret)
				{
					mountainBunnyPopupNumber.text = shopBunny.mountainUnlockedAt.ToString();
				}

				break;

			case ShopBunnyController.Category.PREMIUM1:
				premiumBunny1Popup.gameObject.SetActive(true);
				pressedShopBunny = shopBunny;

				break;

			case ShopBunnyController.Category.PREMIUM2:
				premiumBunny2Popup.gameObject.SetActive(true);
				pressedShopBunny = shopBunny;

				break;

			default:

				break;
		}

		// For FREE and unknown categories the container is shown with no popup enabled.
		shopPopupsContainer.gameObject.SetActive(true);

		ResetTriggers();
		animator.SetTrigger("ShowPopup");
	}

	public void ShowIAPWarningPopup()
	{
		// Hides only these three popups before showing the warning and its continue button.
		mountainBunnyPopup.gameObject.SetActive(false);
		getCarrotsPopup.gameObject.SetActive(false);
		shopBunnyPopup.gameObject.SetActive(false);
		IAPWarningPopup.gameObject.SetActive(true);
		IAPWarningContinueButton.gameObject.SetActive(true);

		shopPopupsContainer.gameObject.SetActive(true);

		ResetTriggers();
		animator.SetTrigger("ShowPopup");
	}


	public void HidePopup()
	{
		pressedShopBunny = null;

		ResetTriggers();
		animator.SetTrigger("HidePopup");
	}

	public void OnBuyBunnyClick()
	{
		// Returns with the popup still open when the balance is below the price. Example: 250
		// carrots and a price of 300 buys nothing.
		if (PlayerDataManager.Instance.Carrots < pressedShopBunny.carrotPrice)
		{
			return;
		}

		// Example: 500 carrots and a price of 300 leave 200. Ownership is set before ShowState so
		// the bunny redraws as owned.
		PlayerDataManager.Instance.Carrots -= pressedShopBunny.carrotPrice;
		AnalyticsManager.Instance.CarrotsSpent(pressedShopBunny.carrotPrice, "bunny");
		AnalyticsManager.Instance.BunnyPurchased(pressedShopBunny.BunnyName);

		PlayerDataManager.Instance.SetBunnyOwnership(pressedShopBunny.bunnyId, true);

		pressedShopBunny.ShowState();
		pressedShopBunny.SelectBunny();
		UpdateCarrotsText(true);
		// Must run last, since it nulls pressedShopBunny, which the lines above read.
		HidePopup();
	}

	public void OnGetCarrotsClick()
	{
		ShowPanel(1);
		HidePopup();
	}

	public void OnVisitElraTixClick()
	{
		Application.OpenURL("https://youtube.com/user/ExampleChannel");
		// Grants this bunny once the page is opened, then selects pressedShopBunny.
		PlayerDataManager.Instance.SetBunnyOwnership(BunniesManager.BunnyId.ELRATIXBUNNY, true);
		pressedShopBunny.SelectBunny();
		pressedShopBunny.ShowState();
		HidePopup();
	}

	#endregion

	#region VIDEO_REWARD

	public void OnWatchVideoAdClick()
	{
		MonetizationManager.Instance.ShowRewardedVideoAd(VideoAdCallback);
	}

	public void VideoAdCallback(ShowResult result)
	{
		// Runs for every result, not only a finished ad.
		videoAdDisabledButton.SetActive(true);

		switch (result)
		{
			case ShowResult.Finished: // Reward the user
				// Only Finished pays: 100 carrots, saved at once; Skipped and Failed grant
				// nothing.
				PlayerDataManager.Instance.Carrots += 100;
				PlayerDataManager.Instance.SaveData();
				AnalyticsManager.Instance.CarrotsEarned(100, "unityad");
				AnalyticsManager.Instance.VideoAdWatched("carrots");
				break;

			case ShowResult.Skipped:
				break;

			case ShowResult.Failed:
				break;
		}

		// The icon animates only when carrots were added.
		UpdateCarrotsText(result == ShowResult.Finished);
	}

	#endregion

	/// <summary>
	/// True refreshes the carrot count; false refreshes and selects pressedShopBunny, so a premium
	/// popup must be open.
	/// </summary>
	public void OnPurchaseCompleted(bool purchasedCarrots)
	{
		if (purchasedCarrots)
		{
			UpdateCarrotsText(true);
		}
		else
		{
			pressedShopBunny.ShowState();
			pressedShopBunny.SelectBunny();
		}

		HidePopup();
	}


	public void LoadShopBunnies()
	{
	}


	public void UpdateCarrotsText(bool animate = true)
	{
		carrotsText.text = PlayerDataManager.Instance.Carrots.ToString();
		if (animate) carrotIcon.SetTrigger("Animate");
	}

	public void EnableInput()
	{
		// While inputBlocker is active it blocks input to the shop.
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

	/// <summary>
	/// Does not touch the bingo or premium popups.
	/// </summary>
	public void DisablePopups()
	{
		shopPopupsContainer.gameObject.SetActive(false);
		mountainBunnyPopup.gameObject.SetActive(false);
		getCarrotsPopup.gameObject.SetActive(false);
		shopBunnyPopup.gameObject.SetActive(false);
		IAPWarningPopup.gameObject.SetActive(false);
	}

	private void ResetTriggers()
	{
		animator.ResetTrigger("Idle");
		animator.ResetTrigger("Show");
		animator.ResetTrigger("Hide");
		animator.ResetTrigger("ShowPopup");
		animator.ResetTrigger("HidePopup");
	}

}
