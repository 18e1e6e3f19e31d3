/*
 * Full-screen purchase prompt shown while the game runs in trial mode. LoadContent creates a
 * private content manager on first use and loads the prompt image, which Draw stretches over the
 * viewport. HandleInput reads each player's pad: Green opens the marketplace when that pad may buy
 * and the Guide is closed, and otherwise swaps this screen for a permission-error pop-up menu; Red
 * quits the game. A press counts only when more than 250 ms have passed since the stored
 * last-press time. Once trial mode ends, Update advances the level and hands off to loading.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DrMazing;
using Misc;
using DrMazing.Input;

namespace GarveLin.Norvitra.Awesome
{
    public class ShowBuyGame: Screen
    {
        Texture2D _buyGame;
        GameTime _gameTime;
        
        int _timeDiffSize = 250;
        bool _isController;
        ContentManager content;
        bool isTransistioning;
        
        public ShowBuyGame()
        {
        }
        
        public override void LoadContent()
        {
            // Created once and reused on later loads; UnloadContent frees everything loaded
            // through it.
            if (content == null)
            {
                content = new ContentManager(DisplayManager.Game.Services, "Content");
            }
            _buyGame = content.Load<Texture2D>("Textures\\buygame");
            // Resets elapsed time so the time spent loading is not counted as one long frame.
            DisplayManager.Game.ResetElapsedTime();
        }
        
        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void HandleInput(GameTime gameTime)
        {
            Menu newMenu;
            Menu menu;
            TimeSpan diff = new TimeSpan();
            DateTime peterSlayerKeyPress;

            peterSlayerKeyPress = DisplayManager.OldKeyPressMapping["hero"];
            // The time since the stored press gates every Green and Red check below.
            diff = DateTime.Now.Subtract(DisplayManager.OldKeyPressMapping["hero"]);
                if (DisplayManager._hasTwoPlayers)
                {
                    peterSlayerKeyPress = DisplayManager.OldKeyPressMapping["hero2"];
                    diff = DateTime.Now.Subtract(DisplayManager.OldKeyPressMapping["hero"]);
                }
                if(InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == ButtonMappings.Green && diff.TotalMilliseconds > _timeDiffSize)
                {
                    if (Util.CanBuyGame(Game1.ControllerMapping["hero"]) && !Guide.IsVisible)
                    {
                        Guide.ShowMarketplace(Game1.ControllerMapping["hero"]);
                    }
                    else
                    {
                        menu = new Menu();
                        menu.SetShowPermissionErrorState();
                        DisplayManager.ManagingPause = "hero";
                        menu.SetIsPopUp();
                        // The pop-up is added before this screen removes itself, and the stored
                        // press time is reset to now so this press is not read again at once.
                        DisplayManager.AddScreen(menu);
                        DisplayManager.RemoveScreen(this);
                        DisplayManager.OldKeyPressMapping["hero"] = DateTime.Now;
                    }
            }

            if (DisplayManager._hasTwoPlayers)
            {
                if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero2"])) == ButtonMappings.Green && diff.TotalMilliseconds > _timeDiffSize)
                {
                    if (Util.CanBuyGame(Game1.ControllerMapping["hero2"]) && !Guide.IsVisible)
                    {
                        Guide.ShowMarketplace(Game1.ControllerMapping["hero2"]);
                    }
                    else
                    {
                        newMenu = new Menu();
                        newMenu.SetShowPermissionErrorStateFromShowBuyGame();
                        DisplayManager.ManagingPause = "hero2";
                        newMenu.SetIsPopUp();
                        DisplayManager.AddScreen(newMenu);
                        DisplayManager.RemoveScreen(this);
                        DisplayManager.OldKeyPressMapping["hero2"] = DateTime.Now;
                    }
                    
                }
            }
            // Red on either player's pad quits the whole game.
            if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == ButtonMappings.Red && diff.TotalMilliseconds > _timeDiffSize)
            {
                    DisplayManager.Game.Exit();
            }
                if (DisplayManager._hasTwoPlayers)
                {
                    if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero2"])) == ButtonMappings.Red && diff.TotalMilliseconds > _timeDiffSize)
                    {
                        DisplayManager.Game.Exit();
                    }
                }
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (!Guide.IsTrialMode && !isTransistioning)
            {
                // IsTrialMode turning false starts the move on; the flag keeps the level increment
                // and load from running again on later Update calls before the removal takes
                // effect.
                isTransistioning = true;
                DisplayManager.level++;
                Loading.Reset();
                Loading.Load(DisplayManager, true, false, new Movie());
                DisplayManager.RemoveScreen(this);
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        
        public override void Draw(GameTime gameTime)
        {
            // Cleared to black, then one immediate-mode draw stretches the image to the viewport,
            // so its aspect ratio is not preserved.
            DisplayManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
			DisplayManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            DisplayManager.SpriteBatch.Draw(_buyGame, new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
            DisplayManager.SpriteBatch.End();
        }
    }
}
