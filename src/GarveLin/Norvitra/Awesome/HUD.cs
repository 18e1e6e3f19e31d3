/*
 * Draws the game's heads-up display and its full-screen overlays on the shared
 * DisplayManager.SpriteBatch. The art comes from a ContentManager this class owns, plus crops of
 * the level's backgroundItems sheet. The constructor loads every font and texture and fills the
 * crop lookup tables. Display then renders the per-frame overlay for one or two players, reading
 * health, weapon and ammo from the hero objects and scores from DisplayManager.Scores.
 * SetDisplayHealth and SetDisplayMission only store state that later Display calls read, so their
 * effect appears on the next frame. The other methods each draw one separate screen inside their
 * own Begin/End pair, so none of them may be called while another batch is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrMazing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Misc;

namespace GarveLin.Norvitra.Awesome
{
    public class HUD : IDisposable
   {
        #region Attributes 
        private Texture2D _hudBar;
        private Texture2D _heroProgressBar;
        private Texture2D _aButton;
        private Texture2D _clearLevelTexture;
        private Texture2D _blood;
        private Texture2D _blood2;
        private Texture2D _loadingScreen; 
        private SpriteFont _sf;
       
        /// <summary>
        /// Vertical offset in pixels of the game-over blood overlay. The constructor replaces this
        /// start value with -1000, and DisplayFailGame moves it down by 1.2 on each call.
        /// </summary>
        private float _moveBlood = -768;
        private SpriteFont _sfLarge;
        private SpriteFont _sfExtraLarge;
        private SpriteFont _sfJumbo;
        private SpriteFont _sfLargeBold;
        private MissionData _missionData;
        private ContentManager content;
        private Animation player1Joy;
        private Animation player2Joy;
        private AnimationPlayer animationPlayer1;
        private AnimationPlayer animationPlayer2;
        /// <summary>
        /// Source rectangles on the backgroundItems sheet for each weapon icon. Display indexes
        /// this table with a hero's WeaponState, so a state with no entry here throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<WeaponState, Rectangle> _weaponTextures;
        /// <summary>
        /// Source rectangles for the enemy icon in the bottom-left panel, keyed by object type.
        /// BadGuy and BadGuyShooter share the same crop. A targeted enemy whose type is missing
        /// here makes Display throw.
        /// </summary>
        private Dictionary<ObjectType, Rectangle> _badGuyIconTextures;
        /// <summary>
        /// Enemy whose name and health the bottom-left panel shows. SetDisplayHealth sets it and
        /// every Display call reads it.
        /// </summary>
        private IGameObject2D _enemy;
        private GameTime _gameTime;
        /// <summary>
        /// Set at the end of Dispose(bool); once it is set, Display draws nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Counts DisplayFailGame calls while the blood is still sliding. It stops at 600 and also
        /// shifts the second blood image down by half its value.
        /// </summary>
        private int _moveBloodCount;
        /// <summary>
        /// Scores shown so far on the level-complete screen. They count up one point at a time
        /// toward DisplayManager.Scores, and only the constructor sets them to zero.
        /// </summary>
        private int heroCounter1;
        private int heroCounter2;
        /// <summary>
        /// Milliseconds gathered since each displayed score last rose; they are compared with the
        /// limits below.
        /// </summary>
        private int counterTimer1;
        private int counterTimer2;
        /// <summary>
        /// Becomes true after the first ShowLoading call, so the forced garbage collection runs
        /// once per HUD instance.
        /// </summary>
        private bool _hasCollect;
        /// <summary>
        /// Vertical lift in pixels for the celebrating heroes on the level-complete screen;
        /// bounceDown says whether the lift is currently shrinking.
        /// </summary>
        private int bounce;
        private bool bounceDown;
        /// <summary>
        /// Least number of milliseconds between one-point steps of the score count-up. With a loop
        /// at 60 frames per second, each frame adds about 16 ms, so the timer first passes 100 on
        /// the seventh frame (112 ms). The count then rises about nine points a second.
        /// </summary>
        private int counterTimer1Limit = 100;
        private int counterTimer2Limit = 100;
        #endregion
        
        #region Constructor

        public HUD(IServiceProvider service)
        {
            // Every asset below loads through this private ContentManager, so a single Unload call
            // in Dispose releases all of them together.
            content = new ContentManager(service, "Content");
            if (!disposed)
            {
                heroCounter1 = 0;
                heroCounter2 = 0;
                _sf = content.Load<SpriteFont>(@"Fonts\Miramonte");
                _sfLarge = content.Load<SpriteFont>(@"Fonts\MiramonteLarge");
                _sfExtraLarge = content.Load<SpriteFont>(@"Fonts\MiramonteExtraLarge");
                _sfJumbo = content.Load<SpriteFont>(@"Fonts\MiramonteJumbo");
                _sfLargeBold = content.Load<SpriteFont>(@"Fonts\MiramonteBold");
                _heroProgressBar = content.Load<Texture2D>(@"Textures\HeroProgressBar");
                _aButton = content.Load<Texture2D>(@"Textures\AButton");
                _clearLevelTexture = content.Load<Texture2D>(@"Textures\ClearLevel");
                // The crop tables are filled once here. The sheet they point into comes from
                // LevelController.BackgroundTextureData, not from this ContentManager.
                _weaponTextures = new Dictionary<WeaponState, Rectangle>();
                _weaponTextures.Add(WeaponState.Fists, new Rectangle(276, 164, 84, 82));
                _weaponTextures.Add(WeaponState.Grenade, new Rectangle(686, 787, 84, 82));
                _weaponTextures.Add(WeaponState.Gun, new Rectangle(686, 685, 84, 84));
                _weaponTextures.Add(WeaponState.Throw, new Rectangle(709, 889, 84, 82));
                // Starts the game-over blood 1000 px above the top edge; DisplayFailGame slides it
                // down from here.
                _moveBlood = -1000;
                _moveBloodCount = 0;
                _blood = content.Load<Texture2D>(@"Textures\Blood");
                _blood2 = content.Load<Texture2D>(@"Textures\Blood2");
                _badGuyIconTextures = new Dictionary<ObjectType, Rectangle>();
                _badGuyIconTextures.Add(ObjectType.BadGuy, new Rectangle(974, 839, 50, 50));
                _badGuyIconTextures.Add(ObjectType.BadGuyGrenader, new Rectangle(974, 890, 50, 50));
                _badGuyIconTextures.Add(ObjectType.BadGuyLazer, new Rectangle(972, 954, 50, 50));
                _badGuyIconTextures.Add(ObjectType.BadGuyShooter, new Rectangle(974, 839, 50, 50));
                _badGuyIconTextures.Add(ObjectType.BadGuyMissle, new Rectangle(973, 788, 50, 50));
                _badGuyIconTextures.Add(ObjectType.Boss, new Rectangle(973, 732, 50, 50));
                _badGuyIconTextures.Add(ObjectType.BadGuyDuplicator, new Rectangle(975, 624, 50, 50));
                _badGuyIconTextures.Add(ObjectType.MiniBoss, new Rectangle(974, 670, 50, 50));
                // Both celebration animations start playing at once, so DisplayFinished can draw
                // them with no further setup.
                player1Joy = new Animation(content.Load<Texture2D>(@"Textures\HeroJoySet"), 0.15f, true, 250);
                player2Joy = new Animation(content.Load<Texture2D>(@"Textures\Hero2JoySet"), 0.15f, true, 250);
                animationPlayer1 = new AnimationPlayer();
                animationPlayer1.PlayAnimation(player1Joy);
                animationPlayer2 = new AnimationPlayer();
                animationPlayer2.PlayAnimation(player2Joy);
                bounceDown = false;
                bounce = 0;
                _hasCollect = false;
                _loadingScreen = content.Load<Texture2D>(@"Menu\LoadingScreen");
            }
        }
        /// <summary>
        /// On the finalizer path, Dispose(false) skips the managed cleanup and only marks the
        /// instance disposed.
        /// </summary>
        ~HUD()
        {
            Dispose(false);
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Releases the managed resources once; a second call finds disposed set and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// With disposing true, this drops the asset references, empties both lookup tables and
        /// unloads the ContentManager, which disposes the textures and fonts it loaded. The flag is
        /// set on either path, so Display stops drawing afterwards.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    _hudBar = null;
                    _heroProgressBar = null;
                    _aButton = null;
                    _clearLevelTexture = null;
                    _blood = null;
                    _blood2 = null;
                    _sfLarge = null;
                    _sfExtraLarge = null;
                    _sfJumbo = null;
                    _missionData = null;
                    _weaponTextures.Clear();
                    _weaponTextures = null;
                    _badGuyIconTextures.Clear();
                    _badGuyIconTextures = null;
                    content.Unload();

                }
            }
            disposed = true;
        }
        #endregion
        /// <summary>
        /// Draws the whole in-game overlay in one deferred batch. lives and DisplayManager.Scores
        /// must hold a "hero" key, and also a "hero2" key when hasTwoPlayers is true and hero2 is
        /// not null; a missing key throws. hero2 is read only under that condition, so it may be
        /// null in one-player games.
        /// </summary>
        public void Display(String title, String score, IGameObject2D hero, IGameObject2D hero2, Int32 badGuysLeft, Dictionary<String, Int32> lives, bool hasTwoPlayers)
        {
            if (!disposed)
            {
                // Corner elements are offset from the viewport's TitleSafeArea, so they sit inside
                // that area rather than at the raw screen edge.
                Rectangle TitleSafeRectangle = Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea;
                // NonPremultiplied blending lets the alpha values in the tint colors below (190,
                // 220, 200) fade the sprites.
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
               
                 //  Left health bar 
                DisplayManager.SpriteBatch.Draw(
                    _heroProgressBar,
                    new Rectangle( TitleSafeRectangle.Left+72, TitleSafeRectangle.Top, (int)(_heroProgressBar.Width * 0.8f * (hero.DisplayHealth / 100)), _heroProgressBar.Height),
                    new Color(255, 255, 255, 190));

                //  Right health bar 
                if (hasTwoPlayers && hero2 != null)
                {
                    // The x expression reduces to viewport width minus 72, minus the bar width,
                    // minus TitleSafeArea.Left. That keeps the bar's right end fixed while it
                    // shrinks toward it, mirroring the left bar. For example, with a 250 px
                    // texture at full health the bar is 200 px wide and starts at Width - 272 -
                    // Left.
                    DisplayManager.SpriteBatch.Draw(
                        _heroProgressBar,
                        new Rectangle( (int)(Game1.Graphics.GraphicsDevice.Viewport.Width - (72 +((_heroProgressBar.Width * 0.8f) - (_heroProgressBar.Width * 0.8f * (1-(hero2.DisplayHealth / 100) )))) - TitleSafeRectangle.Left), TitleSafeRectangle.Top, (int)(_heroProgressBar.Width * 0.8f * (hero2.DisplayHealth / 100)), _heroProgressBar.Height),
                        new Color(255, 255, 255, 190));
                }

                //  Left Hero
                if (DisplayManager.PlayerMapping.ContainsKey("hero") && DisplayManager.PlayerMapping["hero"].Contains("hero2"))
                {
                    // When the "hero" mapping contains "hero2", the 76x90 portrait crop is drawn;
                    // otherwise the 83x84 crop is drawn. The right side repeats this test for
                    // "hero2".
                    DisplayManager.SpriteBatch.Draw(
                        LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"],
                        new Vector2(TitleSafeRectangle.Left, TitleSafeRectangle.Top),
                        new Rectangle(1, 255, 76, 90),
                        new Color(255, 255, 255, 220),
                        0f,
                        Vector2.Zero,
                        1f,
                        SpriteEffects.None,
                        0f);
                }
                else
                {
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"],
                        new Vector2(TitleSafeRectangle.Left, TitleSafeRectangle.Top),
                        new Rectangle(75, 261, 83, 84),
                        new Color(255, 255, 255, 220),
                        0f,
                        Vector2.Zero,
                        1f,
                        SpriteEffects.None,
                        0f);
                }

                // Red while enemies remain; it turns lime green once badGuysLeft reaches zero.
                Color textColor = Color.Red;
                if (badGuysLeft == 0)
                {
                    textColor = Color.LimeGreen;
                }


                //  Hero extra lives
                Util.DrawShadowText(
                    ref DisplayManager.SpriteBatch,
                    ref _sfJumbo,
                    "x " + lives["hero"],
                    new Vector2(TitleSafeRectangle.Left + 55, TitleSafeRectangle.Top + 35),
                    Color.Black,
                    Color.LimeGreen,
                    1f,
                    Vector2.Zero);

                //  Score
                Util.DrawShadowText(
                    ref DisplayManager.SpriteBatch,
                    ref _sfLargeBold,
                    "SCORE: " + DisplayManager.Scores["hero"],
                    new Vector2(TitleSafeRectangle.Left + 132, TitleSafeRectangle.Top + 50),
                    Color.Black,
                    Color.White,
                    1f,
                    Vector2.Zero);

                //  Draw Weapon state
                DisplayManager.SpriteBatch.Draw(
                        LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"],
                        new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 60 - _weaponTextures[hero.WeaponState].Width, TitleSafeRectangle.Top),
                        _weaponTextures[hero.WeaponState],
                        new Color(255, 255, 255, 255),
                        0f,
                        Vector2.Zero,
                        1f,
                        SpriteEffects.None,
                        0f);

                //  Health count
                Util.DrawShadowText(
                    ref DisplayManager.SpriteBatch,
                    ref _sfLarge,
                     hero.DisplayHealth + "%",
                    new Vector2(TitleSafeRectangle.Left + 150, TitleSafeRectangle.Top + 10),
                    Color.Black,
                    Color.White,
                    1f,
                    Vector2.Zero);

                //  Level title
                Util.DrawShadowText(
                    ref DisplayManager.SpriteBatch,
                    ref _sfLargeBold,
                    title,
                    new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - _sfLarge.MeasureString(title).X / 2 + 15, TitleSafeRectangle.Top + 50),
                    Color.Black,
                    Color.White,
                    1f,
                    Vector2.Zero);

                //  Badguys left
                Util.DrawShadowText(
                    ref DisplayManager.SpriteBatch,
                    ref _sfLarge,
                        badGuysLeft + " Left",
                    new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - _sfLarge.MeasureString(badGuysLeft + " Left").X / 2, TitleSafeRectangle.Top + 70),
                    Color.Black,
                    textColor,
                    1f,
                    Vector2.Zero);

                // The ammo count shows only when GetAmmoLeft is positive; zero or a negative value
                // hides it.
                if (hero.GetAmmoLeft() > 0)
                {
                    Util.DrawShadowText(
                        ref DisplayManager.SpriteBatch, 
                        ref _sfLarge, 
                        hero.GetAmmoLeft().ToString(), 
                        new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 80, TitleSafeRectangle.Top + 25), Color.Black, Color.Yellow, 1f, Vector2.Zero);
                }

                if (hasTwoPlayers && hero2 != null)
                {
                    //  Draw Weapon state
                    DisplayManager.SpriteBatch.Draw(
                            LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"],
                            new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 30 + _weaponTextures[hero2.WeaponState].Width, TitleSafeRectangle.Top),
                            _weaponTextures[hero2.WeaponState],
                            new Color(255, 255, 255, 255),
                            0f,
                            Vector2.Zero,
                            1f,
                            SpriteEffects.FlipHorizontally,
                            0f);




                    //  Health count
                    Util.DrawShadowText(
                        ref DisplayManager.SpriteBatch,
                        ref _sfLarge,
                        hero2.DisplayHealth + "%",
                        new Vector2(TitleSafeRectangle.Right - 210, TitleSafeRectangle.Top + 10),
                        Color.Black,
                        Color.White,
                        1f,
                        Vector2.Zero);

                        //  Weapon used count

                        if (hero2.GetAmmoLeft() > 0)
                        {
                            Util.DrawShadowText(
                                ref DisplayManager.SpriteBatch, 
                                ref _sfLarge,
                                hero2.GetAmmoLeft().ToString(),
                                new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 + 80, TitleSafeRectangle.Top + 25), Color.Black, Color.Yellow, 1f, Vector2.Zero);
                            
                        }
                    // The x offsets (76 and 83) equal the crop widths, so either flipped portrait
                    // ends exactly at TitleSafeArea.Right.
                    if (DisplayManager.PlayerMapping.ContainsKey("hero2") && DisplayManager.PlayerMapping["hero2"].Contains("hero2"))
                    {
                        //  Right Hero
                        DisplayManager.SpriteBatch.Draw(
                            LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"],
                            new Vector2(TitleSafeRectangle.Right - 76, TitleSafeRectangle.Top),
                            new Rectangle(1, 255, 76, 90),
                            new Color(255, 255, 255, 220),
                            0f,
                            Vector2.Zero,
                            1f,
                            SpriteEffects.FlipHorizontally,
                            0f);

                    }
                    else
                    {
                        DisplayManager.SpriteBatch.Draw(
                            LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"],
                            new Vector2(TitleSafeRectangle.Right - 83, TitleSafeRectangle.Top),
                            new Rectangle(75, 261, 83, 84),
                            new Color(255, 255, 255, 220),
                            0f,
                            Vector2.Zero,
                            1f,
                            SpriteEffects.FlipHorizontally,
                            0f);

                    }

                    //  Score
                    Util.DrawShadowText(
                        ref DisplayManager.SpriteBatch,
                        ref _sfLargeBold,
                        "SCORE: " + DisplayManager.Scores["hero2"],
                        new Vector2(TitleSafeRectangle.Right - 152 - _sfLargeBold.MeasureString("SCORE: " + DisplayManager.Scores["hero2"]).X, TitleSafeRectangle.Top + 50),
                        Color.Black,
                        Color.White,
                        1f,
                        Vector2.Zero);

                    //  Hero2 extra lives
                    Util.DrawShadowText(
                        ref DisplayManager.SpriteBatch,
                        ref _sfJumbo,
                        lives["hero2"] + " x",
                        new Vector2(TitleSafeRectangle.Right - 65 - 55, TitleSafeRectangle.Top + 35),
                        Color.Black,
                        Color.LimeGreen,
                        1f,
                        Vector2.Zero);
                  

                 }

                // The enemy panel appears only for a stored enemy with settings, a non-empty
                // DisplayName and DisplayHealth of at least zero. Throwable items and Interaction
                // objects are left out. Its type must also be a key of _badGuyIconTextures for the
                // icon lookup below.
                if (_enemy != null && _enemy.ObjectSettings  != null && !string.IsNullOrEmpty(_enemy.ObjectSettings.DisplayName) && _enemy.DisplayHealth>=0 && !Settings.IsThrowableItem(_enemy.ObjectSettings.Type) && _enemy.ObjectSettings.Type != ObjectType.Interaction)
                {
                    //  Left Dialog
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle(TitleSafeRectangle.Left + 45, Game1.Graphics.GraphicsDevice.Viewport.Height- (TitleSafeRectangle.Top + 115), 50, 50), new Rectangle(504, 409, 1, 1), new Color(255, 255, 255, 255));
                    // The name sits 65 px right of the 50x50 icon square, which starts at Left+45,
                    // and is measured up from the bottom edge.
                    DisplayManager.SpriteBatch.DrawString(_sf, _enemy.ObjectSettings.DisplayName, new Vector2(TitleSafeRectangle.Left+110, Game1.Graphics.GraphicsDevice.Viewport.Height - (TitleSafeRectangle.Top + 100)), Color.White);
                    // The icon is drawn at its crop's own size over a white square stretched from
                    // one texel of the sheet.
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle(TitleSafeRectangle.Left + 45, Game1.Graphics.GraphicsDevice.Viewport.Height - (TitleSafeRectangle.Top + 115), _badGuyIconTextures[_enemy.ObjectSettings.Type].Width, _badGuyIconTextures[_enemy.ObjectSettings.Type].Height), _badGuyIconTextures[_enemy.ObjectSettings.Type], new Color(255, 255, 255, 200));

                    // A translucent 310x35 backdrop under the health bar, starting at Left+45 and
                    // ending at Left+355.
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle(TitleSafeRectangle.Left + 45, Game1.Graphics.GraphicsDevice.Viewport.Height - (TitleSafeRectangle.Top + 65), 310, 35), new Rectangle(504, 409, 1, 1), new Color(0, 0, 0, 120));
                    // The cast applies to DisplayHealth before the multiply, so each health point
                    // is 3 px. At 100 health the bar runs from Left+50 to Left+350, leaving a 5 px
                    // border inside the backdrop on every side.
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle(TitleSafeRectangle.Left + 50, Game1.Graphics.GraphicsDevice.Viewport.Height - (TitleSafeRectangle.Top + 60), (int)_enemy.DisplayHealth*3, 25), new Rectangle(504, 409, 1, 1), new Color(200, 200, 200, 200));
                }

                // Mission text shows only when SetDisplayMission has stored data with non-empty
                // text.
                if (_missionData != null && !string.IsNullOrEmpty(_missionData.MissionText) )
                {
                    // The dialog stays on screen on every frame while IsViewed is false. This
                    // class never sets IsViewed, so whatever dismisses the dialog must change it
                    // on the MissionData.
                    if (!_missionData.IsViewed)
                    {
                        //  Left Dialog
                        DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle(10, 100, Game1.Graphics.GraphicsDevice.Viewport.Width - 20, 150), new Rectangle(504, 409, 1, 1), new Color(255, 255, 255, 200));
                        //  Left Face
                        DisplayManager.SpriteBatch.Draw(_missionData.face, new Rectangle(10, 100, 150, 150), new Color(255, 255, 255, 255));
                        //  Left Face String
                        DisplayManager.SpriteBatch.DrawString(_sf, _missionData.MissionText, new Vector2(240, 125), Color.White);
                    }

                }
                // Closes the batch opened above. The disposed check skips Begin and End together,
                // so they stay paired.
                DisplayManager.SpriteBatch.End();
               
            }
        }
        /// <summary>
        /// Only stores the mission for the next Display call; passing null hides the dialog.
        /// </summary>
        public void SetDisplayMission(MissionData missionData, GameTime gameTime)
        {
           
                _missionData = missionData;
                _gameTime = gameTime;

           
        }
        
        /// <summary>
        /// Draws info as white text over a translucent black strip 100 px tall. The strip starts 80
        /// px below the vertical center and spans the width less 10 px on each side. The text is
        /// neither wrapped nor measured.
        /// </summary>
        public void DisplayString(String info)
        {
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle(10, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 80, (Game1.Graphics.GraphicsDevice.Viewport.Width - 20), 100), new Rectangle(504, 409, 1, 1), new Color(0, 0, 0, 128));
            DisplayManager.SpriteBatch.DrawString(_sf, info, new Vector2(10, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 85), Color.White);
            DisplayManager.SpriteBatch.End();
        }
        /// <summary>
        /// Dims the whole screen with a half-transparent black layer, then shows the failure title
        /// and remaining continues. An A-button prompt follows. This method does not check the
        /// disposed flag, so it must only run before Dispose.
        /// </summary>
        public void DisplayFail(int continues)
        {
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), new Rectangle(504, 409, 1, 1), new Color(0, 0, 0, 128));
            DisplayManager.SpriteBatch.DrawString(_sfExtraLarge, "YOU FAILED!", new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left+50, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 85), Color.Red);
            DisplayManager.SpriteBatch.DrawString(_sfLarge, "Coninues Left: " + continues, new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left+50, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) - 85), Color.White);
            // The button texture is placed at the measured width of "Press " past the text start.
            // The run of spaces in the prompt below leaves the gap it fills.
            DisplayManager.SpriteBatch.Draw(_aButton, new Rectangle(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left+55 + (int)_sf.MeasureString("Press ").X, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 125, _aButton.Width, _aButton.Height), new Color(255, 255, 255, 200));
            DisplayManager.SpriteBatch.DrawString(_sf, "Press        to Continue", new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left+55, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 125), Color.White);
            DisplayManager.SpriteBatch.End(); 
                    
        }
        /// <summary>
        /// Plays the game-over animation one step per call. Both blood images slide down until 600
        /// calls have passed, then the message and restart prompt appear. Nothing resets the slide,
        /// so later calls show the final frame at once.
        /// </summary>
        public void DisplayFailGame(GameTime gameTime)
        {
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            DisplayManager.SpriteBatch.Draw(_blood, new Rectangle(0, (int)_moveBlood, Game1.Graphics.GraphicsDevice.Viewport.Width, _blood.Height), Color.White);
            // The second image moves faster by half the call count, using integer division. After
            // 600 calls the first image sits at y = -1000 + 720 = -280, and the second at -280 +
            // 300 = 20.
            DisplayManager.SpriteBatch.Draw(_blood2, new Rectangle(Game1.Graphics.GraphicsDevice.Viewport.Width / 2, (int)(_moveBlood + (_moveBloodCount / 2)), _blood2.Width, _blood2.Height), Color.White);
            // The slide stops after 600 steps, and only then is the message drawn.
            if (_moveBloodCount < 600)
            {
                _moveBlood+= 1.2f;
                _moveBloodCount++;
            }
            else
            {
                DisplayManager.SpriteBatch.DrawString(_sfExtraLarge, "Humanity is Enslaved!", new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left+50, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 85), Color.White);
                DisplayManager.SpriteBatch.Draw(_aButton, new Rectangle(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left+55 + (int)_sf.MeasureString("Press ").X, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 125, _aButton.Width, _aButton.Height), new Color(255, 255, 255, 200));
                DisplayManager.SpriteBatch.DrawString(_sf, "Press        to Start Over", new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left+55, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 125), Color.White);
            }
            DisplayManager.SpriteBatch.End();
        }

        /// <summary>
        /// Fills the viewport with the loading image. The first call on each instance also forces a
        /// garbage collection before drawing.
        /// </summary>
        public void ShowLoading()
        {
            if (!_hasCollect)
            {
                GC.Collect();
                _hasCollect = true;
            }
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            DisplayManager.SpriteBatch.Draw(_loadingScreen, new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
            DisplayManager.SpriteBatch.End();

            
        }

        /// <summary>
        /// Draws the level-complete screen and advances its animations by one step per call.
        /// isDisplayed becomes true once player one's shown score has caught up, and the caller can
        /// read it back to know the prompt is up. The counters keep their values between calls.
        /// </summary>
        public void DisplayFinished(bool hasTwoPlayers, GameTime gameTime, ref bool isDisplayed)
        {
            // The lift moves 3 px per call and reverses once it reaches 100 or more, or 0 or less.
            // Starting from 0 it climbs to 102 over 34 calls, then falls back to 0 over 34 more.
            // The heroes therefore move between y = 575 and y = 473.
            if (bounceDown)
            {
                bounce -= 3;
            }
            else
            {
                bounce += 3;
            }

            if (bounce >= 100 || bounce <= 0)
                bounceDown = !bounceDown;

            // Both timers gather every call, even when the score count is already finished.
            counterTimer1 += gameTime.ElapsedGameTime.Milliseconds;
            counterTimer2 += gameTime.ElapsedGameTime.Milliseconds;
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle(0, 0, Game1.Graphics.GraphicsDevice.Viewport.Width, Game1.Graphics.GraphicsDevice.Viewport.Height), new Rectangle(504, 409, 1, 1), new Color(0, 0, 0, 128));

            // The origin is half the measured text size, so the title is centered on x = Width/2,
            // y = 85.
            Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sfExtraLarge, "LEVEL COMPLETE!", new Vector2
                (Game1.Graphics.GraphicsDevice.Viewport.Width / 2, 85),
                Color.Red,
                Color.White,
                1f,
                new Vector2(_sfExtraLarge.MeasureString("LEVEL COMPLETE!").X / 2, _sfExtraLarge.MeasureString("LEVEL COMPLETE!").Y / 2)
                );

            if (hasTwoPlayers)
            {

                Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sfLarge, "High Score:", new Vector2
                    (Game1.Graphics.GraphicsDevice.Viewport.Width / 2 -_sfLarge.MeasureString("High Score:").X, 105),
                    Color.Black,
                    Color.White,
                    1f,
                    new Vector2(0, 0)
                    
                    );

                // Player 1 wins unless player two's score is higher; equal scores print "Both".
                String highScoreLabel = "Player 1";
                if (DisplayManager.Scores["hero"] < DisplayManager.Scores["hero2"])
                    highScoreLabel = "Player 2";
                if (DisplayManager.Scores["hero"] == DisplayManager.Scores["hero2"])
                    highScoreLabel = "Both";

                Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sfLarge, highScoreLabel, new Vector2
                    (Game1.Graphics.GraphicsDevice.Viewport.Width / 2 + 5, 105),
                    Color.Black,
                    Color.Yellow,
                    1f,
                    new Vector2(0, 0)
                    
                    );
            }

            animationPlayer1.Draw(gameTime, DisplayManager.SpriteBatch, new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 50, 575 - bounce), SpriteEffects.None);
            animationPlayer2.Draw(gameTime, DisplayManager.SpriteBatch, new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 + 50, 575 - bounce), SpriteEffects.None);
            // Once more than counterTimer1Limit ms have built up, the shown score rises by exactly
            // one and the timer restarts. A score of 30 therefore takes 30 such intervals to count
            // up.
            if (counterTimer1 > counterTimer1Limit)
            {
                if (heroCounter1 < DisplayManager.Scores["hero"])
                {
                    heroCounter1++;
                    counterTimer1 = 0;
                }
            }
            DisplayManager.SpriteBatch.DrawString(_sfLarge, "Player 1 Score: " + heroCounter1, new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - _sfLarge.MeasureString("Player 1 Score: " + heroCounter1).X / 2, 540), Color.LightGreen);
            if (hasTwoPlayers)
            {
                if (counterTimer2 > counterTimer2Limit)
                {
                    if (heroCounter2 < DisplayManager.Scores["hero2"])
                    {
                        heroCounter2++;
                        counterTimer2 = 0;
                    }
                }

                DisplayManager.SpriteBatch.DrawString(_sfLarge, "Player 2 Score: " + heroCounter2, new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - _sfLarge.MeasureString("Player 2 Score: " + heroCounter2).X / 2, 590), Color.LightBlue);
            }

            // Only player one's count decides when the prompt appears, and a score of 0 shows it
            // on the first call. isDisplayed is never set back to false here.
            if (heroCounter1 == DisplayManager.Scores["hero"])
                isDisplayed = true;

            if (isDisplayed)
            {
                DisplayManager.SpriteBatch.DrawString(_sf, "Press       to Continue", new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left + 55, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 125), Color.White);
                DisplayManager.SpriteBatch.Draw(_aButton, new Rectangle(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left + 55 + (int)_sf.MeasureString("Press ").X, (Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 125, _aButton.Width, _aButton.Height), new Color(255, 255, 255, 200));
            }
            DisplayManager.SpriteBatch.End(); 

        }
        /// <summary>
        /// Draws the clear-level badge 125 px right of and above the screen center for a single
        /// frame; the caller must call it on each frame the badge should show.
        /// </summary>
        public void SetDisplayDestroyAll()
        {
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            DisplayManager.SpriteBatch.Draw(_clearLevelTexture, new Rectangle(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 + 125, Game1.Graphics.GraphicsDevice.Viewport.Height / 2 - 125, _clearLevelTexture.Width, _clearLevelTexture.Height), new Color(255, 255, 255, 200));
            DisplayManager.SpriteBatch.End();
        }
        /// <summary>
        /// Stores the enemy that Display's bottom-left panel shows until another call replaces it;
        /// passing null hides the panel.
        /// </summary>
        public void SetDisplayHealth(string name, IGameObject2D enemy)
        {
            _enemy = enemy;
        }
     }

}
