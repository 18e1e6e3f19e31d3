/*
 * Keeps a stack of screens, with the last one added on top, and drives them as one XNA component.
 * Update walks down from the top, giving input to the first active screen and telling lower
 * screens whether a full screen covers them. Draw paints from the bottom up. Static maps keyed by
 * "hero" and "hero2" hold per-player scores, lives, content paths and press times, and Initialize
 * creates the shared SoundManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using DrMazing.Input;

namespace DrMazing
{
    public class DisplayManager : DrawableGameComponent
    {
        bool isInitialized;
        #region Variables
        List<Screen> screens = new List<Screen>();
        List<Screen> screensToUpdate = new List<Screen>();
        List<Screen> screensToDisplay = new List<Screen>();
        public int level = 1;
        public static Dictionary<string, int> Scores;
        public static Dictionary<string, string> PlayerMapping = new Dictionary<string, string>();
        public static Dictionary<string, PreviousKeyState> PreviousKeyStateMapping = new Dictionary<string, PreviousKeyState>();
        public static SoundManager AudioSystem;
        public static Dictionary<string, DateTime> OldKeyPressMapping = new Dictionary<string, DateTime>();
        public static Dictionary<string, int> LivesMapping = new Dictionary<string, int>();
        public int _continues;
        public static bool _hasTwoPlayers;
        public string ManagingPause;
        public LevelController _levelController;

        public static SpriteBatch SpriteBatch;

        private int _timeDiffSize = 250;
        #endregion

        #region Overridden Methods
        public DisplayManager(Game game)
            : base(game)
        {
        }


        public override void Initialize()
        {
            PlayerMapping = new Dictionary<string, string>();
            PlayerMapping.Add("hero", @"CharacterAnimations\heroAnimations");
            PlayerMapping.Add("hero2", @"CharacterAnimations\hero2Animations");

            Scores = new Dictionary<string, int>();
            Scores.Add("hero", 0);
            Scores.Add("hero2", 0);

            // Unlike PlayerMapping and Scores, these three static maps are not recreated here, so
            // a second Initialize in the same process throws ArgumentException on the duplicate
            // keys.
            PreviousKeyStateMapping.Add("hero", PreviousKeyState.Y);
            PreviousKeyStateMapping.Add("hero2", PreviousKeyState.Y);

            OldKeyPressMapping.Add("hero", DateTime.Now);
            OldKeyPressMapping.Add("hero2", DateTime.Now);

            LivesMapping.Add("hero", Settings.MaxLives);
            LivesMapping.Add("hero2", Settings.MaxLives);

            AudioSystem = new SoundManager(Game.Services);

            _hasTwoPlayers = false;

            _continues = Settings.MaxContinues;

            base.Initialize();
            // Set only after base.Initialize, which in XNA calls LoadContent. Screens added
            // earlier are loaded there and screens added later are loaded by AddScreen, so each
            // screen loads once.
            isInitialized = true;
            ManagingPause = "hero";
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);

            foreach (Screen screen in screens)
            {
                screen.LoadContent();
            }
        }


        protected override void UnloadContent()
        {
            foreach (Screen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Works on a copy so that screens can add or remove screens during their own Update
            // without breaking this loop.
            screensToUpdate.Clear();
            foreach (Screen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // When the game window is inactive, no screen receives input this frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Example: with [Gameplay, Pause], where Pause is an active popup, Pause updates first
            // and takes input. Gameplay then gets otherScreenHasFocus true but
            // coveredByOtherScreen false, because popups do not cover.
            while (screensToUpdate.Count > 0)
            {
                Screen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(gameTime);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            // Index 0 is drawn first, so the most recently added screen ends up on top.
            screensToDisplay.Clear();
            foreach (Screen screen in screens)
            {
                screensToDisplay.Add(screen);
            }


            foreach (Screen screen in screensToDisplay)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    if (screen != null)
                        screen.Draw(gameTime);
                }
            }
        }

        #endregion

        public void AddScreen(Screen screen)
        {
            screen.DisplayManager = this;
            screen.IsExiting = false;

            if (isInitialized)
                screen.LoadContent();

            screens.Add(screen);
        }

        public void RemoveScreen(Screen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            // Remove the screen from the screens list and update list.
            screens.Remove(screen);
            // The screen is also dropped from the pending update list, so a screen removed
            // mid-frame is not updated later in the same Update.
            screensToUpdate.Remove(screen);
        }

        public Screen[] GetScreens()
        {
            return screens.ToArray();
        }

        public void RemoveAllScreens(string className)
        {
            // Removes every screen whose type name contains the text, without the UnloadContent
            // call that RemoveScreen makes.
            screens.RemoveAll(x=>x.GetType().Name.Contains(className));
            
        }

        public void ResumeSounds(string className)
        {
            // Find returns null when no type name matches, so a missing screen throws
            // NullReferenceException.
            screens.Find(x => x.GetType().Name.Contains(className)).PlaySounds();
        }

        public void MakeScreenVisible(string className)
        {
            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].ScreenState = ScreenState.Hidden;
            }
            // Matches ToString() exactly, unlike the substring match above. No match throws
            // NullReferenceException after every screen has already been hidden.
            screens.Find(x => x.ToString() == className).ScreenState = ScreenState.Active;
        }
    }
}
