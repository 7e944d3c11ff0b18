// The host's scenes and assets, built in code as the engine editor would hold them: "Splash",
// "Main Menu" and "Gameplay", the level prefab in Resources as "Level/1" to "Level/15", and the
// bullet and impact prefabs of the pools.
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using static Example.Builder;

namespace Example
{
    /// <summary>
    /// Builds every scene and asset the host uses through Builder. Setup registers the scenes by
    /// name and fills the static prefab fields, and Gameplay reads those fields when it builds its
    /// pools.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Set only by Setup and read by Gameplay, which turns it into the one input mode given to
        /// both InputHandler and Camera_Follow.
        /// </summary>
        static bool _mobile;
        /// <summary>
        /// These prefabs are assigned only inside the Engine.Build callback. Gameplay hands them to
        /// its pools, so they are null until that callback has run.
        /// </summary>
        static GameObject _bullet, _metalImpact, _woodImpact;

        public static void Setup(bool mobile)
        {
            _mobile = mobile;
            // Random here is UnityEngine.Random, since System is not imported. The fixed seed
            // makes code that reads it give the same values on every run.
            Random.InitState(2024);
            // Each scene is a name paired with a factory. "Splash" is the name Program loads
            // first, and its factory makes one object carrying the Splash component.
            Engine.RegisterScene("Splash", () => Obj("Splash").Add<Splash>());
            Engine.RegisterScene("Main Menu", MainMenu);
            Engine.RegisterScene("Gameplay", Gameplay);
            Engine.Build(() =>
            {
                // The bullet prefab is made inactive. Its speed of 60 is written into Bullet's
                // _bulletSpeed by reflection, so a renamed field throws MissingMemberException
                // when this runs.
                _bullet = Engine.MakeAsset(Obj("Bullet", active: false));
                _bullet.Add<LineRenderer>();
                _bullet.Add<Bullet>("_bulletSpeed", 60f);
                _metalImpact = impact("MetalImpact");
                _woodImpact = impact("WoodImpact");
                // Only one level object is built. Every key from "Level/1" to "Level/15" maps to
                // that same object, so all fifteen keys give one layout.
                GameObject level = Level.Build();
                for (int i = 1; i <= 15; i++) Engine.resources["Level/" + i] = level;
            });
        }

        /// <summary>
        /// Both impact prefabs take this shape: inactive, with an AudioSource, a ParticleSystem,
        /// two clips named after the prefab and a pinch randomness of 0.1. For "MetalImpact" the
        /// clips are "MetalImpact1" and "MetalImpact2".
        /// </summary>
        static GameObject impact(string name)
        {
            GameObject go = Engine.MakeAsset(Obj(name, active: false));
            go.Add<AudioSource>();
            go.Add<ParticleSystem>();
            go.Add<PoolSoundManager>("_localAudioClips", new[] { Clip(name + "1"), Clip(name + "2") });
            go.Add<PinchRandomizer>("m_PinchRandom", 0.1f);
            return go;
        }

