/*
 * Drives the shop, ads, store and tutorial through clicks on named scene objects, then checks
 * GameManager state, the SkinManager's labels and buttons, and lines written to the captured
 * console. Launch() rebuilds the scene but keeps the test's save folder, so state read after it
 * must have been saved. Platform switches and the static flags on the ad and purchasing classes
 * are set before the call they are meant to affect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The shop, the ads, the store and the tutorial.
/// </summary>
public class ShopTests : SceneTest
{
    /// <summary>
    /// Both properties search the scene on every access, so after Launch() they return the rebuilt
    /// objects rather than stale ones.
    /// </summary>
    static SkinManager Shop => Find<SkinManager>();
    static AdManager Ads => Find<AdManager>();

    [Fact]
    public void ShopListsSkinsByTwelvesAndPreviewsTheClickedOne()
    {
        Assert.All(Shop.skinList, category => Assert.Equal(12, category.GetComponentsInChildren<UnityEngine.UI.Button>().Length));
        Click("BlobButton(Clone)", 4);

        Assert.Equal("Dragon 4", Shop.dragonName.text);
        Assert.Equal("dragon 4", Shop.selectedDragon.sprite.name);
        // Bars count as lit when their red channel is exactly 1, so dragon 4 shows 2 of its coin
        // bars and 4 of its fuel bars lit.
        Assert.Equal(2, Shop.CoinBar.Count(bar => bar.color.r == 1));
        Assert.Equal(4, Shop.FuelBar.Count(bar => bar.color.r == 1));
        Assert.True(Shop.buyButton.activeSelf);
        Assert.Equal("800", Shop.buyButtonCost.text);
    }

    [Fact]
    public void FreeSkinShowsThePlayButtonAndBecomesTheBlob()
    {
        BlobManager.Instance.MakeAvilable(5, true);
        Click("BlobButton(Clone)", 5);
        Engine.Frame();

        Assert.True(Shop.playButton.activeSelf);
        Assert.False(Shop.buyButton.activeSelf);
        Assert.Equal(5, Game.SelectedSkinId);
        Assert.Equal("Blob 5(Clone)", Game.blob.name);
        // Exactly one of the two blob clones is active, so choosing skin 5 replaced the default
        // blob instead of adding a second.
        Assert.Equal(1, Count("Blob 5(Clone)") + Count("Blob 0(Clone)"));
    }

    [Fact]
    public void CoinSkinIsBoughtWithCoinsUnlockedAndSaved()
    {
        Game.AddMoney(1000);
        Click("BlobButton(Clone)", 3);
        Click("BuyButton");

        // Skin 3 costs 600, so 1000 coins become 400, and the purchase also selects it.
        Assert.Equal(400, Game.Coins);
        Assert.Equal(3, Game.SelectedSkinId);
        Assert.True(Shop.playButton.activeSelf);
        Assert.Contains("Analytics: Buy dragon Name=Dragon 3", Log);
        Assert.Contains("AppsFlyer: Buy dragon : Dragon 3", Log);
        // The relaunch reloads from the same save folder, proving the coins and the unlocked skin
        // were saved.
        Launch();
        Assert.Equal(400, Game.Coins);
        Assert.True(Game.OpenedSkins[3]);
    }

    [Fact]
    public void ShortOfCoinsOpensTheStoreAndTheWatchAdsTutorialOnceWithinAThousand()
    {
        // With no coins, skin 20 opens the store but no tutorial; skin 3, at 600, brings the
        // tutorial, and a second buy click still leaves only one copy.
        Click("BlobButton(Clone)", 20);
        Click("BuyButton");
        Assert.NotNull(Find("Store"));
        Assert.Equal(0, Count("WatchAdsTutorial(Clone)"));

        Click("BlobButton(Clone)", 3);
        Click("BuyButton");
        Click("BuyButton");
        Assert.Equal(1, Count("WatchAdsTutorial(Clone)"));
        Assert.Equal(0, Game.Coins);
        Assert.False(Game.OpenedSkins[3]);
    }

    [Fact]
    public void AdsSkinOpensAfterItsCountOfAds()
    {
        // Skin 8 needs three ads: after two the count is 2 and it stays locked, and the third
        // unlocks and selects it.
        Click("BlobButton(Clone)", 8);
        Click("AdsButton");
        Click("AdsButton");
        Assert.Equal(2, Game.AdsSkinsWatched[8]);
        Assert.False(Game.OpenedSkins[8]);

        Click("AdsButton");
        Assert.True(Game.OpenedSkins[8]);
        Assert.Equal(8, Game.SelectedSkinId);
    }

    [Fact]
    public void MoneySkinGoesToTheUnpaidStoreAndDaySkinShowsItsDay()
    {
        Click("BlobButton(Clone)", 33);
        Click("MoneyButton");
        Assert.Contains("Purchasing: dragonrob not paid", Log);
        Assert.False(Game.OpenedSkins[33]);

        Click("BlobButton(Clone)", 10);
        Assert.True(Shop.rewardButton.activeSelf);
        Assert.Equal("day 2", Shop.rewardButtonText.text);
    }

    [Fact]
    public void DailyAdPaysAThousandOnceADayAndTheRewardIsSaved()
    {
        // The second click on the same day pays nothing, so coins stop at 1000.
        Click("DailyAd");
        Click("DailyAd");
        Assert.Equal(1000, Game.Coins);

        Launch();
        Assert.Equal(1000, Game.Coins);
        Assert.True(Game.isDailyAdWatched());
    }

    [Fact]
    public void OnAPhoneTheAdRewardsThenAFailedLoadAndTheCloseReportFalse()
    {
        // The Android platform sends the call down the phone path, and failNextLoad makes the
        // reload after the reward fail, giving true, then false, then false.
        Application.platform = RuntimePlatform.Android;
        var results = new List<bool>();
        RewardBasedVideoAd.failNextLoad = true;

        Assert.True(Ads.ShowEventedAd(results.Add));
        Assert.Equal(new[] { true, false, false }, results);
        Assert.False(Ads.isLoaded());
    }

    [Fact]
    public void InterstitialIsShownOnlyAfterARequest()
    {
        // Showing before any request throws; the Interstitial button gets the ad shown.
        Assert.Throws<NullReferenceException>(() => Ads.ShowInterstitial());
        Click("Interstitial");
        Assert.Contains("InterstitialAd: shown", Log);
    }

    [Fact]
    public void UnpaidPurchaseFailsAndGivesNothing()
    {
        Click("StoreButton");
        Click("BuyStarterPack");

        Assert.Contains("Purchasing: starter_dragon_pack not paid", Log);
        Assert.Equal(0, Game.Coins);
        Assert.DoesNotContain(true, Game.OpenedSkins);
    }

    [Fact]
    public void EachPaidProductDeliversItsCoinsOrSkins()
    {
        Click("StoreButton");
        foreach (string product in new[] { "BuyWatermeloDragon", "BuyRoboDragon", "BuyCrystalDragon", "BuyStarterPack",
                     "BuyHolidayBundle", "BuySweetBundle", "BuyFruitBundle", "BuyAnimalPack", "BuyColorBundle", "BuyCoins" })
        {
            // Totals are taken before every product, and payNextPurchase is set before each click
            // so every purchase is paid.
            int coins = Game.Coins, opened = Game.OpenedSkins.Count(open => open);
            UnityPurchasing.payNextPurchase = true;
            Click(product);
            Assert.True(Game.Coins > coins || Game.OpenedSkins.Count(open => open) > opened, product);
        }
        // All ten products together give 75000 coins and make skin 35 available.
        Assert.Equal(75000, Game.Coins);
        Assert.True(BlobManager.Instance.Blobs[35].GetComponent<BlobValues>().isAvilable);
    }

    [Fact]
    public void RestoreButtonShowsOnAnIPhoneOnly()
    {
        Assert.False(Find<StoreManager>().RestorePurchases.activeSelf);
        // Launch() rebuilds the scene so the new platform is read.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Launch();
        Assert.True(Find<StoreManager>().RestorePurchases.activeSelf);
    }

    [Fact]
    public void TutorialSlidesClickThroughAndClose()
    {
        Game.interfaceReference.InstantiateWatchAdsTutorial();
        TutorialSlides slides = Find("WatchAdsTutorial(Clone)").GetComponent<TutorialSlides>();
        slides.ClickTheActiveButton();
        Assert.False(slides.Slides[0].activeSelf);
        Assert.True(slides.Slides[1].activeSelf);

        slides.ClickTheActiveButton();
        // After the last click, a frame passes so the destroyed tutorial compares equal to null
        // under Unity's overloaded equality.
        Engine.Frame();
        Assert.True(slides == null);
    }
}
