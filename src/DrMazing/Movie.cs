using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Misc;
using DrMazing.Input;
using GarveLin.Norvitra.Awesome;

namespace DrMazing
{
    /// <summary>
    /// The story shown before each level, read from that level's Movie.csv. The items play one
    /// after another, each for its Counter seconds, and A skips to the next one. When they are done
    /// the level starts; at Settings.MaxLevel the game is over and the menu returns with the
    /// credits rolling.
    /// </summary>
    public class Movie : Screen
    {
        #region Variables
        private int _timeDiffSize = 250;
        private List<MovieItem> _movieItems = new List<MovieItem>();
        private int _current;
        private bool _isFinished;
        private SpriteFont _sf, _sf18, _sfLarge, _sfExtraLarge, _sfJumbo;
        private Texture2D _backgroundItems;
        private Texture2D _image;
        #endregion
        #region internal members
        ContentManager content;
        #endregion
        #region Methods
        /// <summary>
        /// Loads the fonts and the level's movie items.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(DisplayManager.Game.Services, "Content");
            }

            _sf = content.Load<SpriteFont>(@"Fonts\Miramonte");
            _sf18 = content.Load<SpriteFont>(@"Fonts\Miramonte18");
            _sfLarge = content.Load<SpriteFont>(@"Fonts\MiramonteLarge");
            _sfExtraLarge = content.Load<SpriteFont>(@"Fonts\MiramonteExtraLarge");
            _sfJumbo = content.Load<SpriteFont>(@"Fonts\MiramonteJumbo");
            // One white texel of the sheet is stretched over the screen for the fades.
            _backgroundItems = content.Load<Texture2D>(@"BackgroundObjects\backgroundItems");
            ReadMovieData();
            _current = -1;
            NextItem();
            DisplayManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Reads one item per row; a missing or empty file shows nothing and goes on.
        /// </summary>
        public void ReadMovieData()
        {
            try
            {
                using (CSVReader c = new CSVReader(content.RootDirectory + "\\LevelData\\Level" + DisplayManager.level + "\\Movie.csv"))
                {
                    string[] row;
                    while ((row = c.GetCSVLine()) != null)
                    {
                        MovieItem item = new MovieItem();
                        item.Read(row);
                        _movieItems.Add(item);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Moves to the next item and loads its texture; past the last item the movie ends.
        /// </summary>
        private void NextItem()
        {
            _current++;
            _image = null;
            if (_current >= _movieItems.Count)
            {
                _isFinished = true;
                return;
            }
            if (!String.IsNullOrEmpty(_movieItems[_current].TextureName))
            {
                _image = content.Load<Texture2D>(_movieItems[_current].TextureName);
            }
        }

        /// <summary>
        /// Below the last level the level starts, as the continue path of LevelController does.
        /// After it the game is reset as Quit Current Game does and the menu rolls the credits.
        /// </summary>
        private void EndMovie()
        {
            if (DisplayManager.level < Settings.MaxLevel)
            {
                DisplayManager._levelController = new LevelController(DisplayManager.level);
                DisplayManager._levelController.SetLives(DrMazing.DisplayManager.LivesMapping);
                Loading.Reset();
                Loading.Load(DisplayManager, true, true, DisplayManager._levelController);
            }
            else
            {
                DrMazing.DisplayManager.PlayerMapping["hero"] = "CharacterAnimations\\heroAnimations";
                DrMazing.DisplayManager.PlayerMapping["hero2"] = "CharacterAnimations\\hero2Animations";
                DrMazing.DisplayManager.Scores["hero"] = 0;
                DrMazing.DisplayManager.Scores["hero2"] = 0;
                DisplayManager.level = 1;
                DrMazing.DisplayManager.LivesMapping["hero"] = Settings.MaxLives;
                DrMazing.DisplayManager.LivesMapping["hero2"] = Settings.MaxLives;
                DisplayManager._continues = Settings.MaxContinues;
                DisplayManager.ManagingPause = "hero";
                Menu menu = new Menu();
                menu.SetStart();
                menu.QueueCredits();
                Loading.Reset();
                Loading.Load(DisplayManager, false, false, menu);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (_isFinished)
            {
                if (!IsExiting)
                {
                    EndMovie();
                }
                return;
            }

            MovieItem item = _movieItems[_current];
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            item.FrameCounter += elapsed;
            // Grow rates in scale per second, from the title card down to the slowest.
            switch (item.ImageType)
            {
                case ImageDisplayType.GrowTitle:
                    item.ScaleSize += 0.5f * elapsed;
                    break;
                case ImageDisplayType.Grow:
                    item.ScaleSize += 0.2f * elapsed;
                    break;
                case ImageDisplayType.GrowSlow:
                    item.ScaleSize += 0.08f * elapsed;
                    break;
                case ImageDisplayType.GrowFreakinSlow:
                    item.ScaleSize += 0.02f * elapsed;
                    break;
                case ImageDisplayType.FadeIn:
                    // The black cover clears over the item's time; FadeOut and FadeWhiteOut
                    // cover the picture instead.
                    item.FadeCount = MathHelper.Clamp(item.FadeCount - 255 * elapsed / (float)item.Counter, 0, 255);
                    break;
                case ImageDisplayType.FadeOut:
                case ImageDisplayType.FadeWhiteOut:
                    item.FadeCount = MathHelper.Clamp(item.FadeCount + 255 * elapsed / (float)item.Counter, 0, 255);
                    break;
            }
            switch (item.TextType)
            {
                case TextDisplayType.GrowTitle:
                    item.TextScaleSize += 0.5f * elapsed;
                    break;
                case TextDisplayType.Grow:
                    item.TextScaleSize += 0.2f * elapsed;
                    break;
                case TextDisplayType.GrowSlow:
                    item.TextScaleSize += 0.08f * elapsed;
                    break;
                case TextDisplayType.Fade:
                    item.Color = Color.White * MathHelper.Clamp((float)(item.FrameCounter / item.Counter), 0, 1);
                    break;
            }
            if (item.FrameCounter >= item.Counter)
            {
                NextItem();
            }
        }

        /// <summary>
        /// A skips to the next item; a missing pad puts the unplugged screen on top.
        /// </summary>
        public override void HandleInput(GameTime gameTime)
        {
            if (IsActive && !_isFinished)
            {
                if (!GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause]).IsConnected)
                {
                    DisplayManager.AddScreen(new ControllerUnplugged());
                }
                else
                {
                    TimeSpan diffTime = DateTime.Now.Subtract(DrMazing.DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause]);
                    if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputSettings.Jump &&
                        diffTime.TotalMilliseconds > _timeDiffSize)
                    {
                        DrMazing.DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
                        NextItem();
                    }
                }
            }
            base.HandleInput(gameTime);
        }

        /// <summary>
        /// Picks the font by a plain size-to-font mapping.
        /// </summary>
        private SpriteFont FontFor(int fontSize)
        {
            if (fontSize <= 14)
                return _sf;
            if (fontSize <= 18)
                return _sf18;
            if (fontSize <= 32)
                return _sfLarge;
            if (fontSize <= 48)
                return _sfExtraLarge;
            return _sfJumbo;
        }

        public override void Draw(GameTime gameTime)
        {
            DisplayManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0f, 0);
            if (_isFinished)
                return;

            MovieItem item = _movieItems[_current];
            Viewport viewport = Game1.Graphics.GraphicsDevice.Viewport;
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            if (_image != null)
            {
                // A centred picture sits in the middle of the screen; a left one starts at X,Y.
                Vector2 origin = item.ImageAlign == ImageAlignment.Center ? new Vector2(_image.Width / 2, _image.Height / 2) : Vector2.Zero;
                Vector2 position = item.ImageAlign == ImageAlignment.Center ? new Vector2(viewport.Width / 2, viewport.Height / 2) : new Vector2(item.X, item.Y);
                if (item.ImageType == ImageDisplayType.Blur)
                {
                    // Blur draws faint copies a few pixels to each side of the picture.
                    for (int i = -2; i <= 2; i++)
                    {
                        DisplayManager.SpriteBatch.Draw(_image, position + new Vector2(i * 4, 0), null, Color.White * 0.3f,
                            item.Rotation, origin, item.ScaleSize, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    DisplayManager.SpriteBatch.Draw(_image, position, null, Color.White,
                        item.Rotation, origin, item.ScaleSize, SpriteEffects.None, 0);
                }
            }
            if (!String.IsNullOrEmpty(item.Text))
            {
                SpriteFont font = FontFor(item.FontSize);
                // Centred text is centred on the screen's width at its Y; left text starts at X,Y.
                Vector2 origin = item.TextAlign == TextAlignment.Center ? font.MeasureString(item.Text) / 2 : Vector2.Zero;
                Vector2 position = item.TextAlign == TextAlignment.Center ? new Vector2(viewport.Width / 2, item.Y) : new Vector2(item.X, item.Y);
                Util.DrawShadowText(ref DrMazing.DisplayManager.SpriteBatch, ref font, item.Text, position,
                    Color.Black * (item.Color.A / 255f), item.Color, item.TextScaleSize, origin);
            }
            if (item.FadeCount > 0)
            {
                Color cover = item.ImageType == ImageDisplayType.FadeWhiteOut ? Color.White : Color.Black;
                DisplayManager.SpriteBatch.Draw(_backgroundItems, new Rectangle(0, 0, viewport.Width, viewport.Height),
                    new Rectangle(504, 409, 1, 1), new Color(cover.R, cover.G, cover.B, (int)item.FadeCount));
            }
            DisplayManager.SpriteBatch.End();
        }

        public override void UnloadContent()
        {
            content.Unload();
            _image = null;
        }
        #endregion
    }
}
