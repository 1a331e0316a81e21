/*
 * Wraps Unity Ads and purchase results. Awake sets the static Instance and initializes ads.
 * ShowRewardedVideoAd runs a coroutine that waits briefly for readiness before showing the
 * rewarded placement. OnPurchaseComplete maps product IDs to carrot packs or premium bunnies,
 * records analytics and notifies the shop UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class MonetizationManager : MonoBehaviour
{
	public static MonetizationManager Instance;

    void Awake()
    {
    	Instance = this;

		InitializeUnityAds();
    }

    public bool IsUnityAdsInitialized { get { return Advertisement.isInitialized; } }
    public bool IsRewardedVideoAdReady { get { return Advertisement.IsReady("rewardedVideo"); } }

    public void InitializeUnityAds(bool force = false)
    {
    	// Skips initialization when ads are already initialized, unless forced; the platform
    	// decides which game ID is passed to Advertisement.Initialize.
    	if(!force && IsUnityAdsInitialized) return;

		if(Application.platform == RuntimePlatform.IPhonePlayer)
			Advertisement.Initialize("YOUR_IOS_GAME_ID");
		else
			Advertisement.Initialize("YOUR_ANDROID_GAME_ID");
    }

    IEnumerator ShowRewardedAd_Coroutine(Action<ShowResult> callback)
    {
		// Polls up to six times at 0.5 s, about three seconds, then calls Show whether or not the
		// ad became ready; the callback receives the result.
		int tries = 6;
		while(tries > 0 && (!IsUnityAdsInitialized || !IsRewardedVideoAdReady))
		{
			tries--;
			yield return new WaitForSeconds(0.5f);
		}
		
		Advertisement.Show("rewardedVideo", new ShowOptions
		{
			resultCallback = callback
		});
	}

	public void ShowRewardedVideoAd(Action<ShowResult> callback)
	{
		// Stopping by name first leaves at most one pending show; the callback is passed as the
		// coroutine's argument.
		StopCoroutine("ShowRewardedAd_Coroutine");
		StartCoroutine("ShowRewardedAd_Coroutine", callback);
	}
	
	private void SampleVideoAdCallback(ShowResult result)
	{
		switch(result)
		{
			case ShowResult.Finished:
				break;
			
			case ShowResult.Skipped:
				break;
			
			case ShowResult.Failed:
				break;
		}

		UpdateShopCarrotsText();
	}

	public void OnPurchaseComplete(string product)
	{
		int carrotsAmount = 0;
		// FATBUNNY is the "no premium bunny" value, checked after the switch.
		BunniesManager.BunnyId premiumBunny = BunniesManager.BunnyId.FATBUNNY;

		switch(product)
		{
			case "carrotpack1":
				carrotsAmount = 1000;
				break;

			case "carrotpack2":
				carrotsAmount = 10000;
				break;

			case "carrotpack3":
				carrotsAmount = 100000;
				break;

			case "premiumbunny1":
				premiumBunny = BunniesManager.BunnyId.GROOVYBUNNY;
				break;

			case "premiumbunny2":
				premiumBunny = BunniesManager.BunnyId.SAUDIGAMERBUNNY;
				break;

			default:break;
		}

		// Carrot packs take precedence: "carrotpack2" adds 10000 carrots and saves. An
		// unrecognized product grants nothing, but the shop UI is still notified, with false.
		if(carrotsAmount > 0)
		{
			PlayerDataManager.Instance.Carrots += carrotsAmount;
			PlayerDataManager.Instance.SaveData();
			
			AnalyticsManager.Instance.CarrotsEarned(carrotsAmount, "iap");
			
			AnalyticsManager.Instance.InAppPurchase(product);
		}
		else if(premiumBunny != BunniesManager.BunnyId.FATBUNNY)
		{
			PlayerDataManager.Instance.SetBunnyOwnership(premiumBunny, true);
			AnalyticsManager.Instance.BunnyPurchased(BunniesManager.Instance.GetBunny(premiumBunny).bunnyName);
			
			AnalyticsManager.Instance.InAppPurchase(product);
		}

		// The flag tells the shop whether carrots were granted.
		UIManager.Instance.shopUI.OnPurchaseCompleted(carrotsAmount > 0);
	}

	public void OnPurchaseFailed(string product)
	{
		UpdateShopCarrotsText();
	}

	public void UpdateShopCarrotsText()
	{
		UIManager.Instance.shopUI.UpdateCarrotsText(true);
	}
}
