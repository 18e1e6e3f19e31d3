/*
 * Captures the current back buffer into a texture, then for 200 updates draws it spun about the
 * screen centre over a flat backdrop. TakeScreenShot must run before Update or Draw, because it
 * creates both textures they use. Each Update turns the angle a little further and points previous
 * at the screenshot. IsFinished reports when the update count reaches 200.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DrMazing
{
    public class MeltScreen
    {
        private Texture2D screenshot;
        private Texture2D previous;
        private Color[,] itemColors;
        
        private int updateCount = 0;
        private float rotation;

        public MeltScreen(ContentManager content)
        {
            
        }

        public void TakeScreenShot()
        {
            // The previous texture starts as a new viewport-sized texture. The first Update
            // disposes it and replaces it with the screenshot.
            previous = new Texture2D(Game1.Graphics.GraphicsDevice,
                                     Game1.Graphics.GraphicsDevice.Viewport.Width,
                                     Game1.Graphics.GraphicsDevice.Viewport.Height);

            screenshot = new Texture2D(Game1.Graphics.GraphicsDevice,
                Game1.Graphics.GraphicsDevice.Viewport.Width,
                Game1.Graphics.GraphicsDevice.Viewport.Height);

            // The array holds one Color per pixel: a 1280x720 viewport needs 921,600 entries,
            // copied from the back buffer and then into the screenshot texture.
            Color[] backBuffer = new Color[screenshot.Width * screenshot.Height];
            Game1.Graphics.GraphicsDevice.GetBackBufferData(backBuffer);
            screenshot.SetData(backBuffer);
        }

        public bool IsFinished()
        {
            // Rotation rises by 0.005 per Update, so 200 updates turn a fresh instance through 1.0
            // radian before this returns true.
            return updateCount >= 200;
        }

        public void Update(GameTime gameTime)
        {
            rotation += 0.005F;

            // The texture is disposed only while it is a separate object. Once previous references
            // screenshot, disposing it would destroy the texture still being drawn.
            if (previous != screenshot)
                previous.Dispose();
            previous = screenshot;
            updateCount++;
        }

        public void Draw(GameTime gameTime)
        {
            Rectangle sourceRectangle = new Rectangle(0, 0, 
                Game1.Graphics.GraphicsDevice.Viewport.Width, 
                Game1.Graphics.GraphicsDevice.Viewport.Height);

            // With BlendState.Opaque every draw is opaque, so later draws overwrite earlier
            // ones.
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);

            // Stretches the single pixel at (73, 47) of the background sheet across the whole
            // viewport, giving a flat colour behind the spinning image.
            DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"],
                new Rectangle(0, 0, 
                    Game1.Graphics.GraphicsDevice.Viewport.Width,
                    Game1.Graphics.GraphicsDevice.Viewport.Height), 
                new Rectangle(73, 47, 1, 1), Color.White);
            DisplayManager.SpriteBatch.Draw(previous, new Rectangle(0, 0, previous.Width, previous.Height), Color.White);
            // Position and origin are both the texture centre, so the image spins in place about
            // the screen middle; an 800x480 shot turns about (400, 240).
            DisplayManager.SpriteBatch.Draw(screenshot, 
                new Vector2(screenshot.Width / 2, screenshot.Height / 2), 
                null, Color.White,
                rotation, new Vector2(screenshot.Width / 2, screenshot.Height / 2), 1F, SpriteEffects.None, 0F);

            DisplayManager.SpriteBatch.End();
        }
    }
}
