/*
 * Plays short one-off effects in the level: a pow sprite, a rising smoke puff, a boss intro image
 * or a spinning wormhole, a rolling severed head, and a burst of body parts. The constructor
 * stores the spawn point, a frame budget, the level and the facing, and gives each body part a
 * random drift step and start angle. Update is both the tick and the draw: it switches on the
 * state set at construction and calls one effect, which opens and closes its own SpriteBatch,
 * draws a single frame, then advances its counters. Pow, smoke and wormhole set IsComplete when
 * their counters run out; offSet and tempValue mean something different in each effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Misc;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DrMazing
{
    public class InteractionAnimations : IGameObject2D, IDisposable
	{
        /// <summary>
        /// Default frame cap; Dispose puts it back to 10 rather than zero.
        /// </summary>
        private int _maxFrameCount = 10;
        private Vector2 _position;
        private Vector2 _startPosition;
        private float _moveSpeed;

        private Vector2 _cameraPosition;
        private ObjectType _type;
        private float _actualWidth;
        private float _actualHeight;
        private int _ammo;
        private string _title;
        private bool _isJumping;
        private bool _isVisible;
        private int _jumpTime;
        private int _holdBackTimer;
        private Rectangle _sourceRectangle;
        
        private Microsoft.Xna.Framework.Color[] _objectTextureData;
        private Microsoft.Xna.Framework.Graphics.Texture2D _currentTexture;

        private int _frameNumber;
        private int _throwID;
        private float _delta;
        private double _frameElapsed;
        private bool _isJumpKick;
        private bool _isJumpKick2;
        private bool _isSpawning;
        private bool _isComplete = false;
        private bool _isPlayingSound;
        private bool _isCollidingLeftX;
        private bool _isCollidingRightX;
        private bool _isCollidingTopY;
        private bool _isCollidingBottomY;
        private bool _isKickedBack;
        private bool _isCompletelyDead;
        private ThrowableType _throwType;
        private AniState _currentState;
        private WalkState _walkState;
        private AniState _previousState;
        private WeaponState _weaponState;
		
		private SpriteFont _sf;
		private SpriteFont _sfLarge;
        private ModelSettings _modelSettings;

        private SpriteEffects _setFacingLocation;
        private bool disposed;
        private Vector2 _bouncePosition;
        /// <summary>
        /// Frame budget from the constructor's displayCountLimit, counted down by the effects;
        /// RollHead and Explode also read it as degrees in their arc formulas.
        /// </summary>
        private int _frameCountLimit;
        /// <summary>
        /// Spawn point given to the constructor; each effect rebuilds its draw position from _x and
        /// _y every frame, and _position only holds the last result of the effects that compute
        /// one.
        /// </summary>
        private float _x;
        private float _y;
        /// <summary>
        /// Scratch value shared by effects: extra rotation for smoke, growing by 0.01 per frame,
        /// and draw scale for the wormhole, starting at 1 and shrinking to below 0.
        /// </summary>
        private float tempValue;
        private int _id;
        private int _level;
        private Dictionary<string, Texture2D> _textureSet = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Scratch counter shared by effects: rise in pixels for smoke, rotation in radians for the
        /// wormhole, and horizontal travel for the rolling head.
        /// </summary>
        private float offSet;
        private SpriteEffects _facing;
        private string _modelName;
        /// <summary>
        /// Eight slots with arm, leg and shoe listed twice, so an explosion throws two of each; the
        /// constructor reorders it through Util.RandomizeStrings.
        /// </summary>
        private string[] _bodyParts = new string[]{"Head", "Torso", "Arm", "Arm", "Leg", "Leg", "Shoe", "Shoe"};
        /// <summary>
        /// Parallel arrays indexed like _bodyParts: the current horizontal drift, the per-frame
        /// drift step, and the rotation value of each part.
        /// </summary>
        private int[] _offSetCollection;
        private int[] _offSetDistanceCollection;
        private int[] _rotationStartCollection;

        public string ClassID { get { return "InteractionAnimations"; } set { } }
        public Vector2 CheckPosition { get { return _position; } }
        public Vector2 CheckCameraPosition { get { return _cameraPosition; } }
        public void SetThrowType(ThrowableType throwType) { _throwType = throwType; }
        public ThrowableType GetThrowType() { return _throwType; }

        public int ThrowID { get { return _throwID; } set { _throwID = value; } }
        public int HoldBackTimer { get { return _holdBackTimer; } set { _holdBackTimer = value; } }

        ~InteractionAnimations()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
        
        /// <summary>
        /// Calls the Dispose(bool disposing) method.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                // Call the Dispose method.
                this.Dispose(true);
            }
        }
        
        /// <summary>
        /// Disposes of all resources.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // Only resets fields; no texture, font or collection is released here.
                if (disposing)
                {
                    ClassID = null;
                    _maxFrameCount = 10;
                    _position = Vector2.Zero;
                    _startPosition = Vector2.Zero;
                    _cameraPosition = Vector2.Zero;
                    _actualWidth = 0;
                    _actualHeight = 0;
                    _jumpTime = 0;
                    _delta = 0;
                    _objectTextureData = null;
                    _modelSettings = null;
                    _frameNumber = 0;
                    _frameElapsed = 0;
                }
            }
        }

        public float Delta
        {
            get { return _delta; }
            set { _delta = value; }
        }

        public bool IsCollidingLeftX
        {
            get { return _isCollidingLeftX; }
            set { _isCollidingLeftX = value; }
        }
        public bool IsCollidingRightX
        {
            get { return _isCollidingRightX; }
            set { _isCollidingRightX = value; }
        }
        public bool IsCollidingTopY
        {
            get { return _isCollidingTopY; }
            set { _isCollidingTopY = value; }
        }
        public bool IsCollidingBottomY
        {
            get { return _isCollidingBottomY; }
            set { _isCollidingBottomY = value; }
        }
        
        public bool IsJumpKick { get { return _isJumpKick; } set { _isJumpKick = value; } }
        public bool IsComplete { get { return _isComplete; } set { _isComplete = value; } }
        public bool IsCompletelyDead { get { return _isCompletelyDead; } set { _isCompletelyDead = value; } }
        public bool IsPlayingSound { get { return _isPlayingSound; } set { _isPlayingSound = value; } }
        public bool IsJumpKick2 { get { return _isJumpKick2; } set { _isJumpKick2 = value; } }
        public bool IsSpawning{ get { return _isSpawning; } set { _isSpawning = value; } }
        public bool IsKickedBack { get { return _isKickedBack; } set { _isKickedBack = value; } }

        public ModelSettings ObjectSettings { get { return _modelSettings; } set { _modelSettings = value; } }
        public float ActualWidth { get { return _actualWidth; } set { _actualWidth = value; } }
        public float ActualHeight { get { return _actualHeight; } set { _actualHeight = value; } }

        public void UpdateHealth(int removeHealthPoints)
        {
            // No lower bound is applied, so health can go below zero and DisplayHealth then
            // returns a negative percentage.
            _modelSettings.Health -= removeHealthPoints;
        }
        
        public float DisplayHealth
        {
            // Percentage of max health, rounded: 45 of 120 gives 37.5, shown as 38.
            get { return (float)Math.Round(((double)_modelSettings.Health / _modelSettings.MaxHealth) * 100); }
            // The setter discards its value; the percentage is always derived from ObjectSettings.
            set { }
        }
        
        public int Ammo { get { return _ammo; } set { _ammo = value; } }
        public bool IsJumping { get { return _isJumping; } set { _isJumping = value; } }
        public bool IsVisible { get { return _isVisible; } set { _isVisible = value; } }
        public int jumpTime { get { return _jumpTime; } set { _jumpTime = value; } }
        public AniState CurrentState { get { return _currentState; } set { _currentState = value; } }
        public WalkState WalkState { get { return _walkState; } set { _walkState = value; } }
        public AniState PreviousState { get { return _previousState; } set { _previousState = value; } }
        public Vector2 Position { get { return _position; } set { _position = value; } }
        public Vector2 BouncePosition { get { return _bouncePosition; } set { _bouncePosition = value; } }
        public Vector2 StartPosition { get { return _startPosition; } set { _startPosition = value; } }
        public Vector2 CameraPosition { get { return _cameraPosition; } set { _cameraPosition = value; } }
        public Texture2D CurrentTexture { get { return _currentTexture; } set { _currentTexture = value; } }
        public Microsoft.Xna.Framework.Color[] ObjectTextureData { get { return _objectTextureData; } set { _objectTextureData = value; } }
        public Rectangle SourceRectangle { get { return _sourceRectangle; } set { _sourceRectangle = value; } }
        public SpriteEffects SetFacingLocation { get { return _setFacingLocation; } set { _setFacingLocation = value; } }
        public int FrameCount { get { return _frameCountLimit; } set { _frameCountLimit = value; } }
        public int MaxFrames { get { return _maxFrameCount; } set { _maxFrameCount = value; } }
        public int ID { get { return _id; } set { _id = value; } }
        public WeaponState WeaponState { get { return _weaponState; } set { _weaponState = value; } }

        public InteractionAnimations(string modelName, int displayCountLimit, AniState currentState, Vector2 position, int level, int id, SpriteEffects facing)
		{
			_sf = LevelController.Content.Load<SpriteFont>("Fonts\\Miramonte");
			_sfLarge = LevelController.Content.Load<SpriteFont>("Fonts\\MiramonteLarge");
            
            _frameCountLimit = displayCountLimit;
            _currentState = currentState;
            _x = position.X;
            _y = position.Y;
            _level = level;
            _facing = facing;
            _isComplete = false;
            _modelName = modelName;
            
            // The arrays are sized from the eight-entry list before it is reordered; the loop
            // below fills them by index in the new order.
            _offSetCollection = new int[_bodyParts.Count()];
            _offSetDistanceCollection = new int[_bodyParts.Count()];
            _rotationStartCollection = new int[_bodyParts.Count()];
            _bodyParts = Util.RandomizeStrings(_bodyParts);
            offSet = 0;
            tempValue = 0;
            
            // A level 1 intro shows a fixed boss image; any other level gets the wormhole, which
            // starts at scale 1 through tempValue so ShowWormhole has something to shrink.
            if(currentState == AniState.Intro)
            {
                if (level == 1)
                {
                    _currentTexture = LevelController.InteractionTextureData["Level1BossIntro"];
                }
                else
                {
                    _currentTexture = LevelController.InteractionTextureData["wormhole"];
                    tempValue = 1;
                }
            }
            
            for(int i = 0; i < _bodyParts.Count(); i++)
            {
                _offSetCollection[i] = 0;
                // Random.Next excludes its upper bound: the drift step is 0 to 6 pixels per frame
                // and the start angle 0 to 359.
                _offSetDistanceCollection[i] = Util.random.Next(0, 7);
                _rotationStartCollection[i] = Util.random.Next(0, 360);
            }

            // GetType on an enum value returns the enum type, so this stores the name of the
            // AniState type itself, the same for every state.
            _title = currentState.GetType().Name;
            _id = id;
        }
        
        public void AddAndSetWeapon(WeaponItem weaponItem) { }
        	
		public void Update(Camera2D camera, GameTime gameTime, Dictionary<string, PreviousKeyState> previousKeyState) 
		{
            try { 
                // States other than these five draw nothing and leave IsComplete untouched.
                switch (_currentState)
                {
                    case AniState.Decapitate:
                        RollHead(camera);
                        break;
                    case AniState.Pow:
                        ShowPow();
                        break;
                    case AniState.Intro:
                        if (_level == 1)
                            ShowIntro(camera);
                        else
                            ShowWormhole(camera);
                        break;
                    case AniState.Explode:
                        Explode(camera);
                        break;
                    case AniState.Smoke:
                        ShowSmoke(camera);
                        break;
                }
            }catch(Exception ex){
                // Any exception from an effect is written to the console and swallowed, so the
                // game loop keeps running and only that frame of this object is lost.
                Console.Out.Write("Error" + ex.Message + ex.StackTrace);
            }
        }        

		/// <summary>
		/// Members required by IGameObject2D that this object does not use; GetAmmoLeft only ever
		/// returns -1.
		/// </summary>
		public void SetState(AniState newState) {}
        public void ChangeWeapon() {}
        public int GetAmmoLeft() {return -1;}
        public void ShotAmmo() {}
        
        //specials
        public void ShowPow()
        {
            // Screen-space position: unlike the other effects, pow is not passed through the
            // camera transform.
            _position = new Vector2(_x, _y);
            // A limit of 3 draws on three calls (3, 2, 1); the fourth call, at 0, draws nothing
            // and sets IsComplete.
            if (_frameCountLimit > 0)
            {
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                // A 34×35 pixel region of the shared background sheet, drawn at its natural size.
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)_position.X, (int)_position.Y, 34, 35), new Rectangle(960, 1195, 34, 35), new Microsoft.Xna.Framework.Color(255, 255, 255, 255));
                DisplayManager.SpriteBatch.End();
                _frameCountLimit--;
            }
            else
            {
                _isComplete = true;
            }
        }

        public void ShowIntro(Camera2D camera)
        {
            Vector2 position = new Vector2(_x, _y);
            // TransformLevel maps the level position to screen space with factor 1; the image is
            // drawn at native size and this method sets no completion flag.
            position = camera.TransformLevel(position, 1);

            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            DisplayManager.SpriteBatch.Draw(_currentTexture,new Rectangle((int)position.X, (int)position.Y, _currentTexture.Width, _currentTexture.Height), new Microsoft.Xna.Framework.Color(255, 255, 255, 255));
            DisplayManager.SpriteBatch.End();
        }

        public void ShowSmoke(Camera2D camera)
        {
            Vector2 position = new Vector2(_x, _y);
            position = camera.TransformLevel(position, 1);
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The horizontal sway is the sine of a small angle: with a limit of 100, (10000 + 10)
            // / 360 ≈ 27.8 degrees gives about 0.47 pixels, so X stays within one pixel, while Y
            // rises by offSet, one pixel per frame.
            _position = new Vector2(((int)position.X + (float)Math.Sin(MathHelper.ToRadians((_frameCountLimit * _frameCountLimit + 10) / 360F))), (int)(position.Y - offSet));
            // A half-transparent puff rotated by 1 + tempValue radians about its centre; the scale
            // starts at 0.4 and grows by 0.01 per frame, reaching 1.0 after 60 frames, clamped to
            // 0.1 to 3.
            DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"],
                                            _position,
                                            new Rectangle(963, 1028, 48, 53),
                                            new Microsoft.Xna.Framework.Color(255, 255, 255, 128),
                                            1F + tempValue,
                                            new Vector2(24F, 26F),
                                            MathHelper.Clamp(0.4F + (offSet / 100), .1F, 3.0f),
                                            SpriteEffects.None,
                                            0);
            
            DisplayManager.SpriteBatch.End();
            // The test is >= 0 and the draw comes first, so a limit of 2 draws on four calls (2,
            // 1, 0, -1), and the fourth of them sets IsComplete.
            if (_frameCountLimit >= 0)
            {
                _frameCountLimit--;
                offSet++;
                tempValue += 0.01F;
            }
            else
            {
                _isComplete = true;
            }
        }

        public void ShowWormhole(Camera2D camera)
        {
            // tempValue is the scale here: it starts at 1 for non-level-1 intros and is only ever
            // reduced, so the effect ends once it drops below zero.
            if (tempValue >= 0)
            {
                Vector2 position = new Vector2(_x, _y);
                position = camera.TransformLevel(position, 1);
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                // Drawn centred on the transformed point, rotated by offSet radians.
                DisplayManager.SpriteBatch.Draw(LevelController.InteractionTextureData["wormhole"],
                                                new Vector2(position.X, position.Y),
                                                new Rectangle(0, 0, LevelController.InteractionTextureData["wormhole"].Width, LevelController.InteractionTextureData["wormhole"].Height),
                                                new Microsoft.Xna.Framework.Color(255, 255, 255, 255),
                                                offSet,
                                                new Vector2((LevelController.InteractionTextureData["wormhole"].Width / 2), (LevelController.InteractionTextureData["wormhole"].Height / 2)),
                                                tempValue,
                                                SpriteEffects.None,
                                                0);

                DisplayManager.SpriteBatch.End();
                // Spins for about 60 frames until offSet reaches 3 at 0.05 per frame, then shrinks
                // by 0.05 per frame; from a scale of 1 that takes about 21 more frames before the
                // completion branch runs.
                offSet += 0.05F;
                if (offSet >= 3)
                {
                    tempValue -= 0.05F;
                }
            }
            else
            {
                _isComplete = true;   
            }
        }
        
        public void RollHead(Camera2D camera)
        {
            Vector2 position = new Vector2(_x, _y);
            position = camera.TransformLevel(position, 1);
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The head's arc reads _frameCountLimit as degrees: 90 lifts it 1 × 90 + 10 = 100 px
            // and 30 lifts it 0.5 × 30 + 10 = 25 px; X moves by offSet, minus at most one pixel
            // for the cosine.
            _position = new Vector2((int)(position.X + offSet - (Math.Abs((Math.Cos(MathHelper.ToRadians(_frameCountLimit)))))), (int)(position.Y -(Math.Abs(Math.Sin(MathHelper.ToRadians(_frameCountLimit))) * _frameCountLimit + 10)));

            // Models with no Head cell in the bodyParts atlas draw nothing, but the counters below
            // still advance.
            if (LevelController.TextureData["bodyParts"].TextureInfo.ContainsKey(_modelName + "Head"))
            {
                // TextureInfo gives [row, column]; multiplied by the cell size this gives the
                // source origin, e.g. row 2, column 3 of 40×50 cells gives (120, 100, 40, 50).
                int pixelY = LevelController.TextureData["bodyParts"].TextureInfo[_modelName + "Head"][0] * (int)LevelController.TextureData["bodyParts"].Dimensions.Y;
                int pixelX = LevelController.TextureData["bodyParts"].TextureInfo[_modelName + "Head"][1] * (int)LevelController.TextureData["bodyParts"].Dimensions.X;
                _sourceRectangle = new Rectangle(pixelX, pixelY, (int)LevelController.TextureData["bodyParts"].Dimensions.X, (int)LevelController.TextureData["bodyParts"].Dimensions.Y);
                    
                // Shadow in black at alpha 85, flipped and at negative scale, placed 55 px below
                // the ground Y rather than the arc Y, so it stays on the floor while the head
                // flies.
                DisplayManager.SpriteBatch.Draw(LevelController.TextureData["bodyParts"].Texture,
                                                new Vector2(_position.X, position.Y + 55),
                                                _sourceRectangle,
                                                new Microsoft.Xna.Framework.Color(0, 0, 0, 85),
                                                0,
                                                new Vector2(((int)LevelController.TextureData["bodyParts"].Dimensions.X / 2), (int)LevelController.TextureData["bodyParts"].Dimensions.Y),
                                                -1.2F,
                                                SpriteEffects.FlipHorizontally,
                                                0);

                DisplayManager.SpriteBatch.Draw(LevelController.TextureData["bodyParts"].Texture,
                                                new Vector2(_position.X, _position.Y),
                                                _sourceRectangle,
                                                Microsoft.Xna.Framework.Color.White, 
                                                0,
                                                new Vector2(((int)LevelController.TextureData["bodyParts"].Dimensions.X / 2), ((int)LevelController.TextureData["bodyParts"].Dimensions.Y / 2)),
                                                1.2F,
                                                SpriteEffects.None,
                                                0);
                    
            }
            DisplayManager.SpriteBatch.End();
            
            // Counts down by 8 per call while not negative, moving the head 4 px right when facing
            // is flipped and 4 px left otherwise; after that the head stays where it last landed,
            // and no completion flag is set here.
            if (_frameCountLimit >= 0)
            {
                _frameCountLimit -= 8;
                if (_facing == SpriteEffects.FlipHorizontally)
                {
                    offSet += 4;
                }
                else
                {
                    offSet -= 4;
                }
            }
           
        }

        public void Explode(Camera2D camera)
        {
            float animationSpeed = .08F;

            for(int i = 0; i < _bodyParts.Count(); i++)
            {
                string modelName = _modelName;
                // Hero models are drawn from the art named in PlayerMapping (hero or hero2), not
                // from the model name.
                if (_modelName.Contains("hero"))
                {
                    if (DisplayManager.PlayerMapping[_modelName].Contains("hero2"))
                    {
                        modelName = "hero2";
                    }
                    else
                    {
                        modelName = "hero";
                    }
                }
                // Parts missing from the atlas for this model are skipped, and their drift and
                // rotation are left unchanged.
                if(!LevelController.TextureData["bodyParts"].TextureInfo.ContainsKey(modelName + _bodyParts[i]))
                    continue;

                if (_frameElapsed > animationSpeed)
                {
                    _frameElapsed = 0;
                }

                Vector2 position = new Vector2(_x, _y);
                position = camera.TransformLevel(position, 1);
                // The same arc as RollHead without the 10-pixel lift, plus this part's own drift;
                // all parts share _frameCountLimit, so they rise and fall together and differ only
                // sideways and in spin.
                _position = new Vector2((int)(position.X + _offSetCollection[i] - (Math.Abs((Math.Cos(MathHelper.ToRadians(_frameCountLimit)))))), (int)(position.Y -(Math.Abs(Math.Sin(MathHelper.ToRadians(_frameCountLimit))) * _frameCountLimit)));

                Vector2 middle = new Vector2(LevelController.TextureData["bodyParts"].Dimensions.X / 2,
                                             LevelController.TextureData["bodyParts"].Dimensions.Y);
                int pixelY = LevelController.TextureData["bodyParts"].TextureInfo[modelName + _bodyParts[i]][0] * (int)LevelController.TextureData["bodyParts"].Dimensions.Y;
                int pixelX = LevelController.TextureData["bodyParts"].TextureInfo[modelName + _bodyParts[i]][1] * (int)LevelController.TextureData["bodyParts"].Dimensions.X;
                _sourceRectangle = new Rectangle(pixelX, pixelY, (int)LevelController.TextureData["bodyParts"].Dimensions.X, (int)LevelController.TextureData["bodyParts"].Dimensions.Y);
                    
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

                // The stored value divided by 25 is used as radians: a start of 100 gives 4
                // radians, and each ±4 step turns the part by 0.16 radians.
                DisplayManager.SpriteBatch.Draw(LevelController.TextureData["bodyParts"].Texture,
                                                new Vector2(_position.X, position.Y + 15),
                                                _sourceRectangle,
                                                new Microsoft.Xna.Framework.Color(0, 0, 0, 85),
                                                (_rotationStartCollection[i] / 25F),
                                                new Vector2(((int)LevelController.TextureData["bodyParts"].Dimensions.X / 2), (int)LevelController.TextureData["bodyParts"].Dimensions.Y),
                                                1.2F,
                                                _setFacingLocation,
                                                0);

                DisplayManager.SpriteBatch.Draw(LevelController.TextureData["bodyParts"].Texture,
                                                _position,
                                                _sourceRectangle,
                                                Microsoft.Xna.Framework.Color.White, 
                                                (_rotationStartCollection[i] / 25F),
                                                middle,
                                                1.2F,
                                                _setFacingLocation,
                                                0);

                DisplayManager.SpriteBatch.End();
                
                if (_frameCountLimit >= 0)
                {
                    // Odd slots drift right and spin one way, even slots drift left and spin the
                    // other, each by its own random step; a step of 0 keeps that part in place
                    // horizontally.
                    if (i % 2 == 1)
                    {
                        _offSetCollection[i] += _offSetDistanceCollection[i];
                        _rotationStartCollection[i] += 4;
                    }
                    else
                    {
                        _offSetCollection[i] -= _offSetDistanceCollection[i];
                        _rotationStartCollection[i] -= 4;
                    }
                }
            }
            
            // Decremented once per call after every part has been drawn, so the shared arc
            // advances 8 degrees per frame.
            if (_frameCountLimit >= 0)
            {
                _frameCountLimit -= 8;
            }
        }
	}
}