        /// <summary>
        /// Everything hangs under one "UIRoot". The quit panel and the loading window start
        /// inactive, while the other panels start active.
        /// </summary>
        static void MainMenu()
        {
            GameObject root = Obj("UIRoot");
            GameObject mainPanel = Obj("MainMenuPanel", root), levelPanel = Obj("LevelMenuPanel", root);
            GameObject descriptionPanel = Obj("DescriptionPanel", root), quitPanel = Obj("QuitPanel", root, active: false);
            GameObject topBar = Obj("TopBar", root), unlockBar = Obj("UnlockBar", root);
            GameObject levels = Obj("Levels", levelPanel);
            // Makes fifteen level buttons named "1" to "15" under "Levels", each with a disabled
            // BoxCollider, a gray sprite and a "Lock" child. "Levels" itself is handed to
            // MainMenuManager as _levelContainer.
            for (int i = 1; i <= 15; i++)
            {
                GameObject level = Obj(i.ToString(), levels);
                level.Add<BoxCollider>("enabled", false);
                level.Add<UISprite>("color", Color.gray);
                Obj("Lock", level);
            }
            // InappPurchases must sit on the same object as MainMenuManager, because Purchase
            // finds the menu with GetComponent on its own object. Several panels go in under two
            // names each, such as mainPanel as "mainmenu" and "_mainMenuWindow", and quitPanel as
            // "quitpannel" and "_quitWindow". Every name must match a member exactly or Set
            // throws. The _levels entries pair a 0-based _levelIndex with a 1-based objective, so
            // index 0 reads "cell block 1".
            Obj("MenuManager", root).Add<InappPurchases>().gameObject.Add<MainMenuManager>(
                "mainmenu", mainPanel, "levelmenu", levelPanel, "descriptoinpannel", descriptionPanel, "quitpannel", quitPanel,
                "unlockbutton", unlockBar, "mainmenubackground", Obj("MainMenuBackground", root), "topbar", topBar,
                "soundon", Obj("SoundOnButton", mainPanel), "soundoff", Obj("SoundOffButton", mainPanel),
                "_mainMenuWindow", mainPanel, "_levelSelectionWindow", levelPanel, "_loadingWindow", Obj("LoadingWindow", root, active: false),
                "_quitWindow", quitPanel, "_sectionHeaderLabel", Label("Header", root), "_playerXPLevel", Obj("XPBar", topBar).Add<UISprite>(),
                "_playerCash", Label("Cash", topBar), "_guardsToKill", Label("GuardsToKill", descriptionPanel),
                "_objective", Label("Objective", descriptionPanel), "_startButton", Obj("StartButton", descriptionPanel),
                "_levelDescriptionContainer", descriptionPanel, "_topBar", topBar, "_removeAddsButton", Obj("RemoveAddsButton", mainPanel),
                "_unlockAllLevelsButton", Obj("UnlockAllLevelsButton", unlockBar), "_levelContainer", levels,
                "_rateusLink", "https://example.com/rate-us", "_gameLink1", "https://example.com/game-1", "_gameLink2", "https://example.com/game-2",
                "_levels", Enumerable.Range(0, 15).Select(i => new MainMenuManager.GameLevel
                {
                    _levelIndex = i, _levelObjective = "Break out of cell block " + (i + 1) + ".", _targetGuardsCount = "2"
                }).ToArray(),
                "_buttonClick", Clip("ButtonClick"));
        }

