/*
 * Drives MainMenuManager in the "Main Menu" scene: its state on load from the prefs and the static
 * _nextLevel flag, panel navigation and the Escape key, sound toggles, link buttons, purchases
 * through Store and the level description and start. loadMenu loads the scene and steps once so
 * the manager's start-up has run before any check. Calls to the ads manager and opened links are
 * read back from the fakes after each action.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    static MainMenuManager loadMenu()
    {
        Application.LoadLevel("Main Menu");
        Engine.Step();
        return Find<MainMenuManager>("MenuManager");
    }

    [Fact]
    public void MenuStartsFromThePrefs()
    {
        PlayerPrefs.SetInt("soundstatus", 1);
        PlayerPrefs.SetInt("Unlock Levels", 5);
        PlayerPrefs.SetInt("Cash", 750);
        PlayerPrefs.SetInt("Remove Adds", 1);
        loadMenu();
        // A "soundstatus" of 1 pauses the audio listener and shows the sound-off button.
        Assert.True(AudioListener.pause);
        Assert.False(Find("SoundOnButton").activeSelf);
        Assert.True(Find("SoundOffButton").activeSelf);
        Assert.True(Find("MainMenuPanel").activeSelf);
        Assert.False(Find("LevelMenuPanel").activeSelf || Find("QuitPanel").activeSelf || Find("DescriptionPanel").activeSelf);
        // With 5 unlocked, buttons 1 to 5 take clicks, are white and hide their lock child;
        // buttons 6 to 15 are gray with the lock child shown.
        for (int level = 1; level <= 15; level++)
        {
            GameObject button = Find(level.ToString());
            Assert.Equal(level <= 5, button.GetComponent<BoxCollider>().enabled);
            Assert.Equal(level > 5, button.transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal(level <= 5 ? Color.white : Color.gray, button.GetComponent<UISprite>().color);
        }
        Assert.Equal(": 750$", Find<UILabel>("Cash").text);
        // The XP bar's x scale is the unlocked count over 15, here 5/15.
        Assert.Equal(5 / 15f, Find("XPBar").transform.localScale.x);
        Assert.Equal("Main Menu", Find<UILabel>("Header").text);
        Assert.False(Find("RemoveAddsButton").activeSelf);
        Assert.True(Find("UnlockAllLevelsButton").activeSelf);
    }

    [Fact]
    public void NextLevelFlagOpensLevelSelectionOnce()
    {
        // The raised flag opens level selection on load and is cleared, so it takes effect once.
        Gamemanager._nextLevel = true;
        loadMenu();
        Assert.True(Find("LevelMenuPanel").activeSelf);
        Assert.Equal("Level Selection", Find<UILabel>("Header").text);
        Assert.False(Gamemanager._nextLevel);
        Assert.False(AudioListener.pause);
        Assert.True(Find("SoundOnButton").activeSelf);
        // With empty prefs, sound is on and one level counts as unlocked, giving an XP bar of
        // 1/15.
        Assert.Equal(1 / 15f, Find("XPBar").transform.localScale.x);
    }

    [Fact]
    public void NavigationOpensAndClosesTheWindows()
    {
        MainMenuManager menu = loadMenu();
        menu.OnPlay();
        Assert.True(Find("LevelMenuPanel").activeSelf);
        Assert.False(Find("MainMenuPanel").activeSelf);
        // Escape on level selection does not open the quit panel; Back returns to the main panel,
        // and Back there opens the quit panel.
        Input.Press(KeyCode.Escape);
        Engine.Step();
        Assert.False(Find("QuitPanel").activeSelf);
        menu.OnBack();
        Assert.True(Find("MainMenuPanel").activeSelf);
        Assert.Equal("Main Menu", Find<UILabel>("Header").text);
        menu.OnBack();
        Assert.True(Find("QuitPanel").activeSelf);
        menu.OnQuitNo();
        Assert.False(Find("QuitPanel").activeSelf);
        Assert.True(Find("MainMenuPanel").activeSelf);
        // Escape on the main panel also opens the quit panel, with the AppLovin ad as the last ad
        // call.
        Input.Press(KeyCode.Escape);
        Engine.Step();
        Assert.True(Find("QuitPanel").activeSelf);
        Assert.Equal("ShowAppLovin", AdsManager.Instance.calls[^1]);
        menu.OnQuitYes();
        Assert.True(Application.quitting);
    }

    [Fact]
    public void SoundTogglesStoreTheStatusAndPauseTheListener()
    {
        MainMenuManager menu = loadMenu();
        // soundons stores 1 and pauses the listener; soundoffs stores 0 and resumes it.
        menu.soundons();
        Assert.Equal(1, PlayerPrefs.GetInt("soundstatus"));
        Assert.True(AudioListener.pause);
        Assert.True(Find("SoundOffButton").activeSelf);
        menu.soundoffs();
        Assert.Equal(0, PlayerPrefs.GetInt("soundstatus"));
        Assert.False(AudioListener.pause);
        Assert.True(Find("SoundOnButton").activeSelf);
    }

    [Fact]
    public void LinksOpenTheirUrls()
    {
        MainMenuManager menu = loadMenu();
        menu.OnRateUs();
        menu.OnOpenGame1();
        menu.OnOpenGame2();
        // Each link button opens its own address once, in the order pressed.
        Assert.Equal(new[] { "https://example.com/rate-us", "https://example.com/game-1", "https://example.com/game-2" }, Application.openedUrls);
    }

    [Fact]
    public void UnpaidPurchasesChangeNothing()
    {
        MainMenuManager menu = loadMenu();
        // Store.paid is false from GameTest, so neither purchase changes a pref or hides a button.
        menu.OnRemoveAdds();
        menu.OnUnlockAllLevels();
        Assert.Equal(0, PlayerPrefs.GetInt("Remove Adds"));
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock Levels", 1));
        Assert.True(Find("RemoveAddsButton").activeSelf && Find("UnlockAllLevelsButton").activeSelf);
    }

    [Fact]
    public void PaidPurchasesStoreThePrefAndHideTheirButton()
    {
        MainMenuManager menu = loadMenu();
        // When the store reports payment, each purchase stores its pref and hides only its own
        // button, with all 15 levels unlocked.
        Store.paid = true;
        menu.OnRemoveAdds();
        Assert.Equal(1, PlayerPrefs.GetInt("Remove Adds"));
        Assert.False(Find("RemoveAddsButton").activeSelf);
        Assert.True(Find("UnlockAllLevelsButton").activeSelf);
        menu.OnUnlockAllLevels();
        Assert.Equal(15, PlayerPrefs.GetInt("Unlock Levels"));
        Assert.False(Find("UnlockAllLevelsButton").activeSelf);
    }

    [Fact]
    public void LevelChoiceShowsItsDescriptionAndStoresItsIndex()
    {
        MainMenuManager menu = loadMenu();
        menu.OnPlay();
        // Choosing button "3" shows its description with 2 guards to kill and stores index 2, one
        // below the button's number.
        menu.OnLevelSelection(Find("3"));
        Assert.True(Find("DescriptionPanel").activeSelf);
        Assert.False(Find("LevelMenuPanel").activeSelf);
        Assert.Equal("2", Find<UILabel>("GuardsToKill").text);
        Assert.Equal("Break out of cell block 3.", Find<UILabel>("Objective").text);
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void StartGameShowsLoadingAndTheAdThenLoadsGameplay()
    {
        MainMenuManager menu = loadMenu();
        menu.OnPlay();
        menu.OnLevelSelection(Find("2"));
        menu.OnStartGame();
        // Starting shows the loading window, hides the top bar and asks for an interstitial;
        // Gameplay loads between 2.9 s and 3.1 s later, on the level chosen by button "2".
        Assert.True(Find("LoadingWindow").activeSelf);
        Assert.False(Find("TopBar").activeSelf);
        Assert.Equal("ShowInterstitial", AdsManager.Instance.calls[^1]);
        Run(2.9f);
        Assert.Equal("Main Menu", Engine.sceneName);
        Run(0.2f);
        Assert.Equal("Gameplay", Engine.sceneName);
        Assert.Equal("Level 2: take the guards down and get out.", Find<UILabel>("ObjectiveText").text);
    }

    [Fact]
    public void StartGameShowsNoAdWhenAdsAreRemoved()
    {
        PlayerPrefs.SetInt("Remove Adds", 1);
        // With ads removed, starting the game asks for no interstitial.
        loadMenu().OnStartGame();
        Assert.DoesNotContain("ShowInterstitial", AdsManager.Instance.calls);
    }
}
