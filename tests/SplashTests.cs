/*
 * Checks the splash scene's timing: time scale and sleep timeout set, one interstitial requested
 * at three seconds and flagged in PlayerPrefs, and the main menu loaded at six seconds; a repeat
 * visit or removed ads skip the interstitial.
 */
using UnityEngine;
using Xunit;

public class SplashTests : GameTest
{
    [Fact]
    public void InterstitialShowsOnceAtThreeSecondsThenMainMenuLoadsAtSix()
    {
        // Starting frozen shows the scene itself restores a time scale of 1.
        Time.timeScale = 0;
        Application.LoadLevel("Splash");
        Run(2.9f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Empty(AdsManager.Instance.calls);
        Run(0.2f);
        Assert.Equal(new[] { "ShowInterstitial" }, AdsManager.Instance.calls);
        Assert.Equal(1, PlayerPrefs.GetInt("justads"));
        // After 2.9 + 0.2 + 2.8 = 5.9 s the scene is still Splash; the next 0.2 s crosses six.
        Run(2.8f);
        Assert.Equal("Splash", Engine.sceneName);
        Run(0.2f);
        Assert.Equal("Main Menu", Engine.sceneName);

        AdsManager.Instance.calls.Clear();
        Application.LoadLevel("Splash");
        // With justads already 1, a second visit past three seconds requests no interstitial.
        Run(4);
        Assert.DoesNotContain("ShowInterstitial", AdsManager.Instance.calls);
    }

    [Fact]
    public void NoInterstitialWhenAdsAreRemoved()
    {
        // With Remove Adds set, no ad is shown and justads stays 0.
        PlayerPrefs.SetInt("Remove Adds", 1);
        Application.LoadLevel("Splash");
        Run(4);
        Assert.Empty(AdsManager.Instance.calls);
        Assert.Equal(0, PlayerPrefs.GetInt("justads"));
    }
}
