using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Input;
using DrMazing;

namespace GarveLin.Norvitra.Awesome
{
   /// <summary>
   /// This is a display screen
   /// </summary>
   public class ControllerUnplugged : Screen
   {
      /// <summary>
      /// Screen owns its own ContentManager so unloading it frees only this screen's texture.
      /// </summary>
      private ContentManager content;
      private Texture2D _display;
      public ControllerUnplugged()
      {

      }
      /// <summary>
      /// Place holder for load of text/sprites/media files
      /// </summary>
      public override void LoadContent()
      {
         if (content == null)
         {
            content = new ContentManager(DisplayManager.Game.Services, "Content");
         }
         _display = content.Load<Texture2D>(@"Menu\Unplugged");
         // Resets elapsed time so the pause does not show up as one long frame once play resumes.
         DisplayManager.Game.ResetElapsedTime();
      }
      /// <summary>
      /// Place holder for unloading text/sprites/media files
      /// </summary>
      public override void UnloadContent()
      {
         content.Unload();
      }
      /// <summary>
      /// Place holder handles users input
      /// </summary>
      /// <param name="gameTime"></param>
      public override void HandleInput(GameTime gameTime)
      {
         // Closes itself only once every needed pad is connected: both mapped pads in two-player
         // games, otherwise just the hero's.
         if ((DisplayManager._hasTwoPlayers && GamePad.GetState(Game1.ControllerMapping["hero"]).IsConnected
              && GamePad.GetState(Game1.ControllerMapping["hero2"]).IsConnected) ||
              (!DisplayManager._hasTwoPlayers && GamePad.GetState(Game1.ControllerMapping["hero"]).IsConnected))
         {
            DisplayManager.RemoveScreen(this);
         }
      }
      /// <summary>
      /// Called to check for update on screen.
      /// </summary>
      /// <param name="gameTime"></param>
      public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
      {
         base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
      }
      /// <summary>
      /// What will be displayed on the screen
      /// </summary>
      /// <param name="gameTime"></param>
      public override void Draw(GameTime gameTime)
      {
         // Clears to black first so nothing from the paused game shows around the image.
         DisplayManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

         DisplayManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
         // The image is stretched to the whole viewport whatever its own size.
         DisplayManager.SpriteBatch.Draw(_display, new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
         DisplayManager.SpriteBatch.End();
      }

   }

}
