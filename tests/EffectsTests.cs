using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class EffectsTests : GameTest
{
    /// <summary>
    /// Name of the last clip the source-th AudioSource on the named object played; Last throws if
    /// that source has played nothing, so the test fails there rather than comparing against null.
    /// </summary>
    static string lastClip(string name, int source) => Find(name).GetComponents<AudioSource>()[source].played.Last().name;

    /// <summary>
    /// The pool's children that are switched on themselves, in child order, which is the order the
    /// assertions on positions rely on.
    /// </summary>
    static Transform[] active(string pool) =>
        Enumerable.Range(0, Find(pool).transform.childCount).Select(Find(pool).transform.GetChild).Where(t => t.gameObject.activeSelf).ToArray();

    // No level equips the gun and no input aims: the caller does both, as such a level would.
    static StateManager armed()
    {
        StartLevel();
        PlayerWeaponManager._instance.stateSetup(PlayerWeaponManager.WeaponType.Gun);
        return StateManager._instance;
    }

    [Fact]
    public void GunFiresPooledBulletsAtTheFireRateThenClicksAndReloads()
    {
        StateManager states = armed();
        HandleShooting shooting = Find<HandleShooting>("Player");
        Assert.True(Find("Gun").activeSelf);
        // The hit point is set by hand since no input aims; the first bullet must then point from
        // BulletSpawn at it within 0.1 degrees.
        states._lookHitPosition = new Vector3(0.2f, 1.4f, 30);
        Vector3 spawn = Find("BulletSpawn").transform.position;
        // Fire1 stays held at 1 for the rest of the test, since an axis keeps its value until set
        // again.
        Input.SetAxis("Fire1", 1);
        Engine.Step();
        Assert.Equal(29, shooting._currentBullts);
        Assert.Equal("Shot", lastClip("Player", 1));
        Assert.Equal(1, Find<ParticleSystem>("Muzzle").plays);
        Assert.True(Find<Animator>("Gun").IsTriggerSet("Shoot"));
        Transform bullet = active("BulletsPool").Single();
        Assert.True(Vector3.Angle(bullet.forward, states._lookHitPosition - spawn) < 0.1f);
        // No second shot 0.06 s after the first frame, but one by 0.16 s, so the interval between
        // shots lies between those two spans.
        Run(0.06f);
        Assert.Equal(29, shooting._currentBullts);
        Run(0.1f);
        Assert.Equal(28, shooting._currentBullts);
        // With the clip emptied by hand, the next attempt within 0.14 s must click empty on source
        // 0, and within another 0.14 s the reload must play, trigger the Player's Reload animation
        // and refill to 30.
        shooting._currentBullts = 0;
        Run(0.14f);
        Assert.Equal("EmptyGun", lastClip("Player", 0));
        Run(0.14f);
        Assert.Equal("ReloadGun", lastClip("Player", 0));
        Assert.True(Find<Animator>("Player").IsTriggerSet("Reload"));
        Assert.Equal(30, shooting._currentBullts);
    }

    [Fact]
    public void AimingWithTheGunPointsLookAndHandsThroughIk()
    {
        StateManager states = armed();
        Animator animator = Find<Animator>("Player");
        states._aiming = true;
        states._lookPosition = new Vector3(0, 15, 30);
        Run(0.2f);
        Assert.Equal(states._lookPosition, animator.lookAtPosition);
        Transform holder = Find("WeaponHolder").transform;
        Assert.True(Vector3.Angle(holder.forward, states._lookPosition - holder.position) < 5);
        Assert.Equal(Find("RightHandTarget").transform.position, animator.ik[(AvatarIKGoal.RightHand, "position")]);
        Assert.Equal(Find("LeftHandTarget").transform.position, animator.ik[(AvatarIKGoal.LeftHand, "position")]);
        // Weights are compared to 2 decimal places, so 0.995 passes; once aiming stops the look
        // weight need only drop below 0.1, but the left hand's weight must be exactly 0.
        Assert.Equal(1, (float)animator.ik[(AvatarIKGoal.RightHand, "positionWeight")], 2);
        Assert.Equal(1, (float)animator.ik[(AvatarIKGoal.LeftHand, "positionWeight")], 2);
        states._aiming = false;
        Run(0.2f);
        Assert.True(animator.lookAtWeight < 0.1f);
        Assert.Equal(0, (float)animator.ik[(AvatarIKGoal.LeftHand, "positionWeight")]);
    }

    [Fact]
    public void PoolsFireTheirFirstFreeInstanceAndFreeItAfterItsTime()
    {
        StartLevel();
        // The reference list must hold the three pools in this order followed by a null entry.
        Assert.Equal(new[] { "BulletsPool", "MetalImpactPool", "WoodImpactPool", null },
            PoolInstanceManager._poolReferences.Select(pool => pool?.name));
        Pool pool = Find<Pool>("MetalImpactPool");
        Assert.Equal(5, pool.transform.childCount);
        Assert.Empty(active("MetalImpactPool"));
        // Six requests on five instances: exactly five are active afterwards, so the sixth request
        // finds no free instance.
        for (int i = 0; i < 6; i++) pool.firePoolEffect(new Vector3(1, 2, 3), Vector3.up);
        Transform[] fired = active("MetalImpactPool");
        Assert.Equal(5, fired.Length);
        Assert.Equal(new Vector3(1, 2, 3), fired[0].position);
        Assert.True(Vector3.Angle(Vector3.up, fired[0].forward) < 0.1f);
        // Still active at 0.9 s and all freed by 1.1 s, so each instance's lifetime lies between
        // these, and a freed instance is moved back to the origin.
        Run(0.9f);
        Assert.Equal(5, active("MetalImpactPool").Length);
        Run(0.2f);
        Assert.Empty(active("MetalImpactPool"));
        Assert.Equal(Vector3.zero, fired[0].position);
    }

    [Fact]
    public void BulletsFlyToTheirHitAndFireTheImpactOfItsSurface()
    {
        StartLevel();
        Pool bullets = Find<Pool>("BulletsPool");
        // Fired from z 25 toward z 40 along a fixed line; before any frame the trail's far end
        // sits at -0.1 in z.
        bullets.firePoolObject(new Vector3(0, 1.5f, 25), new Vector3(0, 1.5f, 40));
        Transform bullet = bullets.transform.GetChild(0);
        LineRenderer trail = bullet.GetComponent<LineRenderer>();
        Assert.Equal(-0.1f, trail.positions[1].z);
        Engine.Step();
        // After one frame the bullet has moved 1.2 along z and the trail's far end has stretched
        // to -0.8; 3 decimal places absorb float error.
        Assert.Equal(26.2f, bullet.position.z, 3);
        Assert.Equal(-0.8f, trail.positions[1].z);
        Run(0.1f);
        // Within a further 0.1 s the bullet has switched off and a metal impact sits on its line
        // at z 29.75.
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 1.5f, 29.75f), active("MetalImpactPool").Single().position);

        // Three more shots: within 0.2 s every bullet is back in its pool, two wood impacts are up
        // at z 5 and -1.25 in child order, and the metal pool has exactly one active instance.
        bullets.firePoolObject(new Vector3(-15, 1.5f, 5), new Vector3(-15, 1.5f, -10));
        bullets.firePoolObject(new Vector3(5, 1, 5), new Vector3(5, -5, 5));
        bullets.firePoolObject(new Vector3(-8, 1, 5), new Vector3(-8, 1, 20));
        Run(0.2f);
        Assert.Empty(active("BulletsPool"));
        Assert.Equal(new[] { 5, -1.25f }, active("WoodImpactPool").Select(impact => impact.position.z));
        Assert.Single(active("MetalImpactPool"));
    }

    [Fact]
    public void SmallComponentsPlayPitchRemoveAndTurn()
    {
        StartLevel();
        Find<Pool>("WoodImpactPool").firePoolEffect(Vector3.zero, Vector3.up);
        Engine.Step();
        // The impact's own AudioSource must have played one clip named from WoodImpact, at a pitch
        // within 0.9 to 1.1 but not 1, so a pitch left at its default fails.
        AudioSource source = Find("WoodImpactPool").transform.GetChild(0).GetComponent<AudioSource>();
        Assert.StartsWith("WoodImpact", source.played.Single().name);
        Assert.InRange(source.pitch, 0.9f, 1.1f);
        Assert.NotEqual(1, source.pitch);
        float angle = Find("CeilingFan").transform.localEulerAngles.x;
        // Over one second the fan must turn 30 degrees about its local x axis.
        Run(1);
        Assert.Equal(angle + 30, Find("CeilingFan").transform.localEulerAngles.x, 3);
        // Smoke must still be in the scene after a further 1.8 s and gone 0.2 s later, so it
        // removes itself between those times.
        Run(1.8f);
        Assert.Contains(Engine.sceneObjects, go => go.name == "Smoke");
        Run(0.2f);
        Assert.DoesNotContain(Engine.sceneObjects, go => go.name == "Smoke");
    }

    [Fact]
    public void AnimatorStatesAndCharacterAudioPlayTheirParts()
    {
        StartLevel();
        Assert.Equal(Animator.StringToHash("Hit"), AnimatorHashes._hit);
        Assert.Equal(Animator.StringToHash("Bat Combo"), AnimatorHashes._batCombo);
        Animator guard = Find<Animator>("PostGuard"), player = Find<Animator>("Player");
        guard.SetTrigger("Hit");
        // Entering the Hit state must consume the pending Hit trigger.
        guard.Play("Hit");
        Assert.False(guard.IsTriggerSet("Hit"));
        // Entering layer 1's Reload state sets the state manager's reloading flag by the next
        // frame, and entering Idle on that layer clears the animator's reloading bool.
        player.Play("Reload", 1);
        Engine.Step();
        Assert.True(StateManager._instance._reloading);
        player.Play("Idle", 1);
        Assert.False(player.GetBool(AnimatorHashes._reloading));
        player.Play("1", 3);
        Assert.Equal("Whoosh", lastClip("Player", 3));
        CharacterAudioManager audio = Find<CharacterAudioManager>("Player");
        // PlaySound(0) adds exactly one clip to the Player's fourth AudioSource and PlaySound(1)
        // plays Punch there; the other calls go to sources 0 and 1.
        audio.PlaySound(0);
        Assert.Single(Find("Player").GetComponents<AudioSource>()[3].played);
        audio.PlaySound(1);
        Assert.Equal("Punch", lastClip("Player", 3));
        audio.NeckBreak();
        Assert.Equal("NeckBreak", lastClip("Player", 0));
        audio.playEffect(CharacterAudioManager.Effects.Aim);
        Assert.Equal("Aim", lastClip("Player", 0));
        audio.playHitClips();
        Assert.Equal("Hurt", lastClip("Player", 0));
        audio.playGunSound();
        Assert.Equal("Shot", lastClip("Player", 1));
    }

    [Fact]
    public void VortexRendersThroughTheDistortionMaterial()
    {
        StartLevel();
        // One frame renders the camera, leaving its blit in Graphics.lastBlit.
        Engine.Step();
        Vortex vortex = Find<Vortex>("MainCamera");
        Material material = Graphics.lastBlit.material;
        // The material must use the Vortex's shader and carry angle 50, centre (0.5, 0.5) and
        // radius (0.4, 0.4), and the blit's source must differ from its destination.
        Assert.Same(vortex.shader, material.shader);
        Assert.Equal(50, material.GetFloat("_Angle"));
        Assert.Equal(new Vector4(0.5f, 0.5f, 0, 0), material.GetVector("_Center"));
        Assert.Equal(new Vector4(0.4f, 0.4f, 0, 0), material.GetVector("_Radius"));
        Assert.NotNull(Graphics.lastBlit.source);
        Assert.NotSame(Graphics.lastBlit.source, Graphics.lastBlit.destination);
        // The second frame blits with the same Material, so it is made once and reused.
        Engine.Step();
        Assert.Same(material, Graphics.lastBlit.material);
    }
}
