/*
 * Shows the credits screen: a rotating wormhole background, two falling heroes that pulse in size,
 * and credit lines read from a CSV file that scroll upward and loop. LoadContent loads the assets
 * into the screen's own ContentManager, places the scroll start below the viewport and fills
 * _creditItems. Update then advances rotation, scroll position and scale each frame. Draw paints
 * the background, the heroes, every credit row at 40-pixel spacing and an exit icon. HandleInput
 * sets IsExiting when Start is pressed after a debounce interval, and UnloadContent releases the
 * assets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Misc;
using DrMazing;
using DrMazing.Input;

namespace GarveLin.Norvitra.Awesome
{
	/// <summary>
	/// Scrolling credits screen, left with the start button.
	/// </summary>
	public class Credits : Screen
	{
		#region Variables
		// amount of time in the milisecond that you have to be pressing in the button before it sends it
		private int _timeDiffSize = 250;
		/// <summary>
		/// _sf is the default font, _sfLarge serves rows with IsLargeFont 1 and _sfItalic serves
		/// rows with IsLargeFont 2.
		/// </summary>
		private SpriteFont _sf, _sfLarge, _sfItalic;
		/// <summary>
		/// Used only as a divisor in Update. At a 16.67 ms frame, scale moves by 16.67 / 2000 / 2 ≈
		/// 0.0042 per frame.
		/// </summary>
		private TimeSpan fadeIn = TimeSpan.FromSeconds(2);
		private Texture2D _background;
		private List<CreditItem> _creditItems = new List<CreditItem>();
		/// <summary>
		/// The angle is in radians, as SpriteBatch.Draw expects. It is wrapped modulo 360.
		/// </summary>
		private float rotate;
		/// <summary>
		/// When true, the heroes shrink each frame; when false, they grow.
		/// </summary>
		private bool _toggleScale;
		private Texture2D _heroFalling;
		private Texture2D _hero2Falling;
		private Texture2D _singlePixelTexture;
		private Texture2D _exit;
		/// <summary>
		/// This is the y of the first credit row. Row i is drawn at yPosition + 40 * i.
		/// </summary>
		private float yPosition;
		private bool isMusicPlaying;
		private float scale = 1.0f;
		/// <summary>
		/// Reloaded in Draw for every image row, so it holds whichever image was loaded last.
		/// </summary>
		private Texture2D _albumCover;
		#endregion
		#region internal members
		/// <summary>
		/// Created once and reused across LoadContent calls, then released in UnloadContent.
		/// </summary>
		ContentManager content;
		#endregion
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public Credits()
			: base()
		{
		}
		#endregion
		#region Methods
		/// <summary>
		/// Load the graphics and sounds for the screen.
		/// </summary>
		public override void LoadContent()
		{
			if (content == null)
			{
				content = new ContentManager(DisplayManager.Game.Services, "Content");
			}

			_background = content.Load<Texture2D>(@"Textures\wormhole");
			_sf = content.Load<SpriteFont>(@"Fonts\Miramonte18");
			_sfLarge = content.Load<SpriteFont>(@"Fonts\MiramonteLarge");
			_sfItalic = content.Load<SpriteFont>(@"Fonts\MiramonteItalicBold");
			_singlePixelTexture = content.Load<Texture2D>(@"Textures\grey");
			_heroFalling = content.Load<Texture2D>(@"Textures\heroFallingSmall");
			_hero2Falling = content.Load<Texture2D>(@"Textures\hero2fall");
			_exit = content.Load<Texture2D>(@"Textures\Exit");


			_toggleScale = false;
			// Starting 50 pixels below the viewport makes the first row scroll in from off screen.
			yPosition = Game1.Graphics.GraphicsDevice.Viewport.Height + 50;
			isMusicPlaying = false;
			// Rows are appended to _creditItems without clearing the list first.
			ReadCreditData();
			// Resets elapsed time so the first Update does not count the time spent loading.
			DisplayManager.Game.ResetElapsedTime();

		}
		public void ReadCreditData()
		{
			try
			{
				// Each CSV row becomes one CreditItem via CreditItem.Read. Any exception is
				// swallowed and keeps the rows read so far. With no rows at all, the loop reset
				// happens at yPosition 0.
				using (CSVReader c = new CSVReader(content.RootDirectory + "\\LevelData\\Credits\\Credits.csv"))
				{
					string[] row;
					while ((row = c.GetCSVLine()) != null)
					{
						if (row != null)
						{
							CreditItem cred = new CreditItem();
							cred.Read(row);
							_creditItems.Add(cred);
						}
					}
				}
			}
			catch (Exception)
			{

			}
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			// myFade is the fraction of the two-second span that elapsed this frame.
			var myFade = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / fadeIn.TotalMilliseconds);
			// Rotation advances by a fixed 0.05 radians per frame rather than per unit of time.
			rotate = (rotate + 0.05f) % 360;
			// Scrolling moves a fixed 0.5 pixels per Update, so its speed follows the frame rate.
			yPosition -= 0.5f;
			// The reset runs only when yPosition lands exactly on -(count * 40); with 0.5 steps
			// from an integer start this happens, e.g. 3 items reset at -120. Lines are drawn 40
			// apart, so the last one has scrolled off when the reset fires.
			if (yPosition == -(_creditItems.Count() * 40))
			{
				yPosition = Game1.Graphics.GraphicsDevice.Viewport.Height + 50;
			}
			// Scale bounces between 1.0 and 1.3. Starting at 1.0 with _toggleScale false, it grows
			// until it passes 1.3, flips and shrinks, then flips again once it drops below 1.0.
			if(Math.Abs(scale) > 1.3 || Math.Abs(scale) < 1.0f)
			{
				_toggleScale = !_toggleScale;
			}
			if (_toggleScale)
				scale -= myFade / 2;
			else
				scale += myFade / 2;
		}
		public override void Draw(GameTime gameTime)
		{
			DisplayManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0f, 0);
			// NonPremultiplied blending matches textures whose colour is not premultiplied by
			// alpha.
			DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			// The background is rotated about its own centre at the screen centre and drawn five
			// times larger, so it covers the view while it spins.
			DisplayManager.SpriteBatch.Draw(_background,
					new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2,
					(Game1.Graphics.GraphicsDevice.Viewport.Height / 2)),
					new Rectangle(0, 0, _background.Width, _background.Height),
					Color.White, rotate, new Vector2(_background.Width / 2, _background.Height / 2),
					5f, SpriteEffects.None, 0);
			// Both heroes sit at fixed offsets from the screen centre. Each turns with the
			// background at its own angle offset and uses the pulsing scale.
			DisplayManager.SpriteBatch.Draw(_hero2Falling,
					new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 90,
					(Game1.Graphics.GraphicsDevice.Viewport.Height / 2) + 120),
					new Rectangle(0, 0, _hero2Falling.Width, _hero2Falling.Height),
					Color.White, rotate - 0.5f, new Vector2(_hero2Falling.Width / 2, _hero2Falling.Height / 2),
					scale, SpriteEffects.None, 0);
			DisplayManager.SpriteBatch.Draw(_heroFalling,
					new Vector2(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 + 200,
					(Game1.Graphics.GraphicsDevice.Viewport.Height / 2) - 30),
					new Rectangle(0, 0, _heroFalling.Width, _heroFalling.Height),
					Color.White, rotate - 0.7f, new Vector2(_heroFalling.Width / 2, _heroFalling.Height / 2),
					scale, SpriteEffects.None, 0);
			for (int i = 0; i < _creditItems.Count(); i++)
			{
				bool isImage = false;
				SpriteFont font;
				// IsLargeFont chooses the style: 1 uses the large font, 2 the italic font, 3 an
				// image named by CreditText under icons, and any other value the default font.
				switch (_creditItems[i].IsLargeFont)
				{
					case 1:
						font = _sfLarge;
						break;
					case 2:
						font = _sfItalic;
						break;
					case 3:
						font = null;
						isImage = true;
						// ContentManager.Load returns its cached asset for a name already loaded,
						// so this repeated per-frame call reuses the texture.
						_albumCover = content.Load<Texture2D>(@"icons\" + _creditItems[i].CreditText);
						break;
					default:
						font = _sf;
						break;
				}
				if (!isImage)
					Misc.Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref font,
						_creditItems[i].CreditText,
							new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left + 30 + _creditItems[i].OffSetX,
								yPosition + (40 * i) + _creditItems[i].OffSetY - 15),
								Color.Black,
								Color.White,
								1.0f,
								Vector2.Zero);
				else
				{
					// Image rows are drawn at half scale, 15 pixels in from the title-safe left
					// and 15 pixels below their row position.
					DisplayManager.SpriteBatch.Draw(this._albumCover, new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Left + 15,
							yPosition + (40 * i) + 15),
							new Rectangle(0, 0, _albumCover.Width, _albumCover.Height),
							Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
				}
			}
			// The exit icon is centred on its origin near the bottom-right of the title-safe area
			// and drawn at half size.
			DisplayManager.SpriteBatch.Draw(_exit,
				new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Right - 55,
					Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 20),
				new Rectangle(0, 0, _exit.Width, _exit.Height),
				Color.White, 0, new Vector2(_exit.Width / 2, _exit.Height / 2),
				0.5f, SpriteEffects.None, 0);
			DisplayManager.SpriteBatch.End();

		}
		/// <summary>
		/// Handle the users input
		/// </summary>
		/// <param name="gameTime">Current GameTime</param>
		public override void HandleInput(GameTime gameTime)
		{
			if (IsActive)
			{
				// While the pausing player's pad is disconnected, a ControllerUnplugged screen is
				// added instead of reading input.
				if (!GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause]).IsConnected)
				{
					DisplayManager.AddScreen(new ControllerUnplugged());
				}
				else
				{
					TimeSpan diffTime = new TimeSpan();
					// The debounce uses the shared per-player timestamp of the last accepted
					// press. Start counts only if more than _timeDiffSize (250 ms) has passed
					// since then.
					diffTime = DateTime.Now.Subtract(DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause]);
					if ((InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) ==
						InputSettings.InputMaps.StartButton) &&
							diffTime.TotalMilliseconds > _timeDiffSize)
					{
						// Recording the time here makes the next screen see this press as recent,
						// so the same press does not act twice.
						DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						this.IsExiting = true;
					}
				}
			}
			// The base handler runs whether or not this screen is active.
			base.HandleInput(gameTime);
		}

		public override void UnloadContent()
		{
			isMusicPlaying = false;
			// Unloading the ContentManager releases every asset it loaded, including the album
			// covers, and the references are then cleared.
			content.Unload();
			_background = null;
			_sf = null;
			_sfLarge = null;
			_sfItalic = null;
			_singlePixelTexture = null;
			_heroFalling = null;
			_hero2Falling = null;
			_exit = null;
		}
		#endregion
	}
}
