using System;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DrMazing;

namespace GarveLin.Norvitra.Awesome
{
    /// <summary>
    /// Shown between screens. It waits for the old screens to leave, then adds the new ones,
    /// animating on a worker thread while they are added.
    /// </summary>
    class Loading : Screen
    {
        #region Fileds

        bool otherScreensAreGone;

        DrMazing.Screen[] screensToLoad;

        IMessageDisplay messageDisplay;

        GraphicsDevice graphicsDevice;

        Thread backgroundThread;

        EventWaitHandle backgroundThreadExit;

        GameTime loadStartTime;

        TimeSpan loadAnimationTimer;

        ContentManager content;

        public Texture2D _loadingScreen;
        public Texture2D _wormhole;
        public Texture2D _loadIcon;
        bool loadingIsSlow;

        GameTime _gameTime;
        bool _loadLevel;
        static float rotation;

        public static bool hasCollect;

        #endregion
        #region Initialization
        Loading(DisplayManager displayManager, bool loadingIsSlow,
                         bool loadLevel, params DrMazing.Screen[] screensToLoad)
        {
             // The thread is only created here. Update starts it after the other screens are gone.
             backgroundThread = new Thread(BackgroundWorkerThread);
             backgroundThreadExit = new ManualResetEvent(false);

            this.graphicsDevice = DrMazing.Game1.Graphics.GraphicsDevice;

            _loadLevel = false;

            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            _loadLevel = loadLevel;
            rotation = 0;
        }

        public override void LoadContent()
        {
            // Reset so that each new loading screen forces one collection.
            hasCollect = false;
            if (content == null)
            {
                content = new ContentManager(DisplayManager.Game.Services, "Content");
            }

            _loadingScreen = content.Load<Texture2D>("Menu\\LoadingScreen");
            _loadIcon = content.Load<Texture2D>("Menu\\Load1");
            _wormhole = content.Load<Texture2D>("Textures\\wormhole");

            // Stops the time spent loading this content from showing up as one long frame.
            DisplayManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(DrMazing.DisplayManager displayManager, bool loadingIsSlow,
                                             bool loadLevel, params DrMazing.Screen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (Screen screen in displayManager.GetScreens())
            {
                // ExitScreen removes each screen at once, with no transition.
                screen.ExitScreen();
            }
            {

                // Create and activate the loading screen.
                Loading loadingScreen = new Loading(displayManager, loadingIsSlow, loadLevel, screensToLoad);

                displayManager.AddScreen(loadingScreen);
            }
        }

        public static void Reset()
        {
            hasCollect = false;
            rotation = 0;
        }

        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreensAreGone)
            {
                // The worker thread draws the animation while AddScreen runs on this thread.
                if (backgroundThread != null) 
                {
                    loadStartTime = gameTime;
                    backgroundThread.Start();
                }             

                // Removed before the new screens are added, so it never sits above them.
                DisplayManager.RemoveScreen(this);

                foreach (Screen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        DisplayManager.AddScreen(screen);
                    }
                }

                if (backgroundThread != null)
                {
                    // The thread must be stopped and joined before returning, so it is not still
                    // drawing with the device when the new screens use it.
                    backgroundThreadExit.Set();
                    backgroundThread.Join();
                }               

                // Without this the game would try to catch up for the whole load time.
                DisplayManager.Game.ResetElapsedTime();
            }

            // Runs once per loading screen, after the first Update.
            if (!hasCollect) { GC.Collect(); hasCollect = true; }
        }

        public void UpdateDisplay()
        {
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            DisplayManager.SpriteBatch.Draw(_loadingScreen, new Rectangle(0, 0, DrMazing.Game1.Graphics.GraphicsDevice.Viewport.Width, DrMazing.Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);

            DisplayManager.SpriteBatch.Draw(_loadIcon,
                                            new Vector2(DrMazing.Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 50, DrMazing.Game1.Graphics.GraphicsDevice.Viewport.Height / 2 + 35),
                                            new Rectangle(0, 0, _loadIcon.Width, _loadIcon.Height),
                                            Color.White, 0,
                                            new Vector2(_loadIcon.Width / 2, _loadIcon.Height / 2), 1,
                                            SpriteEffects.None,
                                            0);

            DisplayManager.SpriteBatch.Draw(_wormhole,
                                            new Vector2(DrMazing.Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 300, DrMazing.Game1.Graphics.GraphicsDevice.Viewport.Height - 335),
                                            new Rectangle(0, 0, _wormhole.Width, _wormhole.Height),
                                            Color.White, rotation,
                                            new Vector2(_wormhole.Width / 2, _wormhole.Height / 2), 0.3f,
                                            SpriteEffects.None,
                                            0);

            // Advances 0.05 radians per drawn frame, about 1.5 radians a second at 30 frames.
            rotation += 0.05f;

            DisplayManager.SpriteBatch.End();
        }

        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // whether the transition on is finished: we also want to wait until any
            // other screens have had a chance to transition off as well.
            if (ScreenState == ScreenState.Active &&
                DisplayManager.GetScreens().Length == 1)
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                loadAnimationTimer += gameTime.ElapsedGameTime;
                UpdateDisplay();
            }
        }

        #endregion       
        #region Threading helpers
        /// <summary>
        /// WaitOne(33) gives about 30 frames a second until backgroundThreadExit is set.
        /// </summary>
        void BackgroundWorkerThread()
        {
            long lastTime = System.Diagnostics.Stopwatch.GetTimestamp();

            while (!backgroundThreadExit.WaitOne(33, false))
            {
                GameTime gameTime = GetGameTime(ref lastTime);

                // Draw the animation.
                DrawLoadAnimation(gameTime);
            }
        }
        GameTime GetGameTime(ref long lastTime)
        {
            long now = System.Diagnostics.Stopwatch.GetTimestamp();
            long delta = now - lastTime;
            lastTime = now;


            // Converts Stopwatch ticks to 100-ns TimeSpan ticks. With Frequency 3,000,000, a delta
            // of 100,000 gives 333,333 ticks, or 33.3 ms.
            TimeSpan elapsed = TimeSpan.FromTicks((delta * TimeSpan.TicksPerSecond / System.Diagnostics.Stopwatch.Frequency));

            // Use the precomputed GameTime object that we cached inside the load screen object.
            return new GameTime(loadStartTime.TotalGameTime + elapsed,
                                elapsed);
        }

        void DrawLoadAnimation(GameTime gameTime)
        {
            // The game can sometimes return a null graphics device from its Draw method if
            // we take it too early in the loading sequence, so abort if that happens.
            if ((graphicsDevice == null) || graphicsDevice.IsDisposed)
                return;

            try
            {
                graphicsDevice.Clear(Color.Black);

                // This is the screen's own Draw, which only renders while loadingIsSlow.
                Draw(gameTime);

                // Tell the graphics device to show the results. This isn't the same as a
                // regular full frame Present, because it could be happening on a thread
                // other than the one that owns the device, so we need to use a special
                // thread-safe version of that operation.
                graphicsDevice.Present();
            }
            catch
            {
                // If anything goes wrong while trying to draw our animation, just
                // abandon it. This sometimes happens if we are shutting down while
                // the loading occurs.
                graphicsDevice = null;
            }
        }
        #endregion
    }
}
