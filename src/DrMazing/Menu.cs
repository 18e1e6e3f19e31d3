/*
 * Runs the title and pause menu as a screen. HandleInput moves a selection through a two-level
 * table and fires each row's action, Update animates the menu, and Draw renders it. The field
 * highlight picks one list in selectStates, subhighlight picks a row in that list, and each row is
 * an index into states, whose MenuStates value HandleInput switches on. Actions stamp the pause
 * owner's last key press time, and most checks require 250 ms since that stamp, so a held button
 * fires only once. Trial mode decides whether the unlock row is listed, and the quit confirmation
 * and sign-in dialogs are further lists with their own A and B handling.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

using GarveLin.Norvitra.Awesome;
using Misc;
using DrMazing;
using DrMazing.Input;
#endregion

namespace DrMazing
{
	public class Menu : Screen
	{		
		/// <summary>
		/// Set when the sign-in prompt is opened from the sorry dialog; the A handler at highlight
		/// 8 acts only while it is true.
		/// </summary>
		bool _isSigningIn = false;
		SpriteFont _sf;
		SpriteFont _sfLrg;
		Texture2D _logo;
		Texture2D _background;
		Texture2D _background_wide;
		Texture2D _aButton;
		/// <summary>
		/// Highlight value that B, or leaving trial mode, returns to from the sign-in dialogs at
		/// highlight 5 and 8.
		/// </summary>
		int previousState = 0;
		Texture2D _bButton;
		Texture2D _singlePixelTexture;
		/// <summary>
		/// Minimum milliseconds between accepted presses, compared against the pause owner's last
		/// press time.
		/// </summary>
		int _timeDiffSize = 250;
		
		/// <summary>
		/// Used only as the divisor for the pulse rate: scale changes by elapsed time over 2 s, so
		/// a 0.3 change in zoom takes about 600 ms.
		/// </summary>
		private TimeSpan fadeIn = TimeSpan.FromSeconds(2);
		
		/// <summary>
		/// Zoom of the selected row, which Update pulses between about 1 and 1.3.
		/// </summary>
		private float scale = 1.0f;
		
		bool _toggleFont = false;
		bool toggleBackground = false;
		int _selectItem = 0;
		/// <summary>
		/// Horizontal offset of the wide background, which drifts between about -130 and 130.
		/// </summary>
		float xPosition = 0.0f;
		
		bool _showStart = true;
		bool _isMusicPlaying = false;
		
		/// <summary>
		/// Index into selectStates that picks the current list; subhighlight is the row within that
		/// list.
		/// </summary>
		int highlight = 0;
		int subhighlight = 0;
		
		/// <summary>
		/// Row texts and the action each row triggers. The lists below refer to rows by their
		/// position here, so reordering this array breaks them. Row 7 leads to the confirmation,
		/// and row 8, the confirmation itself, performs the quit.
		/// </summary>
		MenuData[] states = new MenuData[]
		{
			new MenuData("Press Start", MenuStates.Start),
			new MenuData("Resume Game", MenuStates.Resume),
			new MenuData("One Player Game", MenuStates.OnePlayerGame),
			new MenuData("Two Player Game", MenuStates.TwoPlayerGame),
			new MenuData("Instructions", MenuStates.Instructions),
			new MenuData("Credits", MenuStates.Credits),
			new MenuData("Exit", MenuStates.Exit),
			new MenuData("Quit Current Game", MenuStates.AreYouSure),
			new MenuData("Are Your Sure?\nAll Data Will Be Lost.", MenuStates.QuitCurrentGame),
			new MenuData("Unlock Full Game", MenuStates.Purchase),
			new MenuData("Please sign in with valid Xbox Live Account\nthen you can unlock game.", MenuStates.Sorry)
		};
		
		int[] startState = new int[]
		{
			0
		};
		
		int[] sorryState =new int[]
		{
			10
		};
		
		int[] areYouSureState = new int[]
		{
			8
		};
		
		/// <summary>
		/// Pause lists that include the unlock row 9; the WithoutPurchase twins drop it once the
		/// game is no longer in trial mode.
		/// </summary>
		int[] ResumeState = new int[]
		{
			1,7,9,4,5,6
		};
		
		int[] ResumeStateWithoutPurchase = new int[]
		{
			1,7,4,5,6
		};
		
		int[] OnePlayerState = new int[]
		{
			2,4,5,6
		};
		
		int[] TwoPlayerState = new int[]
		{
			2,3,9,4,5,6
		};
		
		int[] TwoPlayerStateWithoutPurchase = new int[]
		{
			2,3,4,5,6
		};
		
		/// <summary>
		/// A list's position here is its highlight value, fixed by the order of adds in the
		/// constructor.
		/// </summary>
		List<int[]> selectStates = new List<int[]>();
		
		ContentManager content;
		
		public Menu ()
		{
			// The add order fixes the highlight numbers: 0 start, 1 one player, 2 two player, 3
			// resume, 4 confirm quit, 5 sorry, 6 and 7 the non-trial lists, 8 sorry again.
			// Highlights 5 and 8 show the same text, but HandleInput treats them differently.
			selectStates.Add (startState);
			selectStates.Add (OnePlayerState);
			selectStates.Add (TwoPlayerState);
			selectStates.Add (ResumeState);
			selectStates.Add (areYouSureState);
			selectStates.Add (sorryState);
			
			selectStates.Add (TwoPlayerStateWithoutPurchase);
			selectStates.Add (ResumeStateWithoutPurchase);
			selectStates.Add (sorryState);
			
			queueCredits = false;
		}
		
		/// <summary>
		/// Checked in Draw, which opens the credits on the next frame instead of drawing the menu.
		/// </summary>
		bool queueCredits = false;
		public void QueueCredits()
		{
			queueCredits = true;
		}
		
		public override void HandleInput(GameTime gameTime)
		{
			if (IsActive)
			{
				// Outside Press Start a controller has already been mapped to the pause owner. If
				// that pad is disconnected, the unplugged screen is pushed and the rest of this
				// frame's input is skipped.
				if (GetCurrentState() != MenuStates.Start)
				{
					GamePadState state = GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause]);
					if (!state.IsConnected)
					{
						DisplayManager.AddScreen(new ControllerUnplugged());
						base.HandleInput(gameTime);
						return;
					}
				}
				
				TimeSpan diff = new TimeSpan();
				
				// Read once here, so every check below in this frame compares against the stamp
				// from before any of them ran.
				diff = (DateTime.Now - DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause]);
				//detect player one
				if (GetCurrentState() == MenuStates.Start)
				{
					// The first pad, in order One to Four, that has Start pressed becomes the
					// pause owner's controller; no debounce applies here.
					for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
					{
						if (GamePad.GetState(i).Buttons.Start == ButtonState.Pressed)
						{
							if (Game1.ControllerMapping.ContainsKey (DisplayManager.ManagingPause))
							{
								Game1.ControllerMapping[DisplayManager.ManagingPause] = i;
							}
							else
							{
								Game1.ControllerMapping.Add (DisplayManager.ManagingPause,i);
							}
							// Trial mode shows the list with the unlock row (highlight 2);
							// otherwise the shorter list (highlight 6) is shown.
							if (Guide.IsTrialMode)
							{
								SetTwoPlayerState();
							}
							else
							{
								SetTwoPlayerWithoutPurchase();
							}
							break;
						}
					}
				}
				else if (GetCurrentState() != MenuStates.Start)
				{
					// A on the selected row runs that row's action.
					if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.Action1 && diff.TotalMilliseconds > _timeDiffSize)
					{
						switch (GetCurrentState())
						{
						case MenuStates.Exit:
								DisplayManager.Game.Exit();
								DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						break;
						case MenuStates.Credits:
							DisplayManager.AddScreen(new Credits());
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						break;
						case MenuStates.Instructions:
							DisplayManager.AddScreen(new Instructions());
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						break;
						case MenuStates.OnePlayerGame:
							StopMenuSounds();
							DisplayManager._hasTwoPlayers = false;
							DisplayManager.LivesMapping["hero"] = Settings.MaxLives;
							DisplayManager._continues = Settings.MaxContinues;
							Loading.Reset();
							Loading.Load(DisplayManager, true, false, new Movie());
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						break;
						case MenuStates.TwoPlayerGame:
							// Hidden before the player select screen is added. One player instead
							// goes straight to Loading with the two-player flag cleared.
							ScreenState = ScreenState.Hidden;
							DisplayManager.LivesMapping["hero"] = Settings.MaxLives;
							DisplayManager.LivesMapping["hero2"] = Settings.MaxLives;
							DisplayManager._continues = Settings.MaxContinues;
							DisplayManager.AddScreen(new PlayerSelect());
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						break;
						case MenuStates.AreYouSure:
							SetAreYouSureState();
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						break;
						case MenuStates.QuitCurrentGame:
							// Restores the defaults for both players' look, scores, level, lives
							// and continues, then returns the menu to Press Start.
							DisplayManager.PlayerMapping["hero"] = "CharacterAnimations\\heroAnimations";
							DisplayManager.PlayerMapping["hero2"] = "CharacterAnimations\\hero2Animations";
							DisplayManager.Scores["hero"] = 0;
							DisplayManager.Scores["hero2"] = 0;
							DisplayManager.level = 1;
							DisplayManager.LivesMapping["hero"] = Settings.MaxLives;
							DisplayManager.LivesMapping["hero2"] = Settings.MaxLives;
							DisplayManager._continues = Settings.MaxContinues;
							DisplayManager.RemoveAllScreens("LevelController");
							// Set before the stamp below, so the new owner's press time is the one
							// refreshed.
							DisplayManager.ManagingPause = "hero";
							SetStart();
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						break;
						case MenuStates.Resume:
							StopMenuSounds();
							DisplayManager.ResumeSounds("LevelController");
							DisplayManager.ManagingPause = "hero";
							DisplayManager.RemoveScreen(this);
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						break;
						case MenuStates.Purchase:
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
							// Opens the marketplace when the pad can buy and no guide is shown.
							// Otherwise it opens the sorry dialog and remembers list 2 or 3 as the
							// place B returns to.
							if (Util.CanBuyGame(Game1.ControllerMapping[DisplayManager.ManagingPause])&& !Guide.IsVisible)
							{
								Guide.ShowMarketplace(Game1.ControllerMapping[DisplayManager.ManagingPause]);
							}
							else if (highlight == 2)
							{
								SetShowPermissionErrorStateFromShowBuyGame();
							}
							else
							{
								SetShowPermissionErrorStateWithResume();
							}
						break;
						}
					}
					
					// B in the quit confirmation goes back to the pause list with the unlock row;
					// Update swaps it for the shorter list when not in trial mode.
					if (highlight == 4 && InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.Action2 && diff.TotalMilliseconds > _timeDiffSize)
					{
						SetResumeState();
						DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
					}
					// A in the sorry dialog opens the one-pane sign-in prompt and moves to
					// highlight 8, which waits for the player to confirm.
					if (highlight == 5 && InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.Action1 && diff.TotalMilliseconds > _timeDiffSize)
					{
						DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						if (!Guide.IsVisible)
						{
							Guide.ShowSignIn(1, false);
						}
						_isSigningIn = true;
						highlight = 8;
						subhighlight = 0;		
					}
					if (highlight == 5 && InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.Action2 && diff.TotalMilliseconds > _timeDiffSize)
					{
						highlight = previousState;
                        subhighlight = 0;
						DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
					}
					
					// Confirm after signing in: the marketplace opens if the pad can now buy,
					// otherwise the sorry dialog returns. While the guide is shown nothing
					// happens, not even the stamp.
					if (highlight == 8 && InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.Action1 && diff.TotalMilliseconds > _timeDiffSize && _isSigningIn)
					{
						if (!Guide.IsVisible)
						{
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
							if (Util.CanBuyGame(Game1.ControllerMapping[DisplayManager.ManagingPause]))
							{
								Guide.ShowMarketplace(Game1.ControllerMapping[DisplayManager.ManagingPause]);
							}
							else
							{
								highlight = 5;
                                subhighlight = 0;
							}
						}
					}
						
					// Once trial mode ends while on highlight 8, the menu returns to the
					// remembered list without any press.
					if (highlight == 8 && !Guide.IsTrialMode)
					{
						highlight = previousState;
                        subhighlight = 0;
						DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
					}
					
					// B at highlight 8, with the guide closed, returns to Press Start.
					if (highlight == 8 && InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.Action2 && diff.TotalMilliseconds > _timeDiffSize && !Guide.IsVisible)
					{
						highlight = 0;//back to main menu
                        subhighlight = 0;
						DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
					}
					
					// B on either main list goes back to the Press Start screen. The press time is
					// read again, so the B that just closed the sign-in prompt is not taken twice.
					if (highlight == 2 || highlight == 6)
					{
						if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.Action2 && (DateTime.Now - DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause]).TotalMilliseconds > _timeDiffSize)
						{
							highlight = 0;
							subhighlight = 0;
							DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
						}
					}
					
					// Up and down wrap around the current list; see MoveStateUp.
					if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.UpPress && diff.TotalMilliseconds > _timeDiffSize)
					{
						MoveStateUp();
						DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
					}
					if (InputSettings.FromInput(GamePad.GetState(Game1.ControllerMapping[DisplayManager.ManagingPause])) == InputActions.DownPress && diff.TotalMilliseconds > _timeDiffSize)
					{
						MoveStateDown();
						DisplayManager.OldKeyPressMapping[DisplayManager.ManagingPause] = DateTime.Now;
					}
						
				}
			}
			base.HandleInput(gameTime);
		}
		
		public override void LoadContent()
		{
			// Created once and reused if content is loaded again; UnloadContent releases it.
			if (content == null)
			{
				content = new ContentManager(DisplayManager.Game.Services,"Content");
			}
			
			_background = content.Load<Texture2D>(@"Menu\TitleScreen");
			_background_wide = content.Load<Texture2D>(@"Menu\Background_super_wide");
			_sfLrg = content.Load<SpriteFont>(@"Fonts\MiramonteLarge");
			_sf = content.Load<SpriteFont>(@"Fonts\Miramonte");
			_logo = content.Load<Texture2D>(@"Menu\GameLogo");

			_aButton = content.Load<Texture2D>(@"Menu\_aButtonLarge");
			_bButton = content.Load<Texture2D>(@"Textures\GoBack");
			_singlePixelTexture = content.Load<Texture2D>(@"Textures\grey");
			
			PlaySounds();
			
			// Keeps the time spent loading out of the next Update's elapsed time.
			DisplayManager.Game.ResetElapsedTime();
		}

		
		public void SetIsPopUp ()
		{
			IsPopup = true;
		}
		
		/// <summary>
		/// These setters change only highlight and previousState and leave subhighlight as it was.
		/// The caller must keep subhighlight inside the new list, because GetCurrentState and Draw
		/// index with it.
		/// </summary>
		public void SetOnePlayerState()
		{
			highlight = 1;
		}
		public void SetTwoPlayerState()
		{
			highlight = 2;
			previousState = 2;
		}
		public void SetTwoPlayerWithoutPurchase()
		{
			highlight = 6;
			previousState = 5;
		}
		public void SetResumeState()
		{
			highlight = 3;
			previousState = 3;
		}
		public void SetResumeStateWithoutPurchase()
		{
			highlight = 7;
			previousState = 7;
		}
		public void SetShowPermissionErrorState()
		{
			highlight = 5;
			subhighlight = 0;
		}
		/// <summary>
		/// Opens the sorry dialog with B returning to the two-player start list; the WithResume
		/// variant returns to the pause list instead.
		/// </summary>
		public void SetShowPermissionErrorStateFromShowBuyGame()
		{
			highlight = 5;
			subhighlight = 0;
			previousState = 2;
		}
		public void SetShowPermissionErrorStateWithResume()
		{
			highlight = 5;
			subhighlight = 0;
			previousState = 3;
		}
		
		public void SetAreYouSureState()
		{
			highlight = 4;
			subhighlight = 0;
		}
		
		public void StopMenuSounds ()
		{
			// The flag makes repeated calls stop or start the background track only once.
			if (_isMusicPlaying)
			{
				DisplayManager.AudioSystem.StopBackgroundSounds();
				_isMusicPlaying = false;
			}
		}

		public override void PlaySounds ()
		{
			if (!_isMusicPlaying)
			{
				DisplayManager.AudioSystem.PlayBackgroundSound(@"Audio\Dmented-Live_This_Way");
				_isMusicPlaying = true;
			}
		}
		public void SetStart()
		{
			highlight = 0;
		}
		
		public void MoveStateUp()
		{
			// Wraps around: in a four-row list, up from 0 goes to 3 and down from 3 goes to 0. A
			// click sounds either way.
			subhighlight --;
			if (subhighlight < 0)
			{
				subhighlight = selectStates[highlight].Count() - 1;
			}
			DisplayManager.AudioSystem.PlaySound("click");
		}
		public void MoveStateDown()
		{
			subhighlight ++;
			if (subhighlight > selectStates[highlight].Count() - 1)
			{
				subhighlight = 0;
			}
			DisplayManager.AudioSystem.PlaySound("click");
		}
		
		public override void Update (GameTime gameTime,bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update (gameTime, otherScreenHasFocus, coveredByOtherScreen);
			
			if (IsActive)
			{
				// For example, at about 16.7 ms per frame this is about 0.0083, so each sweep from
				// 1 to 1.3 takes about 36 frames.
				float deltaZoom = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / fadeIn.TotalMilliseconds);

				// The direction flips once scale leaves the 1 to 1.3 band, so it overshoots by at
				// most one step before turning back. Starting at 1.0, it grows first.
				if (Math.Abs (scale) > 1.3 || Math.Abs (scale) < 1)
				{
					_toggleFont = !_toggleFont;
				}
				if (_toggleFont)
				{
					scale -= deltaZoom; 
				}
				else
				{
					scale += deltaZoom;
				}
				
				// The background bounces the same way, but in fixed steps of 0.2 per update rather
				// than scaled by time: from 0 it takes about 650 updates to pass 130.
				if (Math.Abs (xPosition) > 130)
				{
					toggleBackground = !toggleBackground;
				}
				if (toggleBackground)
				{
					xPosition -= 0.2f; 
				}
				else
				{
					xPosition += 0.2f;
				}
			}
			// Runs even when the screen is inactive: once trial mode ends, the trial lists switch
			// to their counterparts without the unlock row.
			if (highlight == 2 && !Guide.IsTrialMode)
			{
				SetTwoPlayerWithoutPurchase();
			}
			if (highlight == 3 && !Guide.IsTrialMode)
			{
				SetResumeStateWithoutPurchase();
			}
		}
			
		
		public override void Draw (GameTime gameTime)
		{
			// Credits queued from elsewhere open here, and nothing is drawn this frame.
			if (queueCredits)
			{
				DisplayManager.AddScreen(new Credits());
				queueCredits = false;
				return;
			}
			DisplayManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
			
			DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			
			// The wide background is offset by the drift minus the viewport width plus 400; with a
			// 1280-wide viewport and xPosition 0 it starts at x -880.
			DisplayManager.SpriteBatch.Draw(_background_wide, new Vector2(xPosition - Game1.Graphics.GraphicsDevice.Viewport.Width
				+ 400, 0), new Rectangle (0,0,_background_wide.Width,_background_wide.Height), Color.White);
			// The title screen is stretched over the whole viewport, above the drifting layer.
			DisplayManager.SpriteBatch.Draw(_background, new Rectangle(0,0,Game1.Graphics.GraphicsDevice.Viewport.Width,Game1.Graphics.GraphicsDevice.Viewport.Height), Color.White);
			// The logo is centred horizontally with its top 350 pixels above the vertical centre;
			// on a 720-high viewport that is y 10.
			DisplayManager.SpriteBatch.Draw(_logo, new Rectangle(Game1.Graphics.GraphicsDevice.Viewport.Width / 2 - 
				_logo.Width / 2,Game1.Graphics.GraphicsDevice.Viewport.Height / 2 - 350,_logo.Width, _logo.Height), Color.White);
			
			// The confirmation and sign-in dialogs get a translucent dark box behind their text.
			if (highlight == 4 || highlight == 5 || highlight == 8)
			{
				DisplayManager.SpriteBatch.Draw(_singlePixelTexture, new Rectangle(150,330,650,300), new Color (0,0,0,120));
			}
			// Rows sit at x 470, 30 pixels apart from y 400. Each is centred on its own measured
			// size, so the pulse scales it around its middle; only the selected row is yellow and
			// scaled.
			for (int i = 0; i < selectStates[highlight].Count(); i++)
			{
				Vector2 origin = new Vector2 (_sfLrg.MeasureString(states[selectStates[highlight][i]].StateText).X / 2,_sfLrg.MeasureString(states[selectStates[highlight][i]].StateText).Y / 2);	
				if (subhighlight == i)
				{	
					Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sfLrg, states[selectStates[highlight][i]].StateText, 
						new Vector2 (470, 400 + (30 * i)),Color.Black, Color.Yellow, scale,origin);
				}
				else
				{
					Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sfLrg, states[selectStates[highlight][i]].StateText, 
						new Vector2 (470,400 + (30 * i)),Color.Black, Color.White, 1f, origin);
				}
			}
			// Button hints: the A icon sits beside the OK label with B below it. The sign-in
			// dialogs use the same layout with their own label.
			if (highlight == 4)
			{
				Util.DrawShadowText (ref DisplayManager.SpriteBatch, ref _sfLrg, "OK", new Vector2(345,445), Color.Black, Color.LightYellow);
				DisplayManager.SpriteBatch.Draw(_aButton, new Rectangle(280,430,60,60), Color.White);
				DisplayManager.SpriteBatch.Draw(_bButton, new Rectangle(325,490,_bButton.Width,_bButton.Height), Color.White);
			}
			if (highlight == 5 || highlight == 8)
			{
				Util.DrawShadowText (ref DisplayManager.SpriteBatch, ref _sfLrg, "I have Signed In, Continue Unlock", new Vector2(345,445), Color.Black, Color.LightYellow);
				DisplayManager.SpriteBatch.Draw(_aButton, new Rectangle(280,430,60,60), Color.White);
				DisplayManager.SpriteBatch.Draw(_bButton, new Rectangle(325,490,_bButton.Width,_bButton.Height), Color.White);
			}
			
			// The two footer lines are right-aligned 60 pixels inside the title-safe right edge,
			// at 80 and 60 pixels above the bottom.
			Util.DrawShadowText (ref DisplayManager.SpriteBatch, ref _sf, "AlmeVex Studios " + '\u00A9' + " 2010", 
				new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Right - _sf.MeasureString("AlmeVex Studios " + '\u00A9' + " 2010").X - 60, Game1.Graphics.GraphicsDevice.Viewport.Height - 80), Color.Black, Color.White);
			Util.DrawShadowText (ref DisplayManager.SpriteBatch, ref _sf, "www.almevexstudios.example", 
				new Vector2(Game1.Graphics.GraphicsDevice.Viewport.TitleSafeArea.Right - _sf.MeasureString("www.almevexstudios.example").X - 60, Game1.Graphics.GraphicsDevice.Viewport.Height - 60), Color.Black, Color.White);
			
			DisplayManager.SpriteBatch.End();
		}
		
		public MenuStates GetCurrentState()
		{
			// Two-level lookup: highlight 3 with subhighlight 2 gives ResumeState[2], which is 9,
			// so the result is Purchase.
			return states[selectStates[highlight][subhighlight]].State;
		}
		
		public bool GetMusicState ()
		{
			return _isMusicPlaying;
		}
		/// <summary>
		/// Stops the menu music before releasing the textures and fonts loaded in LoadContent.
		/// </summary>
		public override void UnloadContent()
		{
			StopMenuSounds();
			content.Unload();
		}
	}
}
