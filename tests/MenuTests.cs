/*
 * Loads the MainMenu scene and checks its controls: music and the saved sound option, the sound
 * toggle, the play, leaderboard, free-games and social buttons, the scene fade and a requested ad.
 * Each click is followed by a frame, and a Bridge prompt is answered with Bridge.Answer.
 */
using System.Reflection;
using AlleTro;
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    [Fact]
    public void StartPlaysMusicAndTheSavedSoundOptionSetsTheVolume()
    {
        // Set before the load, so the menu starts with the sound off.
        SingletonPlayerPref.Instance.SoundOption = 0;
        Load("MainMenu");
        Assert.Equal(1, Printed("[audio] MusicManager play"));
        Assert.Equal(0, AudioListener.volume);
        Assert.False(Get<UIToggle>("Toggle").value);
    }

    [Fact]
    public void SoundToggleSavesTheOptionAndSetsTheVolume()
    {
        Load("MainMenu");
        Click("Toggle");
        Assert.Equal(0, SingletonPlayerPref.Instance.SoundOption);
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void PlayDisablesTheButtonsAndFadesOutToTheShop()
    {
        Load("MainMenu");
        Click("Play");
        Assert.False(Get<Collider>("Leaderboard").enabled);
        Assert.Equal(UIButtonColor.State.Disabled, Get<UIButton>("Play").state);
        // 0.3 seconds in, the fade is past half and the menu is still loaded; by 0.6 the
        // PickPlayer scene has replaced it.
        Engine.Run(0.3f);
        Assert.True(Get<UITexture>("SceneFade").alpha > 0.5f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Engine.Run(0.3f);
        Assert.Equal("PickPlayer", Application.loadedLevelName);
    }

    [Fact]
    public void LeaderboardAsksToSignInThenShowsIt()
    {
        Load("MainMenu");
        Click("Leaderboard");
        // Declining sign-in skips initGameCenterManager; accepting shows the leaderboard, and once
        // signed in a third click shows it with no dialog, so the dialog is printed twice.
        Bridge.Answer(false);
        Assert.Equal(0, Printed("[bridge] initGameCenterManager"));
        Click("Leaderboard");
        Bridge.Answer(true);
        Assert.Equal(1, Printed("[bridge] showLeaderboard YOUR_LEADERBOARD_ID"));
        Click("Leaderboard");
        Assert.Equal(2, Printed("[bridge] showLeaderboard YOUR_LEADERBOARD_ID"));
        Assert.Equal(2, Printed("[dialog] Leaderboard: You are not logged in Google Play to see the leaderboard. Do you want to login now?"));
    }

    [Fact]
    public void FreeGamesShowsTheBadgeAndATapOpensMoreGamesWithOneAdOnFailure()
    {
        SingletonPlayerPref.Instance.Badge = 3;
        Load("MainMenu");
        Assert.Equal("3", Get<UILabel>("Badge").text);
        Bridge.ReceiveBadge(5);
        Assert.Equal("5", Get<UILabel>("Badge").text);
        Click("FreeGames");
        Click("FreeGames");
        Assert.Equal(2, Printed("[bridge] showMoreApps"));
        Assert.Equal(2, Printed("[bridge] showHZInterstitialAd main-menu"));
        Assert.False(Shown("Badge"));
        Assert.Equal(0, SingletonPlayerPref.Instance.Badge);

        // With an ad already requested, the third click opens more games but shows no
        // interstitial.
        SingletonPlayerPref.Instance.ShowAdRequested = true;
        Click("FreeGames");
        Assert.Equal(2, Printed("[bridge] showHZInterstitialAd main-menu"));
    }

    [Fact]
    public void TheFadeInIsSkippedOnTheFirstMenuOnly()
    {
        Load("MainMenu");
        Assert.Equal(0, Get<UITexture>("SceneFade").alpha);
        Load("MainMenu");
        Assert.True(Get<UITexture>("SceneFade").alpha > 0.9f);
    }

    [Fact]
    public void ARequestedAdShowsOnceAfterTheMenuLoads()
    {
        SingletonPlayerPref.Instance.ShowAdRequested = true;
        Load("MainMenu");
        // The requested ad waits until after the load, is shown once within 0.5 seconds and clears
        // the request.
        Assert.Equal(0, Printed("[bridge] showHZInterstitialAd score-menu"));
        Engine.Run(0.5f);
        Assert.Equal(1, Printed("[bridge] showHZInterstitialAd score-menu"));
        Assert.False(SingletonPlayerPref.Instance.ShowAdRequested);
    }

    [Fact]
    public void SocialButtonsOpenTheAppLinkWhenInstalledAndTheWebOtherwise()
    {
        // SocialChecked is a private static field that Engine.Reset does not clear, so it is reset
        // by reflection before the menu loads.
        typeof(SocialButtonsManager).GetField("SocialChecked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Bridge.InstalledPackages.AddRange(new[] { "com.facebook.katana", "com.google.android.apps.plus" });
        Load("MainMenu");
        Click("Facebook");
        // Facebook and Google+ packages are installed, so their buttons open app links; Twitter's
        // is not, so it opens the web page.
        Click("Twitter");
        Click("GooglePlus");
        Assert.Equal(1, Printed("[url] fb://profile/100000000000001"));
        Assert.Equal(1, Printed("[url] https://twitter.com/examplestudioa"));
        Assert.Equal(1, Printed("[url] gplus://plus.google.com/+ExampleStudioA/posts"));
    }

    [Fact]
    public void MusicIsKeptAcrossSceneLoadsAndNotRestarted()
    {
        // The music object comes from the lasting objects the Game constructor creates; the same
        // instance is found after three loads and its play is printed once.
        GameObject music = GameObject.Find("MusicManager");
        Load("MainMenu");
        Load("PickPlayer");
        Load("MainMenu");
        Assert.Same(music, GameObject.Find("MusicManager"));
        Assert.Equal(1, Printed("[audio] MusicManager play"));
    }
}
