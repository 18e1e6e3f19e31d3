using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrMazing
{
    /// <summary>
    /// An Abstract Screen class - abstracts itself from the window management controller class
    /// 
    /// Declares the main methods needed for an effective working screen geared towards the game
    /// </summary>
    public abstract class Screen
    {

        #region Fields

        private ScreenState screenState = ScreenState.Hidden;
        private bool isPopup = false;

        /// <summary>
        /// Sets the value to check if the other screen has focus
        /// it is set to private as it should not be set from the screen
        /// </summary>
        private bool otherScreenHasFocus;
        private bool isExiting = false;
        private DisplayManager displayManager;

        #endregion
        #region Properties
        public ScreenState ScreenState
        {
            get { return screenState; }
            set { screenState = value; }
        }

        /// <summary>
        /// Checks wether the Screen is exiting and sets the value accordingly
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }

        /// <summary>
        /// Checks if the bool value otherScreenHasFocus is false to return whether the Screen is Active or not
        /// </summary>
        public bool IsActive
        {
            // Active only while in the Active state and no other screen has focus.
            get { return !otherScreenHasFocus && screenState == ScreenState.Active; }
        }


        /// <summary>
        /// Gets / Sets the isPopup bool value to keep track of whether the screen is a popup or not
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        public DisplayManager DisplayManager
        {
            get { return displayManager; }
            internal set { displayManager = value; }
        }
        #endregion

        #region Public Virtual Empty Methods

        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }


        /// <summary>
        /// Every Update makes a screen Active unless it is exiting. An exiting screen removes
        /// itself on this same call.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                DisplayManager.RemoveScreen(this);
            }
            else
            {
                screenState = ScreenState.Active;
            }
        }
        public virtual void HandleInput(GameTime gameTime) { }
        #endregion

        public virtual void Draw(GameTime gameTime)
        {
            // The base Draw only clears the target to black, so derived screens override it to
            // draw anything.
            DisplayManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
        }
        public virtual void PlaySounds() { }

        public virtual void StopSounds() { }

        public void ExitScreen()
        {
            DisplayManager.RemoveScreen(this);
        }
    }
}
