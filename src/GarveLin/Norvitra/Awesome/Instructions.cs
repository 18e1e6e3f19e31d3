/*
 * Shows eight full-screen instruction pages with a title, a NEXT prompt and a back prompt. The
 * player in DisplayManager.ManagingPause pages forward with A and leaves with B. Presses are
 * debounced against that player's time in the static OldKeyPressMapping, so a press just accepted
 * on another screen is not reread here within 250 ms.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DrMazing;
using DrMazing.Input;

namespace GarveLin.Norvitra.Awesome
{
	public class Instructions : Screen
	{
		List<Texture2D> _instructions;
        private GameTime _gameTime;
		private int _instructionNumber;

        private int _timeDiffSize = 250;
        ContentManager content;

		#region fonts & text
		SpriteFont _sfJumbo;
		SpriteFont _sfLarge;
		#endregion
		
		private Texture2D _aButton, _bButton;

        #region constructors
        public Instructions()
            : base()
        {
			_instructionNumber = 0;
        }
        #endregion

		public override void LoadContent()
        {
			// The manager is created once and reused if LoadContent runs again; UnloadContent
			// releases everything it loaded.
			if (content == null)
                content = new ContentManager(DisplayManager.Game.Services, "Content");

			_instructions = new List<Texture2D>();
			// Eight pages, indices 0 to 7, matching the modulo in ChangePage.
			_instructions.Add(content.Load<Texture2D>(@"Menu\Instructions0"));
			_instructions.Add(content.Load<Texture2D>(@"Menu\Instructions1"));
			_instructions.Add(content.Load<Texture2D>(@"Menu\Instructions2"));
			_instructions.Add(content.Load<Texture2D>(@"Menu\Instructions3"));
			_instructions.Add(content.Load<Texture2D>(@"Menu\Instructions4"));
			_instructions.Add(content.Load<Texture2D>(@"Menu\Instructions5"));			
			_instructions.Add(content.Load<Texture2D>(@"Menu\Instructions6"));			
			_instructions.Add(content.Load<Texture2D>(@"Menu\Instructions7"));
			
			_sfJumbo = content.Load<SpriteFont>(@"Fonts\MiramonteJumbo");
			_sfLarge = content.Load<SpriteFont>(@"Fonts\MiramonteLarge");
			
			_aButton = content.Load<Texture2D>(@"Menu\_aButtonLarge");
			_bButton = content.Load<Texture2D>(@"Textures\GoBack");
			
            // Resets XNA's timing so the time spent loading is not treated as elapsed game time.
            DisplayManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void HandleInput(GameTime gameTime)
        {
            // If the controlling pad is disconnected, pushes a ControllerUnplugged screen and
            // skips input for this frame.
            if (!(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause]).IsConnected))
            {
                DisplayManager.AddScreen(new ControllerUnplugged());
                return;
            }

            TimeSpan elapsed = new TimeSpan();
            // Time since this player's last accepted press; both checks below use it.
            elapsed = DateTime.Now.Subtract(DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause]);

			//Go back button pressed
            if (DrMazing.Input.InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputSettings.GoBack && elapsed.TotalMilliseconds > _timeDiffSize)
            {
				//Update the Old Key Press so you don't fire the button immediately
                DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
				IsExiting = true;
            }
			
			// FromInput returns Jump only when no higher-priority button such as B is held, so
			// this check and the GoBack check cannot both fire in one frame.
			if (DrMazing.Input.InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputSettings.Jump && elapsed.TotalMilliseconds > _timeDiffSize)
            {
				ChangePage();
				DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
            }
        }
		
		
		public void ChangePage()
		{
			// Wraps after the last page, so page 7 goes back to 0.
			_instructionNumber = (_instructionNumber + 1) % 8;
		}
		
		public bool GoBackCheck()
		{
			return _instructionNumber == 9;
		}

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            Rectangle safeArea = Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea;

            DisplayManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            // Deferred mode draws in call order, so the stretched page image lies under the text
            // and buttons drawn after it.
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			
			//Draw Background Image
			DisplayManager.SpriteBatch.Draw(_instructions[_instructionNumber], new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
			
			// The title's x is half the viewport width minus half the measured string width,
			// shifted 15 px right, and its top sits at the safe area's top.
			Misc.Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sfJumbo, "INSTRUCTIONS",
                     new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - _sfJumbo.MeasureString("Instructions").X / 2f + 15, safeArea.Top), 
                     Color.Black, Color.White, 1, 
                     Vector2.Zero);
			
			// With a 1280-wide viewport the A icon starts at x 760, and this label starts at 760
			// plus the icon texture's own width plus 5, even though the icon is drawn 60 px wide.
			Misc.Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sfLarge, "NEXT",
	                     new Vector2((Game1.Graphics.GraphicsDevice.Viewport.Width / 2) + 120 + _aButton.Width + 5, safeArea.Bottom - 125), 
	                     Color.Black, Color.LightYellow, 1, 
	                     Vector2.Zero);	
			DisplayManager.SpriteBatch.Draw(_aButton, new Rectangle(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 + 120, safeArea.Bottom - 140, 60, 60), Color.White);
			
			// The B prompt is drawn at its texture's own size, 120 px left of centre, at the same
			// height as the A icon.
			DisplayManager.SpriteBatch.Draw(_bButton, new Rectangle(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 120, safeArea.Bottom - 140, _bButton.Width, _bButton.Height), Color.White);

            DisplayManager.SpriteBatch.End();
        }
	}
}
