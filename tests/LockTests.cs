/*
 * Covers the two lock mini-games, DigitalLock and ClassLockPicking, and the CCTV camera, all
 * reached by walking the player into a door or camera in a Gameplay level. A lock game opens with
 * the camera drawing only the UI layer and the level timer held, runs its own countdown, and ends
 * either with the door removed and a notification or with the Lose dialog. The camera test follows
 * the alarm from the moment the player is seen until five seconds after he leaves.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class LockTests : GameTest
{
    static Transform player => Find("Player").transform;

    /// <summary>
    /// Places the player one unit below the named object and runs 0.1 s so its trigger sees him;
    /// returns the manager of the freshly started level.
    /// </summary>
    static Gamemanager walkInto(string door, int level = 0)
    {
        Gamemanager manager = StartLevel(level);
        player.position = Find(door).transform.position - Vector3.up;
        Run(0.1f);
        return manager;
    }

    static void enter(DigitalLock digitalLock, string code)
    {
        // Presses the digit buttons, found by their one-character names, in order, then Return.
        foreach (char digit in code) digitalLock.OnDigitEnter(Find(digit.ToString()));
        digitalLock.OnReturn();
    }

    [Fact]
    public void DoorsOpenTheirLockGameWithTheLockPickingMaskAndTheTimerPaused()
    {
        walkInto("DigitalDoor");
        Assert.True(Find("DigitalLock").activeSelf);
        // While a lock game is open the main camera draws only the UI layer, and the level timer
        // label does not change.
        Assert.Equal((int)Builder.Mask(Builder.UILayer), Camera.main.cullingMask);
        string timer = Find<UILabel>("Timer").text;
        Run(1.1f);
        Assert.Equal(timer, Find<UILabel>("Timer").text);
        // 1.2 s after entering, counting walkInto's 0.1 s, the lock timers read 058, with
        // fractions dropped.
        Assert.Equal("Time:058", Find<UILabel>("LockTimer").text);

        walkInto("ClassicDoor");
        Assert.True(Find("ClassicLock").activeSelf);
        Run(1);
        Assert.Equal("Count Down:058", Find<UILabel>("PickTimer").text);
    }

    [Fact]
    public void DigitalLockTakesDigitsAndOpensTheDoorOnTheRightCode()
    {
        walkInto("DigitalDoor");
        DigitalLock digitalLock = Find<DigitalLock>("DigitalLock");
        // The three code labels hold three different four-digit codes, and the private
        // _rightPasswordIndex tells which one opens the lock.
        string[] codes = new[] { "Code1", "Code2", "Code3" }.Select(label => Find<UILabel>(label).text).ToArray();
        Assert.Equal(3, codes.Distinct().Count());
        Assert.All(codes, code => Assert.Equal(4, code.Length));
        Assert.Equal("Enter Code", Find<UILabel>("Password").text);
        // Backspace on an empty entry is harmless, a fifth digit is ignored, and Return with three
        // digits is denied and leaves two tries.
        digitalLock.OnBackSpace();
        foreach (char digit in "12345") digitalLock.OnDigitEnter(Find(digit.ToString()));
        Assert.Equal("1234", Find<UILabel>("Password").text);
        digitalLock.OnBackSpace();
        Assert.Equal("123", Find<UILabel>("Password").text);
        digitalLock.OnReturn();
        Assert.Equal("Access Denied", Find<UILabel>("Password").text);
        Assert.Equal("Try:2", Find<UILabel>("Tries").text);
        digitalLock.OnBackSpace();
        enter(digitalLock, codes[Get<int>(digitalLock, "_rightPasswordIndex")]);
        Assert.Equal("Access Granted", Find<UILabel>("Password").text);
        // After "Access Granted" the lock stays up for about 2 s; then the lock, door and barrier
        // go, the open sign shows and the camera draws every layer but UI.
        Run(1.9f);
        Assert.True(Find("DigitalLock").activeSelf);
        Run(0.2f);
        Assert.False(Find("DigitalLock").activeSelf || Find("DigitalDoor").activeSelf || Find("Barrier").activeSelf);
        Assert.True(Find("OpenSign").activeSelf);
        Assert.Equal(~Builder.Mask(Builder.UILayer), Camera.main.cullingMask);
        Assert.Equal("Lock Opened Successfully.", Find<UILabel>("NotificationText").text);
        Gamemanager._gameManagerInstance.OnNotificationOK();
        Run(1.1f);
        // After the notification is closed the door leaf rises to a height of 3.5 within 1.1 s.
        Assert.Equal(3.5f, Find("DigitalDoorLeaf").transform.position.y, 3);
        Run(2);
        // Unlike the classic door, opening the digital door does not win the level.
        Assert.False(Find("WinDialog").activeSelf);
        Find<DoorManager>("CellDoor").disableObject(Find("OpenSign"));
        Assert.False(Find("OpenSign").activeSelf);
    }

    [Fact]
    public void DigitalLockLosesWhenTriesOrTimeRunOut()
    {
        walkInto("DigitalDoor");
        DigitalLock digitalLock = Find<DigitalLock>("DigitalLock");
        // Three wrong codes use up the tries, close the lock and lose the level.
        for (int i = 0; i < 3; i++) enter(digitalLock, "0000");
        Assert.False(Find("DigitalLock").activeSelf);
        Assert.True(Find("LoseDialog").activeSelf);

        walkInto("DigitalDoor");
        // With the countdown set to 1.5 s, 1.1 s left shows no loss and 0.9 s left reads
        // "Time:000" with the Lose dialog up.
        Find<DigitalLock>("DigitalLock").Set("_countDownTime", 1.5f);
        Run(0.4f);
        Assert.False(Find("LoseDialog").activeSelf);
        Run(0.2f);
        Assert.Equal("Time:000", Find<UILabel>("LockTimer").text);
        Assert.True(Find("LoseDialog").activeSelf);
    }

    [Fact]
    public void ClassicLockSetsPinsUnderThePickAndOpensTheWinningDoorAfterFive()
    {
        walkInto("ClassicDoor");
        ClassLockPicking classicLock = Find<ClassLockPicking>("ClassicLock");
        Transform pick = Find("Pick").transform;
        float start = pick.localPosition.x;
        Run(0.5f);
        // The pick moves on its own while the lock is open.
        Assert.NotEqual(start, pick.localPosition.x);
        void touchAt(float x)
        {
            // The pick's local x is set to x - 0.5, touched and then given 0.7 s to settle.
            pick.localPosition = new Vector3(x - 0.5f, 0, 0);
            classicLock.containerTouched();
            Run(0.7f);
        }
        // A touch with the pick at 0 sets no pin; touches at -2.5, -1.5, -0.5 and 0.5 set all
        // four, raise Pin1 to 1.5 and play four sounds.
        touchAt(0.5f);
        Assert.DoesNotContain(Get<ClassLockPicking.PickLocks[]>(classicLock, "_locks"), pin => pin._lockStatus);
        for (int pin = 0; pin < 4; pin++) touchAt(pin - 2);
        Assert.Equal(4, Get<ClassLockPicking.PickLocks[]>(classicLock, "_locks").Count(pin => pin._lockStatus));
        Assert.Equal(1.5f, Find("Pin1").transform.localPosition.y, 3);
        Assert.Equal(4, Find<AudioSource>("ClassicLock").played.Count);
        // With four pins set, a touch at 1.5 hides the pick and plays "DoorOpen"; 0.5 s later the
        // lock, its body and the door are gone.
        pick.localPosition = new Vector3(1.5f, 0, 0);
        classicLock.containerTouched();
        Run(0.1f);
        Assert.False(Find("Pick").activeSelf);
        Assert.Equal("DoorOpen", Find<AudioSource>("ClassicLock").played.Last().name);
        Run(0.5f);
        Assert.False(Find("ClassicLock").activeSelf || Find("LockBody").activeSelf || Find("ClassicDoor").activeSelf);
        Assert.Equal("Lock Opened Successfully.", Find<UILabel>("NotificationText").text);
        Gamemanager._gameManagerInstance.OnNotificationOK();
        // This door wins the level about 2 s after the notification is closed.
        Run(2.1f);
        Assert.True(Find("WinDialog").activeSelf);
    }

    [Fact]
    public void ClassicLockLosesWhenTheCountdownEnds()
    {
        walkInto("ClassicDoor");
        // The countdown, set after walkInto, runs out within 0.6 s: the label reads 000, the lock
        // closes and the level is lost.
        Find<ClassLockPicking>("ClassicLock").Set("_countDownTime", 1.5f);
        Run(0.6f);
        Assert.Equal("Count Down:000", Find<UILabel>("PickTimer").text);
        Assert.False(Find("ClassicLock").activeSelf);
        Assert.True(Find("LoseDialog").activeSelf);
    }

    [Fact]
    public void CameraSpotsThePlayerRaisesTheAlarmAndAlertsItsGuardsUntilFiveSecondsAfterHeLeaves()
    {
        // In index 1 a camera sighting turns the view red, stops the head's sweep, raises the
        // alarm and alerts the post guard, without losing.
        walkInto("CCTV", 1);
        SpriteRenderer view = Find<SpriteRenderer>("CCTVView");
        Assert.Equal(new Color(1, 0, 0, 0.3f), view.color);
        Assert.False(Find<TweenRotation>("CCTVHead").enabled);
        Assert.True(Gamemanager._alarmStatus);
        Assert.True(Get<bool>(Find<Enemy>("PostGuard"), "_localAlertStatus"));
        player.position = Vector3.zero;
        Run(2);
        player.position = Find("CCTV").transform.position - Vector3.up;
        // Coming back into view within 5 s keeps the camera red; 5 s after the player leaves for
        // good the view turns green, the sweep resumes and the guard's alert is cleared.
        Run(3.1f);
        Assert.Equal(new Color(1, 0, 0, 0.3f), view.color);
        player.position = Vector3.zero;
        Run(4.9f);
        Assert.Equal(new Color(1, 0, 0, 0.3f), view.color);
        Run(0.2f);
        Assert.Equal(new Color(0, 1, 0, 0.3f), view.color);
        Assert.True(Find<TweenRotation>("CCTVHead").enabled);
        Assert.False(Get<bool>(Find<Enemy>("PostGuard"), "_localAlertStatus"));
        Assert.False(Find("LoseDialog").activeSelf);

        // In index 0 the same sighting loses the level within 2 s.
        walkInto("CCTV", 0);
        Run(2);
        Assert.True(Find("LoseDialog").activeSelf);
    }
}
