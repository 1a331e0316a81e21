/*
 * Exercises the shop through clicks and direct calls. It covers buying a bunny for carrots,
 * earning carrots from the rewarded-ad button, and the popups of bunnies tied to mountains or
 * bingo. Store purchases log as unpaid until OnPurchaseComplete is called, and one bunny unlocks
 * from a link. Buying or selecting a bunny sets SelectedBunnyId, which changes ThemeManager's
 * colour scheme and the sky material and decides which child model under the player is active.
 */
using Xunit;
using BunnyId = BunniesManager.BunnyId;

namespace Tests
{
    public class ShopTests
    {
        [Fact]
        public void BunniesAreBoughtForCarrotsAndSelectingOneAppliesItsTheme()
        {
            using (Play play = Play.AtMenu())
            {
                ShopUIController shop = UIManager.Instance.shopUI;
                // 100 carrots is below the 250 price checked later, so tapping the spooky bunny
                // opens the get-carrots popup instead of the buy popup.
                PlayerDataManager.Instance.Carrots = 100;
                play.Do("click ShopButton", "run 1", "click SPOOKYBUNNY", "run 0.5");
                Assert.True(shop.getCarrotsPopup.gameObject.activeInHierarchy);
                Assert.False(shop.shopBunnyPopup.gameObject.activeInHierarchy);

                play.Do("click GetCarrotsButton", "run 0.5");
                // GetCarrotsButton switches the shop to its second panel.
                Assert.True(shop.shopPanels[1].gameObject.activeSelf);
                string log = play.Do("click WatchAdButton", "run 4");
                Assert.Contains("ads: placeholder ad 'rewardedVideo' shown", log);
                Assert.Contains("analytics: Video Ad Watched {Reason=carrots", log);
                // Each watched ad adds 100: 100 becomes 200 here, and 300 after the next ad.
                Assert.Equal(200, PlayerDataManager.Instance.Carrots);
                Assert.Equal("200", shop.carrotsText.text);
                // The ad's cover stays over its button until the carrots tab is shown again.
                Assert.Contains("no button 'WatchAdButton'", play.Do("click WatchAdButton", "run 4"));
                // Switching to the bunnies tab and back to carrots lifts the cover, so the second
                // ad goes through.
                play.Do("click BunniesTabButton", "click CarrotsTabButton", "click WatchAdButton", "run 4");
                Assert.Equal(300, PlayerDataManager.Instance.Carrots);

                // Set to 300 so that the 250 purchase leaves exactly 50.
                PlayerDataManager.Instance.Carrots = 300;
                play.Do("click BunniesTabButton", "click SPOOKYBUNNY", "run 0.5");
                Assert.Equal("Buy Spooky Bunny?", shop.shopBunnyPopupText.text);
                Assert.Equal("250", shop.shopBunnyPopupPrice.text);
                log = play.Do("click BuyBunnyButton", "run 0.5");
                Assert.Contains("analytics: Bunny Purchased {Bunny=Spooky Bunny", log);
                Assert.Equal(50, PlayerDataManager.Instance.Carrots);
                Assert.True(PlayerDataManager.Instance.GetBunnyOwnership(BunnyId.SPOOKYBUNNY));
                Assert.Equal(BunnyId.SPOOKYBUNNY, PlayerDataManager.Instance.SelectedBunnyId);
                // Components are given on a 0 to 255 scale and divided by 255 to match Unity's 0
                // to 1 Color.
                Assert.Equal(new UnityEngine.Color(60 / 255f, 47 / 255f, 156 / 255f), ThemeManager.Instance.ColorScheme.SkyPrimaryColor);
                // The scheme's sky colour must also be pushed into the material's _PrimaryColor
                // property.
                Assert.Equal(ThemeManager.Instance.ColorScheme.SkyPrimaryColor, ThemeManager.Instance.skyMaterial.GetColor("_PrimaryColor"));

                // Clicking FATBUNNY selects it without a purchase and recolours the sky. Only the
                // matching child model under the player stays active.
                play.Do("click FATBUNNY", "run 0.5");
                Assert.Equal(BunnyId.FATBUNNY, PlayerDataManager.Instance.SelectedBunnyId);
                Assert.Equal(new UnityEngine.Color(.5098f, .9019f, .9098f), ThemeManager.Instance.ColorScheme.SkyPrimaryColor);
                Assert.True(PlayerController.instance.Transform.Find("Fat Bunny").gameObject.activeSelf);
                Assert.False(PlayerController.instance.Transform.Find("Spooky Bunny").gameObject.activeSelf);
            }
        }

