/*
 * Exercises the player controls in a freshly started level. Each test drives input through
 * Gamemanager handlers, simulated Input axes and keys, or direct state writes. It then advances
 * time with Run or Engine.Step and asserts on the shared StateManager, animator parameters, UI
 * widgets, camera transforms and audio sources. The stride helper measures forward travel, so
 * speed checks compare movement states as ratios of the running distance rather than as fixed
 * speeds.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Read on every access, so it follows whichever StateManager instance the current level
    /// created.
    /// </summary>
    static StateManager states => StateManager._instance;
    /// <summary>
    /// Looked up by name each time, so it stays valid after a test starts a new level.
    /// </summary>
    static Transform player => Find("Player").transform;

    [Fact]
    public void SwitchWeaponSwapsFistsAndBatAndWeaponSetsTheirCombo()
    {
        Gamemanager manager = StartLevel();
        Animator animator = Find<Animator>("Player");
        // Fists are the starting weapon, so the first attack must set the punch trigger before any
        // switch.
        manager.OnWeapon();
        Assert.True(animator.IsTriggerSet("Punch Combo"));
        // One switch equips the bat; the visible button is the one that switches back, which is
        // why PunchButton shows while the bat is held.
        manager.OnSwitchWeapon();
        Assert.True(states._batEquipped && !states._fistEquipped && Find("Bat").activeSelf);
        Assert.True(Find("PunchButton").activeSelf && !Find("BatButton").activeSelf);
        manager.OnWeapon();
        Assert.True(animator.IsTriggerSet("Bat Combo"));
        // A second switch returns to fists, checked through the weapon manager's type as well as
        // the state flags and buttons.
        manager.OnSwitchWeapon();
        Assert.Equal(PlayerWeaponManager.WeaponType.Fist, PlayerWeaponManager._instance._playerWeaponType);
        Assert.True(states._fistEquipped && !Find("Bat").activeSelf);
        Assert.True(Find("BatButton").activeSelf && !Find("PunchButton").activeSelf);
    }

    [Fact]
    public void CrouchAndRunToggleTheirStatesAndButtons()
    {
        Gamemanager manager = StartLevel();
        manager.OnCrouching();
        Assert.True(states._crouching);
        Assert.Equal(Color.red, Find<UIButton>("CrouchButton").defaultColor);
        // While crouched, an attack is expected not to set the punch trigger.
        manager.OnWeapon();
        Assert.False(Find<Animator>("Player").IsTriggerSet("Punch Combo"));
        // The C key toggles crouch just like the button handler.
        Input.Press(KeyCode.C);
        Engine.Step();
        Assert.False(states._crouching);
        // At half speed every other frame holds no physics step: each press still toggles.
        Time.timeScale = 0.5f;
        // Two presses over two half-speed frames must cancel out, leaving crouch off.
        for (int frame = 0; frame < 2; frame++)
        {
            Input.Press(KeyCode.C);
            Engine.Step();
        }
        Assert.False(states._crouching);
        Time.timeScale = 1;
        // Running is the starting pace, so the first toggle switches to walking with a white
        // button and the second returns to running with a red one.
        manager.OnRunning();
        Assert.True(states._walk);
        Assert.Equal(Color.white, Find<UIButton>("RunButton").defaultColor);
        manager.OnRunning();
        Assert.False(states._walk);
        Assert.Equal(Color.red, Find<UIButton>("RunButton").defaultColor);
    }

    // How far one second of forward input takes the player from rest.
    static float stride()
    {
        Vector3 start = player.position;
        Input.SetAxis("Vertical", 1);
        Run(1);
        Input.SetAxis("Vertical", 0);
        // Only world z travel is measured, so the result is forward distance while the camera
        // faces +z.
        float distance = player.position.z - start.z;
        // The idle seconds let the player come to rest, so the next call starts from a standstill.
        Run(2);
        return distance;
    }

    [Fact]
    public void AxesMoveThePlayerAlongTheCameraAtItsStateSpeed()
    {
        Gamemanager manager = StartLevel();
        Animator animator = Find<Animator>("Player");
        Input.SetAxis("Vertical", 1);
        Run(1);
        Assert.True(animator.GetFloat("Forward") > 0.9f);
        // While input is held the collider has zero friction and drag is 4; after release friction
        // is expected back at 1.
        Assert.Equal(0, Find<Collider>("Player").material.dynamicFriction);
        Assert.Equal(4, Find<Rigidbody>("Player").drag);
        Input.SetAxis("Vertical", 0);
        Run(2);
        Assert.Equal(1, Find<Collider>("Player").material.dynamicFriction);
        // A run stride above 4 units per second is the baseline. Walking is then expected at half
        // of it and walking while crouched at a third, each within one decimal place; a run of 6
        // gives 3 and 2.
        float run = stride();
        Assert.True(run > 4);
        manager.OnRunning();
        Assert.Equal(run / 2, stride(), 1);
        manager.OnCrouching();
        Assert.Equal(run / 3, stride(), 1);
        Assert.True(animator.GetBool(AnimatorHashes._crouching));
        // Sideways input with the camera facing +z turns the player to a yaw of 90 and moves him
        // along +x.
        Input.SetAxis("Horizontal", 1);
        Run(1);
        Assert.Equal(90, player.eulerAngles.y, 0);
        Assert.True(player.position.x > 1);
    }

    [Fact]
    public void AimingSlowsThePlayerAndTurnsHimToTheLookPoint()
    {
        StartLevel();
        float run = stride();
        // Aiming is forced by writing the state directly. The look point lies far along +x at the
        // player's depth, so facing it means a yaw of 90.
        states._aiming = true;
        states._lookPosition = new Vector3(1000, 0, player.position.z);
        Assert.Equal(run / 3, stride(), 1);
        Assert.Equal(90, player.eulerAngles.y, 0);
        Assert.True(Find<Animator>("Player").GetBool(AnimatorHashes._aim));
    }

    [Fact]
    public void JoystickAndTouchFieldSteerOnMobile()
    {
        // The engine is reset and set up with true before the level starts, which this mobile test
        // relies on.
        Engine.Reset();
        Game.Setup(true);
        StartLevel();
        Joystick joystick = Find<Joystick>("Joystick");
        joystick.stickPressed();
        // The touch delta drives the stick. One step later the output x is still 0, but after 0.2
        // s its length is 1 to three places and the player has moved into both +x and +z.
        UICamera.currentTouch.delta = new Vector2(40, 40);
        Engine.Step();
        Assert.Equal(0, Joystick._joyStickOutput.x);
        Run(0.2f);
        Assert.Equal(1, ((Vector3)Joystick._joyStickOutput).magnitude, 3);
        Assert.True(player.position.x > 0.1f && player.position.z > 0.1f);
        // Releasing centres the stick graphic at once, while the output clears only on the next
        // step.
        joystick.stickReleased();
        Assert.Equal(Vector3.zero, Find("Stick").transform.localPosition);
        Engine.Step();
        Assert.Equal(0, Joystick._joyStickOutput.x);

        TouchField field = Find<TouchField>("TouchField");
        // Holding the touch field with the same touch delta turns the camera rig by more than 10
        // degrees in half a second.
        field.OnPressField();
        Run(0.5f);
        Assert.True(Find("CameraRig").transform.eulerAngles.y > 10);
        field.OnTouchRelease();
        Assert.Equal(0, TouchField._touchOutputVector.x);
        // The touch delta lives on UICamera.currentTouch rather than on the level, so it is zeroed
        // here.
        UICamera.currentTouch.delta = Vector2.zero;
    }

    [Fact]
    public void CameraRigFollowsAndTurnsWithTheMouseWithinTheTiltLimits()
    {
        StartLevel();
        Transform rig = Find("CameraRig").transform, pivot = Find("Pivot").transform;
        Input.SetAxis("Vertical", 1);
        Run(1);
        // After a second of forward movement the rig has passed z=1 yet still trails the player.
        Assert.True(rig.position.z > 1 && rig.position.z < player.position.z);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Mouse X", 1);
        Run(1);
        Assert.True(rig.eulerAngles.y > 10);
        Input.SetAxis("Mouse X", 0);
        // Strong downward mouse input pins the pivot tilt at 75; strong upward input pins it at
        // 325, which is -35 in 0–360 Euler form.
        Input.SetAxis("Mouse Y", -10);
        Run(2);
        Assert.Equal(75, pivot.localEulerAngles.x, 1);
        Input.SetAxis("Mouse Y", 10);
        Run(2);
        Assert.Equal(325, pivot.localEulerAngles.x, 1);
        float yaw = rig.eulerAngles.y;
        // At half time scale, a second of mouse X input must leave the yaw unchanged to three
        // places.
        Time.timeScale = 0.5f;
        Input.SetAxis("Mouse X", 1);
        Run(1);
        Assert.Equal(yaw, rig.eulerAngles.y, 3);
    }

    [Fact]
    public void CameraDistanceFollowsThePostureAndWallsAndShakesWithMovement()
    {
        Gamemanager manager = StartLevel();
        Transform pivot = Find("Pivot").transform, holder = Find("CameraHolder").transform, camera = Find("MainCamera").transform;
        ShakeCamera shake = Find<ShakeCamera>("MainCamera");
        // After settling while standing, the pivot sits 1.6 up, the holder 2 back, the view is 60
        // degrees and the shake speed is 0.1.
        Run(3);
        Assert.Equal(1.6f, pivot.localPosition.y, 2);
        Assert.Equal(-2, holder.localPosition.z, 2);
        Assert.Equal(60, Find<Camera>("MainCamera").fieldOfView, 1);
        Assert.Equal(0.1f, shake.positionShakeSpeed, 2);
        Assert.NotEqual(Vector3.zero, camera.localPosition);
        // The camera offset must equal SmoothRandom's vector at the current shake speed scaled by
        // the range, exactly.
        Assert.Equal(Vector3.Scale(SmoothRandom.GetVector3(shake.positionShakeSpeed), shake.positionShakeRange), camera.localPosition);
        // Moving the player to x=-15 is expected to pull the holder in to -1.25.
        player.position = new Vector3(-15, 0, 0);
        Run(2);
        Assert.Equal(-1.25f, holder.localPosition.z, 2);
        Input.SetAxis("Vertical", -1);
        // Backward movement raises the shake speed to 0.3.
        Run(0.5f);
        Assert.Equal(0.3f, shake.positionShakeSpeed, 2);
        Input.SetAxis("Vertical", 0);
        manager.OnCrouching();
        // Crouching lowers the pivot to 1 and moves it 0.3 forward; aiming then pulls the holder
        // to -0.86 and narrows the view to 40.
        Run(4);
        Assert.Equal(1, pivot.localPosition.y, 2);
        Assert.Equal(0.3f, pivot.localPosition.z, 2);
        states._aiming = true;
        Run(2);
        Assert.Equal(-0.86f, holder.localPosition.z, 2);
        Assert.Equal(40, Find<Camera>("MainCamera").fieldOfView, 1);
        // With the gun equipped, firing widens the view to 45 and shakes at speed 0.5.
        PlayerWeaponManager._instance.stateSetup(PlayerWeaponManager.WeaponType.Gun);
        Input.SetAxis("Fire1", 1);
        Run(1);
        Assert.Equal(0.5f, shake.positionShakeSpeed, 2);
        Assert.Equal(45, Find<Camera>("MainCamera").fieldOfView, 1);
    }

    [Fact]
    public void FootstepMeterFollowsThePaceAndStepsPlayInTurn()
    {
        Gamemanager manager = StartLevel();
        InputHandler input = Find<InputHandler>("Player");
        Input.SetAxis("Vertical", 1);
        Run(0.5f);
        // After half a second of running the footstep value is 0.5, and one more second fills the
        // meter.
        Assert.Equal(0.5f, input._walkingSound, 2);
        Run(1);
        Assert.Equal(1, Find<UISprite>("FootSteps").fillAmount);
        // Walking holds the value at 0.5 and crouching at 0.3; stopping empties the meter.
        manager.OnRunning();
        Run(1);
        Assert.Equal(0.5f, input._walkingSound, 3);
        manager.OnCrouching();
        Run(1);
        Assert.Equal(0.3f, input._walkingSound, 3);
        Input.SetAxis("Vertical", 0);
        Run(1);
        Assert.Equal(0, Find<UISprite>("FootSteps").fillAmount);
        // The third AudioSource plays footsteps, and the recorded clips must alternate Step1,
        // Step2, starting with Step1.
        string[] steps = Find("Player").GetComponents<AudioSource>()[2].played.Select(c => c.name).ToArray();
        Assert.True(steps.Length > 4);
        Assert.All(steps.Select((step, i) => (step, i)), s => Assert.Equal(s.i % 2 == 0 ? "Step1" : "Step2", s.step));
    }

    [Fact]
    public void DamageDrainsTheBarAndLosesAtZero()
    {
        StartLevel();
        // Damage of 30 leaves a 0.7 bar, plays the blood effect once and ends with the Hurt clip
        // on the first AudioSource.
        PlayerHealthManager._instance.OnApplyDemage(30);
        Assert.Equal(0.7f, Find<UISprite>("HealthBar").fillAmount, 3);
        Assert.Equal(1, Find<ParticleSystem>("BloodEffect").plays);
        Assert.Equal("Hurt", Find("Player").GetComponents<AudioSource>()[0].played.Last().name);
        // 80 more exceeds the remaining 70, yet health is expected to stop at exactly 0 and open
        // the lose dialog.
        PlayerHealthManager._instance.OnApplyDemage(80);
        Assert.Equal(0, Find<UISprite>("HealthBar").fillAmount);
        Assert.Equal(0, PlayerHealthManager._instance._currentHealth);
        Assert.True(Find("LoseDialog").activeSelf);
    }
}
