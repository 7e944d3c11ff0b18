/*
 * Exercises the guards, the Enemy components on PatrolGuard and PostGuard in level index 0: patrol
 * and post movement, sight and hearing of the player, alerts shared between guards, chasing and
 * attacks, damage from punches, bat swings and take-downs, and the kill count that opens doors and
 * wins the level. The player is moved by setting its transform directly, and the engine is
 * advanced by Run or single Engine.Step calls so each check lands on a known frame. Private fields
 * are read through the Get helper in GameTest.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GuardTests : GameTest
{
    /// <summary>
    /// A property so each use finds the player in the current scene, since StartLevel reloads it.
    /// </summary>
    static Transform player => Find("Player").transform;

    [Fact]
    public void PatrollingGuardWalksItsPointsAndThePostGuardReturnsToHisPost()
    {
        StartLevel();
        Transform patrol = Find("PatrolGuard").transform, post = Find("PostGuard").transform;
        // The post guard is moved 3 units off his post to show that he walks back there.
        post.position = new Vector3(-8, 0, 15);
        Run(0.9f);
        // Neither guard has moved after 0.9 s; within the next 2 s the patrol walks at animator
        // speed 0.5 past z 12.5, by 6.9 s he is past 17.6 with the post guard back within 0.3 of
        // his post, and 3 s later the patrol is heading back below 17.
        Assert.Equal(12, patrol.position.z);
        Assert.Equal(15, post.position.z);
        Run(2);
        Assert.Equal(0.5f, Find<Animator>("PatrolGuard").GetFloat("Speed"));
        Assert.True(patrol.position.z > 12.5f);
        Run(4);
        Assert.True(patrol.position.z > 17.6f);
        Assert.True(Vector3.Distance(post.position, new Vector3(-8, 0, 12)) <= 0.3f);
        Run(3);
        Assert.True(patrol.position.z < 17);
    }

    [Fact]
    public void GuardSightsThePlayerInHisConeRaisesTheAlarmAndAlertsHisFellow()
    {
        StartLevel(0);
        Enemy guard = Find<Enemy>("PatrolGuard");
        // At (11.5, 0, 14) the player is inside the guard's domain but outside his cone; moving to
        // (10, 0, 15) puts him in sight within 0.1 s.
        player.position = new Vector3(11.5f, 0, 14);
        Run(0.2f);
        Assert.True(guard._playerInDomain);
        Assert.False(guard._playerInSight);
        player.position = new Vector3(10, 0, 15);
        Run(0.1f);
        Assert.True(guard._playerInSight);
        // Sighting plays "Sighted" once on the guard's second AudioSource, alerts the post guard
        // and raises the static alarm.
        Assert.Equal("Sighted", Find("PatrolGuard").GetComponents<AudioSource>()[1].played.Single().name);
        Assert.True(Get<bool>(Find<Enemy>("PostGuard"), "_localAlertStatus"));
        Assert.True(Gamemanager._alarmStatus);
        Run(3);
        // In index 0 a guard's sighting starts a punch attack but does not lose the level.
        Assert.False(Find("LoseDialog").activeSelf);
        Assert.True(Find<Animator>("PatrolGuard").IsTriggerSet("Punch Combo"));
        player.position = Vector3.zero;
        Run(0.1f);
        Assert.False(guard._playerInDomain);
        // Leaving the domain clears only _playerInDomain; sight is cleared after resetAlert and a
        // frame.
        guard.resetAlert();
        Run(0.1f);
        Assert.False(guard._playerInSight);
    }

    [Fact]
    public void WalkingNoiseBehindTheGuardGivesThePlayerAwayButCrouchingDoesNot()
    {
        Gamemanager manager = StartLevel();
        Enemy guard = Find<Enemy>("PostGuard");
        // The first OnCrouching call puts the player in a crouch, in which walking 1.5 s behind
        // the post guard at (-11.5, 0, 10) keeps him in the domain but unseen; the second call
        // undoes the crouch, and the walking noise gives him away within 0.1 s.
        manager.OnRunning();
        manager.OnCrouching();
        player.position = new Vector3(-11.5f, 0, 10);
        Input.SetAxis("Horizontal", 1);
        Run(1.5f);
        Assert.True(guard._playerInDomain);
        Assert.False(guard._playerInSight);
        manager.OnCrouching();
        Run(0.1f);
        Assert.True(guard._playerInSight);
    }

    [Fact]
    public void ContactGivesThePlayerAwayForTwoSeconds()
    {
        StartLevel().OnCrouching();
        Enemy guard = Find<Enemy>("PostGuard");
        // Even while crouching, standing at (-8, 0, 11.5) touches the post guard at his post,
        // which counts as contact and sight at once; the contact flag clears after 2 s.
        player.position = new Vector3(-8, 0, 11.5f);
        Run(0.1f);
        Assert.True(guard._enemyCollided && guard._playerInSight);
        Run(2);
        Assert.False(guard._enemyCollided);
    }

    [Fact]
    public void GuardChasesToFightingDistanceAttacksOnCooldownAndHitsOnlyWithinReach()
    {
        StartLevel();
        Transform guard = Find("PostGuard").transform;
        Animator animator = Find<Animator>("PostGuard");
        player.position = new Vector3(-8, 0, 17);
        // Steps up to 200 frames until the guard first triggers his bat attack, which happens once
        // he stands between 1.3 and 1.5 units away.
        for (int frame = 0; frame < 200 && !animator.IsTriggerSet("Bat Combo"); frame++) Engine.Step();
        float distance = Vector3.Distance(guard.position, player.position);
        Assert.True(distance < 1.5f && distance > 1.3f);
        animator.ResetTrigger(AnimatorHashes._batCombo);
        Run(1.4f);
        // With the trigger reset, it is not set again by 1.4 s and is set by 1.6 s, which bounds
        // the attack cooldown.
        Assert.False(animator.IsTriggerSet("Bat Combo"));
        Run(0.2f);
        Assert.True(animator.IsTriggerSet("Bat Combo"));
        // PlaySound with 1 is the hit the animation sends: within reach it takes 10 health,
        // leaving 90, and plays "GuardPunch"; with the player moved to z 20.5 it takes none.
        guard.SendMessage("PlaySound", 1);
        Assert.Equal(90, PlayerHealthManager._instance._currentHealth);
        Assert.Equal("GuardPunch", guard.gameObject.GetComponents<AudioSource>()[1].played.Last().name);
        player.position = new Vector3(-8, 0, 20.5f);
        guard.SendMessage("PlaySound", 1);
        Assert.Equal(90, PlayerHealthManager._instance._currentHealth);
        Run(1.5f);
        // After 1.5 s the guard has chased the player back to under 1.5 units.
        Assert.True(Vector3.Distance(guard.position, player.position) < 1.5f);
    }

    [Fact]
    public void PunchesAndBatHitsHurtUpToTheHitLimitAndKillTheGuard()
    {
        Gamemanager manager = StartLevel();
        Enemy guard = Find<Enemy>("PostGuard");
        Animator animator = Find<Animator>("Player"), guardAnimator = Find<Animator>("PostGuard");
        // Moves the player from z 10.4 to z 11 over two frames so that he touches the post guard
        // at z 12 once per call.
        void swing()
        {
            player.position = new Vector3(-8, 0, 10.4f);
            Engine.Step();
            player.position = new Vector3(-8, 0, 11);
            Engine.Step();
        }
        swing();
        // With no attack animation playing, the touch does no damage.
        Assert.Equal(100, guard._enemyHealth);
        animator.Play("1", 3);
        for (int i = 0; i < 4; i++) swing();
        // With state "1" playing on layer 3, four punches take 10 each, from 100 to 60, and set
        // the Hit trigger; a fifth punch takes nothing and sets no Hit trigger.
        Assert.Equal(60, guard._enemyHealth);
        Assert.True(guardAnimator.IsTriggerSet("Hit"));
        swing();
        Assert.Equal(60, guard._enemyHealth);
        Assert.False(guardAnimator.IsTriggerSet("Hit"));
        Run(0.3f);
        animator.Play("Idle", 3);
        animator.Play("Swing", 2);
        manager.OnSwitchWeapon();
        // After a switch to the bat with the swing state on layer 2, three swings take the
        // remaining 60 and kill the guard, which sets the Death trigger and turns off his
        // colliders and his field-of-view zone.
        for (int i = 0; i < 3; i++) swing();
        Assert.True(guard._enemyDeath && guardAnimator.IsTriggerSet("Death"));
        Assert.False(guard._localCapsuleCollider.enabled || guard._localSphereCollider.enabled || Get<GameObject>(guard, "_fovZone").activeSelf);
        // Calling PunchDemage on the dead guard still plays his first hit effect and the "TakeHit"
        // sound.
        guard.PunchDemage();
        Assert.Equal(1, Get<ParticleSystem[]>(guard, "_enemyHitEffect")[0].plays);
        Assert.Equal("TakeHit", guard.gameObject.GetComponents<AudioSource>()[0].played.Single().name);
        // The dead guard stays active until between 4.8 s and 5 s later, when he is disabled and
        // the kill counter reads 1/2.
        Run(4.8f);
        Assert.True(guard.gameObject.activeSelf);
        Run(0.2f);
        Assert.False(guard.gameObject.activeSelf);
        Assert.Equal("1/2", Find<UILabel>("KillCount").text);
    }

    [Fact]
    public void TakeDownFromBehindSnapsThePlayerAndKillsTheGuard()
    {
        StartLevel().OnCrouching();
        Enemy guard = Find<Enemy>("PostGuard");
        Animator animator = Find<Animator>("Player");
        InputHandler input = Find<InputHandler>("Player");
        // Crouching at (-8, 0, 11) is close to the post guard without being seen, which shows the
        // take-down button.
        player.position = new Vector3(-8, 0, 11);
        Run(0.1f);
        Assert.True(Find("TakeDownButton").activeSelf);
        input.takeingDownEnemy();
        // The take-down moves the player to the guard's _takeDownCoordiantes, turned from the
        // guard's local space into world space.
        Assert.Equal(guard.transform.TransformPoint(guard._takeDownCoordiantes), player.position);
        Assert.True(animator.IsTriggerSet("TakeDown") && Find<Animator>("PostGuard").IsTriggerSet("TakeDown") && guard._enemyDeath);
        // While the player plays "Break Neck" with the left-hand IK weight at 1, one step sets
        // _takingDown and puts both hand IK goals on the guard's take-down hand transforms; going
        // back to Idle clears _takingDown on the next step.
        animator.Play("Break Neck", 0);
        animator.SetFloat("IKWeightLeftHand", 1);
        Engine.Step();
        Assert.True(StateManager._instance._takingDown);
        Assert.Equal(guard._enemyTakeDownLeftHand.position, animator.ik[(AvatarIKGoal.LeftHand, "position")]);
        Assert.Equal(1f, animator.ik[(AvatarIKGoal.LeftHand, "positionWeight")]);
        Assert.Equal(guard._enemyTakeDownRightHand.position, animator.ik[(AvatarIKGoal.RightHand, "position")]);
        animator.Play("Idle", 0);
        Engine.Step();
        Assert.False(StateManager._instance._takingDown);
        // After "enemyTakenDown" the input handler keeps the guard reference for about 4 s, still
        // set at 3.9 s and cleared by 4.1 s.
        input.SendMessage("enemyTakenDown");
        Run(3.9f);
        Assert.Same(guard, input._enemyReference);
        Run(0.2f);
        Assert.Null(input._enemyReference);
    }

    [Fact]
    public void KillsCountOpenTheKeyCarriersDoorAndWinAfterTheNotification()
    {
        Gamemanager manager = StartLevel();
        Assert.Equal("0/2", Find<UILabel>("KillCount").text);
        // A kill with 100 damage counts once the guard is disabled about 5 s later; killing the
        // patrol guard shows CellDoor, which a kill of the post guard alone does not.
        Find<Enemy>("PatrolGuard").enemyHealthDemage(100);
        Run(5.1f);
        Assert.Equal("1/2", Find<UILabel>("KillCount").text);
        Assert.True(Find("CellDoor").activeSelf);
        Find<Enemy>("PostGuard").enemyHealthDemage(100);
        Run(5.1f);
        Assert.Equal("2/2", Find<UILabel>("KillCount").text);
        // The second kill of two stops time with a notification, and the Win dialog follows
        // between 1.9 s and 2.1 s after it is closed.
        Assert.Equal("All guards are down.", Find<UILabel>("NotificationText").text);
        Assert.Equal(0, Time.timeScale);
        manager.OnNotificationOK();
        Run(1.9f);
        Assert.False(Find("WinDialog").activeSelf);
        Run(0.2f);
        Assert.True(Find("WinDialog").activeSelf);
    }

    [Fact]
    public void AKillWithoutKeysOpensNoDoor()
    {
        StartLevel();
        Find<Enemy>("PostGuard").enemyHealthDemage(100);
        Run(5.1f);
        Assert.Equal("1/2", Find<UILabel>("KillCount").text);
        Assert.False(Find("CellDoor").activeSelf);
    }

    [Fact]
    public void AlertMakesTheGuardHuntThePlayerUntilReset()
    {
        StartLevel();
        Enemy guard = Find<Enemy>("PostGuard");
        // An alert puts the player in the guard's sight wherever he is, and within 0.5 s the guard
        // has left his post towards the player, below z 11.5.
        guard.alert();
        Run(0.5f);
        Assert.True(guard._playerInSight);
        Assert.True(guard.transform.position.z < 11.5f);
        guard.resetAlert();
        Run(0.1f);
        Assert.False(guard._playerInSight);
    }
}