        [Fact]
        public void MountainBingoAndPremiumBunniesShowTheirPopupsAndTheStoreAnswersUnpaid()
        {
            using (Play play = Play.AtMenu())
            {
                ShopUIController shop = UIManager.Instance.shopUI;
                // Recorded so that the unpaid purchases can be shown to add nothing.
                int carrots = PlayerDataManager.Instance.Carrots;
                play.Do("click ShopButton", "run 1", "click GHOSTBUNNY", "run 0.5");
                Assert.True(shop.mountainBunnyPopup.gameObject.activeInHierarchy);
                // One mountain popup serves both bunnies; its number text reads 3 for GHOSTBUNNY
                // and ??? for CAVEBUNNY.
                Assert.Equal("3", shop.mountainBunnyPopupNumber.text);
                play.Do("click CloseMountainBunnyPopupButton", "click CAVEBUNNY", "run 0.5");
                Assert.Equal("???", shop.mountainBunnyPopupNumber.text);
                play.Do("click CloseMountainBunnyPopupButton", "click BOSSBUNNY", "run 0.5");
                Assert.True(shop.bingoBunnyPopup.gameObject.activeInHierarchy);

                // One chain closes the bingo popup and tries to buy the premium bunny, then
                // switches tabs and tries carrot pack 3; the store logs each request as not paid.
                string log = play.Do("click CloseBingoBunnyPopupButton", "click GROOVYBUNNY", "run 0.5", "click BuyPremiumBunnyButton", "click CarrotsTabButton", "click CarrotPack3Button", "run 0.5");
                Assert.Contains("store: purchase of 'premiumbunny1' not paid", log);
                Assert.Contains("store: purchase of 'carrotpack3' not paid", log);
                Assert.False(PlayerDataManager.Instance.GetBunnyOwnership(BunnyId.GROOVYBUNNY));
                Assert.Equal(carrots, PlayerDataManager.Instance.Carrots);

                // Only a completed purchase pays out; the store stand-in never completes one.
                MonetizationManager.Instance.OnPurchaseComplete("carrotpack1");
                // carrotpack1 adds 1000 carrots and refreshes the shop's carrot label.
                Assert.Equal(carrots + 1000, PlayerDataManager.Instance.Carrots);
                Assert.Equal((carrots + 1000).ToString(), shop.carrotsText.text);
                play.Do("click BunniesTabButton", "click GROOVYBUNNY", "run 0.5");
                // GROOVYBUNNY's popup is opened again first, and completing premiumbunny1 then
                // both grants and selects it.
                MonetizationManager.Instance.OnPurchaseComplete("premiumbunny1");
                Assert.True(PlayerDataManager.Instance.GetBunnyOwnership(BunnyId.GROOVYBUNNY));
                Assert.Equal(BunnyId.GROOVYBUNNY, PlayerDataManager.Instance.SelectedBunnyId);
            }
        }

        [Fact]
        public void TheChannelLinkUnlocksItsBunny()
        {
            using (Play play = Play.AtMenu())
            {
                // The bunny's visit button logs an opened URL and unlocks the bunny at once.
                string log = play.Do("click ShopButton", "run 1", "click ELRATIXBUNNY", "run 0.5", "click VisitChannelButton", "run 0.5");
                Assert.Contains("open url: https://youtube.com/user/ExampleChannel", log);
                Assert.True(PlayerDataManager.Instance.GetBunnyOwnership(BunnyId.ELRATIXBUNNY));
                Assert.Equal(BunnyId.ELRATIXBUNNY, PlayerDataManager.Instance.SelectedBunnyId);
                // shopBunnies[14] is that bunny's shop entry. After the unlock it shows the name
                // and an active platformBox.
                Assert.Equal("Elratix Bunny", UIManager.Instance.shopUI.shopBunnies[14].nameText.text);
                Assert.True(UIManager.Instance.shopUI.shopBunnies[14].platformBox.gameObject.activeSelf);
            }
        }
    }
}
