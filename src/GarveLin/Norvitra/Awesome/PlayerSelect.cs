/*
 * Screen that sets up a two-player game. It starts waiting for a second gamepad: the first pad
 * other than the "hero" pad that presses Start is stored as "hero2" in Game1.ControllerMapping.
 * After that, the hero pad's left or right swaps which character each player gets, A starts the
 * game, and B closes the screen. In both stages B also closes it. Every accepted press is
 * rate-limited against the hero's last press time in DisplayManager.OldKeyPressMapping, which
 * other screens also update. LoadContent puts the screen back into the waiting state each time it
 * is loaded.
 */
using DrMazing;
using DrMazing.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace GarveLin.Norvitra.Awesome
{
   public class PlayerSelect : Screen
    {
        /// <summary>
        /// The Dr Mazing1
        /// </summary>
        Texture2D _DrMazing1;

        /// <summary>
        /// The Dr Mazing2
        /// </summary>
        Texture2D _DrMazing2;

        /// <summary>
        /// The Player2 Select
        /// </summary>
        Texture2D _Player2Select;

        /// <summary>
        /// The background
        /// </summary>
        Texture2D _background;

        /// <summary>
        /// The game time
        /// </summary>
        GameTime _gameTime;

        /// <summary>
        /// The did user2 press start
        /// </summary>
        bool _didUser2PressStart;

        /// <summary>
        /// The time difference
        /// </summary>
        readonly int _timeDiffSize = 250;

        /// <summary>
        /// The is player1 Dr Mazing
        /// </summary>
        bool _isPlayer1DrMazing = true;

        /// <summary>
        /// The content
        /// </summary>
        ContentManager content;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerSelect"/> class.
        /// </summary>
        public PlayerSelect()
        {
        }

        /// <summary>
        /// Handles the player2 press start.
        /// </summary>
        /// <returns>Did Player2 Press Start</returns>
        public bool DidPlayer2PressStart()
        {
            return _didUser2PressStart;
        }
        /// <summary>
        /// Handles the player2 press start.
        /// </summary>
        public void Player2PressStart()
        {
            _didUser2PressStart = true;
        }
        /// <summary>
        /// Swaps the characters of the two players.
        /// </summary>
        public void ChangePlayer()
        {
            _isPlayer1DrMazing = !_isPlayer1DrMazing;
        }
        /// <summary>
        /// Gets whether player 1 plays Dr Mazing.
        /// </summary>
        /// <returns>Is Player1 Dr Mazing</returns>
        public bool Get2PlayerSettings()
        {
            return _isPlayer1DrMazing;
        }     
        /// <summary>
        /// Handles the input.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void HandleInput(GameTime gameTime)
        {
            TimeSpan timeDiff = new TimeSpan();
            // Measured from the hero's last accepted press, which may come from another screen.
            // Every accepted action writes DateTime.Now back, so the same press is not acted on
            // twice. Holding a button repeats its action about once every 250 ms.
            timeDiff = DateTime.Now.Subtract(DrMazing.DisplayManager.OldKeyPressMapping["hero"]);
            if (!DidPlayer2PressStart())
            {
                // Pads One to Four are scanned in order, skipping the hero's pad so player 1
                // cannot also join as player 2. The first pad found holding Start wins because of
                // the break.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
                {
                    if (i == Game1.ControllerMapping["hero"])
                    {
                        continue;
                    }
                    GamePadState currentState = GamePad.GetState(i);
                    if (currentState.Buttons.Start == ButtonState.Pressed)
                    {
                        // "hero2" may remain from an earlier two-player session, and Add would
                        // throw on an existing key, so the indexer overwrites it in that case.
                        if (!Game1.ControllerMapping.ContainsKey("hero2"))
                        {
                            Game1.ControllerMapping.Add("hero2", i);
                        }
                        else
                        {
                            Game1.ControllerMapping["hero2"] = i;
                        }
                        Player2PressStart();
                        break;
                    }
                }
                //Checks for Input to close Menu 
                if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == Buttons.B && timeDiff.TotalMilliseconds > _timeDiffSize)
                {
                    DisplayManager.RemoveScreen(this);
                    DrMazing.DisplayManager.OldKeyPressMapping["hero"] = DateTime.Now;
                    return;
                }
            }
            else
            {
                // The hero pad's connection is checked only after player 2 has joined. If the pad
                // is unplugged, a ControllerUnplugged screen is pushed and the rest of this
                // frame's input is skipped.
                if (!GamePad.GetState(Game1.ControllerMapping["hero"]).IsConnected)
                {
                    DisplayManager.AddScreen(new ControllerUnplugged());
                    return;
                }
                //Checks for Input to swap the characters
                if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == InputSettings.Left ||
                    InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == InputSettings.Right)
                {
                    if (timeDiff.TotalMilliseconds > _timeDiffSize)
                    { 
                        ChangePlayer();
                        DrMazing.DisplayManager.OldKeyPressMapping["hero"] = DateTime.Now;
                    }
                }
                if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == Buttons.A && timeDiff.TotalMilliseconds > _timeDiffSize)
                {
                    // PlayerMapping is set for the characters chosen, swapped or not.
                    if (!Get2PlayerSettings())
                    { 
                        // When player 1 is not on the default character, the two animation sets
                        // are crossed, so "hero" gets the hero2 animations and "hero2" gets the
                        // hero animations.
                        DrMazing.DisplayManager.PlayerMapping["hero"] = "CharacterAnimations\\hero2Animations";
                        DrMazing.DisplayManager.PlayerMapping["hero2"] = "CharacterAnimations\\heroAnimations" ;
                    }
                    else
                    {
                        DrMazing.DisplayManager.PlayerMapping["hero"] = "CharacterAnimations\\heroAnimations";
                        DrMazing.DisplayManager.PlayerMapping["hero2"] = "CharacterAnimations\\hero2Animations";
                    }
                    // The two-player flag and level 1 are set, and all sounds are stopped, before
                    // Loading is reset and handed the display manager with a new Movie screen.
                    // This means everything started by the load sees the two-player setup.
                    DrMazing.DisplayManager._hasTwoPlayers = true;
                    DisplayManager.level = 1;
                    DrMazing.DisplayManager.AudioSystem.StopAllSounds();
                    Loading.Reset();
                    Loading.Load(this.DisplayManager, true, false, new Movie());
                    // The A branch does not return, so the B check below still runs in the same
                    // frame with the timeDiff computed at the top.
                    DrMazing.DisplayManager.OldKeyPressMapping["hero"] = DateTime.Now;
                }
                //Checks for Input to close Menu 
                if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping["hero"])) == Buttons.B && timeDiff.TotalMilliseconds > _timeDiffSize)
                {
                    DisplayManager.RemoveScreen(this);
                    DrMazing.DisplayManager.OldKeyPressMapping["hero"] = DateTime.Now;
                }
            }
        }
        /// <summary>
        /// Loads the content.
        /// </summary>
        public override void LoadContent()
        {
            // The ContentManager is created once and reused each time the screen loads again.
            // UnloadContent releases its assets but keeps the instance.
            if (content == null)
            {
                content = new ContentManager(this.DisplayManager.Game.Services,
                    @"Content");
            }
            _DrMazing1 = content.Load<Texture2D>(@"Menu\PlayerSelectScreen1");
            _DrMazing2 = content.Load<Texture2D>(@"Menu\PlayerSelectScreen2");
            _Player2Select = content.Load<Texture2D>(@"Menu\Player2Select");
            // Resetting both flags makes each visit start in the waiting stage with player 1 on
            // the default character.
            _didUser2PressStart = false;
            _isPlayer1DrMazing = true;
            // Loading the textures takes time, and resetting the elapsed time keeps that delay out
            // of the next update's GameTime.
            this.DisplayManager.Game.ResetElapsedTime();
        }
        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(GameTime gameTime)
        {
            DrMazing.DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // Each image is stretched to the whole viewport. Before player 2 joins, the join
            // prompt is shown. Afterwards, one of two selection images is shown depending on the
            // current character assignment.
            if (_didUser2PressStart)
            {
                if (!_isPlayer1DrMazing)
                { 
                    DrMazing.DisplayManager.SpriteBatch.Draw(_DrMazing1, new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
                }
                else
                {
                    DrMazing.DisplayManager.SpriteBatch.Draw(_DrMazing2, new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
                }
            }
            else
            {
                DrMazing.DisplayManager.SpriteBatch.Draw(_Player2Select, new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
            }
            
            DrMazing.DisplayManager.SpriteBatch.End();
        }

        /// <summary>
        /// Unloads the content.
        /// </summary>
        public override void UnloadContent()
        {
            // Unloading frees every texture this manager loaded, so Draw must not run again until
            // LoadContent has reloaded them.
            content.Unload();
        }
    }
}
