/*
 * Drives the Gameplay scene through Gamemanager and checks what the player sees: the level set up
 * at load, the countdown, the pause, notification, win and lose dialogs, scene changes and the
 * alarm. Each test runs on the fresh engine and empty prefs that GameTest sets up. Most tests
 * enter play through StartLevel, which has already closed the objective dialog and resumed time.
 * Tests that load a second level take the manager again from the static _gameManagerInstance,
 * since each load replaces it.
 */
using Example;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    /// <summary>
    /// A dialog counts as shown only when both its Dialog object and its Window object are active,
    /// so a half-opened dialog fails the check.
    /// </summary>
    static bool shown(string dialog) => Find(dialog + "Dialog").activeSelf && Find(dialog + "Window").activeSelf;

    [Fact]
    public void LevelStartPlacesThePlayerAndLoadsTheLevelPaused()
    {
        // The "Level" pref is zero-based while scene objects and text are one-based, so index 14
        // places the player on LevelStart15 and labels the objective "Level 15".
        PlayerPrefs.SetInt("Level", 14);
        // No Engine.Step follows the load, so these checks see the scene as loaded, with time
        // stopped and the objective dialog still open.
        Application.LoadLevel("Gameplay");
        Gamemanager manager = Gamemanager._gameManagerInstance;
        Assert.Equal(Find("LevelStart15").transform.position, Find("Player").transform.position);
        Assert.Equal(Vector3.one * 2.4f, Find("MapMark").transform.localScale);
        Assert.True(manager._loseOnAlarm);
        Assert.Equal(0, Time.timeScale);
        Assert.True(shown("Objective"));
        Assert.Equal("Level 15: take the guards down and get out.", Find<UILabel>("ObjectiveText").text);
        Assert.Equal(320f, Get<float>(manager, "_timer"));
        Assert.True(Find("Level(Clone)").activeInHierarchy);
        // Index 14 is the last of the 15 levels, so it hides the Next button and its objective
        // timer starts at 320; index 13 shows Next and does not lose on an alarm.
        Assert.False(Find("NextButton").activeSelf);

        PlayerPrefs.SetInt("Level", 13);
        Application.LoadLevel("Gameplay");
        Assert.True(Find("NextButton").activeSelf);
        Assert.False(Gamemanager._gameManagerInstance._loseOnAlarm);
    }

    [Fact]
    public void CountdownRunsAfterTheObjectiveAndLosesAtZero()
    {
        // The objective dialog is closed by StartLevel, so the countdown is already running here.
        Gamemanager manager = StartLevel();
        Run(1.1f);
        // The label drops fractions: 1.1 s into the countdown it reads 178, and it stays there
        // while lock picking holds the timer.
        Assert.Equal("178", Find<UILabel>("Timer").text);
        manager.OnPickLocking();
        Run(1);
        Assert.Equal("178", Find<UILabel>("Timer").text);
        manager.OnPickLockingComplete();
        // Setting the private timer to 1.5 s makes the end quick: after 0.4 s, 1.1 s remain and
        // the label reads 001; after 0.2 s more, 0.9 s remain, the label reads 000 and the Lose
        // dialog is up with time stopped.
        manager.Set("_timer", 1.5f);
        Run(0.4f);
        Assert.Equal("001", Find<UILabel>("Timer").text);
        Run(0.2f);
        Assert.Equal("000", Find<UILabel>("Timer").text);
        Assert.True(shown("Lose"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void DialogButtonsPauseResumeAndLoadScenes()
    {
        Gamemanager manager = StartLevel();
        // Pause and the notification dialog both stop time and their OK or Resume buttons set it
        // back to 1; pausing also hides the gameplay buttons.
        manager.OnPause();
        Assert.True(shown("Pause"));
        Assert.False(Find("GameplayButtons").activeSelf);
        Assert.Equal(0, Time.timeScale);
        manager.OnResume();
        Assert.False(shown("Pause"));
        Assert.True(Find("GameplayButtons").activeSelf);
        Assert.Equal(1, Time.timeScale);
        manager.displayNotificaitonDialog("Hello");
        Assert.True(shown("Notification"));
        Assert.Equal(0, Time.timeScale);
        manager.OnNotificationOK();
        Assert.False(shown("Notification"));
        Assert.Equal(1, Time.timeScale);

        // Restart reloads Gameplay with a new manager, and one step lets that new manager start
        // before its Main Menu button is pressed.
        manager.OnRestart();
        Assert.Equal("Gameplay", Engine.sceneName);
        Assert.NotSame(manager, Gamemanager._gameManagerInstance);
        Engine.Step();
        PlayerPrefs.SetInt("justads", 1);
        // Going back to the menu loads Splash and clears the "justads" pref, while Next loads
        // Splash with the static _nextLevel flag raised and "justads" set to 1.
        Gamemanager._gameManagerInstance.OnMainMenu();
        Assert.Equal("Splash", Engine.sceneName);
        Assert.Equal(0, PlayerPrefs.GetInt("justads"));
        StartLevel().OnNext();
        Assert.Equal("Splash", Engine.sceneName);
        Assert.True(Gamemanager._nextLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("justads"));
        // The static flag is put back to false, the value for which the menu opens on its main
        // panel (see MainMenuTests).
        Gamemanager._nextLevel = false;
    }

    [Fact]
    public void WinUnlocksTheNextLevelAndPaysOnlyOnce()
    {
        Gamemanager manager = StartLevel(2);
        PlayerPrefs.SetInt("Unlock Levels", 3);
        // The Lose decision that follows the Win is ignored: the Win dialog stays, the Lose dialog
        // never opens and the cash is paid once.
        manager.OnGameDecision(Gamemanager.GameStates.Win);
        manager.OnGameDecision(Gamemanager.GameStates.Lose);
        Assert.True(shown("Win"));
        Assert.False(shown("Lose"));
        Assert.Equal(0, Time.timeScale);
        // Winning index 2 unlocks up to 4, one above the level's one-based number; winning index 0
        // would unlock only 2, so the stored 4 is kept, while its cash still rises by 250 to 500.
        Assert.Equal(4, PlayerPrefs.GetInt("Unlock Levels"));
        Assert.Equal(250, PlayerPrefs.GetInt("Cash"));
        Assert.Contains("ShowUnityAdmobStartapp", AdsManager.Instance.calls);

        StartLevel(0).OnGameDecision(Gamemanager.GameStates.Win);
        Assert.Equal(4, PlayerPrefs.GetInt("Unlock Levels"));
        Assert.Equal(500, PlayerPrefs.GetInt("Cash"));

        PlayerPrefs.SetInt("Unlock Levels", 15);
        StartLevel(14).OnGameDecision(Gamemanager.GameStates.Win);
        // Winning the last level, index 14, leaves the unlock count at 15.
        Assert.Equal(15, PlayerPrefs.GetInt("Unlock Levels"));
    }

    [Fact]
    public void LoseShowsTheLoseDialogWithoutAdsWhenRemoved()
    {
        // With the "Remove Adds" pref set, losing opens the Lose dialog and hides the gameplay
        // buttons without asking the ads manager for its lose ad.
        PlayerPrefs.SetInt("Remove Adds", 1);
        StartLevel().OnGameDecision(Gamemanager.GameStates.Lose);
        Assert.True(shown("Lose"));
        Assert.False(Find("GameplayButtons").activeSelf);
        Assert.DoesNotContain("ShowHeyzappAmobStartapp", AdsManager.Instance.calls);
    }

    [Fact]
    public void AlarmBlinksTheLightAndLosesOnlyOnACameraAlarmInALosingLevel()
    {
        // Index 1 does not lose on an alarm, so the light turns red, the speaker plays and the
        // intensity changes between 0.3 s and 0.6 s, but no Lose dialog opens.
        Gamemanager manager = StartLevel(1);
        manager.setAlarm(true);
        Assert.Equal(Color.red, Find<Light>("AlarmLight").color);
        Assert.True(Find<AudioSource>("AlarmSpeaker").isPlaying);
        Run(0.3f);
        float intensity = Find<Light>("AlarmLight").intensity;
        Run(0.3f);
        Assert.NotEqual(intensity, Find<Light>("AlarmLight").intensity);
        Run(3);
        Assert.False(shown("Lose"));

        // In index 0, setAlarm without an argument leads to no loss, while setAlarm(true) opens
        // the Lose dialog between 1.9 s and 2.1 s later.
        StartLevel(0).setAlarm();
        Run(3);
        Assert.False(shown("Lose"));
        Gamemanager._gameManagerInstance.setAlarm(true);
        Run(1.9f);
        Assert.False(shown("Lose"));
        Run(0.2f);
        Assert.True(shown("Lose"));
    }
}
