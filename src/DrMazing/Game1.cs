/*
 * Sets up a fullscreen 1280x720 game with vertical sync and no multisampling, registers the gamer
 * services component and a DisplayManager component, and pushes a Menu screen as the first screen.
 * Screens then draw through the components. ControllerMapping is a static table from player names
 * such as "hero" and "hero2" to gamepad indices, which any screen can read or change.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace DrMazing
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Game
    {
        public static GraphicsDeviceManager Graphics;
        DisplayManager displayManager;

        public Game1()
        {
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Graphics.PreferredBackBufferWidth = 1280;

            Graphics.PreferredBackBufferHeight = 720;
            Graphics.SynchronizeWithVerticalRetrace = true;
            Graphics.PreferMultiSampling = false;
            Graphics.IsFullScreen = true;
            Graphics.ApplyChanges();
            this.Components.Add(new GamerServicesComponent(this));
            displayManager = new DisplayManager(this);
            this.Components.Add(displayManager);
            this.displayManager.AddScreen(new Menu());
        }

        protected override void Draw(GameTime gameTime)
        {
            // The clear runs before base.Draw, so every component, including the DisplayManager
            // and its screens, draws over a black frame.
            Graphics.GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
        public static Dictionary<string, PlayerIndex> ControllerMapping = new Dictionary<string, PlayerIndex>();
    }
}
