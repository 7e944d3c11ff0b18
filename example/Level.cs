// The level prefab: ground and walls, a patrolling guard and a guard at his post with their domains,
// a door with a digital lock, a door with a classic lock, a cell door that the key carrier's death
// opens, a CCTV camera and the kill count. The player starts near the origin facing +z.
using System.Collections.Generic;
using UnityEngine;
using static Example.Builder;

namespace Example
{
    /// <summary>
    /// Builds the one level layout as an asset, with every piece parented under "Level". Game.Setup
    /// stores this single object under every "Level/n" key.
    /// </summary>
    public static class Level
    {
        public static GameObject Build()
        {
            GameObject level = Engine.MakeAsset(Obj("Level"));
            // The ground is 80 by 80, with its centre at -0.5 and height 1, so its top face lies
            // at y 0 where the guards stand.
            solid(level, "Ground", new Vector3(0, -0.5f, 0), new Vector3(80, 1, 80), "Ground");
            // The walls carry the tags "Metal" and "Wood". The metal wall, at z 30, lies past
            // every other piece.
            solid(level, "MetalWall", new Vector3(0, 1.5f, 30), new Vector3(10, 3, 0.5f), "Metal");
            solid(level, "WoodWall", new Vector3(-15, 1.5f, -1.5f), new Vector3(6, 3, 0.5f), "Wood");

            // The patrol guard carries the door keys and fights with fists. The post guard stands
            // idle with the danda and carries no keys.
            Enemy patrolGuard = guard(level, "PatrolGuard", new Vector3(8, 0, 12), Enemy.EnemyMovement.Patrolling, Enemy.EnemyAttackType.Fist, true);
            Enemy postGuard = guard(level, "PostGuard", new Vector3(-8, 0, 12), Enemy.EnemyMovement.Idle, Enemy.EnemyAttackType.Danda, false);
            // These calls run after guard() has set an empty _patrollingPoints, and they replace
            // it. The first point is the guard's own start at (8, 0, 12), and the second lies 6
            // further along z. Each guard lists the other in _fellowsToAlert, which can only be
            // set once both guards exist.
            patrolGuard.Set("_fellowsToAlert", new[] { postGuard }).Set("_patrollingPoints", new[]
            {
                Obj("PatrolPoint1", level, new Vector3(8, 0, 12)).transform, Obj("PatrolPoint2", level, new Vector3(8, 0, 18)).transform
            });
            postGuard.Set("_fellowsToAlert", new[] { patrolGuard });

            // Set returns its target, so the calls chain on the returned DoorManager. The inactive
            // OpenSign is listed to activate, and the Barrier at (7, 1, 0) to deactivate.
            door(level, "DigitalDoor", new Vector3(6, 1, 0), DoorManager.LockType.Digital, false)
                .Set("_objectToActivate", new List<GameObject> { Obj("OpenSign", level, new Vector3(6, 3, 0), active: false) })
                .Set("_objectsToDActivate", new List<GameObject> { Obj("Barrier", level, new Vector3(7, 1, 0)) });
            // Of the three doors, only this classic one is built with the game-win flag.
            door(level, "ClassicDoor", new Vector3(-6, 1, 0), DoorManager.LockType.Classic, true);
            // Only the trigger object, which holds DoorManager, is deactivated; the leaf made by
            // door() stays active. The cell door sits at z 24, beyond the patrol's last point at z
            // 18.
            GameObject cellDoor = door(level, "CellDoor", new Vector3(8, 1, 24), DoorManager.LockType.Digital, false).gameObject;
            cellDoor.SetActive(false);

            // The CCTV trigger is a 4 by 2 by 4 box on the Ignore Raycast layer, 8 behind the
            // player's start.
            GameObject cctv = Obj("CCTV", level, new Vector3(0, 1, -8), layer: IgnoreRaycastLayer);
            cctv.Add<BoxCollider>("size", new Vector3(4, 2, 4), "isTrigger", true);
            GameObject head = Obj("CCTVHead", cctv, new Vector3(0, 2, 0));
            // The head sits 2 above the trigger and yaws from -45 to 45 degrees and back. Its view
            // sprite starts in the same 0.3-alpha green as _normalColor.
            TweenRotation sweep = head.Add<TweenRotation>("from", new Vector3(0, -45, 0), "to", new Vector3(0, 45, 0), "style", UITweener.Style.PingPong);
            cctv.Add<CCTV_Camera>("_fovSpriteRenderer", Obj("CCTVView", head).Add<SpriteRenderer>("color", new Color(0, 1, 0, 0.3f)),
                "_cameraRotationComponent", sweep, "_enemiesToAlert", new[] { patrolGuard, postGuard }, "_cameraRotationSpeed", 4f,
                "_normalColor", new Color(0, 1, 0, 0.3f), "_enemyDetectedColor", new Color(1, 0, 0, 0.3f), "_indenpendentTriggerAlarm", true);

            // The single door entry sits beside the single kill count, 1. _enemiesToKill is 2,
            // matching the two guards built above.
            Obj("EnemyManager", level).Add<EnemyManager>("_doortoActivate", new[] { cellDoor }, "_killCountToActivateDoor", new[] { 1 },
                "_enemiesToKill", 2, "_displayNotification", true, "_notificationMessage", "All guards are down.");
            Obj("CeilingFan", level, new Vector3(0, 3, 5)).Add<RotationHelper>("multiplier", 3f);
            GameObject smoke = Obj("Smoke", level, new Vector3(0, 0.1f, 2));
            smoke.Add<ParticleSystem>();
            smoke.Add<SelfDestroy>("m_time", 3f);
            return level;
        }

