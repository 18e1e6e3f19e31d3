/*
 * Checks helper rules of the game directly: type and state masks, how pad input is folded into
 * actions, position tests, CSV rows, settings rows, shot timing and hits, camera transforms, the
 * level reader against the shipped level files, and menu lists in and out of the trial. Tests that
 * need the graphics device, content or a live menu run inside GameRun.Play, with a script that
 * yields nothing or only a few steps. Shooter builds a hero-model object used as shooter and as
 * target. Csv and the level-reader test write files into Content beside the test binary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DrMazing;
using DrMazing.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Misc;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules the jobs rest on, read from the code they test.</summary>
    public class RuleTests
    {
        [Fact]
        public void TypeMasksGroupTheKindsTheirNamesSay()
        {
            // (v & (v - 1)) == 0 keeps the single-bit values, and 0 as well. For example, 8 & 7 =
            // 0 keeps 8, while 12 & 11 = 8 drops 12. Each kept flag's mask test must match the
            // helper.
            foreach (ObjectType t in Enum.GetValues<ObjectType>().Where(t => ((int)t & ((int)t - 1)) == 0))
            {
                Assert.Equal((t & ObjectType.BadGuyWithoutBoss) != 0, Settings.IsBadGuyWithoutBoss(t));
                Assert.Equal((t & (ObjectType.BadGuyWithoutBoss | ObjectType.Boss)) != 0, Settings.IsBadGuys(t));
                // Throwable items are a range between Trashcan and Trashcan2, not a mask.
                Assert.Equal(t >= ObjectType.Trashcan && t <= ObjectType.Trashcan2, Settings.IsThrowableItem(t));
            }
            // A type of zero counts as no bad guy.
            Assert.False(Settings.IsBadGuys((ObjectType)0));
        }

        [Fact]
        public void StateMasksGroupTheStatesTheirNamesSay()
        {
            foreach (AniState s in Enum.GetValues<AniState>().Where(s => ((int)s & ((int)s - 1)) == 0))
            {
                // Dying is matched exactly, not as a mask; every other helper is a mask test.
                Assert.Equal(s == AniState.Dying, Settings.IsDying(s));
                Assert.Equal((s & AniState.JumpKicking) != 0, Settings.IsJumpKicking(s));
                Assert.Equal((s & AniState.FinallyDead) != 0, Settings.IsFinallyDead(s));
                Assert.Equal((s & AniState.OnGround) != 0, Settings.IsOnGround(s));
                Assert.Equal((s & AniState.Fight) != 0, Settings.IsFight(s));
            }
        }

        static Buttons From(params Buttons[] held)
        {
            // Sticks and triggers are at zero, so only the held buttons reach FromInput.
            return InputSettings.FromInput(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, held));
        }

        [Fact]
        public void FromInputKeepsOneOfOppositeDirectionsAndLetsAnActionReplaceTheDirectionAndFromButtonsKeepsMovesAndHits()
        {
            // Up and Down together keep Up, and Left and Right together keep Left.
            Assert.Equal(InputSettings.Up | InputSettings.Left, From(Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight));
            // A with Right gives Jump alone, so the action takes the place of the direction.
            Assert.Equal(InputSettings.Jump, From(Buttons.DPadRight, Buttons.A));
            // A with B gives GoBack alone.
            Assert.Equal(InputSettings.GoBack, From(Buttons.A, Buttons.B));
            // FromButtons keeps the jump and the left move and drops B. The thumbstick's left adds
            // nothing beyond DPadLeft.
            Assert.Equal(InputSettings.Jump | InputSettings.Left, InputSettings.FromButtons(Buttons.A | Buttons.B | Buttons.DPadLeft | Buttons.LeftThumbstickLeft));
        }

        [Fact]
        public void PositionTestsIncludeTheirBounds()
        {
            // (15, 5) is exactly 5 off (10, 10) on each axis and counts as within; 6 off on X does
            // not.
            Assert.True(Util.WithinPosition(new Vector2(10, 10), new Vector2(15, 5), 5));
            Assert.False(Util.WithinPosition(new Vector2(10, 10), new Vector2(16, 10), 5));
            // An X that is exactly 5 greater counts as greater; a 4 gap does not.
            Assert.True(Util.GreaterThanXPosition(new Vector2(20, 0), new Vector2(15, 0), 5));
            Assert.False(Util.GreaterThanXPosition(new Vector2(20, 0), new Vector2(16, 0), 5));
            GameObject2D near = Shooter(1), far = Shooter(2);
            far.Position = new Vector2(500, 0);
            // A target 500 away on either axis is outside a range of 5.
            Assert.False(Util.WithinPositionRectangle(near, far, 5));
            far.Position = new Vector2(0, 500);
            Assert.False(Util.WithinPositionRectangle(near, far, 5));
        }

        /// <summary>Writes a file next to the program and returns its path as the game writes them.</summary>
        static string Csv(string name, string text)
        {
            // Creates Content beside the test binary if it is missing, then overwrites the file.
            Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Content"));
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Content", name), text);
            return @"Content\" + name;
        }

        [Fact]
        public void CsvReaderReadsQuotesEmptyCellsAndBlankLinesUntilTheEnd()
        {
            List<string[]> rows = new List<string[]>();
            // The text covers a quoted comma, a doubled quote inside quotes, two empty cells at
            // the end of a line, a \r\n ending, a blank line read as an empty row, and a trailing
            // comma read as a last empty cell.
            using (CSVReader reader = new CSVReader(Csv("rows.csv", "a,\"b,c\",\"say \"\"hi\"\"\",,\r\n\nlast,\n")))
            {
                string[] row;
                while ((row = reader.GetCSVLine()) != null)
                    rows.Add(row);
                // Once the end has been reached, further reads keep returning null.
                Assert.Null(reader.GetCSVLine());
            }
            Assert.Equal(new[] { new[] { "a", "b,c", "say \"hi\"", "", "" }, new string[0], new[] { "last", "" } }, rows);
        }

        [Fact]
        public void CsvReaderRefusesAnUnterminatedQuote()
        {
            // A quote still open at the end of the input throws when the line is read.
            using (CSVReader reader = new CSVReader(Csv("open.csv", "x,\"open\n")))
                Assert.Throws<CSVReaderException>(() => reader.GetCSVLine());
        }

        [Fact]
        public void ModelSettingsFallBackToInteractionForATypeNotSpelledExactly()
        {
            ModelSettings boss = new ModelSettings(), other = new ModelSettings();
            // The two rows differ only in the case of their fifth cell. Only the exact spelling
            // Boss gives Boss; any other spelling gives Interaction.
            boss.Read("B,boss1,Boss,300,Boss,100,80,1000,False,5,L".Split(','));
            other.Read("B,boss1,Boss,300,boss,100,80,1000,False,5,L".Split(','));
            Assert.Equal(ObjectType.Boss, boss.Type);
            Assert.Equal(300, boss.MaxHealth);
            Assert.Equal(ObjectType.Interaction, other.Type);
        }

        [Fact]
        public void BackgroundSettingsReadTheirMovementAndSizeFromTheirRow()
        {
            BackgroundSettings layer = new BackgroundSettings();
            // Per the assert, the width and height come from the third and fourth cells, and the
            // movement, start, max and speed from the tenth, eleventh, thirteenth and fourteenth.
            layer.Read("0,0,10,20,5,6,,1,True,MoveX,1.5,0,100,2".Split(','), null);
            Assert.Equal(new object[] { ImageMovement.MoveX, 1.5f, 100f, 2f, 10, 20 }, new object[] { layer.ImageMovementSetting, layer.Start, layer.Max, layer.Speed, layer.TextureWidth, layer.TextureHeight });
        }

        [Fact]
        public void MovieItemsReadTheirEffectsAndTimeFromTheirRowAndKeepWhatAShortRowLeavesOut()
        {
            MovieItem item = new MovieItem();
            // FadeCount comes out 255, a value that is not in the row.
            item.Read(@"Movie\story1,Level 1,GrowTitle,FadeIn,2.5,0,120,60,Center,Center".Split(','));
            Assert.Equal(new object[] { TextDisplayType.GrowTitle, ImageDisplayType.FadeIn, 255f, 2.5, 60 }, new object[] { item.TextType, item.ImageType, (float)item.FadeCount, item.Counter, item.FontSize });
            // A two-cell row replaces Text but leaves Counter and FontSize as the first read set
            // them.
            item.Read(@"Movie\story2,The end".Split(','));
            Assert.Equal(new object[] { "The end", 2.5, 60 }, new object[] { item.Text, item.Counter, item.FontSize });
        }

        [Fact]
        public void CreditItemsTakeNoOffsetWhereTheRowLeavesItEmpty()
        {
            CreditItem item = new CreditItem();
            // Empty offset cells read as 0, and the first cell is read as the number 2.
            item.Read("2,,,Credits".Split(','));
            Assert.Equal(new object[] { 2, 0, 0, "Credits" }, new object[] { item.IsLargeFont, item.OffSetX, item.OffSetY, item.CreditText });
        }

        static GameObject2D Shooter(int id)
        {
            ModelSettings model = new ModelSettings();
            // A hero-model row; each call makes a fresh object at the origin with the given id.
            model.Read("H,hero,hero,100,GoodGuy,200,60,0,True,20,R".Split(','));
            return new GameObject2D(Vector2.Zero, id, model);
        }

        [Fact]
        public void AShotNeverHitsItsShooterWhoShootsOnlyEvery250MillisecondsNorHidesBehindSmoke()
        {
            // An empty service container is all that Add and HasHit need here.
            ProjectileManager shots = new ProjectileManager(new GameServiceContainer());
            DateTime t = DateTime.Now;
            // A falling ship's smoke puff, first in the list, hits nothing and hides no shot after it.
            Assert.True(shots.Add(Shooter(4), ProjectileType.Smoke, ThrowableType.None, new Vector2(500, 510), 1, 4, -1, SpriteEffects.None, t));
            Assert.True(shots.Add(Shooter(5), ProjectileType.LazerGreen, ThrowableType.None, new Vector2(100, 110), 10, 5, -1, SpriteEffects.None, t));
            Assert.True(shots.Add(Shooter(6), ProjectileType.LazerGreen, ThrowableType.None, new Vector2(900, 910), 10, 6, -1, SpriteEffects.None, t.AddMilliseconds(100)));
            // The same shooter, exactly 250 after its first shot, is refused; 251 after, it is
            // accepted. The gap must exceed 250.
            Assert.False(shots.Add(Shooter(5), ProjectileType.LazerGreen, ThrowableType.None, new Vector2(100, 110), 10, 5, -1, SpriteEffects.None, t.AddMilliseconds(250)));
            Assert.True(shots.Add(Shooter(5), ProjectileType.LazerGreen, ThrowableType.None, new Vector2(100, 110), 10, 5, -1, SpriteEffects.None, t.AddMilliseconds(251)));
            int from = 0;
            ProjectileType type = ProjectileType.None;
            // The point (100, 100) is 10 from shooter 5's shot at (100, 110). Tested as id 5, it
            // is not hit, because a shot never hits its own shooter; tested as id 7, it is hit,
            // and from reports 5.
            Assert.False(shots.HasHit(new Vector2(100, 100), Vector2.Zero, 5, ref from, ref type));
            Assert.True(shots.HasHit(new Vector2(100, 100), Vector2.Zero, 7, ref from, ref type));
            Assert.Equal(5, from);
        }

        [Fact]
        public void AGrenadeExplodesOnAHitAndCompletes()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                // Puts the backgroundItems texture into LevelController's static table before any
                // projectile update runs.
                LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"] = r.Game.Content.Load<Texture2D>("BackgroundObjects\\backgroundItems");
                ProjectileManager shots = new ProjectileManager(r.Game.Services);
                Camera2D camera = new Camera2D(Game1.Graphics, Vector2.Zero);
                shots.Add(Shooter(5), ProjectileType.Grenade, ThrowableType.None, new Vector2(300, 400), 10, 5, -1, SpriteEffects.None, DateTime.Now);
                Projectile grenade = GameRun.Field<List<Projectile>>(shots, "_projectiles").Single();
                // Updates until the grenade has travelled 120.
                while (grenade.DistanceCount < 120)
                    shots.Update(new GameTime(), camera);
                int from = 0;
                ProjectileType type = ProjectileType.None;
                Assert.False(shots.HasHit(grenade.StoredPosition, Vector2.Zero, 5, ref from, ref type));
                Assert.True(shots.HasHit(grenade.StoredPosition, Vector2.Zero, 7, ref from, ref type));
                Assert.Equal(ProjectileType.Grenade, type);
                Assert.True(grenade.IsHit);
                // Five more updates after the hit are enough for it to complete. The DistanceCount
                // check then shows it ended near the hit and not at the end of a full flight.
                for (int i = 0; i < 5; i++)
                    shots.Update(new GameTime(), camera);
                Assert.True(grenade.IsComplete);
                Assert.True(grenade.DistanceCount < 360, "it did not explode at the hit");
                yield break;
            }
        }

        [Fact]
        public void CameraCentresTheHeroUndoesItsTransformAndShakesOnlyWhileShaking()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                Camera2D camera = new Camera2D(Game1.Graphics, Vector2.Zero);
                // Width / 2 is integer division before the float conversion.
                float half = Game1.Graphics.GraphicsDevice.Viewport.Width / 2;
                Vector2 hero = new Vector2(3000, 400);
                foreach (bool shaking in new[] { false, true })
                {
                    // Shake offsets of 7 and 3 are passed every time, but they should move the
                    // view only when shaking is true.
                    camera.Update(new GameTime(), hero, shaking, 7, 3);
                    Vector2 shake = shaking ? new Vector2(7, 3) : Vector2.Zero;
                    // At a factor of 1, the hero lands at half the screen width and at its own y,
                    // minus the shake.
                    Assert.Equal(new Vector2(half, 400) - shake, camera.TransformLevel(hero, 1));
                    // Worked for a factor of 0.8, no shake and a 1280-wide view: 3000 - (3000 -
                    // 640) * 0.8 = 1112.
                    Assert.Equal(3000 - (3000 - half + shake.X) * 0.8f, camera.TransformLevel(hero, 0.8f).X, 3);
                    // UnTransformLevel must undo TransformLevel at the same factor, up to 3
                    // decimal places.
                    Vector2 back = camera.UnTransformLevel(camera.TransformLevel(new Vector2(1234.5f, 321), 0.8f), 0.8f);
                    Assert.Equal(1234.5f, back.X, 3);
                    Assert.Equal(321, back.Y, 3);
                }
                yield break;
            }
        }

        /// <summary>
        /// Reads every shipped level as LevelController does and checks the result against the
        /// files' plain cells: one model per Objects row with the level's own boss; an object per
        /// map cell at column * 100, 140 + line * 100 (a mission marker 10 lower), with its own id;
        /// the missions; the boundaries; the texture rows. Then the two rules the files cannot show:
        /// an H2 cell stands only in two-player games, and swapped players swap the heroes' sheets.
        /// </summary>
        [Fact]
        public void LevelReaderReadsTheShippedLevels()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                // Points the static content manager at Content so that textures load the way the
                // level loads them.
                LevelController.Content = new ContentManager(r.Game.Services, "Content");
                Dictionary<string, ModelSettings> models = null;
                Camera2D camera = new Camera2D(Game1.Graphics, Vector2.Zero);
                void Read(string file, bool twoPlayers)
                {
                    // The static object and texture tables are reset so that each read starts
                    // empty. The map is read with whatever models were read last.
                    LevelController.GameObjects = new List<IGameObject2D>();
                    LevelController.TextureData = new Dictionary<string, ObjectTextureData>();
                    Dictionary<string, Vector2> placement = new Dictionary<string, Vector2>();
                    LevelReader reader = new LevelReader();
                    reader.SetIsTwoPlayers(twoPlayers);
                    reader.ReadTextures(file + "TextureData.csv");
                    reader.ReadMap(models, ref placement, ref camera, file + "Map.csv");
                }
                for (int n = 1; n <= 10; n++)
                {
                    string file = @"Content\LevelData\Level" + n + @"\";
                    // Splits a shipped file on plain commas, to compare against the reader's
                    // result.
                    string[][] Cells(string name) => File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Content", "LevelData", "Level" + n, name)).Select(l => l.Split(',')).ToArray();
                    LevelReader reader = new LevelReader();
                    models = new Dictionary<string, ModelSettings>();
                    reader.ReadObjects(ref models, file + "Objects.csv");
                    // The models' keys must be each Objects row's first cell, in file order.
                    Assert.Equal(Cells("Objects.csv").Select(c => c[0]), models.Keys);
                    Assert.Equal("boss" + n, models.Values.Single(m => m.Type == ObjectType.Boss).ModelName);
                    Read(file, false);
                    string[][] map = Cells("Map.csv");
                    var cells = map.SelectMany((row, line) => row.Select((id, column) => new { id, at = new Vector2(column * 100, 140 + (line + 1) * 100) }))
                        .Where(c => models.ContainsKey(c.id) && c.id != "H2")
                        .Select(c => Regex.IsMatch(c.id, @"M\d+", RegexOptions.IgnoreCase) ? new { c.id, at = c.at + new Vector2(0, 10) } : c).ToArray();
                    // Ids and positions are compared in map order.
                    Assert.Equal(cells.Select(c => c.id + c.at), LevelController.GameObjects.Select(o => o.ObjectSettings.MapId + o.Position));
                    // Every placed object must have an id of its own.
                    Assert.Equal(cells.Length, LevelController.GameObjects.Select(o => o.ID).Distinct().Count());
                    Dictionary<string, MissionData> missions = new Dictionary<string, MissionData>();
                    reader.ReadMissions(ref missions, file + "Missions.csv");
                    foreach (string[] row in Cells("Missions.csv"))
                        Assert.True(missions[row[0]].QueueBoss == bool.Parse(row[3]) && missions[row[0]].QueueFallingShip == bool.Parse(row[4]) && missions[row[0]].face != null, "mission " + row[0]);
                    WalkBoundaries limits = null;
                    reader.ReadBoundaries(ref limits, file + "WalkBoundaries.csv");
                    // The last cell of the boundaries file must equal the four limits joined with
                    // "|".
                    Assert.Equal(Cells("WalkBoundaries.csv").Last().Last(), string.Join("|", limits.UpLimit, limits.DownLimit, limits.LeftLimit, limits.RightLimit));
                    foreach (string[] row in Cells("TextureData.csv"))
                    {
                        ObjectTextureData data = LevelController.TextureData[row[0]];
                        Assert.Equal(new Vector2(float.Parse(row[2]), float.Parse(row[3])), data.Dimensions);
                        // From the fifth cell on, each cell is a name followed by numbers split on
                        // "=". Only the first cell of each name is kept, padded with 0 and cut to
                        // three numbers. For example, Walk=4=2 gives 4, 2, 0.
                        foreach (string[] state in row.Skip(4).Select(c => c.Split('=')).GroupBy(c => c[0]).Select(g => g.First()))
                            Assert.Equal(state.Skip(1).Select(int.Parse).Concat(new[] { 0 }).Take(3), data.TextureInfo[state[0]]);
                    }
                }
                models = new Dictionary<string, ModelSettings>();
                new LevelReader().ReadObjects(ref models, @"Content\LevelData\Level1\Objects.csv");
                // A one-line map, with H2 pointed at the hero2 model, tests the two-player rule
                // alone.
                models["H2"] = models.Values.Single(m => m.ModelName == "hero2");
                File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Content", "Map.csv"), "H,H2\n");
                Read(@"Content\", false);
                Assert.Single(LevelController.GameObjects);
                Read(@"Content\", true);
                Assert.Equal(2, LevelController.GameObjects.Count);
                // Pointing the hero at hero2's sheet must change the texture that the reader loads
                // for hero.
                DisplayManager.PlayerMapping["hero"] = @"CharacterAnimations\hero2Animations";
                Read(@"Content\LevelData\Level1\", false);
                Assert.Equal(@"CharacterAnimations\hero2Animations", LevelController.TextureData["hero"].Texture.Name);
                yield break;
            }
        }

        /// <summary>
        /// The title and pause lists hold Unlock Full Game only in the trial; the sign-in prompt
        /// that Unlock opens goes back, on B, to the list it was opened from.
        /// </summary>
        [Fact]
        public void MenuListsUnlockOnlyInTheTrialAndItsPromptGoesBackWhereItCameFrom()
        {
            GameRun.Play(r => Script(r));
            IEnumerable Script(GameRun r)
            {
                // Walks MoveStateDown until the first state comes round again, so the list must
                // wrap, or the loop never ends.
                MenuStates[] Entries(Menu menu)
                {
                    List<MenuStates> entries = new List<MenuStates>();
                    do
                    {
                        entries.Add(menu.GetCurrentState());
                        menu.MoveStateDown();
                    } while (menu.GetCurrentState() != entries[0]);
                    return entries.ToArray();
                }
                yield return JobTests.ToMainMenu(r);
                Menu pause = new Menu(), title = new Menu();
                // Fresh menus set up as the pause list and as the title list.
                pause.SetResumeState();
                title.SetTwoPlayerState();
                Assert.Equal(new[] { MenuStates.Resume, MenuStates.AreYouSure, MenuStates.Purchase, MenuStates.Instructions, MenuStates.Credits, MenuStates.Exit }, Entries(pause));
                pause.SetIsPopUp();
                // The pause menu is pushed as a popup over the main menu so that key presses reach
                // it.
                r.Display.AddScreen(pause);
                // Two Downs from Resume go to Purchase, and A in the trial opens Sorry.
                yield return r.Press(Keys.Down);
                yield return r.Press(Keys.Down);
                yield return r.Press(Keys.Z);
                Assert.Equal(MenuStates.Sorry, pause.GetCurrentState());
                yield return r.Press(Keys.X);
                Assert.Equal(MenuStates.Resume, pause.GetCurrentState());
                // Once the trial is off, one Update on each menu rebuilds its list without
                // Purchase.
                Guide.IsTrialMode = false;
                pause.Update(new GameTime(), false, false);
                title.Update(new GameTime(), false, false);
                Assert.Equal(new[] { MenuStates.Resume, MenuStates.AreYouSure, MenuStates.Instructions, MenuStates.Credits, MenuStates.Exit }, Entries(pause));
                Assert.Equal(new[] { MenuStates.OnePlayerGame, MenuStates.TwoPlayerGame, MenuStates.Instructions, MenuStates.Credits, MenuStates.Exit }, Entries(title));
            }
        }
    }
}