        /// <summary>
        /// Builds the play scene in this order: the pools, the UI and buttons, the player with
        /// weapons and audio, the camera rig, and last the game manager. The game manager takes
        /// objects from all the earlier parts.
        /// </summary>
        static void Gameplay()
        {
            // The mode is taken from the flag Setup stored.
            InputHandler.InputMode mode = _mobile ? InputHandler.InputMode.Mobile : InputHandler.InputMode.Desktop;
            Obj("AnimatorHashes").Add<AnimatorHashes>();
            GameObject pools = Obj("Pools");
            // Each pool is a child of "Pools" holding a prefab, an instance count and a
            // re-enabling time. Bullets get 10 instances with 2, and each impact pool gets 5 with
            // 1.
            Pool pool(string name, GameObject prefab, int count, float time) =>
                Obj(name, pools).Add<Pool>("_prefabReference", prefab, "_instancesToCreate", count, "_reEnablingTime", time);
            pools.Add<PoolInstanceManager>("_bulletsPool", pool("BulletsPool", _bullet, 10, 2f),
                "_metalImpactPool", pool("MetalImpactPool", _metalImpact, 5, 1f), "_woodImpactPool", pool("WoodImpactPool", _woodImpact, 5, 1f));

            // Only the "UI" root goes on the UI layer. Obj sets each object's layer from its own
            // argument, which defaults to 0, so "HUD", the buttons and the dialogs stay on layer
            // 0.
            GameObject ui = Obj("UI", layer: UILayer), hud = Obj("HUD", ui), buttons = Obj("GameplayButtons", ui);
            // The punch and take-down buttons start inactive, while the bat, run and crouch
            // buttons start active.
            GameObject punchButton = Obj("PunchButton", buttons, active: false), batButton = Obj("BatButton", buttons);
            GameObject takeDownButton = Obj("TakeDownButton", buttons, active: false);
            UIButton runButton = Obj("RunButton", buttons).Add<UIButton>("defaultColor", Color.red);
            UIButton crouchButton = Obj("CrouchButton", buttons).Add<UIButton>();
            GameObject joystick = Obj("Joystick", buttons);
            Obj("Stick", joystick);
            joystick.Add<Joystick>("_stickClampingPosition", 50f, "_senstivity", 1f);
            Obj("TouchField", buttons).Add<TouchField>("_touchSenstivity", 1f);
            // FootSteps starts with a fillAmount of 0, so "show" prints "fill 0" for it until
            // something writes a new value.
            UISprite footSteps = Obj("FootSteps", hud).Add<UISprite>("fillAmount", 0f);
            UISprite healthBar = Obj("HealthBar", hud).Add<UISprite>();
            // Each dialog is three objects deep: an inactive "<name>Window" under "UI", an active
            // "<name>Panel", and the inactive "<name>Dialog" that is returned. For "Pause" these
            // are PauseWindow, PausePanel and PauseDialog.
            GameObject dialog(string name) => Obj(name + "Dialog", Obj(name + "Panel", Obj(name + "Window", ui, active: false)), active: false);
            // The order of this array matters. Gamemanager later takes dialogs[1] (Win) for the
            // next button, and dialogs[3] (Objective) and dialogs[4] (Notification) for its texts.
            GameObject[] dialogs = { dialog("Pause"), dialog("Win"), dialog("Lose"), dialog("Objective"), dialog("Notification") };

            // The player is on layer 8, which is one of the two layers in each guard's sight mask.
            GameObject player = Obj("Player", tag: "Player", layer: PlayerLayer);
            player.Add<Rigidbody>();
            // With its centre at 0.9 and height 1.8, the capsule runs from y 0 to 1.8. Each guard
            // gets the same body.
            player.Add<CapsuleCollider>("center", new Vector3(0, 0.9f, 0), "height", 1.8f, "radius", 0.3f);
            Animator animator = player.Add<Animator>();
            animator.AddStateBehaviour("Reload", new ReloadingStatus());
            animator.AddStateBehaviour("1", new AnimatorStateSoundManager().Set("_localAudioClip", Clip("Whoosh")));
            // The RightShoulder bone is a child at (0.2, 1.4, 0), the same local point where
            // WeaponHolder sits.
            animator.bones[HumanBodyBones.RightShoulder] = Obj("RightShoulder", player, new Vector3(0.2f, 1.4f, 0)).transform;
            // A 0.6 cube trigger sits 0.6 ahead of the player at y 1, on the Ignore Raycast layer.
            Obj("Hands", player, new Vector3(0, 1, 0.6f), layer: IgnoreRaycastLayer).Add<BoxCollider>("size", new Vector3(0.6f, 0.6f, 0.6f), "isTrigger", true);
            // The bat and gun start inactive and go to PlayerWeaponManager as the array {bat,
            // gun}, while the weapon type starts as Fist.
            GameObject bat = Obj("Bat", player, active: false), holder = Obj("WeaponHolder", player, new Vector3(0.2f, 1.4f, 0));
            GameObject gun = Obj("Gun", holder, new Vector3(0, 0, 0.3f), active: false);
            // The player gets four AudioSources, which CharacterAudioManager receives by index: 0
            // general, 1 shooting, 2 footsteps, 3 animator.
            AudioSource[] sources = Enumerable.Range(0, 4).Select(i => player.Add<AudioSource>()).ToArray();
            player.Add<StateManager>();
            // _cameraDetectionMask is Mask(0), which equals 1, so it covers layer 0 only.
            player.Add<InputHandler>("_currentInputMode", mode, "_gunLaserRenderer", Obj("Laser", gun).Add<LineRenderer>(),
                "_gunLaserHitPoint", Obj("LaserHitPoint", player, active: false),
                "_fovValuesHandler", new[]
                {
                    new InputHandler.CameraFOVHandler { _yLimits = 1.6f, _zlimits = 0 }, new InputHandler.CameraFOVHandler { _yLimits = 1f, _zlimits = 0.3f }
                },
                "_playerLineCastPoint", Obj("LineCastPoint", player, new Vector3(0, 1, 0)).transform, "_cameraDetectionMask", Mask(0),
                "_footStepsHandling", footSteps);
            player.Add<PlayerMovement>();
            player.Add<HandleAnimations>();
            player.Add<CharacterAudioManager>("_audioShots", new[] { Clip("EmptyGun"), Clip("ReloadGun"), Clip("Aim"), Clip("Shot") },
                "_playerFootStepClips", new[] { Clip("Step1"), Clip("Step2") }, "_hitClips", new[] { Clip("Hurt") },
                "_crochingSoundThreshold", 0.5f, "_walkingSoundThreshold", 0.35f, "_runningThreshold", 0.25f,
                "_punchSound", Clip("Punch"), "_neckBreakAudioClip", Clip("NeckBreak"), "_generalAudioSource", sources[0],
                "_shootingAudioSource", sources[1], "_footStepsAudioSource", sources[2], "_animatorAudioSource", sources[3]);
            player.Add<PlayerHealthManager>("_playerHealth", healthBar, "_playerMaxHealth", 100f,
                "_demageEffects", new[] { Obj("BloodEffect", player).Add<ParticleSystem>() });
            player.Add<PlayerWeaponManager>("_playerWeaponType", PlayerWeaponManager.WeaponType.Fist, "_playerArsnel", new[] { bat, gun });
            player.Add<IkHandler>("_weaponHolder", holder.transform, "_rightHandIkTarget", Obj("RightHandTarget", gun).transform,
                "_leftHandIkTarget", Obj("LeftHandTarget", gun, new Vector3(-0.1f, -0.05f, 0.1f)).transform);
            // There are two animators here: _weaponAnimator is the player's own, and
            // _pistolAnimator is a separate one added to the gun. The spawn point sits 0.3 ahead
            // of the gun, which sits 0.3 ahead of the holder at (0.2, 1.4, 0). With no rotation,
            // bullets therefore start at player-local (0.2, 1.4, 0.6).
            player.Add<HandleShooting>("_weaponAnimator", animator, "_fireRate", 0.1f, "_magzineSize", 30,
                "_bulletSpawnPoint", Obj("BulletSpawn", gun, new Vector3(0, 0, 0.3f)).transform,
                "_muzzleParticle", Obj("Muzzle", gun).Add<ParticleSystem>(), "_pistolAnimator", gun.Add<Animator>());

            // Under the rig, Pivot lifts 1.6 and CameraHolder pulls back 2, so without rotation
            // the camera sits at (0, 1.6, -2) from the rig. Camera.main finds it through the
            // "MainCamera" tag.
            GameObject rig = Obj("CameraRig");
            GameObject camera = Obj("MainCamera", Obj("CameraHolder", Obj("Pivot", rig, new Vector3(0, 1.6f, 0)), new Vector3(0, 0, -2)), tag: "MainCamera");
            camera.Add<Camera>();
            camera.Add<ShakeCamera>();
            camera.Add<Vortex>("shader", new Shader { name = "Placeholder" });
            rig.Add<Camera_Follow>("_target", player.transform, "_moveSpeed", 5f, "_turnSpeed", 1.5f, "_turnSmoothing", 0.1f,
                "_tiltMax", 75f, "_tiltMin", 35f, "_inputMode", mode);

            // _lockPickingState is Mask(5), which equals 32 and covers only the UI layer.
            // _normalState is its complement ~32, which equals -33 and covers every layer but UI.
            // For each level i counted from 0, the time limit is 180 + 10i, giving 180 for level 1
            // and 320 for level 15. The alarm loses on even i, that is levels 1, 3 and so on up to
            // 15. The start point lies at z = -0.2i, and the map mark scale is 1 + 0.1i, reaching
            // 2.4.
            Obj("GameManager").Add<Gamemanager>("_punchButton", punchButton, "_batButton", batButton, "_dialogs", dialogs,
                "_objectiveText", Label("ObjectiveText", dialogs[3]), "_notificationText", Label("NotificationText", dialogs[4]),
                "_nextButton", Obj("NextButton", dialogs[1]), "_playerMapMark", Obj("MapMark", hud).transform,
                "_enemyTakeDownButton", takeDownButton, "_enemiesKillCount", Label("KillCount", hud), "_countDownTimerCount", Label("Timer", hud),
                "_loadingScreen", Obj("LoadingScreen", ui, active: false), "_buttonClickSound", Clip("ButtonClick"),
                "_runningSprite", runButton, "_crouchingSprite", crouchButton,
                "_digitalLockReference", digitalLock(ui), "_classicLockReference", classicLock(ui),
                "_prisonLight", Obj("AlarmLight", position: new Vector3(0, 4, 0)).Add<Light>(), "_alertColor", Color.red,
                "_alertIntensityMax", 3f, "_damping", 2f, "_alarmAudioSource", Obj("AlarmSpeaker").Add<AudioSource>(),
                "gameplaybutton", buttons, "_lockPickingState", Mask(UILayer), "_normalState", (LayerMask)~Mask(UILayer),
                "_levels", Enumerable.Range(0, 15).Select(i => new Gamemanager.Levels
                {
                    _levelNumber = (i + 1).ToString(), _timeLimit = 180 + 10 * i, _alarmLose = i % 2 == 0,
                    _gameObjective = "Level " + (i + 1) + ": take the guards down and get out.",
                    _referencePosition = Obj("LevelStart" + (i + 1), position: new Vector3(0, 0, -0.2f * i)).transform,
                    _playerMapMarkScale = Vector3.one * (1 + 0.1f * i)
                }).ToArray());
        }

