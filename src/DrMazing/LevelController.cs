/*
 * Runs one playable level as a screen. LoadContent reads the level's CSV files through LevelReader
 * into models, background and foreground layers, missions, map placements and walk limits, and the
 * static GameObjects list then holds every hero, enemy, pickup and effect. Each frame, HandleInput
 * turns gamepad state into hero moves, attacks, pausing and the death, continue and level-complete
 * flow. Update handles mission triggers, pickups, melee hits and the camera, while Draw paints
 * layers, runs enemy, boss and projectile logic in DrawItems and shows the HUD. The constructor
 * must run before LoadContent, and UnloadContent nulls the shared static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Diagnostics;
using Microsoft.Xna.Framework.GamerServices;
using System.Text.RegularExpressions;
using DrMazing.Input;
using GarveLin.Norvitra.Awesome;
using Misc;

namespace DrMazing
{
    /// <summary>
    /// Much of its state is static (GameObjects, the texture dictionaries, _walkLimit, Content), so
    /// other code can reach the live level through the class. Constructing a new controller
    /// replaces those static collections at once, even while an older controller is still on
    /// screen.
    /// </summary>
    public class LevelController : Screen
    {
        /// <summary>
        /// Minimum gap in milliseconds between two accepted button presses from one player,
        /// measured against that player's entry in DisplayManager.OldKeyPressMapping. An A press
        /// 200 ms after the last accepted one is ignored; one 300 ms after is taken. Direction
        /// input is not throttled.
        /// </summary>
        int _timeDiffSize = 250;
        /// <summary>
        /// X of "hero" after its movement in the current HandleInput pass, kept only in two-player
        /// mode. Because "hero" is processed before "hero2", hero2 is held within half a viewport
        /// width of this value on the same frame.
        /// </summary>
        float heroPositionPrev;
        /// <summary>
        /// Every object in the running level: heroes, enemies, pickups, projectiles turned into
        /// objects and interaction animations. IDs come from GetMaxID as the largest existing ID
        /// plus one. The constructor replaces the list and UnloadContent sets it to null, which is
        /// why HandleInput, Update and FindByTitle test for null.
        /// </summary>
        static public List<IGameObject2D> GameObjects = new List<IGameObject2D>();
        /// <summary>
        /// Model settings keyed by map code, filled from Objects.csv. The code spawns objects from
        /// the keys "H", "P", "GP", "GNP", "E1" and "MB", so a level that can reach those spawns
        /// must define them, or the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, ModelSettings> _models = new Dictionary<string, ModelSettings>();
        /// <summary>
        /// Mission data keyed by mission name. Update walks _missionPlacement and indexes this
        /// dictionary with the same key, so every placed mission needs an entry here.
        /// </summary>
        Dictionary<string, MissionData> _missionData = new Dictionary<string, MissionData>();
        /// <summary>
        /// World position for each mission key, filled by LevelReader.ReadMap; Update compares the
        /// hero's position against these points to fire mission events.
        /// </summary>
        Dictionary<string, Vector2> _missionPlacement = new Dictionary<string, Vector2>();
        /// <summary>
        /// Layers drawn before the objects. Update and DrawFallingShip insert falling planes and
        /// smoke at index 11, so a level's Backgrounds.csv must yield at least 11 entries for those
        /// inserts to succeed.
        /// </summary>
        List<BackgroundSettings> _backgrounds = new List<BackgroundSettings>();
        /// <summary>
        /// Layers drawn after the objects and projectiles, so they cover them.
        /// </summary>
        List<BackgroundSettings> _foregrounds = new List<BackgroundSettings>();
        /// <summary>
        /// IDs already counted as dead. The pickup and melee loop in Update skips these IDs, and
        /// DrawItems uses the list to score each kill once; FixHero and the revive checks take IDs
        /// out again.
        /// </summary>
        List<int> _deadItems = new List<int>();
        /// <summary>
        /// Matches a capital or small M followed by one or more digits, anywhere in the input.
        /// </summary>
        Regex _missionRegex = new Regex(@"M\d+", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// True from construction until LoadContent has read all level data; Draw paints the
        /// loading texture while it is set.
        /// </summary>
        bool _isLoading = true;
        /// <summary>
        /// Walk area read from WalkBoundaries.csv. HandleInput clamps heroes to it and
        /// MoveGameObject clamps enemy Y to it; it is null after UnloadContent.
        /// </summary>
        public static WalkBoundaries _walkLimit = new WalkBoundaries();
        /// <summary>
        /// Texture data filled by LevelReader.ReadTextures; replaced by each new controller.
        /// </summary>
        public static Dictionary<string, ObjectTextureData> TextureData = new Dictionary<string, ObjectTextureData>();
        /// <summary>
        /// Background sheets keyed by name. DrawBackgroundItems draws an item only when its Name is
        /// a key here.
        /// </summary>
        public static Dictionary<string, Texture2D> BackgroundTextureData = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Textures for effects such as body parts, the level-one boss intro and the wormhole,
        /// loaded in LoadContent.
        /// </summary>
        public static Dictionary<string, Texture2D> InteractionTextureData = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Last GameTime seen by Update, used by Draw when it shows the out-of-continues HUD.
        /// </summary>
        GameTime _gameTime;
        /// <summary>
        /// Flipped by ToggleMissionTextDisplay.
        /// </summary>
        bool _toggleMissionTextDisplay = false;
        
        /// <summary>
        /// On level 10 before the boss dies, a volley of falling debris is dropped and shaking
        /// starts each time this many milliseconds of game time build up in _shakeTimer.
        /// </summary>
        float _shakeTimerDelay = 10000;
        /// <summary>
        /// Shaking stops once _stopShakeTimer, which only grows while shaking, reaches this many
        /// milliseconds.
        /// </summary>
        float _stopShakeTimerDelay = 5000;
        /// <summary>
        /// Lives per model name, set by reference through SetLives. The HUD displays it, and
        /// DrawItems reads it to choose the GoodGuy death animation.
        /// </summary>
        Dictionary<string, int> _lives = new Dictionary<string, int>();

        /// <summary>
        /// Milliseconds built up toward the next duplicator smoke puff. One field serves every
        /// duplicator, and each adds the frame's elapsed time to it.
        /// </summary>
        float timer = 0;
        /// <summary>
        /// Milliseconds built up toward the next duplicator spawn, shared the same way as timer.
        /// </summary>
        float timerBadGuy = 0;
        /// <summary>
        /// Smoke is emitted once timer passes 1200 ms.
        /// </summary>
        float interval = 1200;
        /// <summary>
        /// A spawn starts once timerBadGuy passes 10000 ms and the duplicator is idle.
        /// </summary>
        float badGuyInterval = 10000;

        /// <summary>
        /// One content manager for all controllers, created on the first LoadContent and emptied by
        /// UnloadContent.
        /// </summary>
        public static ContentManager Content;

        /// <summary>
        /// DisplayName of the object the camera follows, "hero" or "hero2". It switches to "hero2"
        /// when the first hero is out of lives in two-player mode.
        /// </summary>
        string cameraFocus = "hero";

        HUD _hud = null;
        int _level = 0;
        Camera2D camera = null;

        bool _isRunning = false;
        Debug _debug = null;
        /// <summary>
        /// Enemies listed but not yet at zero health, recomputed in Draw for the HUD.
        /// </summary>
        int _badGuysLeft = 0;
        /// <summary>
        /// Set by ShowFail; Draw then shows the continue prompt.
        /// </summary>
        bool _hasHeroFailed = false;
        /// <summary>
        /// Set in DrawItems when the boss's health reaches zero. HandleInput then stops player
        /// movement and runs the level-complete flow.
        /// </summary>
        bool _isBossDead = false;
        /// <summary>
        /// Passed by reference to HUD.DisplayFinished, which can set it. HandleInput accepts the
        /// confirm press only once it is true.
        /// </summary>
        bool _isScoresDisplayed = false;
        /// <summary>
        /// Set by ShowFinished; Draw shows the completion HUD and holds the GoodGuy idle.
        /// </summary>
        bool _isLevelComplete = false;
        /// <summary>
        /// Set when the hero reaches a boss mission while enemies remain; Draw then shows the
        /// destroy-all message.
        /// </summary>
        bool _isHeroNotReadyForBoss = false;
        /// <summary>
        /// Set by ShowFailGame when no continues remain; Draw shows the game-over HUD.
        /// </summary>
        bool _isOutOfContinues = false;
        /// <summary>
        /// Makes the level-complete sound play once.
        /// </summary>
        bool _playedFinishedLevelSound = false;
        /// <summary>
        /// Makes the fail sound play once per death; cleared when a hero with spare lives starts
        /// dying.
        /// </summary>
        bool _playedFailedSound = false;
        /// <summary>
        /// Set when the player confirms after the scores. From then on Update only drives the melt
        /// transition, and Draw paints it.
        /// </summary>
        bool _isFinished = false;
        /// <summary>
        /// Set by HandleInput when a needed pad is missing; Update and Draw do nothing while it is
        /// true.
        /// </summary>
        bool _isControllerNotConnected = false;
        bool disposed = false;

        /// <summary>
        /// True while the level-10 quake moves the camera.
        /// </summary>
        bool _isShaking = false;
        float _shakeTimer = 0;
        float _stopShakeTimer = 0;

        /// <summary>
        /// Screen-melt transition. HandleInput takes the first screenshot, Update refreshes it and
        /// advances the effect, and IsFinished tells HandleInput when to leave the level.
        /// </summary>
        MeltScreen meltScreen = null;
        /// <summary>
        /// Owns projectiles in flight; also reports hits (HasHit) and new projectiles that Draw
        /// turns into objects.
        /// </summary>
        ProjectileManager _projectileManager = null;
        /// <summary>
        /// Drives the boss each frame in DrawItems and reports projectiles to fire and mini-bosses
        /// to release.
        /// </summary>
        BossActionManager _bossManager = null;
        /// <summary>
        /// Counts Update calls since the last melt screenshot. Update(gameTime, user) runs once per
        /// hero, so in two-player mode it advances twice per frame.
        /// </summary>
        int ScreenShotCounter = 0;
        /// <summary>
        /// A fresh screenshot is taken every 5 counted calls while finishing.
        /// </summary>
        int ScreenShotDelay = 5;

        /// <summary>
        /// Draw paints the level only while this is true. LoadContent sets it, and HandleInput
        /// clears it when moving on to the next level.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return this._isRunning;
            }
            set
            {
                this._isRunning = value;
            }
        }

        /// <summary>
        /// Runs only when the screen is active and objects exist. Each call checks pad connection
        /// first, then passes each hero through GetControllerData, "hero" always and "hero2" only
        /// in two-player mode.
        /// </summary>
        public override void HandleInput(GameTime gameTime)
        {
            if (IsActive)
            {
                if (GameObjects != null && GameObjects.Count() > 0)
                {
                    // Game1.ControllerMapping maps a hero name to the PlayerIndex of its pad.
                    var controllerOne = GamePad.GetState(Game1.ControllerMapping["hero"]);
                    // && binds tighter than ||, so this is true when hero's pad is gone, or when
                    // two players play and hero2's pad is gone.
                    if (controllerOne.IsConnected == false || 
                        DrMazing.DisplayManager._hasTwoPlayers && GamePad.GetState(Game1.ControllerMapping["hero2"]).IsConnected == false)
                    {
                        // Update and Draw check this flag and halt the level while it is set.
                        this._isControllerNotConnected = true;
                        // A new ControllerUnplugged screen is pushed on every call that finds a
                        // pad missing.
                        this.DisplayManager.AddScreen(new ControllerUnplugged());
                    }
                    else
                    {
                        this._isControllerNotConnected = false;

                        // FindByTitle matches on ModelName, so the hero objects must carry the
                        // model names "hero" and "hero2".
                        IGameObject2D heroUser = FindByTitle("hero");
                        // Passed by ref so the handler works on the same reference;
                        // GetControllerData also writes the clamped position back through the
                        // list.
                        GetControllerData(ref heroUser, gameTime);

                        if (DrMazing.DisplayManager._hasTwoPlayers)
                        {
                            IGameObject2D heroUser2 = FindByTitle("hero2");
                            GetControllerData(ref heroUser2, gameTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the walk animation that fits the current weapon: gun walk with a gun, carry walk
        /// while holding a throwable, plain walk for fists, grenades or anything else.
        /// </summary>
        private void SetWalkingState(ref IGameObject2D gameObject)
        {
            if (gameObject.WeaponState == WeaponState.Gun)
            {
                gameObject.SetState(AniState.GunWalk);
            }
            else if (gameObject.WeaponState == WeaponState.Throw)
            {
                gameObject.SetState(AniState.CarryWalk);
            }
            else
            {
                gameObject.SetState(AniState.Walk);
            }
        }
        
        /// <summary>
        /// Per-frame handler for one hero. While Settings.IsOnGround is false for the current
        /// state, it reads the pad and builds a movement vector, runs the jump arc, handles pause,
        /// jump, weapon change and attacks, then clamps and applies the position. After the boss
        /// dies it runs the level-exit flow instead of movement. When the state counts as finally
        /// dead, it runs the life-loss, continue and game-over flow. A null user or user without
        /// settings does nothing.
        /// </summary>
        public void GetControllerData(ref IGameObject2D user, GameTime gameTime)
        {
            // Time since this player's last accepted button press; every button action below
            // requires it to exceed _timeDiffSize.
            TimeSpan dif = new TimeSpan();
            if (user != null && user.ObjectSettings != null)
            {
                // The indexer throws if OldKeyPressMapping has no entry for this DisplayName, so
                // DisplayManager must seed one per hero.
                dif = DateTime.Now.Subtract(DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName]);
                var walkVector = Vector2.Zero;

                // Movement is scaled by real frame time. With MoveSpeed 180 at 60 frames per
                // second (about 0.0167 s), a hero moves 3 pixels per frame.
                float updateTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Fallback of 200 pixels per second, replaced just below whenever a user is
                // present.
                float movement = 200 * updateTime;
                if (user != null)
                {
                    movement = user.ObjectSettings.MoveSpeed * updateTime;
                }
                

                if (user != null && Settings.IsOnGround(user.CurrentState) == false)
                {
                    // Start opens the pause menu as a popup resuming into this level.
                    // ManagingPause records which player paused, and the press time is stored so
                    // Start does not retrigger at once.
                    if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == Buttons.Start && dif.TotalMilliseconds > _timeDiffSize)
                    {
                        var pauseMenu = new DrMazing.Menu();
                        pauseMenu.SetResumeState();
                        this.DisplayManager.ManagingPause = user.ObjectSettings.DisplayName;
                        pauseMenu.SetIsPopUp();
                        this.DisplayManager.AddScreen(pauseMenu);
                        DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                    }
                    // Once the boss is dead, movement and attacks stop and only the level-exit
                    // flow below reacts to input.
                    if (IsBossDead == false)
                    {
                        // FromInput gives one value per call, and each branch tests equality with
                        // one value, so a diagonal such as UpRight comes through as its own value
                        // rather than as Up plus Right. Screen Y grows downward, so up subtracts.
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.Right)
                        {
                            // Horizontal input updates PreviousKeyStateMapping with the facing
                            // direction; objects read this map later in DrawItems through their
                            // Update call.
                            walkVector.X += movement;
                            // The walk animation is skipped mid-jump so the jump animation keeps
                            // playing.
                            if (user.IsJumping == false)
                            {
                                SetWalkingState(ref user);
                            }
                            DrMazing.DisplayManager.PreviousKeyStateMapping[user.ObjectSettings.DisplayName] = PreviousKeyState.Right;
                        }
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.UpRight)
                        {
                            walkVector.X += movement;
                            walkVector.Y -= movement;
                            if (user.IsJumping == false)
                            {
                                SetWalkingState(ref user);
                            }
                            DrMazing.DisplayManager.PreviousKeyStateMapping[user.ObjectSettings.DisplayName] = PreviousKeyState.Right;
                        }
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.Left)
                        {
                            walkVector.X -= movement;
                            if (user.IsJumping == false)
                            {
                                SetWalkingState(ref user);
                            }
                            DrMazing.DisplayManager.PreviousKeyStateMapping[user.ObjectSettings.DisplayName] = PreviousKeyState.Left;
                        }
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.UpLeft)
                        {
                            walkVector.X -= movement;
                            walkVector.Y -= movement;
                            if (user.IsJumping == false)
                            {
                                SetWalkingState(ref user);
                            }
                            DrMazing.DisplayManager.PreviousKeyStateMapping[user.ObjectSettings.DisplayName] = PreviousKeyState.Left;
                        }
                        // Straight up or down leaves PreviousKeyStateMapping alone, so the hero
                        // keeps facing the last horizontal direction.
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.Down)
                        {
                            walkVector.Y += movement;
                            // Up and down set the walk state even during a jump, unlike left and
                            // right.
                            SetWalkingState(ref user);
                        }
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.DownLeft)
                        {
                            walkVector.Y += movement;
                            walkVector.X -= movement;
                            SetWalkingState(ref user);
                            DrMazing.DisplayManager.PreviousKeyStateMapping[user.ObjectSettings.DisplayName] = PreviousKeyState.Left;
                        }
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.DownRight)
                        {
                            walkVector.Y += movement;
                            walkVector.X += movement;
                            SetWalkingState(ref user);
                            DrMazing.DisplayManager.PreviousKeyStateMapping[user.ObjectSettings.DisplayName] = PreviousKeyState.Right;
                        }
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.Up)
                        {
                            walkVector.Y -= movement;
                            SetWalkingState(ref user);
                        }
                        // Frame-counted jump arc: 15 frames rising 10 pixels each, then 15 frames
                        // falling 10 pixels each, for a net vertical change of zero (-150 then
                        // +150). It counts frames, not time, so a jump lasts 30 Update calls
                        // whatever the frame rate.
                        if (user.IsJumping && user.jumpTime < 15)
                        {
                            walkVector.Y -= 10;
                            user.jumpTime += 1;
                        }
                        if (user.IsJumping && user.jumpTime >= 15)
                        {
                            walkVector.Y += 10;
                            user.jumpTime += 1;
                        }
                        // At 30 frames the jump ends and both kick flags clear, so the next jump
                        // may kick again.
                        if (user.jumpTime >= 30)
                        {
                            user.IsJumping = false;
                            user.IsJumpKick = false;
                            user.IsJumpKick2 = false;
                            user.jumpTime = 0;
                            user.SetState(AniState.Idle);
                        }

                        // A starts a jump unless one is already running or a throwable is carried.
                        // The press time is recorded even when the jump is refused, so the press
                        // is used up.
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == (Buttons.A) && dif.TotalMilliseconds > _timeDiffSize)
                        {
                            DrMazing.DisplayManager.PreviousKeyStateMapping[user.ObjectSettings.DisplayName] = PreviousKeyState.A;
                            if (user.IsJumping == false && user.WeaponState != WeaponState.Throw)
                            {
                                user.SetState(AniState.Jump);
                                user.IsJumping = true;
                                // The first hero's sound is chosen when PlayerMapping has a "hero"
                                // key and this player's mapping names "heroAnimation"; otherwise
                                // the "Hero2" variant plays. The same test picks every sound pair
                                // below.
                                if (DrMazing.DisplayManager.PlayerMapping.ContainsKey("hero") && DrMazing.DisplayManager.PlayerMapping[user.ObjectSettings.DisplayName].Contains("heroAnimation"))
                                {
                                    DrMazing.DisplayManager.AudioSystem.PlaySound("jump");
                                }
                                else
                                {
                                    DrMazing.DisplayManager.AudioSystem.PlaySound("jumpHero2");
                                }
                            }
                            DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                        }

                        // Y cycles weapons through ChangeWeapon, but not while carrying a
                        // throwable, which can only be thrown.
                        if ((InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == (Buttons.Y))
                            && dif.TotalMilliseconds > _timeDiffSize && user.WeaponState != WeaponState.Throw)
                        {
                            user.ChangeWeapon();
                            DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                        }
                        
                        // X attacks. In the air it gives a jump kick on frames 6 to 29 of the
                        // jump, or the second kick style otherwise, and at most one kind per jump.
                        // On the ground the current weapon decides the action.
                        if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == (Buttons.X) && dif.TotalMilliseconds > _timeDiffSize)
                        {
                            DrMazing.DisplayManager.PreviousKeyStateMapping[user.ObjectSettings.DisplayName] = PreviousKeyState.X;
                            // Example: X at jumpTime 8 sets IsJumpKick, and later presses in the
                            // same jump can only repeat that kick. X at jumpTime 3 takes the next
                            // branch and sets IsJumpKick2, which blocks this branch for the rest
                            // of the jump.
                            if (user.IsJumping == true && user.IsJumpKick2 == false && user.jumpTime > 5 && user.jumpTime < 30)
                            {
                                user.IsJumpKick = true;
                                user.SetState(AniState.JumpKick);
                                if (DrMazing.DisplayManager.PlayerMapping.ContainsKey("hero") && DrMazing.DisplayManager.PlayerMapping[user.ObjectSettings.DisplayName].Contains("heroAnimation"))
                                {
                                    DrMazing.DisplayManager.AudioSystem.PlaySound("punch");
                                }
                                else
                                {
                                    DrMazing.DisplayManager.AudioSystem.PlaySound("punchHero2");
                                }
                                DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                            }
                            else if (user.IsJumpKick == false && user.IsJumping == true)
                            {
                                // Reached in the air when this kick style was not used first, or
                                // in the first five frames before the other kick was used.
                                user.IsJumpKick2 = true;
                                user.SetState(AniState.JumpKick2);
                                if (DrMazing.DisplayManager.PlayerMapping.ContainsKey("hero") && DrMazing.DisplayManager.PlayerMapping[user.ObjectSettings.DisplayName].Contains("heroAnimation"))
                                {
                                    DrMazing.DisplayManager.AudioSystem.PlaySound("punch");
                                }
                                else
                                {
                                    DrMazing.DisplayManager.AudioSystem.PlaySound("punchHero2");
                                }
                                DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                            }
                            else if (user.IsJumping == false)
                            {
                                if (user.WeaponState == WeaponState.Grenade)
                                {
                                    // HeroThrowProjectile returns whether the projectile manager
                                    // accepted the throw. Only a successful throw plays the
                                    // animation, consumes ammo and records the press time; a
                                    // refusal drops back to idle without using the press.
                                    if (HeroThrowProjectile(DateTime.Now, user, ProjectileType.Grenade, false))
                                    {
                                        user.SetState(AniState.Throw);
                                        user.ShotAmmo();
                                        DrMazing.DisplayManager.AudioSystem.PlaySound("throw");
                                        DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                                    }
                                    else
                                    {
                                        user.SetState(AniState.Idle);
                                    }
                                }
                                else if (user.WeaponState == WeaponState.Gun)
                                {
                                    // A shot leaves from the hero's camera position; see
                                    // HeroShootProjectile.
                                    if (HeroShootProjectile(DateTime.Now, user))
                                    {
                                        user.SetState(AniState.GunShoot);
                                        user.ShotAmmo();
                                        DrMazing.DisplayManager.AudioSystem.PlaySound("lazer");
                                        DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                                    }
                                    else
                                    {
                                        user.SetState(AniState.GunIdle);
                                    }
                                }
                                else if (user.WeaponState == WeaponState.Throw)
                                {
                                    // A carried item is thrown with its original ID (ThrowID), so
                                    // the object Draw creates for it takes that ID back.
                                    if (HeroThrowProjectile(DateTime.Now, user, ProjectileType.Throwable, false))
                                    {
                                        user.SetState(AniState.Throw);
                                        user.ShotAmmo();
                                        if (DrMazing.DisplayManager.PlayerMapping.ContainsKey("hero") && DrMazing.DisplayManager.PlayerMapping[user.ObjectSettings.DisplayName].Contains("heroAnimation"))
                                        {
                                            DrMazing.DisplayManager.AudioSystem.PlaySound("punch2");
                                        }
                                        else
                                        {
                                            DrMazing.DisplayManager.AudioSystem.PlaySound("punch2Hero2");
                                        }
                                        DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                                    }
                                    else
                                    {
                                        user.SetState(AniState.CarryIdle);
                                    }
                                }
                                else if (user.GetAmmoLeft() == 0 || user.WeaponState == WeaponState.Fists)
                                {
                                    // Next() % 2 == 1 picks each punch about half the time. Punch2
                                    // matters in Update: a killing Punch2 beheads most enemy
                                    // types.
                                    if (Util.random.Next() % 2 == 1)
                                    {
                                        user.SetState(AniState.Punch);
                                        if (DrMazing.DisplayManager.PlayerMapping.ContainsKey("hero") && DrMazing.DisplayManager.PlayerMapping[user.ObjectSettings.DisplayName].Contains("heroAnimation"))
                                        {
                                            DrMazing.DisplayManager.AudioSystem.PlaySound("punch");
                                        }
                                        else
                                        {
                                            DrMazing.DisplayManager.AudioSystem.PlaySound("punchHero2");
                                        }
                                    }
                                    else
                                    {
                                        user.SetState(AniState.Punch2);
                                        if (DrMazing.DisplayManager.PlayerMapping.ContainsKey("hero") && DrMazing.DisplayManager.PlayerMapping[user.ObjectSettings.DisplayName].Contains("heroAnimation"))
                                        {
                                            DrMazing.DisplayManager.AudioSystem.PlaySound("punch2");
                                        }
                                        else
                                        {
                                            DrMazing.DisplayManager.AudioSystem.PlaySound("punch2Hero2");
                                        }
                                    }
                                    DrMazing.DisplayManager.OldKeyPressMapping[user.ObjectSettings.DisplayName] = DateTime.Now;
                                }
                            }
                        }
                    }

                    // With no input the hero returns to an idle pose that fits its weapon. States
                    // that Settings.IsNonIdle or IsDying report are left alone.
                    if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[user.ObjectSettings.DisplayName])) == InputSettings.None && Settings.IsNonIdle(user.CurrentState) == false && Settings.IsDying(user.CurrentState) == false)
                    {
                        // Only at animation frame 0 or while walking, so an attack animation is
                        // not cut short.
                        if (user.FrameCount == 0 || user.CurrentState == AniState.Walk)
                        {
                            if (user.WeaponState == WeaponState.Gun)
                            {
                                user.SetState(AniState.GunIdle);
                            }
                            else if (user.WeaponState == WeaponState.Throw)
                            {
                                user.SetState(AniState.CarryIdle);
                            }
                            else
                            {
                                user.SetState(AniState.Idle);
                            }
                        }
                    }

                    // The movement is applied first; the clamp below only runs when not jumping,
                    // so a jump may lift the hero above UpLimit.
                    user.Position = (user.Position + walkVector);
                    Vector2 position = user.Position;

                    if (user.IsJumping == false)
                    {
                        // WalkLimit returns the static _walkLimit, which is null after
                        // UnloadContent; the fixed box below is used then.
                        var limit = WalkLimit();
                        // Fallback box: Y from 410 to 768 and X from 0 to 6000.
                        if (limit == null)
                        {
                            limit = new WalkBoundaries();
                            limit.UpLimit = 410;
                            limit.DownLimit = 768;
                            limit.LeftLimit = 0;
                            limit.RightLimit = 6000;
                        }
                        // The right edge is pulled in by an eighth of the width plus 5, and the
                        // bottom edge by an eighth of the height. With RightLimit 6000 and
                        // ActualWidth 160, X may go up to 6000 - 20 + 5 = 5985.
                        position.X = MathHelper.Clamp(position.X, limit.LeftLimit, limit.RightLimit - user.ActualWidth / 8 + 5);
                        position.Y = MathHelper.Clamp(position.Y, limit.UpLimit, limit.DownLimit - user.ActualHeight / 8);
                        // While hero still has lives, hero2 stays within half a viewport of hero's
                        // X. With a 1280-wide viewport and hero at 2000, hero2's X is held between
                        // 1360 and 2640.
                        if (DrMazing.DisplayManager._hasTwoPlayers && user.ObjectSettings.DisplayName == "hero2" && DrMazing.DisplayManager.LivesMapping["hero"] > 0)
                        {
                            position.X = MathHelper.Clamp(position.X, heroPositionPrev - Game1.Graphics.GraphicsDevice.Viewport.Width / 2, heroPositionPrev + Game1.Graphics.GraphicsDevice.Viewport.Width / 2);
                        }
                        if (DrMazing.DisplayManager._hasTwoPlayers && user.ObjectSettings.DisplayName == "hero")
                        {
                            // Stores hero's X for the hero2 clamp; "hero" is handled before
                            // "hero2" each frame.
                            heroPositionPrev = user.Position.X;
                        }
                        int userId = user.ID;
                        // The clamped position goes to the list entry with this ID. If no entry
                        // had the ID, Find would return null and the write would throw.
                        GameObjects.Find(x => x.ID == userId).Position = position;
                    }

                    // Level exit. ShowFinished makes Draw show the completion HUD, the win sound
                    // plays once, and the first pad's A after the scores appear starts the melt.
                    // When the melt ends, the game moves on.
                    if (IsBossDead == true)
                    {
                        ShowFinished();
                        if (_playedFinishedLevelSound == false)
                        {
                            DrMazing.DisplayManager.AudioSystem.PlaySound("alright");
                            _playedFinishedLevelSound = true;
                        }
                        // Only the first player's pad can confirm, even in two-player mode.
                        if (IsScoresDisplayed == true && InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == (Buttons.A) && _isFinished == false)
                        {
                            // Captures the frame that the melt effect dissolves; Update keeps
                            // refreshing it every ScreenShotDelay calls.
                            this.meltScreen.TakeScreenShot();
                            _isFinished = true;
                        }
                        // Waits until both the confirm and the melt animation are done before
                        // leaving the level.
                        if (_isFinished && this.meltScreen.IsFinished())
                        {
                            DrMazing.DisplayManager.AudioSystem.StopBackgroundSounds();
                            // Guide.IsTrialMode comes from XNA GamerServices. The full game
                            // advances the level number and loads a Movie screen through Loading;
                            // a trial shows the buy screen. Both paths remove this screen.
                            if (Guide.IsTrialMode == false)
                            {
                                this.DisplayManager.level++;
                                IsRunning = false;
                                GarveLin.Norvitra.Awesome.Loading.Reset();
                                GarveLin.Norvitra.Awesome.Loading.Load(this.DisplayManager, true, false, new Movie());
                                this.DisplayManager.RemoveScreen(this);
                            }
                            else
                            {
                                this.DisplayManager.AddScreen(new ShowBuyGame());
                                this.DisplayManager.RemoveScreen(this);
                            }
                            
                        }
                    }
                }
                else if(user != null && Settings.IsFinallyDead(user.CurrentState))
                {
                    // Plays the fail sound once per death; the flag is cleared again when a hero
                    // with spare lives starts dying.
                    if (user.IsCompletelyDead == false && _playedFailedSound == false)
                    {
                        if (DrMazing.DisplayManager.PlayerMapping.ContainsKey(user.ObjectSettings.ModelName) && DrMazing.DisplayManager.PlayerMapping[user.ObjectSettings.DisplayName].Contains("heroAnimation"))
                        {
                            DrMazing.DisplayManager.AudioSystem.PlaySound("fail");
                        }
                        else
                        {
                            DrMazing.DisplayManager.AudioSystem.PlaySound("failHero2");
                        }
                        _playedFailedSound = true;
                    }
                    // First pass after death (not yet dying): with more than one life left, the
                    // hero starts the Dying animation, and the else branch below takes the life
                    // and revives it. On the last life it is marked completely dead and the
                    // game-over checks run.
                    if (Settings.IsDying(user.CurrentState) == false)
                    {
                        // Example: with 3 lives the hero goes to Dying. With 1 life this test
                        // fails and the next branch runs.
                        if (user.IsCompletelyDead == false && DrMazing.DisplayManager.LivesMapping[user.ObjectSettings.ModelName] > 1)
                        {
                            _playedFailedSound = false;
                            // SetDying puts the hero in the Dying state, which sends the next
                            // frames to the IsDying branch.
                            SetDying(user.ID);
                        }
                        else
                        {
                            // Marks the last-life death. Later frames still come here because the
                            // IsCompletelyDead test above now fails.
                            int userID = user.ID;
                            GameObjects.Find(x => x.ID == userID).IsCompletelyDead = true;
                            // Game over needs hero at zero lives in single-player mode, or both
                            // heroes at zero in two-player mode. With 1 life the first pass only
                            // takes the life to 0 through the branch further down; the fail screen
                            // appears on the next frame.
                            if ((DrMazing.DisplayManager._hasTwoPlayers == false && DrMazing.DisplayManager.LivesMapping["hero"] == 0) ||
                                (DrMazing.DisplayManager._hasTwoPlayers && DrMazing.DisplayManager.LivesMapping["hero"] == 0 && DrMazing.DisplayManager.LivesMapping["hero2"] == 0))
                            {
                                // With continues left, the fail HUD asks for A on the first pad to
                                // restart the same level.
                                if (this.DisplayManager._continues > 0)
                                {
                                    ShowFail();
                                    // Restarting costs one continue, refills both players' lives
                                    // and builds a new controller for the same level, loaded
                                    // through Loading. The new constructor replaces the static
                                    // GameObjects at once.
                                    if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == (Buttons.A))
                                    {
                                        DrMazing.DisplayManager.AudioSystem.StopBackgroundSounds();
                                        this.DisplayManager._continues--;
                                        DrMazing.DisplayManager.LivesMapping["hero"] = Settings.MaxLives;
                                        DrMazing.DisplayManager.LivesMapping["hero2"] = Settings.MaxLives;
                                        GarveLin.Norvitra.Awesome.Loading.Reset();
                                        this.DisplayManager.RemoveScreen(this);
                                        // The new controller is stored in
                                        // DisplayManager._levelController and given the shared
                                        // lives map by reference.
                                        this.DisplayManager._levelController = new LevelController(this.DisplayManager.level);                    
                                        DrMazing.DisplayManager.LivesMapping["hero"] = Settings.MaxLives;
                                        DrMazing.DisplayManager.LivesMapping["hero2"] = Settings.MaxLives;
                                        this.DisplayManager._levelController.SetLives(DrMazing.DisplayManager.LivesMapping);
                                        GarveLin.Norvitra.Awesome.Loading.Load(this.DisplayManager, true, true, this.DisplayManager._levelController);
                                    }
                                }
                                else
                                {
                                    // Out of continues: the game-over HUD waits for A on the first
                                    // pad, then resets lives, continues and the level number and
                                    // returns to the start menu.
                                    ShowFailGame();
                                    if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == (Buttons.A))
                                    {
                                        DrMazing.DisplayManager.AudioSystem.StopBackgroundSounds();
                                        DrMazing.DisplayManager.LivesMapping["hero2"] = Settings.MaxLives;
                                        DrMazing.DisplayManager.LivesMapping["hero"] = Settings.MaxLives;
                                        // Settings.MaxContinues restores the full continue count
                                        // for a new game.
                                        this.DisplayManager._continues = Settings.MaxContinues;
                                        // A new game always starts at level 1.
                                        this.DisplayManager.level = 1;
                                        var startMenu = new DrMazing.Menu();
                                        startMenu.SetStart();
                                        this.DisplayManager.AddScreen(startMenu);
                                        this.DisplayManager.RemoveScreen(this);
                                    }
                                }
                            }
                            else if (DrMazing.DisplayManager.LivesMapping[user.ObjectSettings.DisplayName] > 0)
                            {
                                // Takes the last life and pushes the map to SetLives. With 1 life
                                // this reaches 0, and the game-over test above fires on the next
                                // frame.
                                DrMazing.DisplayManager.LivesMapping[user.ObjectSettings.DisplayName]--;
                                SetLives(DrMazing.DisplayManager.LivesMapping);
                            }

                            if (user != null)
                            {
                                // In two-player mode, when the dead player has no lives and the
                                // other still does, the camera switches to the survivor: hero2
                                // through SetCameraFocusHero2, or back to "hero".
                                if (DrMazing.DisplayManager._hasTwoPlayers && user.ObjectSettings.DisplayName == "hero" && user.DisplayHealth <= 0 &&
                                    DrMazing.DisplayManager.LivesMapping["hero"] <= 0 && DrMazing.DisplayManager.LivesMapping["hero2"] > 0)
                                {
                                    SetCameraFocusHero2();
                                }
                                else if (DrMazing.DisplayManager._hasTwoPlayers && user.ObjectSettings.DisplayName == "hero2" && user.DisplayHealth <= 0 &&
                                    DrMazing.DisplayManager.LivesMapping["hero2"] <= 0 && DrMazing.DisplayManager.LivesMapping["hero"] > 0)
                                {
                                    cameraFocus = "hero";
                                }
                            }
                            else
                            {
                                cameraFocus = "hero";
                            }
                        }
                    }
                    else
                    {
                        // Dying branch: at frame 2 of the Dying animation a life is taken and, if
                        // health is gone, FixHero restores full health and idles the hero.
                        // Example: 3 lives becomes 2 and the hero plays on.
                        if (user != null && user.IsCompletelyDead == false && user.FrameCount == 2)
                        {
                            DrMazing.DisplayManager.LivesMapping[user.ObjectSettings.DisplayName]--;
                            SetLives(DrMazing.DisplayManager.LivesMapping);

                            if (user.DisplayHealth <= 0)
                            {
                                // MapId is the _models key whose MaxHealth FixHero restores.
                                FixHero(user.ID, user.ObjectSettings.MapId);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Set by DrawItems when the boss reaches zero health; read by HandleInput and by Update's
        /// quake.
        /// </summary>
        public bool IsBossDead
        {
            get
            {
                return this._isBossDead;
            }
            set
            {
                this._isBossDead = value;
            }
        }

        /// <summary>
        /// True once the finished HUD has shown the scores; HandleInput waits for it before
        /// accepting the confirm press.
        /// </summary>
        public bool IsScoresDisplayed
        {
            get
            {
                return this._isScoresDisplayed;
            }
            set
            {
                this._isScoresDisplayed = value;
            }
        }

        /// <summary>
        /// True while level data is being read; Draw shows the loading texture meanwhile.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return this._isLoading;
            }
            set
            {
                this._isLoading = value;
            }
        }

        /// <summary>
        /// Stores the dictionary reference itself, so later changes made through
        /// DisplayManager.LivesMapping show up in the HUD and the GoodGuy death check.
        /// </summary>
        public void SetLives(Dictionary<string, int> lives)
        {
            this._lives = lives;
        }

        /// <summary>
        /// Disposes every object but leaves them in the list. It takes the same lock on GameObjects
        /// as Insert, FixHero and GetMaxID.
        /// </summary>
        public void CleanObjects()
        {
            // The list object itself is the lock, so the lock ends if GameObjects is replaced or
            // nulled.
            lock (GameObjects)
            {
                for (int i = 0; i < GameObjects.Count(); i++)
                {
                    if (GameObjects[i] != null)
                    {
                        GameObjects[i].Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Drops this level's data. Static GameObjects and _walkLimit become null, and
        /// Content.Unload releases everything the shared manager loaded, including textures still
        /// listed in the static dictionaries; the next constructor replaces those dictionaries.
        /// </summary>
        public override void UnloadContent()
        {
            if (GameObjects != null)
            {
                // Cleared before nulling so any other holder of the same list also sees it empty.
                GameObjects.Clear();
            }
            GameObjects = null;
            this._models = null;
            this._missionData = null;
            this._missionPlacement = null;
            if (this._projectileManager != null)
            {
                this._projectileManager.Dispose();
            }
            this._projectileManager = null;
            this._backgrounds = null;
            this._foregrounds = null;
            this._bossManager = null;
            this._gameTime = null;
            _walkLimit = null;
            this._hud = null;
            // ContentManager.Unload disposes all loaded assets; a later LoadContent loads them
            // again through the same manager.
            Content.Unload();
        }

        /// <summary>
        /// Resets both players' scores to 0, creates the camera and replaces every static
        /// collection. A new controller therefore discards the previous level's objects and walk
        /// limits even before that level's UnloadContent runs.
        /// </summary>
        public LevelController(int level)
        {
            this._level = level;
            // A new dictionary with both keys, since scoring code increments Scores[DisplayName]
            // without checking the key first.
            DrMazing.DisplayManager.Scores = new Dictionary<string, int>();
            DrMazing.DisplayManager.Scores.Add("hero",0);
            DrMazing.DisplayManager.Scores.Add("hero2", 0);
            
            // The camera starts at the origin; LevelReader.ReadMap may move it while loading the
            // map.
            this.camera = new Camera2D(Game1.Graphics, Vector2.Zero);

            // New list, so GetMaxID and every lookup start empty until the map is read.
            GameObjects = new List<IGameObject2D>();
            this.cameraFocus = "hero";

            this._backgrounds = new List<BackgroundSettings>();
            this._foregrounds = new List<BackgroundSettings>();
            this._deadItems = new List<int>();
            this._missionData = new Dictionary<string, MissionData>();
            this._missionPlacement = new Dictionary<string, Vector2>();
            // Fresh dictionaries let LoadContent call Add without hitting keys left from a
            // previous level.
            TextureData = new Dictionary<string, ObjectTextureData>();
            BackgroundTextureData = new Dictionary<string, Texture2D>();
            InteractionTextureData = new Dictionary<string, Texture2D>();
            _walkLimit = new WalkBoundaries();
        }

        /// <summary>
        /// Makes Draw show the continue prompt; HandleInput calls it every frame while the player
        /// has lost all lives.
        /// </summary>
        public void ShowFail()
        {
            this._hasHeroFailed = true;
        }
        
        /// <summary>
        /// Returns the shared static boundaries, or null after UnloadContent.
        /// </summary>
        public WalkBoundaries WalkLimit()
        {
            return _walkLimit;
        }

        /// <summary>
        /// Makes Draw show the completion HUD; called every frame once the boss is dead.
        /// </summary>
        public void ShowFinished()
        {
            this._isLevelComplete = true;
        }

        /// <summary>
        /// Makes Draw show the game-over HUD when no continues remain.
        /// </summary>
        public void ShowFailGame()
        {
            this._isOutOfContinues = true;
        }
        /// <summary>
        /// Full-screen image drawn while _isLoading is true.
        /// </summary>
        Texture2D _loadingScreen = null;

        /// <summary>
        /// Runs the per-hero update for "hero", and also for "hero2" in two-player mode, while the
        /// screen is active and every needed pad is connected. Find returns null for a missing
        /// hero, and the per-hero Update skips its hero-specific steps then.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // always call base
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (GameObjects != null && GameObjects.Count() > 0 && _isControllerNotConnected == false && IsActive)
            {
                // Heroes are found by ModelName, matching FindByTitle.
                Update(gameTime, GameObjects.Find(x => x.ObjectSettings != null && x.ObjectSettings.ModelName == "hero"));
                if (DrMazing.DisplayManager._hasTwoPlayers)
                {
                    // Because the per-hero Update runs once per hero, its mission checks, melt and
                    // screenshot steps run twice per frame in two-player mode.
                    Update(gameTime, GameObjects.Find(x => x.ObjectSettings != null && x.ObjectSettings.ModelName == "hero2"));
                }
            }
        }
        
        /// <summary>
        /// Throws or drops a projectile for any object, not just heroes: bad guys and the boss call
        /// it too. With isHit true the facing is reversed, so an item knocked out of someone's
        /// hands flies back the way they faced. It returns whether the projectile manager accepted
        /// it.
        /// </summary>
        public bool HeroThrowProjectile(DateTime timeStamp, IGameObject2D hero, ProjectileType projectileType, bool isHit)
        {
            // A copy of the facing, so the flip does not change the thrower's own facing.
            var setFacing = hero.SetFacingLocation;
            if (isHit)
            {
                //flip the direction
                if (setFacing == SpriteEffects.None)
                {
                    setFacing = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    setFacing = SpriteEffects.None;
                }
            }
            

            // Uses the thrower's world Position, speed 10 and ThrowID. Draw later gives the object
            // made for this projectile that ID, so a picked-up item returns as the same object.
            return this._projectileManager.Add(hero, projectileType, hero.GetThrowType(), hero.Position, 10, hero.ID, hero.ThrowID, 
                setFacing, timeStamp);
        }

        /// <summary>
        /// Fires a green laser from the hero's CameraPosition (screen space) with speed 10. ThrowID
        /// -1 makes Draw give the matching object a fresh ID.
        /// </summary>
        public bool HeroShootProjectile(DateTime timeStamp, IGameObject2D hero)
        {
            return this._projectileManager.Add(hero, ProjectileType.LazerGreen, hero.GetThrowType(), hero.CameraPosition, 10, hero.ID, -1, 
                                        hero.SetFacingLocation, timeStamp);
        }

        /// <summary>
        /// Must run once per controller after the constructor: the Add calls below throw
        /// ArgumentException on keys already present, and only the constructor supplies empty
        /// dictionaries. It loads textures, builds the HUD and managers, clears per-run flags and
        /// reads the level files in order.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is shared and created only on the first LoadContent.
            if (Content == null)
            {
                Content = new ContentManager(DisplayManager.Game.Services, "Content");
            }
            // Loaded first so Draw can show it while the level loads.
            this._loadingScreen = Content.Load<Texture2D>("Menu\\LoadingScreen");

            InteractionTextureData.Add("bodyParts", Content.Load<Texture2D>("CharacterAnimations\\BodyParts"));
            InteractionTextureData.Add("Level1BossIntro", Content.Load<Texture2D>("Textures\\Level1BossIntro"));
            InteractionTextureData.Add("wormhole", Content.Load<Texture2D>("Textures\\wormhole"));

            // The background sheet is added only if absent, because level files may have put it in
            // already.
            if(BackgroundTextureData.ContainsKey("BackgroundObjects\\backgroundItems") == false)
            {
                BackgroundTextureData.Add("BackgroundObjects\\backgroundItems", Content.Load<Texture2D>("BackgroundObjects\\backgroundItems"));
            }

            // The melt effect needs the content manager to load its own assets.
            this.meltScreen = new MeltScreen(Content);

            this._hud = new HUD(DisplayManager.Game.Services);
            this._debug = new Debug(DisplayManager.Game.Services);
            this._bossManager = new BossActionManager();
            this._projectileManager = new ProjectileManager(DisplayManager.Game.Services);
            // Reset here because a controller may be reused; HandleInput and Draw rely on these
            // flags starting false for the new run.
            this._isLoading = true;
            this._isRunning = false;
            _playedFinishedLevelSound = false;
            _playedFailedSound = false;
            _isFinished = false;
            _isScoresDisplayed = false;
            _hasHeroFailed = false;
            // File paths follow Content\LevelData\Level{n}\File.csv; level 3 reads
            // Content\LevelData\Level3\Map.csv.
            LevelReader reader = new LevelReader();
            // The reader needs the player count before reading, presumably to place the second
            // hero.
            reader.SetIsTwoPlayers(DrMazing.DisplayManager._hasTwoPlayers);
            // Textures are read first so later files can refer to them.
            reader.ReadTextures(Content.RootDirectory + "\\LevelData\\Level" + _level + @"\TextureData.csv");
            reader.ReadBackgrounds(ref this._backgrounds, Content.RootDirectory + "\\LevelData\\Level" + _level + @"\Backgrounds.csv");
            reader.ReadForegrounds(ref this._foregrounds, Content.RootDirectory + "\\LevelData\\Level" + _level + @"\Foregrounds.csv");
            // Objects.csv fills _models. ReadMap below receives those models to place them, so
            // this order must hold.
            reader.ReadObjects(ref this._models, Content.RootDirectory + "\\LevelData\\Level" + _level + @"\Objects.csv");
            reader.ReadMissions(ref this._missionData, Content.RootDirectory + "\\LevelData\\Level" + _level + @"\Missions.csv");
            // Places objects and missions and may move the camera, hence the camera is passed by
            // ref.
            reader.ReadMap(this._models, ref this._missionPlacement, ref camera, Content.RootDirectory + "\\LevelData\\Level" + _level + @"\Map.csv");
            // Loads the walk area into the static _walkLimit used by HandleInput and
            // MoveGameObject.
            reader.ReadBoundaries(ref _walkLimit, Content.RootDirectory + "\\LevelData\\Level" + _level + @"\WalkBoundaries.csv");
            reader = null;

            // Starts the level's music, "Audio\level" followed by the level number, such as
            // "Audio\level4".
            PlaySounds();

            // Marks the level as ready so Draw stops showing the loading texture and starts
            // painting.
            _isRunning = true;
            _isLoading = false;

            // XNA's Game.ResetElapsedTime stops the time spent loading from arriving as one huge
            // first-frame delta in movement and timers.
            DisplayManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Stops the background track started by PlaySounds.
        /// </summary>
        public override void StopSounds()
        {
            DrMazing.DisplayManager.AudioSystem.StopBackgroundSounds();
        }

        /// <summary>
        /// Plays the track named after this level's number.
        /// </summary>
        public override void PlaySounds()
        {
            DrMazing.DisplayManager.AudioSystem.PlayBackgroundSound("Audio\\level" + this._level);
        }

        /// <summary>
        /// Makes Draw, DrawItems and the per-hero Update follow hero2 instead of hero.
        /// </summary>
        public void SetCameraFocusHero2()
        {
            this.cameraFocus = "hero2";
        }

        /// <summary>
        /// Counts all objects, dead or complete ones included.
        /// </summary>
        public int Count()
        {
            return GameObjects.Count();
        }

        /// <summary>
        /// Flips the mission-text flag each call.
        /// </summary>
        public void ToggleMissionTextDisplay()
        {
            this._toggleMissionTextDisplay = !this._toggleMissionTextDisplay;
        }

        /// <summary>
        /// Adds under the list's lock, the same lock GetMaxID takes, so an ID read and an insert do
        /// not interleave.
        /// </summary>
        public void Insert(IGameObject2D node)
        {
            lock (GameObjects)
            {
                GameObjects.Add(node);
            }
        }
        /// <summary>
        /// Revives a hero: restores MaxHealth from the model keyed by mapId when health is at or
        /// below zero, sets Idle and removes the ID from _deadItems. Throws if no object has heroId
        /// or mapId is not a model key.
        /// </summary>
        public void FixHero(int heroId, string mapId)
        {
            lock (GameObjects)
            {
                // Health is only restored when it is gone, so a hero revived with health left
                // keeps it.
                if (GameObjects.Find(x => x.ID == heroId).DisplayHealth <= 0)
                {
                    GameObjects.Find(x => x.ID == heroId).UpdateHealth(_models[mapId].MaxHealth);
                }
                GameObjects.Find(x => x.ID == heroId).SetState(AniState.Idle);
                // Taking the ID out of _deadItems lets the melee and projectile checks count this
                // hero again.
                _deadItems.Remove(heroId);
            }
        }
        /// <summary>
        /// Starts the Dying animation; GetControllerData takes the life away at frame 2 of it.
        /// </summary>
        public void SetDying(int heroId)
        {
            GameObjects.Find(x => x.ID == heroId).SetState(AniState.Dying);
        }

        /// <summary>
        /// Creates a new object from the "H" model at the given object's position, with the next
        /// free ID.
        /// </summary>
        public void AddHero(IGameObject2D oldHero, int num)
        {
            // Throws KeyNotFoundException if the level defines no "H" model.
            var model = this._models["H"];
            var newPosition = new Vector2(oldHero.Position.X, oldHero.Position.Y);
            var newGameHero = new GameObject2D(newPosition, GetMaxID(), model);
            Insert(newGameHero);
        }

        /// <summary>
        /// Per-hero frame step. While finishing it only drives the melt effect. Otherwise it syncs
        /// the hero's death, fires mission events the hero has passed, resolves pickups and melee
        /// contact with nearby objects, and moves the camera when this hero is in focus.
        /// </summary>
        public void Update(GameTime gameTime, IGameObject2D user)
        {
            // During the exit transition nothing else updates.
            if (this._isFinished)
            {
                // Every ScreenShotDelay counted calls the melt source is recaptured, then the
                // counter restarts at 0.
                if (this.ScreenShotCounter >= this.ScreenShotDelay)
                {
                    this.meltScreen.TakeScreenShot();
                    this.ScreenShotCounter = 0;
                }
                this.meltScreen.Update(gameTime);
                this.ScreenShotCounter++;
            }
            else if (this._isControllerNotConnected == false && IsActive)
            {
                // Health at or below zero forces ObjectSettings.Health to 0 and the Dead state,
                // unless the hero is already dead or dying; HandleInput's death flow then takes
                // over.
                if (user != null && user.DisplayHealth <= 0)
                {
                    // Zeroed so the settings match the displayed health.
                    user.ObjectSettings.Health = 0;
                    if (Settings.IsFinallyDead(user.CurrentState) == false && Settings.IsDying(user.CurrentState) == false)
                    {
                        user.SetState(AniState.Dead);
                    }
                }

                // Every mission placement is checked each call. Util.GreaterThanXPosition with a
                // margin of 30 decides whether the hero has passed it.
                foreach (var mission in this._missionPlacement)
                {
                    if (user != null && Util.GreaterThanXPosition(user.Position, mission.Value, 30f))
                    {
                        #region falling plane
                        // For an M5 mission with a queued falling ship, a falling plane is added
                        // to the background layers once, and IsFalling stops it from repeating.
                        if (this._missionData[mission.Key].QueueFallingShip && this._missionData[mission.Key].IsFalling == false && mission.Key.StartsWith("M5"))
                        {
                            // The plane is a background item in Fall mode, so DrawBackgroundItems
                            // animates it through DrawFallingShip at the 0.92 layer.
                            BackgroundSettings plane = new BackgroundSettings();
                            plane.DisplayLevel = "2";
                            plane.ImageMovementSetting = ImageMovement.Fall;
                            plane.Scale = 1.0f;
                            // Random.Next excludes its upper bound, so the fall speed is 3 to 6.
                            plane.Speed = Util.random.Next(3, 7);
                            plane.Start = 0;
                            plane.TempX = 10;
                            plane.TempY = 0;
                            plane.Name = "Falling Plane";
                            plane.Origin = OriginPlace.MiddleCenter;
                            var facing = SpriteEffects.None;
                            // Next() % 2 == 1 flips the plane about half the time.
                            if (Util.random.Next() % 2 == 1)
                            {
                                facing = SpriteEffects.FlipHorizontally;
                            }
                            plane.Facing = facing;
                            // Starts 720 pixels above the hero and up to 100 pixels to either
                            // side.
                            plane.Position = plane.StartPosition = new Vector2(user.Position.X + Util.random.Next(-100, 100), user.Position.Y - 720);
                            plane.Color = Color.White;
                            // Inserted at index 11 so it draws after the first eleven background
                            // entries.
                            this._backgrounds.Insert(11, plane);
                            this._missionData[mission.Key].IsViewed = true;
                            this._missionData[mission.Key].IsFalling = true;
                        }
                        // The M5 block above already sets IsFalling, so this runs only for other
                        // missions with a queued ship. It fires a FallingShip projectile 560
                        // pixels above the hero at speed 2, with a fresh ID as its shooter.
                        if (this._missionData[mission.Key].QueueFallingShip && this._missionData[mission.Key].IsFalling == false)
                        {
                            this._projectileManager.Add(user, ProjectileType.FallingShip, ThrowableType.None, 
                                new Vector2(user.Position.X, 
                                user.Position.Y - 560), 2, 
                                GetMaxID(), -1, user.SetFacingLocation,DateTime.Now);
                            DrMazing.DisplayManager.AudioSystem.PlaySound("fallingShip");
                            this._missionData[mission.Key].IsViewed = true;
                            this._missionData[mission.Key].IsFalling = true;
                        }
                        #endregion falling plane
                        #region boss
                        // A boss mission fires once, and only when every listed enemy has zero
                        // health. Otherwise _isHeroNotReadyForBoss makes Draw ask the player to
                        // clear the rest.
                        if (this._missionData[mission.Key].IsViewed == false)
                        {
                            if (this._missionData[mission.Key].QueueBoss == true)
                            {
                                // Both counts include every listed enemy, so equality means none
                                // has health left.
                                int badGuyCount = GetBadGuyCount();
                                int deadBadGuyCount = GetDeadBadGuyCount();
                                if (badGuyCount == deadBadGuyCount)
                                {
                                    // Find throws if no Boss object exists, so a level that queues
                                    // a boss must place one.
                                    if (GameObjects.Count() > 0)
                                    {
                                        // Bosses start hidden and are revealed here; the melee and
                                        // projectile code only treats visible bad guys as targets.
                                        GameObjects.Find(x => x.ObjectSettings.Type == ObjectType.Boss).IsVisible = true;
                                        var boss = GameObjects.Find(x => x.ObjectSettings.Type == ObjectType.Boss);
                                        // Levels 1 to 8 get an intro animation at the boss; level
                                        // 1 shifts it left by the boss width plus 10 and up by its
                                        // height plus 45, and plays its own sound.
                                        if (this._level <= 8)
                                        {
                                            var position = boss.Position;                                           
                                            if (this._level == 1)
                                            {
                                                position.X -= (boss.ActualWidth + 10);
                                                position.Y -= (boss.ActualHeight + 45);
                                            }
                                            // The intro plays for 5 units of its duration setting,
                                            // takes the next ID and faces the hero's facing.
                                            var bossIntro = new InteractionAnimations(boss.ObjectSettings.ModelName, 5, AniState.Intro,
                                                        position, this._level, GetMaxID(), user.SetFacingLocation);
                                            if (this._level == 1)
                                            {
                                                DrMazing.DisplayManager.AudioSystem.PlaySound("intro1");
                                            }
                                            Insert(bossIntro);
                                        }
                                        
                                        // Marked viewed so the reveal and the mission HUD do not
                                        // repeat.
                                        this._missionData[mission.Key].IsViewed = true;
                                        if (this._hud != null)
                                        {
                                            this._hud.SetDisplayMission(this._missionData[mission.Key], gameTime);
                                        }
                                    }
                                }
                                else
                                {
                                    // Draw shows the destroy-all message while this flag stays
                                    // set.
                                    this._isHeroNotReadyForBoss = true;
                                }
                            }
                        }
                        #endregion boss
                    }
                    else if (this._isHeroNotReadyForBoss)
                    {
                        // The flag is cleared whenever a placement the hero has not yet passed is
                        // visited, so it also depends on the order the placements are walked.
                        this._isHeroNotReadyForBoss = false;
                    }
                }

                // IDs of objects close enough to touch the hero, never the hero itself or ID 0.
                // Throwables and health pickups are measured from their top-left corner within
                // their height, other non-inanimate objects from their position within half their
                // height, and shockers by X only within 60 pixels. Null when there is no hero.
                var onScreenItems = user != null ? GameObjects.FindAll(x => x.ID != 0 &&
                        ((x.ObjectSettings != null && Settings.IsThrowableItem(x.ObjectSettings.Type)
                                                   && Util.WithinPosition(new Vector2(x.Position.X - x.ActualWidth / 2, x.Position.Y - x.ActualHeight / 2), user.Position, x.ActualHeight))
                       || (x.ObjectSettings != null && Settings.IsInadminateObject(x.ObjectSettings.Type) == false
                         && Util.WithinPosition(x.Position, user.Position, x.ActualHeight / 2))
                       || (x.ObjectSettings != null && x.ObjectSettings.Type == ObjectType.Shocker
                         && Util.WithinXPosition(x.Position, user.Position, 60))
                       || (x.ObjectSettings != null && x.ObjectSettings.Type == ObjectType.HealthPowerUp
                        && Util.WithinPosition(new Vector2(x.Position.X - x.ActualWidth / 2, x.Position.Y - x.ActualHeight / 2), user.Position, x.ActualHeight)))
                        && user.ID != x.ID).ConvertAll(gameObject => gameObject.ID) : null;

                // Any exception in this pass is written to the console; the rest of the pass is
                // skipped for the frame, but the camera step after it still runs.
                try
                {
                    if (onScreenItems != null && onScreenItems.Count > 0)
                    {
                        foreach (var id in onScreenItems)
                        {
                            // IDs already in _deadItems are skipped, which makes kill rewards
                            // below happen once.
                            if (!this._deadItems.Contains(id))
                            {
                                // Re-found by ID because earlier iterations may have removed
                                // objects from the list.
                                var foundItem = GameObjects.Find(x => x.ID == id);
                                // Only objects still in play are handled: not complete, with
                                // settings, not a GoodGuy, and not at an animation end that
                                // Settings.IsAniInteractionEnd reports.
                                if (foundItem != null && foundItem.IsComplete == false && foundItem.ObjectSettings != null &&
                                    foundItem.ObjectSettings.Type != ObjectType.GoodGuy && Settings.IsAniInteractionEnd(foundItem.CurrentState) == false)//don't want to test the good guy against anything else in this method
                                {
                                    #region Stop collecting health if it is full
                                    // A health pickup is collected only below 100 displayed
                                    // health; its Health setting is the amount given. Example: at
                                    // 80 with a 30-point pickup, UpdateHealth adds 30 and the
                                    // pickup leaves the list.
                                    if (foundItem.ObjectSettings.Type == ObjectType.HealthPowerUp && user.DisplayHealth < 100)
                                    {
                                        user.UpdateHealth(foundItem.ObjectSettings.Health);
                                        GameObjects.Remove(GameObjects.Find(x => x.ID == id));
                                    }
                                    #endregion Stop collecting health if it is full
                                    #region hero powerups
                                    else if (Settings.IsThrowableItem(foundItem.ObjectSettings.Type) && Settings.IsFight(user.CurrentState)
                                        && user.FrameCount == 4 && user.WeaponState != WeaponState.Throw)
                                    {
                                        // A throwable is picked up only on frame 4 of a fight
                                        // animation while not already carrying one. The item's
                                        // Health becomes the carried ammo.
                                        var throwableWeapon = new WeaponItem();
                                        throwableWeapon.AmmoLeft = foundItem.ObjectSettings.Health;
                                        throwableWeapon.WeaponType = WeaponState.Throw;
                                        // The ThrowableType is parsed from the ObjectType name
                                        // without regard to case, so each throwable ObjectType
                                        // needs a ThrowableType of the same name or Enum.Parse
                                        // throws ArgumentException.
                                        user.SetThrowType((ThrowableType)Enum.Parse(typeof(ThrowableType), foundItem.ObjectSettings.Type.ToString(), true));
                                        user.AddAndSetWeapon(throwableWeapon);
                                        // Keeps the item's ID so the thrown object gets it back
                                        // when Draw turns the projectile into an object.
                                        user.ThrowID = id;

                                        // The item leaves the world while carried.
                                        GameObjects.Remove(GameObjects.Find(x => x.ID == id));
                                    }
                                    else if (foundItem.ObjectSettings.Type == ObjectType.GrenadePowerUp)
                                    {
                                        // Grenade and gun pickups need only contact, with no
                                        // attack. Ammo comes from the pickup's Health setting, and
                                        // AddAndSetWeapon switches to the new weapon.
                                        var grenadePower = new WeaponItem();
                                        grenadePower.AmmoLeft = foundItem.ObjectSettings.Health;
                                        grenadePower.WeaponType = WeaponState.Grenade;
                                        user.AddAndSetWeapon(grenadePower);
                                        GameObjects.Remove(GameObjects.Find(x => x.ID == id));
                                    }
                                    else if (foundItem.ObjectSettings.Type == ObjectType.GunPowerUp)
                                    {
                                        // Same as the grenade pickup but gives the gun.
                                        var gunPower = new WeaponItem();
                                        gunPower.AmmoLeft = foundItem.ObjectSettings.Health;
                                        gunPower.WeaponType = WeaponState.Gun;
                                        user.AddAndSetWeapon(gunPower);
                                        GameObjects.Remove(GameObjects.Find(x => x.ID == id));
                                    }
                                    #endregion hero powerups
                                    #region power up the shocker
                                    else if (foundItem.ObjectSettings.Type == ObjectType.Shocker && Settings.IsOnGround(user.CurrentState) == false
                                        && Settings.IsFight(foundItem.CurrentState))
                                    {
                                        // A fighting shocker touching a standing hero shocks it:
                                        // Shocked state, a sound, and damage equal to the
                                        // shocker's HitPoints.
                                        GameObjects.Find(x => x.ID == user.ID).SetState(AniState.Shocked);
                                        DrMazing.DisplayManager.AudioSystem.PlaySound("shocked");
                                        var heroHurl = Vector2.Zero;

                                        // Damage is applied to the hero object held here; the list
                                        // slot is synced below.
                                        user.UpdateHealth(-foundItem.ObjectSettings.HitPoints);
                                        float speed = 5;
                                        // The push is 5 pixels opposite to where the hero faces:
                                        // facing left gives (-5,0), and subtracting it moves the
                                        // hero right.
                                        if (user.SetFacingLocation == SpriteEffects.FlipHorizontally)
                                        {
                                            heroHurl = new Vector2(-speed, 0);
                                        }
                                        else
                                        {
                                            heroHurl = new Vector2(speed, 0);
                                        }
                                        // A hero shocked during a jump kick is flagged as kicked
                                        // back.
                                        if (Settings.IsJumpKicking(user.CurrentState))
                                        {
                                            user.IsKickedBack = true;
                                        }
                                        user.Position = user.Position - heroHurl;
                                        // The list slot of this hero is found and overwritten with
                                        // the updated user object, but only when that slot's model
                                        // name matches.
                                        int heroIndex = -1;
                                        try
                                        {
                                            // Errors from the index search are written to the
                                            // console and the sync is skipped.
                                            heroIndex = Enumerable.Range(0, GameObjects.Count()).FirstOrDefault(i => GameObjects[i].ID == user.ID);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.Out.WriteLine(e.Message + " " + e.StackTrace);
                                        }
                                        // The model-name test must pass before the list slot is
                                        // replaced.
                                        if (heroIndex != -1 && GameObjects[heroIndex] != null && GameObjects[heroIndex].ObjectSettings.ModelName == user.ObjectSettings.ModelName)
                                        {
                                            GameObjects[heroIndex] = user;
                                        }
                                    }
                                    #endregion power up the shocker
                                    // Melee exchange with a visible bad guy: first the enemy may
                                    // hit the hero, then, if it did not, the hero may hit the
                                    // enemy. The updated enemy is written back to its slot
                                    // afterwards.
                                    if (Settings.IsBadGuys(foundItem.ObjectSettings.Type) && foundItem.IsVisible)
                                    {
                                        // Set when the enemy lands a blow, which stops the hero
                                        // striking back in the same frame.
                                        var isHeroPunched = false;
                                        #region hero is punched
                                        // The enemy strikes on frame 4 of a fight animation. Every
                                        // type passes except GoodGuy, BadGuyDuplicator,
                                        // BadGuyGrenader and BadGuyLazer; a Boss passes the first
                                        // group of tests as well, so the Punch2 clause adds no
                                        // case.
                                        if (Settings.IsFight(foundItem.CurrentState) && foundItem.FrameCount == 4 && 
                                            (foundItem.ObjectSettings.Type != ObjectType.GoodGuy &&
                                            foundItem.ObjectSettings.Type != ObjectType.BadGuyDuplicator &&
                                            foundItem.ObjectSettings.Type != ObjectType.BadGuyGrenader &&
                                            foundItem.ObjectSettings.Type != ObjectType.BadGuyLazer ||
                                            (foundItem.CurrentState != AniState.Punch2 &&
                                            foundItem.ObjectSettings.Type == ObjectType.Boss)))
                                        {
                                            // Only a hero for whom Settings.IsOnGround is false
                                            // can be hit.
                                            if (Settings.IsOnGround(user.CurrentState) == false)
                                            {
                                                // The pow effect is placed in screen space at the
                                                // hero's camera position.
                                                var userPosition = GameObjects.Find(x => x.ID == user.ID).CameraPosition;
                                                // Pow effects play for 5 units of their duration
                                                // setting and take the next ID.
                                                var pow = new InteractionAnimations(foundItem.ObjectSettings.ModelName, 5, AniState.Pow, userPosition, this._level, GetMaxID(), user.SetFacingLocation);
                                                GameObjects.Add(pow);
                                                // Mini-bosses growl with their own sound.
                                                if (foundItem.ObjectSettings.Type == ObjectType.MiniBoss)
                                                {
                                                    DrMazing.DisplayManager.AudioSystem.PlaySound("Evil_Growl_mini");
                                                }
                                                else
                                                {
                                                    DrMazing.DisplayManager.AudioSystem.PlaySound("Evil_Growl");
                                                }
                                                var heroHurl = Vector2.Zero;

                                                // The hero takes the enemy's HitPoints as damage.
                                                GameObjects.Find(x => x.ID == user.ID).UpdateHealth(-foundItem.ObjectSettings.HitPoints);
                                                float speed = 5;
                                                // Next(0,10) % 4 == 1 holds for 1, 5 and 9, so a
                                                // standing hero is knocked down 3 times in 10; a
                                                // jumping hero always falls.
                                                if (Util.random.Next(0, 10) % 4 == 1 || user.IsJumping == true)
                                                {
                                                    if (user.CurrentState != AniState.Fall)
                                                    {
                                                        GameObjects.Find(x => x.ID == user.ID).SetState(AniState.Fall);
                                                        DrMazing.DisplayManager.AudioSystem.PlaySound("hit");
                                                        // A knockdown pushes 20 pixels instead of 5.
                                                        speed = 20;
                                                    }
                                                }
                                                else
                                                {
                                                    if (user.CurrentState != AniState.Fall)
                                                    {
                                                        GameObjects.Find(x => x.ID == user.ID).SetState(AniState.Hit);
                                                        DrMazing.DisplayManager.AudioSystem.PlaySound("hit");
                                                    }
                                                }
                                                // The push goes opposite to the hero's facing, as
                                                // with the shocker: facing right gives (5,0), and
                                                // subtracting it moves the hero left.
                                                if (user.SetFacingLocation == SpriteEffects.FlipHorizontally)
                                                {
                                                    heroHurl = new Vector2(-speed, 0);
                                                }
                                                else
                                                {
                                                    heroHurl = new Vector2(speed, 0);
                                                }
                                                // A hero hit mid-jump is flagged as kicked back.
                                                if (user.IsJumping)
                                                {
                                                    user.IsKickedBack = true;
                                                }
                                                GameObjects.Find(x => x.ID == user.ID).Position -= heroHurl;
                                                // Blocks the hero's counter-attack for this frame.
                                                isHeroPunched = true;
                                            }
                                        }
                                        #endregion hero is punched
                                        #region bad guy is punched
                                        // The hero strikes when in a fight state and the enemy did
                                        // not just hit it.
                                        if (isHeroPunched == false && Settings.IsFight(user.CurrentState))
                                        {
                                            // && binds tighter than ||, so frame 4 of any attack
                                            // counts against every target, while a jump kick
                                            // counts on any frame but not against throwables.
                                            if (user.FrameCount == 4 || Settings.IsJumpKicking(user.CurrentState) && Settings.IsThrowableItem(foundItem.ObjectSettings.Type) == false)
                                            {
                                                // The killing sequence runs on a hit that lands when
                                                // the enemy has no health left. Adding the ID to
                                                // _deadItems makes the loop skip it later, so the
                                                // reward and score happen once.
                                                if (foundItem.DisplayHealth <= 0)
                                                {
                                                    if (_deadItems.Contains(id) == false)
                                                    {
                                                        _deadItems.Add(id);
                                                    }
                                                    // A killing Punch2 beheads every type except
                                                    // BadGuyLazer, BadGuyMissle and BadGuyDuplicator,
                                                    // and the model named "grunt"; those simply die.
                                                    if (user.CurrentState == AniState.Punch2 &&
                                                        foundItem.ObjectSettings.Type != ObjectType.BadGuyLazer &&
                                                        foundItem.ObjectSettings.Type != ObjectType.BadGuyMissle &&
                                                        foundItem.ObjectSettings.Type != ObjectType.BadGuyDuplicator &&
                                                        foundItem.ObjectSettings.ModelName != "grunt")
                                                    {
                                                        // The headless body stays and a separate
                                                        // decapitation animation, duration setting 360, is
                                                        // added at its position.
                                                        foundItem.SetState(AniState.DeadHeadless);
                                                        var geometry = foundItem.Position;
                                                        var headless = new InteractionAnimations(foundItem.ObjectSettings.ModelName, 360, AniState.Decapitate, geometry, this._level, GetMaxID(), foundItem.SetFacingLocation);
                                                        Insert(headless);
                                                        // 1, 5 and 9 of 0 to 9 pass, so 3 kills in 10 drop a
                                                        // "P" health pickup 10 pixels above the body.
                                                        if (Util.random.Next(0, 10) % 4 == 1)
                                                        {
                                                            var healthItemModel = this._models["P"];
                                                            var healthItemPosition = new Vector2(foundItem.Position.X, foundItem.Position.Y - 10);
                                                            var healthItem = new GameObject2D(healthItemPosition, GetMaxID(), healthItemModel);
                                                            Insert(healthItem);
                                                        }
                                                    }
                                                    else 
                                                    {
                                                        foundItem.SetState(AniState.Dead);
                                                    }
                                                    #region powerups
                                                    // Kills drop rewards by type: a grenader drops "GP"
                                                    // and a shooter "GNP", both 10 pixels up; a missile
                                                    // enemy drops "E1" 100 pixels left and 10 down.
                                                    if (foundItem.ObjectSettings.Type == ObjectType.BadGuyGrenader)
                                                    {
                                                        var grenadePowerModel = this._models["GP"];
                                                        var grenadePowerPosition = new Vector2(foundItem.Position.X, foundItem.Position.Y - 10);
                                                        var grenadePower = new GameObject2D(grenadePowerPosition, GetMaxID(), grenadePowerModel);
                                                        Insert(grenadePower);
                                                    }
                                                    if (foundItem.ObjectSettings.Type == ObjectType.BadGuyShooter)
                                                    {
                                                        var shooterPowerModel = this._models["GNP"];
                                                        var shooterPowerPosition = new Vector2(foundItem.Position.X, foundItem.Position.Y - 10);
                                                        var shooterPower = new GameObject2D(shooterPowerPosition, GetMaxID(), shooterPowerModel);
                                                        Insert(shooterPower);
                                                    }
                                                    if (foundItem.ObjectSettings.Type == ObjectType.BadGuyMissle)
                                                    {
                                                        var healthPowerModel = this._models["E1"];
                                                        var healthPowerPosition = new Vector2(foundItem.Position.X - 100, foundItem.Position.Y + 10);
                                                        var healthPower = new GameObject2D(healthPowerPosition, GetMaxID(), healthPowerModel);
                                                        Insert(healthPower);
                                                    }
                                                    #endregion powerups
                                                    // The score goes to the player whose DisplayName is
                                                    // "hero" or "hero2".
                                                    DrMazing.DisplayManager.Scores[user.ObjectSettings.DisplayName]++;
                                                }
                                                else
                                                {
                                                    // A blow to a living enemy: damage, a pow effect,
                                                    // knockback for every type but the duplicator, a
                                                    // dropped throwable if one was carried, and a HUD
                                                    // health bar.
                                                    if (foundItem.DisplayHealth > 0)
                                                    {
                                                        // A jump kick deals a sixth of the hero's HitPoints,
                                                        // so HitPoints of 30 give 5.
                                                        if(Settings.IsJumpKicking(user.CurrentState))
                                                        {
                                                            foundItem.UpdateHealth(-user.ObjectSettings.HitPoints/6);
                                                        }
                                                        else
                                                        {
                                                            foundItem.UpdateHealth(-user.ObjectSettings.HitPoints);
                                                        }



                                                        // The pow appears at the enemy's camera position,
                                                        // facing the enemy's way.
                                                        var powPosition = GameObjects.Find(x => x.ID == id).CameraPosition;
                                                        var pow = new InteractionAnimations(user.ObjectSettings.ModelName, 5, AniState.Pow, powPosition, this._level, GetMaxID(), foundItem.SetFacingLocation);
                                                        Insert(pow);

                                                        // Duplicators take damage but never move or change
                                                        // state from a blow here.
                                                        if (foundItem.ObjectSettings.Type != ObjectType.BadGuyDuplicator)
                                                        {
                                                            // Default push is 5 pixels.
                                                            float speed = 5;
                                                            // 1, 4 and 7 of 0 to 9 pass, so 3 blows in 10 knock
                                                            // a non-missile enemy down unless it is already
                                                            // falling. Of those, 3 in 10 (1, 5 or 9, never for
                                                            // BadGuyLazer) are marked kicked back with a sound;
                                                            // the rest push 20 pixels.
                                                            if (Util.random.Next(0, 10) % 3 == 1 && foundItem.CurrentState != AniState.Fall &&
                                                                foundItem.ObjectSettings.Type != ObjectType.BadGuyMissle)
                                                            {
                                                                foundItem.SetState(AniState.Fall);
                                                                if (Util.random.Next(0, 10) % 4 == 1 && foundItem.ObjectSettings.Type != ObjectType.BadGuyLazer)
                                                                {
                                                                    foundItem.IsKickedBack = true;
                                                                    DrMazing.DisplayManager.AudioSystem.PlaySound("hit");
                                                                }
                                                                else
                                                                {
                                                                    speed = 20;
                                                                }
                                                            }
                                                            else if (foundItem.CurrentState != AniState.Hit)
                                                            {
                                                                // Otherwise the enemy flinches, unless it is already
                                                                // in Hit.
                                                                foundItem.SetState(AniState.Hit);
                                                                DrMazing.DisplayManager.AudioSystem.PlaySound("hit");
                                                            }
                                                            // A hit cancels any hold-back so the enemy returns
                                                            // to normal walking.
                                                            foundItem.HoldBackTimer = 0;
                                                            foundItem.WalkState = WalkState.Normal;
                                                            // A jump kick that did not kick the enemy back
                                                            // pushes only 5 pixels.
                                                            if(Settings.IsJumpKicking(user.CurrentState) && foundItem.IsKickedBack == false)
                                                            {
                                                                speed = 5;
                                                            }
                                                            // Missile enemies are never pushed.
                                                            if (foundItem.ObjectSettings.Type == ObjectType.BadGuyMissle)
                                                            {
                                                                speed = 0;
                                                            }
                                                            // A carried item is knocked out and flies opposite
                                                            // to the carrier's facing.
                                                            if (foundItem.WeaponState == WeaponState.Throw)
                                                            {
                                                                HeroThrowProjectile(System.DateTime.Now, foundItem, ProjectileType.Throwable, true);

                                                                foundItem.ShotAmmo();
                                                            }
                                                            // The push goes in the hero's facing direction:
                                                            // facing right gives (-5,0), and subtracting it
                                                            // moves the enemy 5 pixels right.
                                                            Vector2 heroHurl = Vector2.Zero;
                                                            if (user.SetFacingLocation == SpriteEffects.FlipHorizontally)
                                                            {
                                                                heroHurl = new Vector2(speed, 0);
                                                            }
                                                            else
                                                            {
                                                                heroHurl = new Vector2(-speed, 0);
                                                            }


                                                            foundItem.Position -= heroHurl;
                                                        }
                                                    }
                                                    // The HUD keys an enemy's health bar by DisplayName
                                                    // plus ID, so "enemy" with ID 12 becomes "enemy12".
                                                    if (_hud != null && Settings.IsThrowableItem(foundItem.ObjectSettings.Type) == false)
                                                    {
                                                        _hud.SetDisplayHealth(foundItem.ObjectSettings.DisplayName + foundItem.ID, foundItem);
                                                    }
                                                }
                                            }
                                        }
                                        #endregion bad guy is punched
                                        // The updated enemy is written back to its list slot when
                                        // the slot's model name matches, as done for the hero
                                        // above.
                                        int index = -1;
                                        try
                                        {
                                            index = Enumerable.Range(0, GameObjects.Count()).FirstOrDefault(i => GameObjects[i].ID == foundItem.ID);
                                        }
                                        catch (Exception e)
                                        {
                                            System.Console.Out.Write("Error" + e.Message + e.StackTrace);
                                        }
                                        if (index != -1 && GameObjects[index] != null && GameObjects[index].ObjectSettings.ModelName == foundItem.ObjectSettings.ModelName)
                                        {
                                            GameObjects[index] = foundItem;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    System.Console.Out.Write("Error" + e.Message + e.StackTrace);
                }
                finally
                {
                    // Dropped so the list is not kept between frames.
                    onScreenItems = null;
                }
                // Kept so Draw can pass a GameTime to the game-over HUD.
                this._gameTime = gameTime;
                //show focus on hero on screen
                if (user != null && user.ObjectSettings.DisplayName == cameraFocus)
                {
                    // Camera work only runs in the call for the hero being followed, so in
                    // two-player mode it happens once per frame.
                    float shakeX = 0;
                    float shakeY = 0;
                    // The quake uses DisplayManager.level, the game's level counter, not this
                    // controller's _level.
                    if (this.DisplayManager.level == 10 && IsBossDead == false)
                    {
                        // Accumulates game-time milliseconds; every 10000 a volley falls and
                        // shaking begins.
                        this._shakeTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                        if (this._shakeTimer >= this._shakeTimerDelay)
                        {
                            this._isShaking = true;
                            // Five debris pieces start 30 pixels above the top at hero X - 550, -
                            // 300, - 50, + 200 and + 450.
                            for (int i = 0; i < 5; i++)
                            {
                                var facing = SpriteEffects.None;
                                // Next(1,3) yields 1 or 2, so the flip and the choice of the
                                // second debris sprite each happen about half the time.
                                if (Util.random.Next(1, 3) % 3 == 1)
                                {
                                    facing = SpriteEffects.FlipHorizontally;
                                }
                                var projectileType = ProjectileType.FallingDebris1;
                                if (Util.random.Next(1, 3) % 3 == 1)
                                {
                                    projectileType = ProjectileType.FallingDebris2;
                                }
                                Projectile proj = new Projectile();
                                proj.Facing = facing;
                                proj.TimeStamp = DateTime.Now;
                                // Fall speeds run from 10 to 24.
                                proj.Speed = Util.random.Next(10, 25);
                                proj.ShotFrom = this.GetMaxID();
                                proj.ThrowID = -1;
                                proj.ProjectileType = projectileType;
                                proj.CurrentPosition = proj.StartPosition = new Vector2(user.Position.X - 550 + 250 * i, -30);
                                this._projectileManager.AddProjectile(proj);
                            }
                            // The quake timer restarts at once; the stop timer decides how long
                            // shaking lasts.
                            this._shakeTimer = 0;
                        }
                        if (this._isShaking)
                        {
                            this._stopShakeTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                            // Vertical jolt from -20 to 19 pixels each frame while shaking.
                            shakeY = Misc.Util.random.Next(-20, 20);
                        }
                        // Stops shaking after 5000 ms of shaking time and rearms the stop timer.
                        if (this._stopShakeTimer >= this._stopShakeTimerDelay)
                        {
                            this._isShaking = false;
                            this._stopShakeTimer = 0;
                        }
                    }
                    // The camera follows the object whose DisplayName equals cameraFocus, passing
                    // the shake state and offsets.
                    camera.Update(gameTime, GameObjects.Find(x => x.ObjectSettings.DisplayName == cameraFocus).Position, this._isShaking, shakeX, shakeY);
                }
            }
        }

        /// <summary>
        /// Animates one falling plane per call and returns the updated item. Start rises 0.5 per
        /// call. For about 240 calls the plane spins, drifts sideways 5 pixels a call, falls by
        /// Speed and shrinks while leaving smoke; for about 80 more a crash image shows. After that
        /// MoveState is set, which stops DrawBackgroundItems calling it.
        /// </summary>
        public BackgroundSettings DrawFallingShip(BackgroundSettings fallingShip, Camera2D camera)
        {
            // The sideways drift follows the facing: 5 pixels left per call when flipped, 5 right
            // otherwise.
            int setOrientationX = 0;
            if (fallingShip.Facing == SpriteEffects.FlipHorizontally)
            {
                setOrientationX = -5;
            }
            else
            {
                setOrientationX = 5;
            }

            // The origin point moves with the 0.92 parallax layer, like other level-2 items, and
            // TempX and TempY add the fall offsets.
            var pos = fallingShip.StartPosition;
            pos = camera.TransformLevel(pos, 0.92F);

            Vector2 position = Vector2.Zero;
            // Start counts from 0 in steps of 0.5; below 120 the plane falls, from 120 to 160 the
            // crash image shows.
            if (fallingShip.Start < 160)
            {
                position = new Vector2(pos.X + fallingShip.TempX, pos.Y + fallingShip.TempY);
                // Incremented before the phase test, so the first call already sees 0.5.
                fallingShip.Start += .5f;

                // Each call opens and closes its own sprite batch with non-premultiplied blending.
                if (fallingShip.Start < 120)
                {
                    DrMazing.DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    // The sprite rotates about (44,26) inside its 88 by 53 source rectangle.
                    DrMazing.DisplayManager.SpriteBatch.Draw(
                            BackgroundTextureData[@"BackgroundObjects\backgroundItems"],
                            position,
                            new Rectangle(89, 169, 88, 53), new Color(255, 255, 255, 255), fallingShip.Rotation,
                            new Vector2(44, 26), fallingShip.Scale, fallingShip.Facing, 0f);
                    DrMazing.DisplayManager.SpriteBatch.End();
                    // Spins 0.05 radians per call.
                    fallingShip.Rotation += 0.05f;
                    if (fallingShip.Start >= 0)
                    {
                        // Drift and fall accumulate every call, and the scale shrinks 0.005 a
                        // call, so after 100 calls a plane of scale 1 is at 0.5.
                        fallingShip.TempX += setOrientationX;
                        fallingShip.TempY += fallingShip.Speed;
                        fallingShip.Scale -= 0.005f;
                    }
                    // Start grows in halves, so Start % 3 == 1 holds at 1, 4, 7 and so on: one
                    // smoke puff every 6 calls.
                    if (fallingShip.Start % 3 == 1)
                    {
                        BackgroundSettings smoke = new BackgroundSettings();
                        // Half the plane's scaled width, mirrored when flipped, puts the puff at
                        // one end of the plane.
                        float offsetWidth = (88 * fallingShip.Scale) / 2;
                        if (fallingShip.Facing == SpriteEffects.FlipHorizontally)
                        {
                            offsetWidth *= -1;
                        }
                        // The puff uses world coordinates, start plus the drift from the previous
                        // call, so it stays where the plane was.
                        smoke.Position = smoke.StartPosition = new Vector2(fallingShip.StartPosition.X +
                                                                    (fallingShip.TempX - setOrientationX) + offsetWidth,
                                                                    fallingShip.StartPosition.Y + (fallingShip.TempY - 10));
                        smoke.Name = "BackgroundObjects\\backgroundItems";
                        smoke.TextureWidth = 100;
                        smoke.TextureHeight = 98;
                        smoke.TexturePosition = new Vector2(676, 559);
                        smoke.DisplayLevel = "2";
                        smoke.ImageMovementSetting = ImageMovement.Fade;
                        smoke.Scale = 0.5F;
                        smoke.Speed = 1;
                        smoke.Start = 0;
                        smoke.Origin = OriginPlace.MiddleCenter;
                        // For Fade items TempY is the alpha countdown; 255 fades out over 256
                        // calls.
                        smoke.TempY = 255;

                        var facing = SpriteEffects.None;
                        if (Util.random.Next() % 2 == 1)
                        {
                            facing = SpriteEffects.FlipHorizontally;
                        }
                        smoke.Facing = facing;
                        smoke.Color = Color.White;
                        // Inserted at index 11 like the plane itself.
                        this._backgrounds.Insert(11, smoke);
                    }
                }
                else if (fallingShip.Start >= 120 && fallingShip.Start <= 160)
                {
                    // The crash phase draws another sheet region stretched into a 186 by 183
                    // rectangle near the last position.
                    DrMazing.DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    DrMazing.DisplayManager.SpriteBatch.Draw(BackgroundTextureData[@"BackgroundObjects\backgroundItems"],
                        new Rectangle((int)(position.X * 0.88), (int)(position.Y + 10), 186, 183),
                        new Rectangle(732, 1168, 86, 83), new Color(255, 255, 255, 255));
                    DrMazing.DisplayManager.SpriteBatch.End();
                }
                // Stores the last screen-space position drawn.
                fallingShip.Position = position;
            }
            else
            {
                // Past 160 the sequence ends; MoveState true makes DrawBackgroundItems stop
                // calling this method.
                fallingShip.MoveState = true;
            }
            return fallingShip;
        }

        /// <summary>
        /// Moves and draws one layer list. Items within 2.5 viewport widths of the focus X are
        /// processed, as are all MoveX, MoveY and RandomExplode items. Each item may move, fade,
        /// rotate or relocate by its ImageMovementSetting; it is then projected through the camera
        /// at its layer depth and drawn about an origin picked from OriginPlace.
        /// </summary>
        public void DrawBackgroundItems(Vector2 userPosition, Camera2D camera, List<BackgroundSettings> backgroundItems)
        {
            // Count() is read each pass, so items inserted during the loop, such as smoke, can be
            // reached in the same pass.
            for (int i = 0; i < backgroundItems.Count(); i++)
            {
                try
                {
                    Vector2 itemPosition = backgroundItems[i].Position;

                    // Far items are skipped unless they move on their own, so moving items keep
                    // their position current while off screen.
                    if (Util.WithinXPosition(userPosition, itemPosition, Game1.Graphics.GraphicsDevice.Viewport.Width * 2.5f) ||
                       backgroundItems[i].ImageMovementSetting == ImageMovement.MoveX ||
                       backgroundItems[i].ImageMovementSetting == ImageMovement.MoveY ||
                       backgroundItems[i].ImageMovementSetting == ImageMovement.RandomExplode)
                    {
                        #region move X or move Y
                        // MoveX and MoveY items advance by Speed until they reach Min or Max, then
                        // snap back to Start. Example: Start 10, Min 0, Max 100, Speed 2 gives 10,
                        // 12, ..., 100, then 10 again. Start must lie strictly between Min and Max
                        // for the cycle to repeat.
                        if (backgroundItems[i].ImageMovementSetting == ImageMovement.MoveX)
                        {
                            if (itemPosition.X <= backgroundItems[i].Min || itemPosition.X >= backgroundItems[i].Max)
                            {
                                backgroundItems[i].MoveState = !backgroundItems[i].MoveState;
                            }
                            if (backgroundItems[i].MoveState == false)
                            {
                                itemPosition.X = itemPosition.X + backgroundItems[i].Speed;
                            }
                            else
                            {
                                // The snap back clears MoveState so the item moves again from the
                                // next call.
                                itemPosition.X = backgroundItems[i].Start;
                                backgroundItems[i].MoveState = false;
                            }
                        }
                        if (backgroundItems[i].ImageMovementSetting == ImageMovement.MoveY)
                        {
                            if (itemPosition.Y <= backgroundItems[i].Min || itemPosition.Y >= backgroundItems[i].Max)
                            {
                                backgroundItems[i].MoveState = !backgroundItems[i].MoveState;
                            }
                            if (backgroundItems[i].MoveState == false)
                            {
                                itemPosition.Y = itemPosition.Y + backgroundItems[i].Speed;
                            }
                            else
                            {
                                itemPosition.Y = backgroundItems[i].Start;
                                backgroundItems[i].MoveState = false;
                            }
                        }
                        // Falling planes are drawn by DrawFallingShip until it sets MoveState; the
                        // result replaces the list entry.
                        if (backgroundItems[i].ImageMovementSetting == ImageMovement.Fall && backgroundItems[i].MoveState == false)
                        {
                            backgroundItems[i] = DrawFallingShip(backgroundItems[i], camera);
                        }
                        #endregion move X or move Y
                        #region fade image
                        // Rotation is local and starts at 0 each call, so only the Rotate modes
                        // below keep an angle between calls.
                        float rotation = 0;
                        // Fade items lower TempY by 1 per call and use it, clamped to 0..255, as
                        // alpha. Once TempY drops below 0 the item is marked complete and no
                        // longer drawn.
                        if (backgroundItems[i].ImageMovementSetting == ImageMovement.Fade)
                        {
                            if (backgroundItems[i].TempY >= 0)
                            {
                                backgroundItems[i].TempY -= 1;
                                backgroundItems[i].Color = new Color(255, 255, 255, (int)MathHelper.Clamp(backgroundItems[i].TempY, 0, 255));
                                rotation += .0005f;
                            }
                            else
                            {
                                backgroundItems[i].IsComplete = true;
                            }
                        }
                        #endregion fade image
                        #region Explode a Random Image
                        // RandomExplode items keep their own position, so the computed
                        // itemPosition is not stored for them.
                        if (backgroundItems[i].ImageMovementSetting != ImageMovement.RandomExplode)
                        {
                            backgroundItems[i].Position = itemPosition;
                        }
                        else
                        {
                            // When an explosion has faded out, it jumps to a random X in [Min,
                            // Max) and a Y from 100 above to 49 below its current one. Alpha
                            // returns to 255 and the scale restarts between 0.15 and 2.15.
                            if (backgroundItems[i].TempY <= 0)
                            {
                                backgroundItems[i].Position = new Vector2(Util.random.Next((int)backgroundItems[i].Min, (int)backgroundItems[i].Max), Util.random.Next((int)backgroundItems[i].Position.Y - 100, (int)backgroundItems[i].Position.Y + 50));
                                backgroundItems[i].TempY = 255;
                                backgroundItems[i].Scale = .15f + (float)Misc.Util.random.NextDouble() + (float)Misc.Util.random.NextDouble();
                            }
                            backgroundItems[i].Color = new Color(255, 255, 255, (int)MathHelper.Clamp(backgroundItems[i].TempY, 0, 255));
                            itemPosition = backgroundItems[i].Position;
                            // An explosion grows by a quarter of Speed and loses one step of alpha
                            // per call.
                            backgroundItems[i].Scale += backgroundItems[i].Speed / 4;
                            backgroundItems[i].TempY -= 1f;
                        }
                        #endregion Explode a Random Image
                        #region set the Depth of the Image
                        // Display levels set parallax: "1" moves with the world (factor 1), "2" at
                        // 0.92, and "3" or anything else at 0.8.
                        if (backgroundItems[i].DisplayLevel == "1")
                        {
                            itemPosition = camera.TransformLevel(itemPosition, 1f);
                        }
                        else if (backgroundItems[i].DisplayLevel == "2")
                        {
                            itemPosition = camera.TransformLevel(itemPosition, 0.92F);
                        }
                        else if (backgroundItems[i].DisplayLevel == "3")
                        {
                            itemPosition = camera.TransformLevel(itemPosition, 0.8F);
                        }
                        else
                        {
                            itemPosition = camera.TransformLevel(itemPosition, 0.8f);
                        }
                        #endregion set the Depth of the Image
                        #region set rotation
                        // Rotate and RotateReset keep their angle in TempX and reverse direction
                        // at Min or Max. MoveState true turns by +Speed, false by -Speed.
                        if (backgroundItems[i].ImageMovementSetting == ImageMovement.Rotate || 
                            backgroundItems[i].ImageMovementSetting == ImageMovement.RotateReset)
                        {
                            rotation = backgroundItems[i].TempX;
                            if (rotation <= backgroundItems[i].Min || rotation >= backgroundItems[i].Max)
                            {
                                backgroundItems[i].MoveState = !backgroundItems[i].MoveState;
                            }
                            if (backgroundItems[i].MoveState == true)
                            {
                                rotation += backgroundItems[i].Speed;
                            }
                            else
                            {
                                rotation -= backgroundItems[i].Speed;
                            }

                            //reset the pinwheel for when they turn around                                    
                            if (backgroundItems[i].MoveState == false && backgroundItems[i].ImageMovementSetting == ImageMovement.RotateReset)
                            {
                                // RotateReset never turns backward: when the direction would be
                                // negative, the angle jumps to Start + 31 and turning resumes
                                // forward.
                                rotation = backgroundItems[i].Start + 31;
                                backgroundItems[i].MoveState = true;
                            }
                            backgroundItems[i].TempX = rotation;
                        }
                        
                        #endregion set rotation
                        #region set Origin
                        // The draw origin comes from the item's Origin setting measured in its
                        // texture rectangle; unlisted settings use the top-left corner.
                        Vector2 center = Vector2.Zero;
                        switch (backgroundItems[i].Origin)
                        {
                            case OriginPlace.BottomCenter:
                                center = new Vector2(backgroundItems[i].TextureWidth / 2, backgroundItems[i].TextureHeight);
                                break;
                            case OriginPlace.BottomLeft:
                                center = new Vector2(0, backgroundItems[i].TextureHeight);
                                break;
                            case OriginPlace.BottomRight:
                                center = new Vector2(backgroundItems[i].TextureWidth, backgroundItems[i].TextureHeight);
                                break;
                            case OriginPlace.MiddleCenter:
                                center = new Vector2(backgroundItems[i].TextureWidth / 2, backgroundItems[i].TextureHeight / 2);
                                break;
                            case OriginPlace.MiddleLeft:
                                center = new Vector2(0, backgroundItems[i].TextureHeight / 2);
                                break;
                            case OriginPlace.MiddleRight:
                                center = new Vector2(backgroundItems[i].TextureWidth, backgroundItems[i].TextureHeight / 2);
                                break;
                            case OriginPlace.TopCenter:
                                center = new Vector2(backgroundItems[i].TextureWidth / 2, 0);
                                break;
                            // The default label sits before TopRight, but in C# case order does
                            // not affect matching.
                            default:
                                center = new Vector2(0, 0);
                                break;
                            case OriginPlace.TopRight:
                                center = new Vector2(backgroundItems[i].TextureWidth, 0);
                                break;
                        }
                        #endregion set Origin
                        #region draw
                        // && binds tighter than ||: an item draws when it is unfinished, its
                        // texture is known and it is not a Fall item. A MoveX or MoveY item also
                        // draws when its projected position is within 2.5 viewport widths of the
                        // focus.
                        if (backgroundItems[i].IsComplete == false &&
                            BackgroundTextureData.ContainsKey(backgroundItems[i].Name) && backgroundItems[i].ImageMovementSetting != ImageMovement.Fall ||
                            ((backgroundItems[i].ImageMovementSetting == ImageMovement.MoveX ||
                              backgroundItems[i].ImageMovementSetting == ImageMovement.MoveY) && Util.WithinXPosition(userPosition, itemPosition, Game1.Graphics.GraphicsDevice.Viewport.Width * 2.5f)))
                        {
                            DrMazing.DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                            // Scale is clamped to 0.1 to 3 for drawing only; the stored scale can
                            // go past these bounds.
                            DrMazing.DisplayManager.SpriteBatch.Draw(BackgroundTextureData[backgroundItems[i].Name],
                                itemPosition, new Rectangle((int)backgroundItems[i].TexturePosition.X,
                                (int)backgroundItems[i].TexturePosition.Y,
                                 backgroundItems[i].TextureWidth,
                                 backgroundItems[i].TextureHeight),
                                 backgroundItems[i].Color, rotation, center,
                                 MathHelper.Clamp(backgroundItems[i].Scale, .1f, 3f), backgroundItems[i].Facing, 0f);
                            DrMazing.DisplayManager.SpriteBatch.End();
                        }
                        #endregion draw
                    }
                }
                catch (Exception e)
                {
                    // Errors are written to the console per item, and the loop moves on to the
                    // next one.
                    System.Console.Out.Write("Error" + e.Message + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Clears to black, then while running paints in layer order: backgrounds, objects with
        /// their logic, projectiles, foregrounds, HUD and overlays, then the melt effect. Nothing
        /// is painted while a pad is missing or the screen is inactive.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            this.DisplayManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            if (IsRunning && disposed == false && _isControllerNotConnected == false && IsActive)
            {
                // Both heroes are looked up each frame; hero2 is null in single-player games.
                var heroUser = FindByTitle("hero");
                var hero2User = FindByTitle("hero2");
                var cameraFocusUser = heroUser;

                if (this.cameraFocus == "hero2")
                {
                    cameraFocusUser = hero2User;
                }

                // If the followed hero is missing, only the loading texture can be drawn.
                if (cameraFocusUser != null)
                {
                    try
                    {
                        #region background for objects
                        // Layers are culled around the followed hero's world position.
                        DrawBackgroundItems(cameraFocusUser.Position, camera, this._backgrounds);
                        #endregion
                        #region objects on display
                        // Enemy AI, boss actions, projectile hits and object updates all run in
                        // this call, so game logic advances only while Draw runs.
                        DrawItems(heroUser, hero2User, ref camera, gameTime, DrMazing.DisplayManager.PreviousKeyStateMapping);
                        #endregion objects on display
                        #region Load projectiles
                        // Moves and draws projectiles after the objects, so they draw on top.
                        this._projectileManager.Update(gameTime, camera);
                        // Each projectile created since the last ClearNewItems gets a matching
                        // GameObject2D whose model's ModelName equals the projectile's
                        // ThrowableType name.
                        List<Projectile> newProjectiles = this._projectileManager.GetNewItems();

                        foreach (var projectile in newProjectiles)
                        {
                            int id = 0;
                            // A thrown item keeps the ID it had as a pickup; others get a fresh
                            // ID.
                            if (projectile.ThrowID != -1)
                            {
                                id = projectile.ThrowID;
                            }
                            else
                            {
                                id = GetMaxID();
                            }

                            // FirstOrDefault gives null when no model is named after the
                            // ThrowableType.
                            var throwItem = new GameObject2D(projectile.CurrentPosition,
                                            id, this._models.Values
                                            .FirstOrDefault(x => x.ModelName == projectile.ThrowableType.ToString()));

                            // A new object is inserted only if the list does not already contain
                            // it by List.Contains.
                            if (GameObjects.Contains(throwItem) == false)
                            {
                                Insert(throwItem);
                            }
                        }
                        // Cleared so the same projectiles are not turned into objects again next
                        // frame.
                        this._projectileManager.ClearNewItems();
                        #endregion Load projectiles
                    }
                    catch (Exception e)
                    {
                        System.Console.Out.Write("Error" + e.Message + e.StackTrace);
                    }

                    #region background for objects forground
                    // Foregrounds are painted after objects and projectiles so they cover them.
                    DrawBackgroundItems(cameraFocusUser.Position, camera, this._foregrounds);
                    #endregion
                    #region display hud
                    // The HUD needs hero; hero2 may be null in single-player games.
                    if (heroUser != null)
                    {
                        int badGuyCount = GetBadGuyCount();
                        int deadBadGuyCount = GetDeadBadGuyCount();

                        // The enemy counter is the listed enemies minus those with no health left.
                        this._badGuysLeft = badGuyCount - deadBadGuyCount;
                        // The HUD receives the lives map by reference, so lives taken in
                        // HandleInput show at once.
                        this._hud.Display("Level " + this._level, "100", heroUser, hero2User, this._badGuysLeft, this._lives, DrMazing.DisplayManager._hasTwoPlayers);
                    }
                    #endregion display hud
                    #region display level failed
                    // Set through ShowFail; shows the remaining continues.
                    if (_hasHeroFailed)
                    {
                        this._hud.DisplayFail(this.DisplayManager._continues);
                    }
                    #endregion display level failed
                    #region display level complete
                    // While the completion HUD shows, the first GoodGuy found is forced idle and
                    // its jump ended each frame. Find throws if no GoodGuy exists.
                    if (_isLevelComplete)
                    {
                        // Passed by ref so the HUD can set _isScoresDisplayed, which lets
                        // HandleInput accept the confirm press.
                        this._hud.DisplayFinished(DrMazing.DisplayManager._hasTwoPlayers, gameTime, ref this._isScoresDisplayed);
                        
                        GameObjects.Find(x => x.ObjectSettings.Type == ObjectType.GoodGuy).SetState(AniState.Idle);
                        GameObjects.Find(x => x.ObjectSettings.Type == ObjectType.GoodGuy).IsJumping = false;
                        GameObjects.Find(x => x.ObjectSettings.Type == ObjectType.GoodGuy).jumpTime = 0;
                        
                    }
                    if (_isOutOfContinues)
                    {
                        this._hud.DisplayFailGame(_gameTime);
                    }
                    #endregion display level complete
                    #region display destroy all
                    if (_isHeroNotReadyForBoss)
                    {
                        this._hud.SetDisplayDestroyAll();
                    }
                    #endregion display destroy all
                    #region melt screen
                    // Drawn last so the melt covers the whole level.
                    if (this._isFinished)
                    {
                        meltScreen.Draw(gameTime);
                    }
                    #endregion
                }
                #region display loading
                // Drawn opaque over the full viewport while loading.
                if (this._isLoading)
                {
                    DrMazing.DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                    DrMazing.DisplayManager.SpriteBatch.Draw(this._loadingScreen, new Rectangle(0, 0, 
                        Game1.Graphics.GraphicsDevice.Viewport.Width, 
                        Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
                    DrMazing.DisplayManager.SpriteBatch.End();
                }
                #endregion
            }
        }

        /// <summary>
        /// Runs logic and updates for objects near the followed hero, in back-to-front order: boss
        /// actions, duplicator spawning, projectile hits and kills, explodables, enemy pickups and
        /// crowding, and enemy attack and movement. After each item, completed objects are removed
        /// from the list.
        /// </summary>
        public void DrawItems(IGameObject2D hero, IGameObject2D hero2, ref Camera2D camera, GameTime gameTime, Dictionary<string, PreviousKeyState> previousKeys)
        {
            // Culling is centred on the followed hero; hero2 must be present when the camera
            // follows it.
            var focusUser = hero;
            if(this.cameraFocus == "hero2")
            {
                focusUser = hero2;
            }
            // Interaction animations whose world X is outside the range but whose camera X is
            // inside, so effects placed in screen coordinates still update.
            var onScreenAnimations = GameObjects.FindAll(x => Util.WithinXPosition(focusUser.Position, x.Position, Game1.Graphics.GraphicsDevice.Viewport.Width / 1.5f) == false
            && x.IsComplete ==false && x.ClassID == "InteractionAnimations" && Util.WithinXPosition(focusUser.CameraPosition, x.CameraPosition, Game1.Graphics.GraphicsDevice.Viewport.Width / 1.5f));
            // Objects within viewport width / 1.5 of the focus in world X (about 853 pixels on a
            // 1280-wide screen), sorted by bottom edge (CheckPosition.Y plus half the height) so
            // lower objects update and draw later and appear in front.
            var gameItemIDs = GameObjects.FindAll(x => 
                Util.WithinXPosition(focusUser.Position, x.Position, Game1.Graphics.GraphicsDevice.Viewport.Width / 1.5f) == true || onScreenAnimations.Contains(x))
                .OrderBy(x => ((x.CheckPosition.Y + x.ActualHeight / 2))).ToList().ConvertAll(gameObject => gameObject.ID);

            try
            {
                // Frame time in seconds, used for object motion and enemy walking speed.
                var delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
                for (int i = 0; i < gameItemIDs.Count(); i++)
                {
                    // Looked up again by ID because earlier items can remove or add objects during
                    // the loop.
                    var gameItem = GameObjects.Find(x => x.ID == gameItemIDs[i]);
                    if (gameItem != null && gameItem.IsComplete == false)
                    {
                        switch (gameItem.ClassID)
                        {
                            #region gameitem 
                            // Regular objects get the full logic; interaction animations only
                            // update.
                            case "GameObject2D":
                                gameItem.Delta = delta;

                                #region boss handler
                                // A visible boss is driven by BossActionManager, which may name a
                                // projectile to fire and ask for a mini-boss release.
                                if (gameItemIDs.Count() > 0 && gameItem.ObjectSettings.Type == ObjectType.Boss && gameItem.IsVisible)
                                {
                                    bool isMiniBossQueued = false;
                                    ProjectileType projectileType = ProjectileType.None;

                                    // Hero references go by ref because the boss manager may act
                                    // on them.
                                    this._bossManager.Update(gameTime, ref gameItem, ref hero, ref hero2, camera, ref projectileType, DrMazing.DisplayManager._hasTwoPlayers, ref isMiniBossQueued);

                                    #region bad guy gets released
                                    //add bad guy if we have a bad guy coming out of the action with the boss
                                    if (isMiniBossQueued)
                                    {
                                        // The released mini-boss uses the "MB" model and appears
                                        // 110 pixels in front of the boss's facing.
                                        var badGuyModel = this._models["MB"];
                                        var shift = 110;
                                        if (gameItem.SetFacingLocation == SpriteEffects.FlipHorizontally)
                                        {
                                            shift = -110;
                                        }
                                        var badGuyPosition = new Vector2(gameItem.Position.X + shift, gameItem.Position.Y);
                                        var badGuy = new GameObject2D(badGuyPosition, GetMaxID(), badGuyModel);
                                        this.Insert(badGuy);
                                    }
                                    #endregion bad guy gets released
                                    #region handle hitting the boss
                                    // A boss in its Throw state throws its carried item the way it
                                    // faces.
                                    if (gameItem.CurrentState == AniState.Throw)
                                    {
                                        HeroThrowProjectile(System.DateTime.Now, gameItem, ProjectileType.Throwable, false);
                                    }
                                    #endregion handle hitting the boss
                                    #region boss shooting
                                    if (projectileType != ProjectileType.None)
                                    {
                                        // Most boss projectiles start at the boss's world
                                        // position; the listed types start from its camera
                                        // position.
                                        var projectilePosition = gameItem.Position;
                                        if (projectileType == ProjectileType.Bullet ||
                                            projectileType == ProjectileType.DoubleLazerGreen ||
                                            projectileType == ProjectileType.Fireball ||
                                            projectileType == ProjectileType.FireballLarge ||
                                            projectileType == ProjectileType.Ring ||
                                            projectileType == ProjectileType.Lightning)
                                        {
                                            projectilePosition = gameItem.CameraPosition;
                                        }
                                        // Shot sounds play at frame 0 when the flag is clear, and
                                        // any other call clears the flag, so a sound plays at most
                                        // once per pass through frame 0.
                                        if (projectileType == ProjectileType.Bullet || projectileType == ProjectileType.DoubleLazerGreen || projectileType == ProjectileType.Lightning)
                                        {
                                            if (gameItem.FrameCount == 0 && gameItem.IsPlayingSound == false)
                                            {
                                                DrMazing.DisplayManager.AudioSystem.PlaySound("lazer");
                                                gameItem.IsPlayingSound = true;
                                            }
                                            else
                                            {
                                                gameItem.IsPlayingSound = false;
                                            }
                                        }
                                        if (projectileType == ProjectileType.Scream)
                                        {
                                            if (gameItem.FrameCount == 0 && gameItem.IsPlayingSound == false)
                                            {
                                                DrMazing.DisplayManager.AudioSystem.PlaySound("yeah");
                                                gameItem.IsPlayingSound = true;
                                            }
                                            else
                                            {
                                                gameItem.IsPlayingSound = false;
                                            }
                                        }
                                        // Boss projectiles fly at speed 5 and use the boss's ID as
                                        // the shooter, so its own shots are not counted as hero
                                        // hits.
                                        _projectileManager.Add(gameItem, projectileType, ThrowableType.None, projectilePosition, 5, gameItem.ID, -1,
                                                gameItem.SetFacingLocation,DateTime.Now);
                                    }
                                    #endregion boss shooting
                                    gameItem.CurrentState = gameItem.CurrentState;
                                    gameItem.Position = gameItem.Position;
                                    // Boss death ends the level: HandleInput sees IsBossDead and
                                    // starts the exit flow.
                                    if (gameItem.DisplayHealth <= 0)
                                    {
                                        _isBossDead = true;
                                    }
                                }
                                #endregion boss handler
                                #region duplicator animation
                                // Objects still alive continue; finally dead ones skip straight to
                                // the shared update below.
                                if (Settings.IsFinallyDead(gameItem.CurrentState) == false)
                                {
                                    // Every 1200 ms of game time added by any living duplicator, a
                                    // smoke animation (duration setting 160) is added at the
                                    // current duplicator.
                                    if (gameItem.ObjectSettings.Type == ObjectType.BadGuyDuplicator && gameItem.CurrentState != AniState.Dead)
                                    {
                                        this.timer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                                        // TotalGameTime.Milliseconds is only the millisecond part
                                        // of the elapsed time, 0 to 999.
                                        if (gameTime.TotalGameTime.Milliseconds > 0 && this.timer > this.interval)
                                        {
                                            var position = gameItem.Position;

                                            var smoke = new InteractionAnimations(gameItem.ObjectSettings.ModelName, 160, AniState.Smoke,
                                                        position, this._level, GetMaxID(), gameItem.SetFacingLocation);
                                            Insert(smoke);
                                            //reset the timer
                                            this.timer = 0;
                                        }
                                    }
                                    // Spawning stops once GetBadGuyCount() + GetDeadBadGuyCount()
                                    // reaches 48.
                                    if (GetBadGuyCount() + GetDeadBadGuyCount() < 48 && gameItem.ObjectSettings.Type == ObjectType.BadGuyDuplicator && gameItem.CurrentState != AniState.Dead)
                                    {
                                        // Every 10000 ms an idle duplicator starts its Spawn
                                        // animation; IsSpawning stops a second spawn from starting
                                        // meanwhile.
                                        this.timerBadGuy += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                                        if (gameTime.TotalGameTime.Milliseconds > 0 && this.timerBadGuy > this.badGuyInterval 
                                            && gameItem.CurrentState != AniState.Spawn && gameItem.IsSpawning == false)
                                        {
                                            if (gameItem.CurrentState == AniState.Idle && gameItem.IsSpawning == false)
                                            {
                                                gameItem.IsSpawning = true;
                                                gameItem.SetState(AniState.Spawn);
                                            }
                                            //reset the timer
                                            this.timerBadGuy = 0;
                                        }
                                        // Outside the spawn animation the duplicator is held in
                                        // Idle.
                                        if (gameItem.CurrentState != AniState.Spawn)
                                        {
                                            if (gameTime.TotalGameTime.Milliseconds % 1500 != 1 && gameItem.IsSpawning == false)
                                            {
                                                gameItem.SetState(AniState.Idle);
                                            }
                                        }
                                        //if we need to build another person
                                        if (gameItem.CurrentState == AniState.Spawn && gameItem.FrameCount == 8 && gameItem.IsSpawning == true)
                                        {
                                            //generate a new person here
                                            var enemyModel = this._models["E1"];
                                            // The new "E1" enemy appears 30 pixels behind the
                                            // duplicator's facing: left when facing right, right
                                            // when flipped.
                                            var shift = -30;
                                            if (gameItem.SetFacingLocation == SpriteEffects.FlipHorizontally)
                                            {
                                                shift = 30;
                                            }
                                            var newPosition = new Vector2(gameItem.Position.X + shift, gameItem.Position.Y);
                                            var newEnemy = new GameObject2D(newPosition, GetMaxID(), enemyModel);
                                            Insert(newEnemy);
                                            // After spawning, the duplicator returns to Idle and
                                            // can spawn again after the next interval.
                                            gameItem.SetState(AniState.Idle);
                                            gameItem.IsSpawning = false;
                                        }
                                    }
                                #endregion duplicator animation
                                #region select item to interact with
                                    // The enemy targets a hero. In single-player mode that is
                                    // always hero. With two players it is the hero nearer in X,
                                    // with ties going to hero; a dead hero is passed over while
                                    // hero2 lives. Example: enemy at 1000, hero at 700 and hero2
                                    // at 1200 give distances 300 and 200, so hero2 is chosen.
                                    IGameObject2D targetHero;
                                    // In two-player mode hero2 must be present, since its position
                                    // is read.
                                    if ((DrMazing.DisplayManager._hasTwoPlayers == false && hero.DisplayHealth > 0) || (DrMazing.DisplayManager._hasTwoPlayers 
                                        && hero.DisplayHealth > 0 && MathHelper.Distance(gameItem.Position.X,
                                        hero.Position.X) <= MathHelper.Distance(gameItem.Position.X, hero2.Position.X)))
                                    {
                                        targetHero = hero;
                                    }
                                    else if (DrMazing.DisplayManager._hasTwoPlayers && hero2.DisplayHealth > 0)
                                    {
                                        targetHero = hero2;
                                    }
                                    else
                                    {
                                        targetHero = hero;
                                    }
                                    #endregion select item to interact with
                                    #region bad guy interaction
                                    // Mission markers never interact, and nothing happens beyond
                                    // one viewport width from the target hero.
                                    if (gameItem != null && gameItem.ObjectSettings.DisplayName != "mission"
                                        && Math.Abs(MathHelper.Distance(gameItem.Position.X, targetHero.Position.X)) <= Game1.Graphics.GraphicsDevice.Viewport.Width)
                                    {
                                        // Set by HasHit to the ID of the object that fired the
                                        // projectile.
                                        var shotById = -1;
                                        var hitType = ProjectileType.None;
                                        var isExplodableHit = false;
                                        #region explosions
                                        #region explosive objects dead
                                        // An explodable object not already dead or exploding goes
                                        // to Hit when the target hero fights within 100 pixels of
                                        // it, or when a projectile reaches it.
                                        if (gameItem.CurrentState != AniState.Dead && gameItem.CurrentState != AniState.Explode
                                                && gameItem.ObjectSettings.Type == ObjectType.Explodable)
                                        {
                                            if (Settings.IsFight(targetHero.CurrentState) && Util.WithinPosition(gameItem.Position, targetHero.Position, 100) ||
                                                                                    _projectileManager.HasHit(gameItem.CheckCameraPosition,
                                                                                    gameItem.Position, gameItem.ID, ref shotById, ref hitType))
                                            {
                                                // isExplodableHit keeps the explosion below from
                                                // happening in the same call as the hit.
                                                gameItem.SetState(AniState.Hit);
                                                isExplodableHit = true;
                                            }
                                        }
                                        #endregion explosive objects dead
                                        #region explosive objects actually explode
                                        // On frame 9 of its Hit animation, in a later call, the
                                        // explodable plays its explosion sound and becomes Dead.
                                        if (isExplodableHit == false && gameItem.ObjectSettings.Type == ObjectType.Explodable && gameItem.CurrentState == AniState.Hit
                                            && gameItem.FrameCount == 9)
                                        {
                                            DrMazing.DisplayManager.AudioSystem.PlaySound("explosion-02");
                                            gameItem.SetState(AniState.Dead);
                                        }
                                        #endregion explosive objects actually explode
                                        #endregion explosions
                                        #region Has the bad guy recieved a projectile
                                        // HasHit reports a hit and, through refs, the shooter's ID
                                        // and the projectile type.
                                        var hitById = -1;
                                        var isHitByProjectile = false;
                                        // Only living, non-inanimate objects that are not gun or
                                        // grenade pickups are tested for projectile hits.
                                        if (Settings.IsInadminateObject(gameItem.ObjectSettings.Type) == false && Settings.IsFinallyDead(gameItem.CurrentState) == false
                                            && gameItem.ObjectSettings.Type != ObjectType.GunPowerUp && gameItem.ObjectSettings.Type != ObjectType.GrenadePowerUp)
                                        {
                                            isHitByProjectile = _projectileManager.HasHit(gameItem.CheckCameraPosition, gameItem.Position, gameItem.ID, ref hitById, ref hitType);
                                        }
                                        var hitByHero = false;

                                        // Hits from either hero count as hero hits; this reads
                                        // hero2's ID, so hero2 must be present.
                                        if (hitById == hero.ID || hitById == hero2.ID)
                                        {
                                            hitByHero = true;
                                        }

                                        // A non-boss enemy that reached a final death state
                                        // without being recorded yet is recorded now, and the kill
                                        // is scored to its target hero.
                                        if (Settings.IsBadGuyWithoutBoss(gameItem.ObjectSettings.Type) && _deadItems.Contains(gameItem.ID) == false                                            
                                            && Settings.IsFinallyDead(gameItem.CurrentState))
                                        {
                                            // The list itself serves as the lock for these adds
                                            // and removes.
                                            lock (_deadItems)
                                            {
                                                _deadItems.Add(gameItem.ID);
                                            }
                                            DrMazing.DisplayManager.Scores[targetHero.ObjectSettings.DisplayName]++;
                                        }
                                        //this can happen after we get knocked out by a hero
                                        if ((Settings.IsBadGuyWithoutBoss(gameItem.ObjectSettings.Type) && _deadItems.Contains(gameItem.ID) &&
                                            Settings.IsFinallyDead(gameItem.CurrentState) == false && gameItem.DisplayHealth > 0))
                                        {
                                            // An enemy recorded as dead that is alive again with
                                            // health is taken off the list, so it can be killed
                                            // and scored again.
                                            lock (_deadItems)
                                            {
                                                _deadItems.Remove(gameItem.ID);
                                            }
                                        }

                                        //because of speed we need to mark those bad guys that have been hit not as just dead
                                        if ((isHitByProjectile && Settings.IsFinallyDead(gameItem.CurrentState) == false && 
                                            Settings.IsInadminateObject(gameItem.ObjectSettings.Type) == false && 
                                            Settings.IsProjectileProof(gameItem.ObjectSettings.Type) == false) ||
                                            isHitByProjectile && hitByHero != false && gameItem.ObjectSettings.Type == ObjectType.Boss && gameItem.IsVisible)
                                        {
                                            // A projectile hit on a living target adds a pow, may
                                            // knock it down, deals damage by projectile type,
                                            // drops any carried item and updates its HUD bar.
                                            if (gameItem.DisplayHealth > 0)
                                            {
                                                // The pow appears at the target's camera position.
                                                var pos = gameItem.CameraPosition;
                                                var pow = new InteractionAnimations(gameItem.ObjectSettings.ModelName, 5, AniState.Pow, pos,
                                                                                        this._level, GetMaxID(), gameItem.SetFacingLocation);
                                                GameObjects.Add(pow);
                                                
                                                // 3 hits in 10 (1, 5 or 9 of 0 to 9) knock the
                                                // target down, and 3 of those in 10 also kick it
                                                // back, except lazer, missile and duplicator
                                                // enemies.
                                                if (Util.random.Next(0, 10) % 4 == 1)
                                                {
                                                    gameItem.SetState(AniState.Fall);
                                                    //get the bad guy pushed around
                                                    if (Util.random.Next(0, 10) % 4 == 1 && gameItem.ObjectSettings.Type != ObjectType.BadGuyLazer &&
                                                        gameItem.ObjectSettings.Type != ObjectType.BadGuyMissle && gameItem.ObjectSettings.Type != ObjectType.BadGuyDuplicator)
                                                    {
                                                        gameItem.IsKickedBack = true;
                                                        DrMazing.DisplayManager.AudioSystem.PlaySound("fall");
                                                    }
                                                }
                                                else
                                                {
                                                    gameItem.SetState(AniState.Hit);
                                                }

                                                // A grenade deals 5, a bullet 1, any other
                                                // non-throwable projectile 2 and a throwable 1.
                                                if (hitType != ProjectileType.Throwable && hitType != ProjectileType.Grenade && hitType != ProjectileType.Bullet)
                                                {
                                                    gameItem.UpdateHealth(-2);
                                                }
                                                else if (hitType == ProjectileType.Grenade)
                                                {
                                                    gameItem.UpdateHealth(-5);
                                                }
                                                else if (hitType == ProjectileType.Bullet)
                                                {
                                                    gameItem.UpdateHealth(-1);
                                                }
                                                else
                                                {
                                                    gameItem.UpdateHealth(-1);
                                                }

                                                // The item flies opposite to the carrier's facing.
                                                if (gameItem.WeaponState == WeaponState.Throw)
                                                {
                                                    //break the bottle
                                                    gameItem.ShotAmmo();
                                                    HeroThrowProjectile(System.DateTime.Now, gameItem, ProjectileType.Throwable, true);
                                                }
                                                // GoodGuy objects, the heroes, get no enemy health
                                                // bar.
                                                if (gameItem.ObjectSettings.Type != ObjectType.GoodGuy)
                                                {
                                                    _hud.SetDisplayHealth(gameItem.ObjectSettings.DisplayName + gameItem.ID, gameItem);
                                                }
                                            }
                                            // Kill handling runs once per object: only for a
                                            // visible, non-throwable object with no health that is
                                            // not already dead, headless, exploding or recorded in
                                            // _deadItems.
                                            if (gameItem.DisplayHealth <= 0 && gameItem.CurrentState != AniState.Dead
                                                && gameItem.CurrentState != AniState.DeadHeadless && gameItem.CurrentState != AniState.Explode 
                                                && _deadItems.Contains(gameItem.ID) == false && Settings.IsThrowableItem(gameItem.ObjectSettings.Type) == false &&
                                                gameItem.IsVisible)
                                            {
                                                if (gameItem.WeaponState == WeaponState.Throw)
                                                {
                                                    //break the bottle
                                                    gameItem.ShotAmmo();
                                                    HeroThrowProjectile(System.DateTime.Now, gameItem, ProjectileType.Throwable, true);
                                                }
                                                //add them to the dead items
                                                lock (_deadItems)
                                                {
                                                    _deadItems.Add(gameItem.ID);
                                                }

                                                // Kills by enemy projectiles, such as grenades
                                                // hitting other enemies, score nothing.
                                                if (hitByHero)
                                                {
                                                    //we only want to count the hits by the heros
                                                    DrMazing.DisplayManager.Scores[targetHero.ObjectSettings.DisplayName]++;
                                                }
                                                
                                                // Dead state is always used for missile enemies,
                                                // duplicators, the boss, and a GoodGuy whose target
                                                // hero's model still has more than one life; other
                                                // kills pick Dead or an explosion with equal odds.
                                                if(Util.random.Next() % 2 == 1 || gameItem.ObjectSettings.Type == ObjectType.BadGuyMissle
                                                        || gameItem.ObjectSettings.Type == ObjectType.BadGuyDuplicator 
                                                        || (gameItem.ObjectSettings.Type == ObjectType.GoodGuy && _lives[targetHero.ObjectSettings.ModelName] > 1)
                                                        || gameItem.ObjectSettings.Type == ObjectType.Boss)
                                                {
                                                    gameItem.SetState(AniState.Dead);
                                                }
                                                else
                                                {
                                                    // The explosion animation (duration setting 360)
                                                    // plays at the body, which enters the Explode state.
                                                    var geometry = gameItem.Position;
                                                    var explode = new InteractionAnimations(gameItem.ObjectSettings.ModelName, 360, AniState.Explode, geometry, this._level, GetMaxID(), gameItem.SetFacingLocation);
                                                    DrMazing.DisplayManager.AudioSystem.PlaySound("explodeBadGuy");
                                                    Insert(explode);
                                                    // The Explode state keeps this object out of the
                                                    // kill block on later frames.
                                                    gameItem.SetState(AniState.Explode);
                                                }
                                                #region powerups
                                                // Projectile kills drop the same grenade and gun
                                                // pickups as melee kills.
                                                if (gameItem.ObjectSettings.Type == ObjectType.BadGuyGrenader)
                                                {
                                                    var grenadePowerModel = this._models["GP"];
                                                    var grenadePowerPosition = new Vector2(gameItem.Position.X, gameItem.Position.Y - 10);
                                                    var grenadePower = new GameObject2D(grenadePowerPosition, GetMaxID(), grenadePowerModel);
                                                    GameObjects.Add(grenadePower);
                                                }
                                                if (gameItem.ObjectSettings.Type == ObjectType.BadGuyShooter)
                                                {
                                                    var shooterPowerModel = this._models["GNP"];
                                                    var shooterPowerPosition = new Vector2(gameItem.Position.X, gameItem.Position.Y - 10);
                                                    var shooterPower = new GameObject2D(shooterPowerPosition, GetMaxID(), shooterPowerModel);
                                                    GameObjects.Add(shooterPower);
                                                }
                                                #endregion powerups
                                            }
                                        }
                                        #endregion Has the bad guy recieved a projectile
                                        #region bad guy movement
                                        // Fightable objects, the boss included, run pickups,
                                        // shocker hits, crowding tests and then, for non-boss
                                        // enemies, attack and movement.
                                        if (Settings.IsFightableObjectsWithBoss(gameItem.ObjectSettings.Type) && Settings.IsFinallyDead(gameItem.CurrentState) == false)
                                        {
                                            // Set when a close neighbour is found, which keeps the
                                            // collision flags set.
                                            var isItemHitTest = false;

                                            // Only objects in this frame's on-screen list are
                                            // compared.
                                            for (int j = 0; j < gameItemIDs.Count(); j++)
                                            {
                                                var otherGameItem = GameObjects.Find(x => x.ID == gameItemIDs[j]);

                                                if (otherGameItem != null)
                                                {
                                                    // Plain BadGuy enemies always, and the boss on
                                                    // levels 1, 6 and 10, can pick up items.
                                                    if (gameItem.ID != otherGameItem.ID && otherGameItem.ObjectSettings != null && gameItem.ObjectSettings != null
                                                        && ((gameItem.ObjectSettings.Type == ObjectType.Boss && (_level == 10 || _level == 6 || _level == 1))
                                                            || gameItem.ObjectSettings.Type == ObjectType.BadGuy))
                                                    {
                                                        #region shocker throws bottle
                                                        // A non-carrying enemy within 40 pixels of a
                                                        // throwable takes it, provided it is not already in
                                                        // a throw or carry state and is not recorded as
                                                        // dead.
                                                        if (Settings.IsThrowableItem(otherGameItem.ObjectSettings.Type) && 
                                                            gameItem.CurrentState != AniState.Throw && gameItem.CurrentState != AniState.CarryIdle
                                                            && gameItem.CurrentState != AniState.CarryWalk
                                                            && Util.WithinPosition(gameItem.Position, otherGameItem.Position, 40) && _deadItems.Contains(gameItem.ID) == false
                                                            && gameItem.WeaponState != WeaponState.Throw)
                                                        {
                                                            // The item's Health becomes ammo, as for heroes.
                                                            var throwableWeapon = new WeaponItem();
                                                            throwableWeapon.AmmoLeft = otherGameItem.ObjectSettings.Health;
                                                            throwableWeapon.WeaponType = WeaponState.Throw;
                                                            // Needs the same ObjectType to ThrowableType name
                                                            // match as the hero pickup, or Enum.Parse throws.
                                                            gameItem.SetThrowType((ThrowableType)Enum.Parse(typeof(ThrowableType), otherGameItem.ObjectSettings.Type.ToString(), true));
                                                            // Keeps the item's ID so the thrown object comes
                                                            // back as the same item.
                                                            gameItem.ThrowID = otherGameItem.ID;
                                                            gameItem.AddAndSetWeapon(throwableWeapon);

                                                            // The item leaves the list; the outer loop re-finds
                                                            // objects by ID, so its missing entry is then
                                                            // skipped.
                                                            GameObjects.Remove(GameObjects.Find(x => x.ID == otherGameItem.ID));
                                                        }
                                                        #endregion shocker throws bottle
                                                    }

                                                    #region shocker shocks bad guy
                                                    // A shocker on frame 4 of Punch hurts a BadGuy or
                                                    // MiniBoss within 36 pixels that is not recorded as
                                                    // dead.
                                                    if (gameItem.ID != otherGameItem.ID && otherGameItem.ObjectSettings != null && gameItem.ObjectSettings != null
                                                        && (gameItem.ObjectSettings.Type == ObjectType.BadGuy || gameItem.ObjectSettings.Type == ObjectType.MiniBoss)
                                                        && otherGameItem.ObjectSettings.Type == ObjectType.Shocker 
                                                        && otherGameItem.CurrentState == AniState.Punch && otherGameItem.FrameCount == 4 
                                                        && Util.WithinPosition(gameItem.Position, otherGameItem.Position, 36) && _deadItems.Contains(gameItem.ID) == false)
                                                    {
                                                        //break the bottle
                                                        if (gameItem.WeaponState == WeaponState.Throw)
                                                        {
                                                            gameItem.ShotAmmo();
                                                            HeroThrowProjectile(System.DateTime.Now, gameItem, ProjectileType.Throwable, true);
                                                        }
                                                        // A living target takes the shocker's HitPoints and,
                                                        // with even odds (1, 3, 5, 7 or 9 of 0 to 9), falls
                                                        // instead of flinching.
                                                        if (gameItem.DisplayHealth > 0)
                                                        {
                                                            gameItem.UpdateHealth(-otherGameItem.ObjectSettings.HitPoints);
                                                            if (Util.random.Next(0, 10) % 2 == 1)
                                                            {
                                                                gameItem.SetState(AniState.Fall);
                                                            }
                                                            else
                                                            {
                                                                gameItem.SetState(AniState.Hit);
                                                            }
                                                        }
                                                        else if (gameItem.DisplayHealth <= 0 && Settings.IsFinallyDead(gameItem.CurrentState) == false)
                                                        {
                                                            // A target with no health left explodes and is
                                                            // recorded dead, with no score.
                                                            _deadItems.Add(gameItem.ID);
                                                            var geometry = gameItem.Position;
                                                            var explode = new InteractionAnimations(gameItem.ObjectSettings.ModelName, 360, AniState.Explode, geometry, this._level, GetMaxID(), gameItem.SetFacingLocation);
                                                            DrMazing.DisplayManager.AudioSystem.PlaySound("explodeBadGuy");
                                                            Insert(explode);
                                                            gameItem.SetState(AniState.Explode);
                                                        }
                                                    }
                                                    #endregion shocker shocks bad guy
                                                    
                                                    #region detect friendy fire and allow it to collide but not hurt
                                                    // Two living objects within 15 pixels, not pickups,
                                                    // good guys or duplicators as Settings defines them,
                                                    // the other not a boss and this one not throwable,
                                                    // mark which side this object touches. The search
                                                    // stops at the first such neighbour.
                                                    if (gameItem.ID != otherGameItem.ID && otherGameItem.ObjectSettings != null && gameItem.ObjectSettings != null
                                                        && Settings.IsFinallyDead(otherGameItem.CurrentState) == false 
                                                        && Settings.IsFinallyDead(gameItem.CurrentState) == false  
                                                        && Settings.IsPowerUpGoodGuyAndDuplicator(otherGameItem.ObjectSettings.Type) == false
                                                        && Settings.IsPowerUpGoodGuyAndDuplicator(gameItem.ObjectSettings.Type) == false
                                                        && otherGameItem.ObjectSettings.Type != ObjectType.Boss
                                                        && Settings.IsThrowableItem(gameItem.ObjectSettings.Type) == false
                                                        && Util.WithinPosition(gameItem.Position, otherGameItem.Position, 15))
                                                    {
                                                        // X ties count as touching on the left.
                                                        if (gameItem.Position.X >= otherGameItem.Position.X)
                                                        {
                                                            gameItem.IsCollidingLeftX = true;                                            
                                                        }
                                                        else
                                                        {
                                                            gameItem.IsCollidingRightX = true;
                                                        }
                                                        // Y ties count as touching at the top.
                                                        if(gameItem.Position.Y <= otherGameItem.Position.Y)
                                                        {
                                                            gameItem.IsCollidingTopY = true;
                                                        }
                                                        else
                                                        {
                                                            gameItem.IsCollidingBottomY = true;
                                                        }
                                                        // The break keeps the flags from the first neighbour
                                                        // found.
                                                        isItemHitTest = true;
                                                        break;
                                                    }
                                                    #endregion detect friendy fire and allow it to collide but not hurt
                                                }
                                            }

                                            // Flags clear when no neighbour was found, or when the
                                            // object is dead or out of health.
                                            if (isItemHitTest == false || Settings.IsFinallyDead(gameItem.CurrentState) || gameItem.DisplayHealth <= 0)
                                            {
                                                //turn off the detection
                                                gameItem.IsCollidingLeftX = false;
                                                gameItem.IsCollidingRightX = false;
                                                gameItem.IsCollidingTopY = false;
                                                gameItem.IsCollidingBottomY = false;
                                            }

                                            #region bad guy attack
                                            // Non-boss enemies that are not falling, flinching or
                                            // dead decide each frame whether to attack, back off,
                                            // approach or idle.
                                            if (Settings.IsBadGuyWithoutBoss(gameItem.ObjectSettings.Type) && gameItem.CurrentState != AniState.Fall
                                                && gameItem.CurrentState != AniState.Hit
                                                    && Settings.IsFinallyDead(gameItem.CurrentState) == false)
                                            {
                                                // Set when the enemy attacks or throws this frame;
                                                // otherwise it idles.
                                                var hasActed = false;
                                                // Attacks happen only within the model's HitRange in
                                                // X of the target.
                                                if (MathHelper.Distance(gameItem.Position.X, targetHero.Position.X) < gameItem.ObjectSettings.HitRange)
                                                {
                                                    // TotalGameTime.Seconds is the seconds part, so
                                                    // enemies act in odd seconds and idle in even ones.
                                                    // Carriers are handled by the throw branch instead.
                                                    if (gameTime.TotalGameTime.Seconds % 2 == 1 && gameItem.WeaponState != WeaponState.Throw)
                                                    {
                                                        // 9 values in 100 (1, 12, 23, ... 89) start a
                                                        // hold-back. && binds tighter than ||, so a plain
                                                        // BadGuy may hold back anywhere within HitRange,
                                                        // while the ranged types only within 45 pixels.
                                                        if (Util.random.Next(0, 100) % 11 == 1 &&
                                                            (gameItem.ObjectSettings.Type == ObjectType.BadGuy ||
                                                            (gameItem.ObjectSettings.Type == ObjectType.BadGuyGrenader ||
                                                                gameItem.ObjectSettings.Type == ObjectType.BadGuyLazer ||
                                                                gameItem.ObjectSettings.Type == ObjectType.BadGuyMissle ||
                                                                gameItem.ObjectSettings.Type == ObjectType.BadGuyShooter) &&
                                                            MathHelper.Distance(gameItem.Position.X, targetHero.Position.X) < 45))
                                                        {
                                                            // Backs off for 45 ticks of HoldBackTimer.
                                                            gameItem.WalkState = WalkState.HoldBack;
                                                            gameItem.HoldBackTimer = 45;
                                                        }
                                                        else if (gameItem.WalkState != WalkState.HoldBack)
                                                        {
                                                            // Otherwise the enemy attacks with Punch, and ranged
                                                            // types also fire each frame they attack.
                                                            gameItem.SetState(AniState.Punch);

                                                            switch (gameItem.ObjectSettings.Type)
                                                            {
                                                                case ObjectType.BadGuyShooter:
                                                                case ObjectType.BadGuyLazer:
                                                                    // Shooters and lazer enemies fire a green laser from
                                                                    // their camera position at speed 10. IsPlayingSound
                                                                    // keeps the group sound to one play until the enemy
                                                                    // stops attacking.
                                                                    this._projectileManager.Add(gameItem, ProjectileType.LazerGreen, ThrowableType.None, 
                                                                        gameItem.CameraPosition, 10, gameItem.ID, -1,
                                                                        gameItem.SetFacingLocation,DateTime.Now);
                                                                    if (gameItem.IsPlayingSound == false)
                                                                    {
                                                                        gameItem.IsPlayingSound = true;
                                                                        DrMazing.DisplayManager.AudioSystem.PlaySound("lazerGroup");
                                                                    }
                                                                    break;
                                                                case ObjectType.BadGuyGrenader:
                                                                    // Grenaders throw from their world position; the
                                                                    // throw sound plays at frame 0.
                                                                    this._projectileManager.Add(gameItem, ProjectileType.Grenade, ThrowableType.None, 
                                                                        gameItem.Position, 10, gameItem.ID, -1,
                                                                        gameItem.SetFacingLocation,DateTime.Now);
                                                                    if (gameItem.FrameCount == 0)
                                                                    {
                                                                        DrMazing.DisplayManager.AudioSystem.PlaySound("throw");
                                                                    }
                                                                    break;
                                                                case ObjectType.BadGuyMissle:
                                                                    // Missile enemies fire bullets at speed 5.
                                                                    this._projectileManager.Add(gameItem, ProjectileType.Bullet, ThrowableType.None, 
                                                                        gameItem.Position, 5, gameItem.ID, -1,
                                                                        gameItem.SetFacingLocation,DateTime.Now);
                                                                    if (gameItem.IsPlayingSound == false)
                                                                    {
                                                                        gameItem.IsPlayingSound = true;
                                                                        DrMazing.DisplayManager.AudioSystem.PlaySound("missle");
                                                                    }
                                                                    break;
                                                                // Shockers fire nothing here; their damage comes
                                                                // from the shocker checks in Update and above.
                                                                case ObjectType.Shocker:
                                                                    if (gameItem.IsPlayingSound == false)
                                                                    {
                                                                        gameItem.IsPlayingSound = true;
                                                                        DrMazing.DisplayManager.AudioSystem.PlaySound("zap");
                                                                    }
                                                                    break;
                                                                // Other types reset the sound flag.
                                                                default:
                                                                    gameItem.IsPlayingSound = false;
                                                                    break;
                                                            }
                                                        }
                                                        // Any attack window counts as acting, even when a
                                                        // hold-back was chosen instead of a punch.
                                                        hasActed = true;
                                                    }
                                                    
                                                }
                                                // A carrier within twice its HitRange throws in odd
                                                // seconds, using up one ammo.
                                                if (hasActed == false && gameItem.WeaponState == WeaponState.Throw && MathHelper.Distance(gameItem.Position.X, targetHero.Position.X) < gameItem.ObjectSettings.HitRange * 2)
                                                {
                                                    if (gameTime.TotalGameTime.Seconds % 2 == 1)
                                                    {
                                                        gameItem.SetState(AniState.Throw);
                                                        //break the bottle
                                                        gameItem.ShotAmmo();
                                                        HeroThrowProjectile(System.DateTime.Now, gameItem, ProjectileType.Throwable, false);
                                                        hasActed = true;
                                                    }
                                                }
                                                // An enemy that did not act idles, unless it is a
                                                // duplicator, and its sound flag resets.
                                                if (hasActed == false)
                                                {
                                                    if (gameItem.ObjectSettings.Type != ObjectType.BadGuyDuplicator)
                                                    {
                                                        if (gameItem.WeaponState == WeaponState.Throw)
                                                        {
                                                            gameItem.SetState(AniState.CarryIdle);
                                                        }
                                                        else
                                                        {
                                                            gameItem.SetState(AniState.Idle);
                                                        }
                                                    }
                                                    // Cleared so the next attack can play its sound.
                                                    gameItem.IsPlayingSound = false;
                                                }
                                                // A backing-off enemy walks backward while
                                                // HoldBackTimer counts down. When it reaches 0, a
                                                // random check on frame 9 may switch to Random
                                                // walking for 50 ticks, and otherwise normal walking
                                                // returns.
                                                if (gameItem.WalkState == WalkState.HoldBack && Settings.IsFinallyDead(gameItem.CurrentState) == false)
                                                {
                                                    if (gameItem.WeaponState == WeaponState.Throw)
                                                    {
                                                        gameItem.SetState(AniState.CarryWalk);
                                                    }
                                                    else
                                                    {
                                                        gameItem.SetState(AniState.Walk);
                                                    }

                                                    // 1 in 3 of 0 to 49, and then 1 in 3 of 0 to 79 for
                                                    // Random, decide the switch.
                                                    if (gameItem.HoldBackTimer == 0 && Util.random.Next(0, 50) % 3 == 1 && gameItem.FrameCount == 9)
                                                    {
                                                        if (Util.random.Next(0, 80) % 3 == 1)
                                                        {
                                                            gameItem.WalkState = WalkState.Random;
                                                            gameItem.HoldBackTimer = 50;
                                                        }
                                                        else
                                                        {
                                                            gameItem.WalkState = WalkState.Normal;
                                                        }
                                                    }
                                                    else if (gameItem.HoldBackTimer == 0)
                                                    {
                                                        gameItem.WalkState = WalkState.Normal;
                                                    }
                                                    else if (gameItem.HoldBackTimer > 0)
                                                    {
                                                        // The timer counts down once per frame.
                                                        gameItem.HoldBackTimer -= 1;
                                                    }

                                                    // Walking speed is the model's MoveSpeed scaled by
                                                    // frame time.
                                                    float holdBackSpeed = gameItem.ObjectSettings.MoveSpeed * delta;
                                                    // MoveGameObject reverses the step for HoldBack, so
                                                    // the enemy backs away.
                                                    gameItem = MoveGameObject(gameItem, targetHero, holdBackSpeed);
                                                }
                                                // An enemy approaches when outside HitRange, or when
                                                // a plain BadGuy is within range in X but more than
                                                // 50 pixels off in Y.
                                                if (MathHelper.Distance(gameItem.Position.X, targetHero.Position.X) >= gameItem.ObjectSettings.HitRange 
                                                    || (MathHelper.Distance(gameItem.Position.X, targetHero.Position.X) < gameItem.ObjectSettings.HitRange 
                                                    && MathHelper.Distance(gameItem.Position.Y, targetHero.Position.Y) > 50 && gameItem.ObjectSettings.Type == ObjectType.BadGuy))
                                                {
                                                    // It approaches only within IdleRange of the target,
                                                    // if Settings counts it movable, it is not a
                                                    // duplicator, and it is not throwing or holding
                                                    // back.
                                                    if (MathHelper.Distance(gameItem.Position.X, targetHero.Position.X) <= gameItem.ObjectSettings.IdleRange &&
                                                        Settings.IsNonMoveableItems(gameItem.ObjectSettings.Type) == false &&
                                                        Settings.IsFinallyDead(gameItem.CurrentState) == false && gameItem.ObjectSettings.Type != ObjectType.BadGuyDuplicator &&
                                                        gameItem.CurrentState != AniState.Throw && gameItem.WalkState != WalkState.HoldBack)
                                                    {
                                                        if (gameItem.WeaponState == WeaponState.Throw)
                                                        {
                                                            gameItem.SetState(AniState.CarryWalk);
                                                        }
                                                        else
                                                        {
                                                            gameItem.SetState(AniState.Walk);
                                                        }

                                                        // Same frame-scaled step as the hold-back walk.
                                                        float speed = gameItem.ObjectSettings.MoveSpeed * delta;

                                                        // The same walk-state randomisation as holding back,
                                                        // with its own odds: 1 in 3 of 0 to 84, then 1 in 6
                                                        // of 0 to 54 for Random.
                                                        if (gameItem.HoldBackTimer == 0 && gameItem.FrameCount == 9 && Util.random.Next(0, 85) % 3 == 1)
                                                        {
                                                            if (Util.random.Next(0, 55) % 6 == 1)
                                                            {
                                                                gameItem.WalkState = WalkState.Random;
                                                                gameItem.HoldBackTimer = 50;
                                                            }
                                                            else
                                                            {
                                                                gameItem.WalkState = WalkState.Normal;
                                                            }
                                                        }
                                                        else if (gameItem.HoldBackTimer == 0)
                                                        {
                                                            gameItem.WalkState = WalkState.Normal;
                                                        }
                                                        else if (gameItem.HoldBackTimer > 0)
                                                        {
                                                            gameItem.HoldBackTimer -= 1;
                                                        }

                                                        // An enemy still in its Punch state steps away
                                                        // instead of toward the target.
                                                        if (gameItem.CurrentState != AniState.Punch)
                                                        {
                                                            gameItem = MoveGameObject(gameItem, targetHero, speed);
                                                        }
                                                        else
                                                        {
                                                            gameItem = MoveGameObject(gameItem, targetHero, -speed);
                                                        }
                                                    }
                                                }
                                                // && binds tighter than ||: an enemy idles beyond
                                                // IdleRange of hero in single-player mode, or beyond
                                                // IdleRange of both heroes with two players.
                                                if (DrMazing.DisplayManager._hasTwoPlayers == false &&
                                                    MathHelper.Distance(gameItem.Position.X, hero.Position.X) > gameItem.ObjectSettings.IdleRange
                                                        || (DrMazing.DisplayManager._hasTwoPlayers && MathHelper.Distance(gameItem.Position.X, hero.Position.X) > gameItem.ObjectSettings.IdleRange
                                                        && MathHelper.Distance(gameItem.Position.X, hero2.Position.X) > gameItem.ObjectSettings.IdleRange))
                                                {
                                                    // Duplicators keep their own animation control.
                                                    if (gameItem.ObjectSettings.Type != ObjectType.BadGuyDuplicator)
                                                    {
                                                        if (gameItem.WeaponState == WeaponState.Throw)
                                                        {
                                                            gameItem.SetState(AniState.CarryIdle);
                                                        }
                                                        else
                                                        {
                                                            gameItem.SetState(AniState.Idle);
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion bad guy attack
                                            // When a Fall or Hit animation reaches its last frame,
                                            // the enemy returns to idle or carry-idle.
                                            if ((gameItem.CurrentState == AniState.Fall || gameItem.CurrentState == AniState.Hit)
                                                && gameItem.FrameCount >= gameItem.MaxFrames - 1)
                                            {

                                                if (gameItem.WeaponState == WeaponState.Throw)
                                                {
                                                    gameItem.SetState(AniState.CarryIdle);
                                                }
                                                else
                                                {
                                                    gameItem.SetState(AniState.Idle);
                                                    // A kicked-back enemy's Y returns to its
                                                    // BouncePosition.Y.
                                                    if (gameItem.IsKickedBack)
                                                    {
                                                        // Only Y is restored; the horizontal push stays.
                                                        gameItem.Position = new Vector2(gameItem.Position.X, gameItem.BouncePosition.Y);
                                                    }
                                                }
                                            }
                                            // A shocked object recovers at frame 9.
                                            if (gameItem.CurrentState == AniState.Shocked && gameItem.FrameCount >= 9)
                                            {

                                                if (gameItem.WeaponState == WeaponState.Throw)
                                                {
                                                    gameItem.SetState(AniState.CarryIdle);
                                                }
                                                else
                                                {
                                                    gameItem.SetState(AniState.Idle);
                                                }
                                            }
                                        }
                                        #endregion bad guy movement
                                    }
                                    #endregion bad guy interaction
                                }
                                // && binds tighter than ||, so in single-player mode every object
                                // except the hero2 object updates, and with two players all of
                                // them do.
                                if (gameItem != null && (DrMazing.DisplayManager._hasTwoPlayers == false && gameItem.ObjectSettings.DisplayName != "hero2")
                                                                                   || DrMazing.DisplayManager._hasTwoPlayers)
                                {
                                    // The camera position is refreshed before Update, which the
                                    // screen-space hit tests and effects rely on.
                                    gameItem.CameraPosition = camera.TransformLevel(gameItem.Position, 1F);
                                    // The object moves, animates and draws itself; heroes read
                                    // their last direction from previousKeys.
                                    gameItem.Update(camera, gameTime, previousKeys);
                                }

                                // Living objects are written back into their list slot, only when
                                // the slot's model name matches.
                                if(Settings.IsFinallyDead(gameItem.CurrentState) == false)
                                {
                                    #region update the item in the queue
                                    int index = -1;
                                    try
                                    {
                                        // Count with a predicate scans the whole list before the
                                        // index search.
                                        if (GameObjects.Count(x => x.ID == gameItem.ID) > 0)
                                        {
                                            index = Enumerable.Range(0, GameObjects.Count()).FirstOrDefault(n => GameObjects[n].ID == gameItemIDs[i]);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        System.Console.Out.Write("Error" + e.Message + e.StackTrace);
                                    }
                                    if (index != -1 && GameObjects[index] != null && GameObjects[index].ObjectSettings.ModelName == gameItem.ObjectSettings.ModelName)
                                    {
                                        GameObjects[index] = gameItem;
                                    }
                                    #endregion update the item in the queue
                                }
                                // Ends the GameObject2D case.
                                break;
                            #endregion gameitem
                            #region interaction
                            // Interaction animations such as pows, intros, smoke and explosions
                            // only update and draw.
                            case "InteractionAnimations":
                                gameItem.Update(camera, gameTime, previousKeys);
                                break;
                            #endregion interaction
                            default:
                                break;
                        }

                    }
                    #region clean up the active queue
                    // Completed objects are removed after each item, so later IDs in gameItemIDs
                    // may no longer exist; the lookup at the top of the loop skips them.
                    GameObjects.RemoveAll(x => x.IsComplete == true);
                    #endregion clean up the active queue
                }
            }
            catch (Exception e)
            {
                System.Console.Out.Write("Error" + e.Message + e.StackTrace);
            }
            finally
            {
                // Both lists are cleared and dropped whether the loop ended normally or by
                // exception.
                gameItemIDs.Clear();
                gameItemIDs = null;
                onScreenAnimations.Clear();
                onScreenAnimations = null;
            }
        }
        /// <summary>
        /// Returns the largest ID in use plus one: IDs {0, 3, 7} give 8. Enumerable.Max throws
        /// InvalidOperationException on an empty list, so at least one object must exist.
        /// </summary>
        public int GetMaxID()
        {
            lock (GameObjects)
            {
                // The lock matches Insert, but IDs are taken and inserted in two steps, so the
                // lock does not span both.
                return GameObjects.Max(x => x.ID) + 1;
            }
        }

        /// <summary>
        /// Counts every object Settings.IsBadGuysListing accepts, dead ones included; objects
        /// without settings are left out.
        /// </summary>
        public int GetBadGuyCount()
        {
            return GameObjects.Where(badPeeps => badPeeps.ObjectSettings != null && Settings.IsBadGuysListing(badPeeps.ObjectSettings.Type)).Count();
        }

        /// <summary>
        /// The listed enemies with no health left. GetBadGuyCount minus this is the number still
        /// alive.
        /// </summary>
        public int GetDeadBadGuyCount()
        {
            return GameObjects.Where(badPeeps => badPeeps.ObjectSettings != null && 
                                                Settings.IsBadGuysListing(badPeeps.ObjectSettings.Type) &&
                                                badPeeps.DisplayHealth <= 0).Count();
        }

        /// <summary>
        /// Moves an enemy one step relative to a hero and returns it. It walks toward the hero in X
        /// unless it is inside a band around the hero, where it stops and faces opposite to the
        /// hero's facing. Y always steps toward the target, and HoldBack reverses both steps. Y is
        /// clamped to the walk limits.
        /// </summary>
        public IGameObject2D MoveGameObject(IGameObject2D gameObject, IGameObject2D hero, float distance)
        {
            // The target point is the hero's position unless the walk state changes it.
            var selectedPosition = hero.Position;
            switch (gameObject.WalkState)
            {
                // Random adds -19 to 19 pixels of jitter to the target X (the difference of two
                // Next(0,20) draws) and replaces the target Y.
                case WalkState.Random:
                    selectedPosition = new Vector2(selectedPosition.X + (Util.random.Next(0, 20) - Util.random.Next(0, 20)),
                                                    -Util.random.Next(0, 1) * (float)Math.Sqrt(selectedPosition.Y));
                    break;
                case WalkState.HoldBack:
                    // HoldBack negates the step, so the enemy retreats while still facing the
                    // hero.
                    distance = -distance;
                    break;
            }

            //move towards, away or keep a straight line
            if (gameObject.Position.X < selectedPosition.X - hero.ActualWidth / 2 + 35)
            {
                // Left of the band the enemy steps right and faces right. Example: hero X 500 and
                // ActualWidth 160 give a band of 455 to 545.
                gameObject.Position += new Vector2(distance, 0);
                gameObject.SetFacingLocation = SpriteEffects.None;
                
            }
            else if (gameObject.Position.X >= selectedPosition.X - hero.ActualWidth / 2 + 35 &&
                gameObject.Position.X <= (selectedPosition.X + hero.ActualWidth / 2 - 35))
            {
                // Inside the band there is no X step; the enemy faces opposite to the hero's
                // facing.
                var faceHero = SpriteEffects.None;
                if (hero.SetFacingLocation == SpriteEffects.None)
                {
                    faceHero = SpriteEffects.FlipHorizontally;
                }
                gameObject.SetFacingLocation = faceHero;
            }
            else if (gameObject.Position.X > selectedPosition.X + hero.ActualWidth / 2 - 35)
            {
                // Right of the band it steps left and faces left.
                gameObject.Position += new Vector2(-distance, 0);
                gameObject.SetFacingLocation = SpriteEffects.FlipHorizontally;
            }
            // Y moves toward the target by the step; ties count as above.
            if (gameObject.Position.Y <= selectedPosition.Y)
            {
                gameObject.Position += new Vector2(0, distance);
            }
            else
            {
                gameObject.Position += new Vector2(0, -distance);
            }

            Vector2 position = gameObject.Position;

            // Only Y is clamped to _walkLimit; X may leave the walk area. _walkLimit must not be
            // null.
            position.Y = MathHelper.Clamp(gameObject.Position.Y, _walkLimit.UpLimit, _walkLimit.DownLimit);

            gameObject.Position = position;
            return gameObject;
        }

        /// <summary>
        /// Finds the first object whose ModelName equals title, or returns null when the list is
        /// null, empty, or has no match.
        /// </summary>
        public IGameObject2D FindByTitle(string title)
        {
            if (GameObjects != null && GameObjects.Count() > 0)
            {
                // Searches a copy of the list rather than the list itself.
                return new List<IGameObject2D>(GameObjects).Find(objectTemp => objectTemp.ObjectSettings != null && objectTemp.ObjectSettings.ModelName == title);
            }    
            return null;
        }

        /// <summary>
        /// Finds by ID only; classID is not used. The list must not be null here.
        /// </summary>
        public IGameObject2D FindByID(int id, string classID)
        {
            if (GameObjects.Count() > 0)
            {
                // Returns the first object with the ID from a copy of the list, or null if none.
                return new List<IGameObject2D>(GameObjects).Find(objectTemp => objectTemp.ID == id);
            }
            return null;
        }
    }
}
