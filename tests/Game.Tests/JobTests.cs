/*
 * Plays the game end to end: each test hands GameRun.Play a local iterator, and the iterator
 * yields steps such as key presses, holds, waits and polls. The script reads the top screen, named
 * objects and private fields between steps and asserts on them. When a script yields a helper's
 * iterator, such as ToMainMenu or ToLevel, that helper's steps run in its place, so every script
 * first walks to a known screen. Many scripts then set game state directly (health, positions,
 * continues, lives, level number, trial mode) to reach a case quickly, and check how the game
 * carries on from there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DrMazing;
using GarveLin.Norvitra.Awesome;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One test per job of the game, each in a process of its own (asserts go in the scripts),
    /// played through Game1 with the pad stand-in (keys of its key map:
    /// pad one Enter=Start, Z=A, X=B, A=X, S=Y, arrows; pad two P=Start, I/J/K/L; F1/F2 unplug).
    /// </summary>
    public class JobTests
    {
        /// <summary>Start on pad one at the title: the main menu with One Player Game chosen.</summary>
        internal static IEnumerable ToMainMenu(GameRun r)
        {
            // Waiting for a Menu first makes sure the Enter press (Start on pad one) lands on the
            // title menu and not on a screen shown before it.
            yield return r.Until(() => r.Top is Menu, "the title menu");
            yield return r.Press(Keys.Enter);
            // The pattern match checks that the press moved the menu off its title state onto the
            // main list, with the first entry chosen.
            yield return r.Until(() => r.Top is Menu m && m.GetCurrentState() == MenuStates.OnePlayerGame, "the main menu");
        }

        /// <summary>From the title to Player Select by Two Player Game.</summary>
        static IEnumerable ToPlayerSelect(GameRun r)
        {
            yield return ToMainMenu(r);
            // Down moves from One Player Game to Two Player Game (the Title test shows this
            // order), and Z, the A button, picks it.
            yield return r.Press(Keys.Down);
            yield return r.Press(Keys.Z);
            yield return r.Until(() => r.Top is PlayerSelect, "player select");
        }

        /// <summary>Skips the story with A until the level runs with its hero.</summary>
        static IEnumerable ToLevel(GameRun r)
        {
            // Either the story or the level itself may be on top first, so the wait accepts both.
            yield return r.Until(() => r.Top is Movie || r.Top is LevelController, "the story");
            // Holding A pages through the story. The hold ends only once the level is the active
            // top screen and has made the hero object, so later steps can look the hero up by
            // name.
            yield return r.HoldUntil(() => r.Top is LevelController && r.Top.IsActive && r.Object("hero") != null, "the level", Keys.Z);
            // Gives the level a few more frames before the script starts to act in it.
            yield return r.Wait(300);
        }

        /// <summary>
        /// Picks One Player Game, which the OnePlayerGame test shows starts level 1, and skips its
        /// story into play.
        /// </summary>
        static IEnumerable ToLevelOne(GameRun r)
        {
            yield return ToMainMenu(r);
            yield return r.Press(Keys.Z);
            yield return ToLevel(r);
        }

        /// <summary>Beats every enemy but the boss as the game's own kills do: they drop dead and shoot no more.</summary>
        static void ClearStreet()
        {
            // Objects without ObjectSettings are skipped, so Type is read only where a model
            // exists. The boss is left out by the mask, so it still needs the street cleared
            // before it shows.
            foreach (IGameObject2D enemy in LevelController.GameObjects.Where(o => o.ObjectSettings != null && Settings.IsBadGuyWithoutBoss(o.ObjectSettings.Type)))
            {
                enemy.UpdateHealth(-1000);
                enemy.SetState(AniState.Dead);
            }
        }

        /// <summary>
        /// Casts the top screen, so it may only be called while a Menu is on top; any other screen
        /// makes the cast throw.
        /// </summary>
        static MenuStates State(GameRun r)
        {
            return ((Menu)r.Top).GetCurrentState();
        }

        [Fact]
        public void Title()
        {
            // The state after each press is collected, and one assert at the end checks the whole
            // walk.
            List<MenuStates> seen = new List<MenuStates>();
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                // Pressing Start on pad one at the title binds pad one to the hero.
                Assert.Equal(PlayerIndex.One, Game1.ControllerMapping["hero"]);
                // Six Downs walk the list from One Player Game through Two Player Game, Purchase,
                // Instructions, Credits and Exit, then wrap to One Player Game. These are the
                // first six expected entries.
                for (int i = 0; i < 6; i++)
                {
                    yield return r.Press(Keys.Down);
                    seen.Add(State(r));
                }
                // A press a little over a second after the last one counts as well.
                yield return r.Wait(750);
                // Up from One Player Game wraps round to Exit.
                yield return r.Press(Keys.Up);
                seen.Add(State(r));
                // X on the main list takes the menu back to its title state, Start, which is the
                // last expected entry.
                yield return r.Press(Keys.X);
                seen.Add(State(r));
                Assert.Equal(new[] { MenuStates.TwoPlayerGame, MenuStates.Purchase, MenuStates.Instructions, MenuStates.Credits, MenuStates.Exit,
                    MenuStates.OnePlayerGame, MenuStates.Exit, MenuStates.Start }, seen);
            }
        }

        [Fact]
        public void Instructions()
        {
            List<int> pages = new List<int>();
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                // Three Ups from One Player Game wrap past Exit and Credits to Instructions.
                yield return r.Press(Keys.Up);
                yield return r.Press(Keys.Up);
                yield return r.Press(Keys.Up);
                yield return r.Press(Keys.Z);
                yield return r.Until(() => r.Top is Instructions, "the instructions");
                // Each A press turns a page. The private page index goes 1 to 7 and then wraps to
                // 0, which is the expected array.
                for (int i = 0; i < 8; i++)
                {
                    yield return r.Press(Keys.Z);
                    pages.Add(GameRun.Field<int>(r.Top, "_instructionNumber"));
                }
                // X leaves the instructions, and the menu comes back on top.
                yield return r.Press(Keys.X);
                yield return r.Until(() => r.Top is Menu, "the menu again");
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 0 }, pages);
            }
        }

        [Fact]
        public void Credits()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                // Two Ups from One Player Game go to Exit, then to Credits.
                yield return r.Press(Keys.Up);
                yield return r.Press(Keys.Up);
                yield return r.Press(Keys.Z);
                yield return r.Until(() => r.Top is Credits, "the credits");
                // yPosition is the private top of the scrolling list; a smaller value after the
                // wait means it moved up the screen.
                float start = GameRun.Field<float>(r.Top, "yPosition");
                yield return r.Wait(500);
                Assert.True(GameRun.Field<float>(r.Top, "yPosition") < start, "the credits do not scroll");
                // They start again only once their last line, 40 px below the one before, is off the top.
                int rows = GameRun.Field<List<CreditItem>>(r.Top, "_creditItems").Count;
                // Starts the list near its end so that the wrap comes soon. For example, 20 rows
                // put the top at -599.5.
                float last = -rows * 30 + 0.5f;
                // The position is written straight into the private instance field through
                // reflection.
                r.Top.GetType().GetField("yPosition", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(r.Top, last);
                // Each poll keeps the latest y in last. A rise in y means the list jumped back to
                // its start, so last is left holding the top from the frame before the jump.
                yield return r.Until(() =>
                {
                    float y = GameRun.Field<float>(r.Top, "yPosition");
                    if (y > last)
                        return true;
                    last = y;
                    return false;
                }, "the credits starting again", 30);
                // The last line sits 40 * (rows - 1) below the top. With 20 rows and a final top
                // of -800, it is at -40, and -40 - 15 = -55, which is still below 0, so the line
                // had left the screen.
                Assert.True(last + 40 * (rows - 1) - 15 < 0, "the credits start again with their last line on screen");
                // Start closes the credits and returns to the menu.
                yield return r.Press(Keys.Enter);
                yield return r.Until(() => r.Top is Menu, "the menu again");
            }
        }

        [Fact]
        public void Exit()
        {
            // quits: true is passed here and in TrialBuyScreen, the two scripts that end by
            // leaving the game.
            GameRun.Play(r => Script(r), quits: true);
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                // One Up from One Player Game wraps to Exit.
                yield return r.Press(Keys.Up);
                Assert.Equal(MenuStates.Exit, State(r));
                yield return r.Press(Keys.Z);
                // After Exit is chosen, nothing more is pressed; the script only waits out the
                // game's close.
                yield return r.Wait(2000);
            }
        }

        [Fact]
        public void OnePlayerGame()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                yield return r.Press(Keys.Z);
                // The loading screen may already be gone by the first poll, so a Movie counts as
                // well.
                yield return r.Until(() => r.Top is Loading || r.Top is Movie, "the loading screen");
                yield return r.Until(() => r.Top is Movie, "the story");
                // _current is the story's page index; one A press moves it from 0 to 1.
                Assert.Equal(0, GameRun.Field<int>(r.Top, "_current"));
                yield return r.Press(Keys.Z);
                Assert.Equal(1, GameRun.Field<int>(r.Top, "_current"));
                yield return ToLevel(r);
                Assert.Equal(1, r.Display.level);
                Assert.False(DisplayManager._hasTwoPlayers);
                Assert.NotNull(r.Object("boss1"));
            }
        }

        [Fact]
        public void TwoPlayerGame()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToPlayerSelect(r);
                // A pressed alone at Player Select, with only pad one in, leaves the screen where
                // it is.
                yield return r.Press(Keys.Z);
                Assert.True(r.Top is PlayerSelect, "A started without a second player");
                // P is Start on pad two. It joins pad two, which the mapping then gives to hero2.
                yield return r.Press(Keys.P);
                Assert.Equal(PlayerIndex.Two, Game1.ControllerMapping["hero2"]);
                // Right changes the choice that Get2PlayerSettings reports to false. The
                // PlayerMapping assert below shows the hero then drawn with hero2's sheet.
                yield return r.Press(Keys.Right);
                Assert.False(((PlayerSelect)r.Top).Get2PlayerSettings());
                yield return r.Press(Keys.Z);
                yield return ToLevel(r);
                Assert.True(DisplayManager._hasTwoPlayers);
                Assert.Equal(@"CharacterAnimations\hero2Animations", DisplayManager.PlayerMapping["hero"]);
                Vector2 one = r.Object("hero").Position, two = r.Object("hero2").Position;
                // Pad one holds Right while pad two holds J, its left key, so the two heroes
                // should move apart.
                yield return r.Hold(500, Keys.Right, Keys.J);
                Assert.True(r.Object("hero").Position.X > one.X, "pad one does not move the hero");
                Assert.True(r.Object("hero2").Position.X < two.X, "pad two does not move hero2");
                // The game lost, the next two-player game with the characters as they stand is
                // not swapped.
                r.Display._continues = 0;
                DisplayManager.LivesMapping["hero"] = DisplayManager.LivesMapping["hero2"] = 1;
                // Taking off each hero's whole MaxHealth knocks it down.
                r.Object("hero").UpdateHealth(-r.Object("hero").ObjectSettings.MaxHealth);
                r.Object("hero2").UpdateHealth(-r.Object("hero2").ObjectSettings.MaxHealth);
                yield return r.Until(() => GameRun.Field<bool>(r.Top, "_isOutOfContinues"), "the game-over screen");
                // A on the game-over screen leaves it, and the next helper then waits for the
                // title menu.
                yield return r.Hold(300, Keys.Z);
                yield return ToPlayerSelect(r);
                // Pad two joins and A starts straight away, this time with no Right press.
                yield return r.Press(Keys.P);
                yield return r.Press(Keys.Z);
                yield return ToLevel(r);
                Assert.Equal(@"CharacterAnimations\heroAnimations", DisplayManager.PlayerMapping["hero"]);
            }
        }

        [Fact]
        public void TwoPlayerGameBackOut()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToPlayerSelect(r);
                // Holding X, which is B on the pad, backs out of Player Select. The menu keeps Two
                // Player Game chosen, as the assert checks.
                yield return r.Hold(100, Keys.X);
                yield return r.Until(() => r.Top is Menu, "the menu after backing out");
                yield return r.Wait(300);
                Assert.Equal(MenuStates.TwoPlayerGame, State(r));
            }
        }

        [Fact]
        public void InALevel()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToLevelOne(r);
                IGameObject2D hero = r.Object("hero");
                LevelController level = (LevelController)r.Top;
                float x = hero.Position.X;
                // Holding Right on pad one should move the hero to a larger X.
                yield return r.Hold(500, Keys.Right);
                Assert.True(hero.Position.X > x, "the hero does not walk");
                // Z (A) is held until the jump flag is set, then A (X) is held in the air until
                // either jump-kick flag shows.
                yield return r.HoldUntil(() => hero.IsJumping, "a jump", Keys.Z);
                yield return r.HoldUntil(() => hero.IsJumpKick || hero.IsJumpKick2, "a jump kick", Keys.A);
                // The script waits for the landing and a short settle before touching the object
                // list.
                yield return r.Until(() => !hero.IsJumping, "the landing");
                yield return r.Wait(300);
                // An object added last leaves the first one, of the same model, in its slot.
                IGameObject2D first = LevelController.GameObjects[0];
                // GetMaxID gives the new object its id; the object is made with the first object's
                // model and dropped where the hero stands.
                level.Insert(new GameObject2D(hero.Position, level.GetMaxID(), first.ObjectSettings));
                yield return r.Wait(100);
                Assert.Same(first, LevelController.GameObjects[0]);
                // The nearest thug strikes first and its blows hurt the hero; then the hero's punches beat it.
                IGameObject2D thug = LevelController.GameObjects.Where(o => o.ObjectSettings != null && o.ObjectSettings.Type == ObjectType.BadGuy)
                    .OrderBy(o => Vector2.Distance(o.Position, hero.Position)).First();
                // Places the hero 90 to the left of the thug so that the thug can reach it.
                hero.Position = thug.Position - new Vector2(90, 0);
                float healthy = hero.DisplayHealth;
                yield return r.Until(() => hero.DisplayHealth < healthy, "the thug's blow");
                // Up to 60 X presses, stopping early once the thug's health is gone.
                for (int i = 0; i < 60 && thug.DisplayHealth > 0; i++)
                    yield return r.Press(Keys.A);
                Assert.True(thug.DisplayHealth <= 0, "the hero's punches do not beat a thug");
                Assert.True(hero.DisplayHealth < healthy, "the thug's blows do not hurt the hero");
                // A health pickup heals a hurt hero.
                IGameObject2D health = LevelController.GameObjects.First(o => o.ObjectSettings != null && o.ObjectSettings.Type == ObjectType.HealthPowerUp);
                float hurt = hero.DisplayHealth;
                // Moves the hero up and left by half the pickup's size. For example, a 40 by 20
                // pickup at (500, 300) puts the hero at (480, 290).
                hero.Position = health.Position - new Vector2(health.ActualWidth, health.ActualHeight) / 2;
                yield return r.Until(() => hero.DisplayHealth > hurt, "the health pickup");
                // The boss shows only once the street is clear: past the mission marker first the prompt,
                IGameObject2D boss = r.Object("boss1");
                // An X of 2200 puts the hero past the mission marker while enemies still stand.
                hero.Position = new Vector2(2200, hero.Position.Y);
                // _isHeroNotReadyForBoss is the level's private flag for the "clear the level"
                // prompt.
                yield return r.Until(() => GameRun.Field<bool>(level, "_isHeroNotReadyForBoss"), "the clear the level prompt");
                Assert.False(boss.IsVisible);
                // then, with the enemies beaten, the boss.
                ClearStreet();
                yield return r.Until(() => boss.IsVisible, "the boss");
                // Drops the boss's health far below zero so that the level counts it as beaten.
                boss.UpdateHealth(-1000);
                yield return r.Until(() => level.IsBossDead && level.IsScoresDisplayed, "LEVEL COMPLETE with the scores");
                yield return r.Press(Keys.Z);
                // In the trial, leaving the scores ends on the buy screen, and the level number
                // stays 1.
                yield return r.Until(() => r.Top is ShowBuyGame, "the melt and, in the trial, the buy screen");
                Assert.Equal(1, r.Display.level);
            }
        }

        [Fact]
        public void Losing()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToLevelOne(r);
                int continues = r.Display._continues;
                // One full knock-out per life, from MaxLives down. If a life remains, the script
                // waits for the hero to get up before the next blow lands. The lambdas read life
                // during the same pass, so each wait sees that pass's value.
                for (int life = Settings.MaxLives; life > 0; life--)
                {
                    r.Object("hero").UpdateHealth(-r.Object("hero").ObjectSettings.MaxHealth);
                    yield return r.Until(() => DisplayManager.LivesMapping["hero"] == life - 1, "a life lost");
                    if (life > 1)
                        yield return r.Until(() => r.Object("hero").DisplayHealth > 0, "the hero getting up");
                }
                // _hasHeroFailed is the level's private flag for the YOU FAILED screen.
                yield return r.Until(() => GameRun.Field<bool>(r.Top, "_hasHeroFailed"), "YOU FAILED");
                // A on YOU FAILED spends one continue and restarts the level with full lives.
                yield return r.Hold(300, Keys.Z);
                Assert.Equal(continues - 1, r.Display._continues);
                yield return ToLevel(r);
                Assert.Equal(Settings.MaxLives, DisplayManager.LivesMapping["hero"]);
                // No continues and one life make this knock-out end the game.
                r.Display._continues = 0;
                DisplayManager.LivesMapping["hero"] = 1;
                r.Object("hero").UpdateHealth(-r.Object("hero").ObjectSettings.MaxHealth);
                yield return r.Until(() => GameRun.Field<bool>(r.Top, "_isOutOfContinues"), "the game-over screen");
                yield return r.Hold(300, Keys.Z);
                yield return r.Until(() => r.Top is Menu m && m.GetCurrentState() == MenuStates.Start, "the menu after game over");
            }
        }

        [Fact]
        public void Pause()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToLevelOne(r);
                // Start pauses the level by opening the pause menu as a popup over it.
                yield return r.Press(Keys.Enter);
                yield return r.Until(() => r.Top is Menu m && m.GetCurrentState() == MenuStates.Resume, "the pause menu");
                Assert.True(r.Top.IsPopup);
                yield return r.Press(Keys.Z);
                yield return r.Until(() => r.Top is LevelController && r.Top.IsActive, "the level resumed");
                yield return r.Press(Keys.Enter);
                yield return r.Until(() => r.Top is Menu, "the pause menu again");
                // Down goes from Resume to the quit entry; A turns it into its confirm state; X
                // backs out to Resume.
                yield return r.Press(Keys.Down);
                Assert.Equal(MenuStates.AreYouSure, State(r));
                yield return r.Press(Keys.Z);
                Assert.Equal(MenuStates.QuitCurrentGame, State(r));
                yield return r.Press(Keys.X);
                Assert.Equal(MenuStates.Resume, State(r));
                // Down, A, A quits: the menu goes to its title state, and no LevelController is
                // left among the screens.
                yield return r.Press(Keys.Down);
                yield return r.Press(Keys.Z);
                yield return r.Press(Keys.Z);
                Assert.Equal(MenuStates.Start, State(r));
                Assert.Null(r.Find<LevelController>());
            }
        }

        [Fact]
        public void TrialUnlockFullGame()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                // Two Downs from One Player Game go to Purchase. In the trial, A turns it into
                // Sorry, a second A leaves it there, and X goes back to the list.
                yield return r.Press(Keys.Down);
                yield return r.Press(Keys.Down);
                yield return r.Press(Keys.Z);
                Assert.Equal(MenuStates.Sorry, State(r));
                yield return r.Press(Keys.Z);
                Assert.Equal(MenuStates.Sorry, State(r));
                yield return r.Press(Keys.X);
                Assert.Equal(MenuStates.OnePlayerGame, State(r));
            }
        }

        /// <summary>
        /// The buy screen after level 1: A asks to sign in; a gamer who may buy gets the
        /// marketplace instead, and B quits.
        /// </summary>
        [Fact]
        public void TrialBuyScreen()
        {
            // Made before the run so that it can be signed in halfway through the script.
            SignedInGamer gamer = new SignedInGamer();
            GameRun.Play(r => Script(r), quits: true);
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                yield return r.Press(Keys.Down);
                // Pushes a buy screen over the main menu, as the game does after level 1 in the
                // trial.
                r.Display.AddScreen(new ShowBuyGame());
                // A press a little over a second after the last one counts as well.
                yield return r.Wait(750);
                // With nobody signed in, A on the buy screen leaves the menu in its Sorry state,
                // the sign-in prompt.
                yield return r.Press(Keys.Z);
                Assert.True(r.Top is Menu m && m.GetCurrentState() == MenuStates.Sorry, "no sign-in prompt");
                // A second buy screen, this time with a gamer on pad one who may buy content.
                r.Display.AddScreen(new ShowBuyGame());
                Gamer.SignedInGamers.SignIn(PlayerIndex.One, gamer);
                gamer.Privileges.AllowPurchaseContent = true;
                yield return r.Press(Keys.Z);
                // X (B) on the buy screen quits, and the wait lets the game end.
                yield return r.Press(Keys.X);
                yield return r.Wait(2000);
            }
        }

        [Fact]
        public void ControllerUnplugged()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                // Unplug is tried at three points: the main menu, Player Select after pad two
                // joins, and a running level.
                yield return Unplug(r);
                yield return r.Press(Keys.Down);
                yield return r.Press(Keys.Z);
                yield return r.Until(() => r.Top is PlayerSelect, "player select");
                yield return r.Press(Keys.P);
                yield return Unplug(r);
                yield return r.Press(Keys.Z);
                yield return ToLevel(r);
                yield return Unplug(r);
            }
        }

        static IEnumerable Unplug(GameRun r)
        {
            // Remembers the screen on top so that it can be compared by reference afterwards.
            Screen under = r.Top;
            // F1 unplugs pad one. Pressing it again plugs the pad back in, and the screen below
            // must return to the top.
            yield return r.Press(Keys.F1);
            yield return r.Until(() => r.Top is ControllerUnplugged, "the unplugged screen over " + under.GetType().Name);
            yield return r.Press(Keys.F1);
            yield return r.Until(() => r.Top == under, "the unplugged screen gone");
        }

        /// <summary>
        /// Levels 2 to 10, started from the menu at that level (behind the trial check): the
        /// level's pickups, then its boss, shown once the street is clear, and what that boss
        /// does alone: its own shot, its blow on the hero, its minions, a throw of what it picked
        /// up, or, in level 10, the debris falling while it lives.
        /// </summary>
        [Theory]
        [InlineData(2), InlineData(3), InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8), InlineData(9), InlineData(10)]
        public void LaterLevels(int n)
        {
            // arg: n hands the level number to the run.
            GameRun.Play(r => Script(r), arg: n);
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                // Setting the level before pressing A makes the game start at level n.
                r.Display.level = n;
                yield return r.Press(Keys.Z);
                yield return ToLevel(r);
                IGameObject2D hero = r.Object("hero"), boss = r.Object("boss" + n);
                ClearStreet();
                // A gun or grenades pickup arms the hero, X fires it and Y switches weapons.
                foreach (IGameObject2D pickup in LevelController.GameObjects.Where(o => o.ObjectSettings != null && (o.ObjectSettings.Type == ObjectType.GunPowerUp || o.ObjectSettings.Type == ObjectType.GrenadePowerUp)).ToList())
                {
                    WeaponState weapon = pickup.ObjectSettings.Type == ObjectType.GunPowerUp ? WeaponState.Gun : WeaponState.Grenade;
                    // Standing on the pickup arms the hero. A (X) then fires it, so the ammo count
                    // must drop, and S (Y) switches away from it.
                    hero.Position = pickup.Position;
                    yield return r.Until(() => hero.WeaponState == weapon, weapon + " picked up");
                    int ammo = hero.GetAmmoLeft();
                    // The hero may be mid-jump on arrival, so the shot waits for the landing.
                    yield return r.Until(() => !hero.IsJumping, "the landing");
                    yield return r.Press(Keys.A);
                    Assert.True(hero.GetAmmoLeft() < ammo, weapon + " not fired");
                    yield return r.Press(Keys.S);
                    Assert.NotEqual(weapon, hero.WeaponState);
                }
                // 300 to the left of the boss puts the hero near enough for the boss to show, now
                // that the street is clear.
                hero.Position = new Vector2(boss.Position.X - 300, hero.Position.Y);
                yield return r.Until(() => boss.IsVisible, "boss" + n);
                // The live list of the level's shots, read through the private projectile manager.
                // Later checks see shots added after this line.
                List<Projectile> shots = GameRun.Field<List<Projectile>>(GameRun.Field<ProjectileManager>(r.Top, "_projectileManager"), "_projectiles");
                // The shot each level's boss fires. Levels 4, 5 and 10 are checked another way in
                // Attacked.
                Dictionary<int, ProjectileType> shot = new Dictionary<int, ProjectileType> { [2] = ProjectileType.Scream, [3] = ProjectileType.DoubleLazerGreen,
                    [6] = ProjectileType.Throwable, [7] = ProjectileType.Lightning, [8] = ProjectileType.Fireball, [9] = ProjectileType.Ring };
                // Baseline for level 4, whose boss is checked by the hero's health dropping.
                float health = hero.DisplayHealth;
                bool idled = false;
                // In level 6, a throwable item is put on the boss so that it can pick it up and
                // throw it.
                if (n == 6)
                    LevelController.GameObjects.First(o => o.ObjectSettings != null && Settings.IsThrowableItem(o.ObjectSettings.Type)).Position = boss.Position;
                bool Attacked()
                {
                    // Boss 7 calls its lightning at a hero out of its reach, where it also stays to
                    // idle or shoot, not only leaps: it is held off.
                    if (n == 7)
                    {
                        // idled latches true once boss 7 has been seen idling or in Punch2 while
                        // farther from the hero than its IdleRange.
                        idled |= (boss.CurrentState == AniState.Idle || boss.CurrentState == AniState.Punch2) && boss.Position.X - hero.Position.X > boss.ObjectSettings.IdleRange;
                        // Each poll moves boss 7 back to 700 to the right of the hero, so it stays
                        // out of reach.
                        boss.Position = new Vector2(hero.Position.X + 700, boss.Position.Y);
                    }
                    switch (n)
                    {
                        case 4:
                            return hero.DisplayHealth < health;
                        case 5:
                            return LevelController.GameObjects.Any(o => o.ObjectSettings != null && o.ObjectSettings.Type == ObjectType.MiniBoss && o.DisplayHealth > 0);
                        case 10:
                            return shots.Any(p => p.ProjectileType == ProjectileType.FallingDebris1 || p.ProjectileType == ProjectileType.FallingDebris2);
                        default:
                            // Only a shot of this level's type whose ShotFrom is this boss's id
                            // counts. Boss 7 must also have idled out of range.
                            return shots.Any(p => p.ProjectileType == shot[n] && p.ShotFrom == boss.ID) && (n != 7 || idled);
                    }
                }
                yield return r.Until(Attacked, "boss" + n + "'s attack", 30);
            }
        }

        /// <summary>
        /// The full game (the test's own call unlocks it, as only a test may): level 1 done goes on
        /// to level 2's story, then level 2.
        /// </summary>
        [Fact]
        public void FullGameNextLevel()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToLevelOne(r);
                LevelController level = (LevelController)r.Top;
                IGameObject2D boss = r.Object("boss1");
                ClearStreet();
                r.Object("hero").Position = new Vector2(boss.Position.X - 300, r.Object("hero").Position.Y);
                yield return r.Until(() => boss.IsVisible, "the boss");
                boss.UpdateHealth(-1000);
                yield return r.Until(() => level.IsBossDead && level.IsScoresDisplayed, "LEVEL COMPLETE with the scores");
                // Leaving the trial before pressing A on the scores sends the game on to level 2's
                // story and not to the buy screen.
                Guide.IsTrialMode = false;
                yield return r.Press(Keys.Z);
                yield return r.Until(() => r.Top is Movie, "level 2's story");
                Assert.Equal(2, r.Display.level);
                yield return ToLevel(r);
                Assert.NotNull(r.Object("boss2"));
            }
        }

        [Fact]
        public void Ending()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                yield return ToMainMenu(r);
                // Starting at MaxLevel plays the ending movie in place of a level.
                r.Display.level = Settings.MaxLevel;
                yield return r.Press(Keys.Z);
                yield return r.Until(() => r.Top is Movie, "the ending");
                // Holding A runs through the ending to the credits. The level number is then back
                // at 1, and a Menu is still among the screens.
                yield return r.HoldUntil(() => r.Top is Credits, "the credits over the menu", Keys.Z);
                Assert.Equal(1, r.Display.level);
                Assert.NotNull(r.Find<Menu>());
            }
        }
    }
}