        // Three codes, digit buttons named "0" to "9", tries and a countdown.
        static DigitalLock digitalLock(GameObject ui)
        {
            // The lock starts inactive under "UI". The ten digit children get names only and no
            // components of their own.
            GameObject go = Obj("DigitalLock", ui, active: false);
            go.Add<AudioSource>();
            for (int digit = 0; digit < 10; digit++) Obj(digit.ToString(), go);
            return go.Add<DigitalLock>("_passwordField", Label("Password", go), "_triesCount", Label("Tries", go),
                "_countDownTimer", Label("LockTimer", go), "_combinations", new[] { Label("Code1", go), Label("Code2", go), Label("Code3", go) },
                "_lockButtonClick", Clip("Beep"), "_accessGranted", Clip("Granted"), "_accessDenied", Clip("Denied"));
        }

        // The pick slides to and fro under five pins; its tip sets a pin within the pin's offset.
        static ClassLockPicking classicLock(GameObject ui)
        {
            GameObject go = Obj("ClassicLock", ui, active: false);
            go.Add<AudioSource>();
            // The pick starts at x -2.5 and swings PingPong to 1.5. Its tip sits 0.5 further
            // right, so the tip sweeps from x -2 to 2, exactly the span of the five pins.
            GameObject pick = Obj("Pick", go, new Vector3(-2.5f, 0, 0));
            TweenPosition slide = pick.Add<TweenPosition>("from", new Vector3(-2.5f, 0, 0), "to", new Vector3(1.5f, 0, 0), "style", UITweener.Style.PingPong);
            // The body and rotator tweens start disabled. When the rotator finishes, it targets
            // the lock object with "disable" as its method.
            TweenPosition body = Obj("LockBody", go).Add<TweenPosition>("to", new Vector3(0, -1, 0), "duration", 0.5f, "enabled", false);
            TweenRotation rotator = Obj("Rotator", go).Add<TweenRotation>("to", new Vector3(0, 0, 90), "duration", 0.5f, "enabled", false,
                "finishTarget", go, "finishMethod", "disable");
            // Pin i sits at x = i - 2, so Pin1 is at -2 and Pin5 at 2. Each pin's disabled tween
            // raises it from y 1 to 1.5 in 0.2. With an offset of 0.15, Pin3 at x 0 is in reach
            // while the tip is between -0.15 and 0.15.
            ClassLockPicking.PickLocks[] pins = Enumerable.Range(0, 5).Select(i => new ClassLockPicking.PickLocks
            {
                _offset = 0.15f,
                _referenceTween = Obj("Pin" + (i + 1), go, new Vector3(i - 2, 1, 0)).Add<TweenPosition>(
                    "from", new Vector3(i - 2, 1, 0), "to", new Vector3(i - 2, 1.5f, 0), "duration", 0.2f, "enabled", false)
            }).ToArray();
            return go.Add<ClassLockPicking>("_tweenReference", slide, "_tweenLockReference", body, "_tweenRotatorReference", rotator,
                "_countDownTimerReference", Label("PickTimer", go), "_defaultPinHeight", 0f, "_maxPinHeight", 15f, "_pinIncrementalValue", 5f,
                "_damping", 0.05f, "_referenceObject", Obj("PickTip", pick, new Vector3(0.5f, 0, 0)).transform, "_locks", pins,
                "_localPickLockClips", new[] { Clip("PinClick") }, "_doorOpenSound", Clip("DoorOpen"));
        }
    }
}