        /// <summary>
        /// Each solid has only a tagged BoxCollider of the given size, with no Rigidbody.
        /// </summary>
        static void solid(GameObject level, string name, Vector3 position, Vector3 size, string tag) =>
            Obj(name, level, position, tag: tag).Add<BoxCollider>("size", size);

        // Body capsule, take-down sphere (a trigger, tagged "Enemy" with the guard) and his domain.
        static Enemy guard(GameObject level, string name, Vector3 position, Enemy.EnemyMovement movement, Enemy.EnemyAttackType attack, bool keys)
        {
            // Guards are tagged "Enemy" on layer 9. The trigger sphere shares the body's centre at
            // 0.9, and its radius of 1.2 is four times the capsule's 0.3.
            GameObject go = Obj(name, level, position, tag: "Enemy", layer: EnemyLayer);
            go.Add<Rigidbody>();
            go.Add<CapsuleCollider>("center", new Vector3(0, 0.9f, 0), "height", 1.8f, "radius", 0.3f);
            SphereCollider zone = go.Add<SphereCollider>("center", new Vector3(0, 0.9f, 0), "radius", 1.2f, "isTrigger", true);
            go.Add<Animator>().AddStateBehaviour("Hit", new Sample());
            // The first AudioSource becomes the take-hit source and the second the general one.
            AudioSource hitSource = go.Add<AudioSource>(), generalSource = go.Add<AudioSource>();
            // _enemySightMask is Mask(0, PlayerLayer), which equals 1 | 256 = 257, covering layers
            // 0 and 8. The take-down hand spots sit 1.5 up and 0.2 to either side.
            Enemy enemy = go.Add<Enemy>("_enemyMovementType", movement, "_enemyAttackType", attack, "_doorKeys", keys,
                "_canbeAlertedByOthers", true, "_canAlertFellows", true,
                "_enemyTakeDownLeftHand", Obj("LeftHandSpot", go, new Vector3(-0.2f, 1.5f, 0)).transform,
                "_enemyTakeDownRightHand", Obj("RightHandSpot", go, new Vector3(0.2f, 1.5f, 0)).transform,
                "_takeDownCoordiantes", new Vector3(0, 0, -0.7f), "_danda", Obj("Danda", go),
                "_enemyHealth", 100f, "_punchDemage", 10f, "_batDemage", 20f, "_navMeshWalkingSpeed", 1.5f, "_navMeshRunningSpeed", 3.5f,
                "_animationWalkingSpeed", 0.5f, "_animationRunningSpeed", 1f, "_minfaceValueforMovement", 0.7f,
                "_normalRotationSpeed", 4f, "_enemyInSightRotationSpeed", 8f, "_enemyDestinationStopDistance", 0.3f,
                "_enemyPatrollingPointWait", 1f, "_loopPatrol", true, "_patrollingPoints", new Transform[0],
                "_enemySightMask", Mask(0, PlayerLayer), "_repathingIntensityOffset", 0.5f, "_enemyFOVTrigger", zone,
                "_fovZone", Obj("FovZone", go), "_enemyAttackIntensity", 1.5f, "_enemyPunchDemage", 10f, "_fightingDistance", 1.5f,
                "_enemyHitEffect", new[] { Obj("HitEffect", go).Add<ParticleSystem>() }, "_playerSightedAudioClip", Clip("Sighted"),
                "_enemyTakeHitClips", new[] { Clip("TakeHit") }, "_enemyPunchSounds", new[] { Clip("GuardPunch") },
                "_enemyTakeHitAudioSouce", hitSource, "_generalEnemyAudioSource", generalSource);
            // The domain is parented to the level, not to the guard, so it stays where the guard
            // started. Its box is centred 1 up and 3 ahead, spanning x ±4 and z from -3 to +9
            // around the start. For the patrol guard at z 12 that is z 9 to 21, which covers both
            // patrol points.
            GameObject domain = Obj(name + "Domain", level, position + new Vector3(0, 1, 3), layer: IgnoreRaycastLayer);
            domain.Add<BoxCollider>("size", new Vector3(8, 2, 12), "isTrigger", true);
            domain.Add<EnemyDomain>("_enemy", enemy);
            return enemy;
        }

        // The trigger that opens the lock game, and the door leaf that slides up once it is unlocked.
        static DoorManager door(GameObject level, string name, Vector3 position, DoorManager.LockType type, bool win)
        {
            // The leaf and the trigger share one position. The leaf's disabled tween lifts it 2.5,
            // taking the digital door from y 1 to 3.5.
            TweenPosition slide = Obj(name + "Leaf", level, position).Add<TweenPosition>("from", position, "to", position + new Vector3(0, 2.5f, 0),
                "enabled", false);
            GameObject trigger = Obj(name, level, position, layer: IgnoreRaycastLayer);
            // The trigger is 1 wide, 2 high and 2 deep, on the Ignore Raycast layer. Each door's
            // lock gets a time limit of 60.
            trigger.Add<BoxCollider>("size", new Vector3(1, 2, 2), "isTrigger", true);
            return trigger.Add<DoorManager>("_lockType", type, "_timeLimit", 60f, "_sendGameWinMessage", win, "_doorTweenReference", slide);
        }
    }
}
