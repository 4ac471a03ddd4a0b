/*
 * Exercises the shop screen through xUnit facts: each test loads the PickPlayer level, clicks
 * named controls, then asserts on the loaded level, label texts, collider states and
 * SingletonPlayerPref values. Store, ad and badge replies are driven through Bridge, and Printed
 * gives how often a bridge call was logged.
 */
using AlleTro;
using UnityEngine;
using Xunit;

public class ShopTests : Game
{
    [Fact]
    public void BackReturnsToTheMenu()
    {
        Load("PickPlayer");
        Click("Back");
        // The level change is checked only after advancing the engine by 0.6.
        Engine.Run(0.6f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void PlayShowsTheTutorialTheFirstTimeOnly()
    {
        Load("PickPlayer");
        Click("Play");
        Engine.Run(0.6f);
        Assert.Equal("HowToPlay", Application.loadedLevelName);
        // Reloading in the same test shows the first Play was remembered, so the second skips
        // HowToPlay.
        Load("PickPlayer");
        Click("Play");
        Engine.Run(0.6f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
    }

    [Fact]
    public void NoAdsStaysUnpaidUntilTheStorePays()
    {
        Load("PickPlayer");
        Click("NoAds");
        Assert.Equal(1, Printed("[bridge] purchaseItem no_ads"));
        // While purchases fail, the price stays blank and the button stays clickable.
        Assert.Equal("", Get<UILabel>("PriceNoAds").text);
        Assert.True(Get<Collider>("NoAds").enabled);

        Bridge.PurchasesSucceed = true;
        Click("NoAds");
        Assert.Equal("DONE!", Get<UILabel>("PriceNoAds").text);
        Assert.False(Get<Collider>("NoAds").enabled);
        // Reloading checks that the paid state is kept, not just shown.
        Load("PickPlayer");
        Assert.Equal("DONE!", Get<UILabel>("PriceNoAds").text);
        Assert.False(Get<Collider>("NoAds").enabled);
    }

    [Fact]
    public void FreeCoinsComeOnlyForAWatchedVideo()
    {
        Load("PickPlayer");
        Click("FreeCoins");
        // Only the true answer grants coins, so two requests yield a single 25.
        Bridge.Answer(true);
        Click("FreeCoins");
        Bridge.Answer(false);
        Assert.Equal(2, Printed("[bridge] showHZIncentivizedAd shop-menu"));
        Assert.Equal(25, SingletonPlayerPref.Instance.PlayerCoins);
        Assert.Equal("25", Get<UILabel>("Coins").text);
    }

    [Fact]
    public void PricesFollowTheSavedLevels()
    {
        SingletonPlayerPref.Instance.PlayerCoins = 40;
        SingletonPlayerPref.Instance.MagnetLevel = 4;
        SingletonPlayerPref.Instance.DoubleScoreLevel = 8;
        Load("PickPlayer");
        Assert.Equal("40", Get<UILabel>("Coins").text);
        Assert.Equal("25", Get<UILabel>("NitroPrice").text);
        Assert.Equal("150", Get<UILabel>("MagnetPrice").text);
        // Level 8 shows "---" and disables its button, while magnet at level 4 stays enabled at
        // 150 despite only 40 coins.
        Assert.Equal("---", Get<UILabel>("DoubleScorePrice").text);
        Assert.True(Get<Collider>("Magnet").enabled);
        Assert.False(Get<Collider>("DoubleScore").enabled);
    }

    [Fact]
    public void MoreGamesBadgeIsShownUpdatedAndClearedOnTap()
    {
        SingletonPlayerPref.Instance.Badge = 2;
        Load("PickPlayer");
        Assert.Equal("2", Get<UILabel>("MoreGamesBadge").text);
        // A bridge badge count replaces the saved 2 on screen; tapping hides both badge parts and
        // zeroes the saved count.
        Bridge.ReceiveBadge(4);
        Assert.Equal("4", Get<UILabel>("MoreGamesBadge").text);
        Click("MoreGames");
        Assert.False(Shown("MoreGamesBadge"));
        Assert.False(Shown("MoreGamesBadgeSprite"));
        Assert.Equal(0, SingletonPlayerPref.Instance.Badge);
    }
}
