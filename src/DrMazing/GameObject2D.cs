/*
 * Represents one sprite-sheet character or prop. It holds position, health, weapons and animation
 * state, and each frame it draws itself with a squashed shadow and, while throwing, the carried
 * item. SetState reads a row, a frame count and an optional fixed column from the shared
 * LevelController.TextureData entry for the model name. Update then advances frames on a timer,
 * builds the source rectangle, applies collision nudges, the kick-back fall arc and the jump-kick
 * lunge, and opens and closes its own SpriteBatch. The weapon list starts with fists at index 0,
 * and ChangeWeapon, ShotAmmo and AddAndSetWeapon select weapons by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
namespace DrMazing
{
   public class GameObject2D : IGameObject2D, IDisposable
   {

      private WeaponState _weaponState;
      private ModelSettings _modelSettings = new ModelSettings();
      #region Declarations
      /// <summary>
      /// Number of frames in the current animation row. Update wraps the frame index modulo this
      /// value, so it must stay above zero. SetState sets it from the texture info, uses 15 for
      /// Dying, and uses 1 when the state has no entry.
      /// </summary>
      private Int32 _maxFrameCount = 10;
      private Int32 _parentID;
      private Int32 _ID;
      private Int32 _throwID;
      private Vector2 _position;
      private Vector2 _startPosition;
      /// <summary>
      /// Anchor for the kick-back fall arc, copied from _position whenever IsKickedBack is
      /// assigned.
      /// </summary>
      private Vector2 _bouncePosition;
      /// <summary>
      /// Only its Y is used: the ground line the shadow sits on while jumping, jump-kicking or
      /// falling.
      /// </summary>
      private Vector2 _jumpPosition;
      private Vector2 _cameraPosition;
      private float _actualWidth;
      private float _actualHeight;
      private bool _isJumping;
      private bool _isVisible;
      private bool _isSpawning;
      private bool _isPlayingSound;
      private Int32 _jumpTime;
      private Int32 _holdBackTimer;
      private float _delta;
      private Rectangle _sourceRectangle;
      private Color[] _objectTextureData;
      private int _frameNumber;
      private int _prevFrameNumber;
      private double _frameElapsed;
      private Texture2D _currentAnimation;
      private bool isUsingFrames;
      private float _currentHealth;
      private WalkState _walkState;
      private AniState _currentState;
      private AniState _settingState;
      private AniState _previousState;
      private SpriteEffects _setFacingLocation;
      private List<WeaponItem> _weapons = new List<WeaponItem>();
      private int _weaponNumber;
      /// <summary>
      /// Sprite-sheet row for the current state; Update multiplies it by the frame height to get
      /// the source Y.
      /// </summary>
      private int _displayPositionY;
      /// <summary>
      /// Fixed column from the texture info. When it is nonzero, Update shows that single column
      /// instead of cycling frames.
      /// </summary>
      private int _displayPositionOverride;
      private bool _isJumpKick;
      private bool _isJumpKick2;
      private bool _isComplete;
      private bool _isCollidingLeftX;
      private bool _isCollidingRightX;
      private bool _isCollidingTopY;
      private bool _isCollidingBottomY;
      private bool _isKickedBack;
      private Dictionary<string, int[]> snapshot;
      /// <summary>
      /// Angle in degrees that drives the kick-back arc. Update lowers it by 15 on each fall update
      /// and restores 272 once the state leaves Fall.
      /// </summary>
      private int bounce = 272;
      /// <summary>
      /// Counter that cycles 0 to 9 on each visible Update. While Dying, the sprite is drawn only
      /// when the counter is 1 or 7, which makes it blink.
      /// </summary>
      private int _showDyingCount = 0;
      private bool disposed = false;
      private ThrowableType _throwType;
      /// <summary>
      /// Horizontal drift added to the kick-back arc. It changes by +5 per fall update when flipped
      /// horizontally and by -5 otherwise, and is reset to 0 outside Fall.
      /// </summary>
      private float offSet;
      private bool isCompletelyDead = false;
      #endregion
      #region Destructor/Dispose
      public void SetThrowType(ThrowableType throwType)
      {
         _throwType = throwType;
      }
      public ThrowableType GetThrowType()
      {
         return _throwType;
      }
      /// <summary>
      /// This destructor will run only if the Dispose 
      /// method does not get called.
      /// It gives your base class the opportunity to finalize.
      /// Do not provide destructors in types derived from this class.
      /// </summary>
      ~GameObject2D()
      {
         // Passing false skips the whole reset block, so finalization leaves every field as it
         // was.
         Dispose(false);
      }
      /// Implement IDisposable.
      /// Do not make this method virtual.
      /// A derived class should not be able to override this method.
      public void Dispose()
      {
         if (!disposed)
         {
            Dispose(true);
         }
      }
      // Dispose(bool disposing) executes in two distinct scenarios.
      // If disposing equals true, the method has been called directly
      // or indirectly by a user's code. Managed and unmanaged resources
      // can be disposed.
      // If disposing equals false, the method has been called by the runtime
      // from inside the finalizer and you should not reference other 
      // objects. Only unmanaged resources can be disposed.
      private void Dispose(bool disposing)
      {
         // Check to see if Dispose has already been called.
         if (!disposed)
         {
            // If disposing equals true, dispose all managed and unmanaged resources.
            if (disposing)
            {
               ClassID = null;
               _maxFrameCount = 10;
               _parentID = 0;
               _ID = 0;
               _position = Vector2.Zero;
               _startPosition = Vector2.Zero;
               _cameraPosition = Vector2.Zero;
               _actualWidth = 0;
               _actualHeight = 0;
               _jumpTime = 0;
               _delta = 0;
               _objectTextureData = null;
               // Once the settings are dropped, DisplayHealth returns 0.
               _modelSettings = null;
               _frameNumber = 0;
               _prevFrameNumber = 0;
               _frameElapsed = 0;
               _currentAnimation = null;
               _currentHealth = 0;
               // The list is cleared and then released, so the weapon methods cannot be called
               // after disposal.
               _weapons.Clear();
               _weapons = null;
               _weaponNumber = 0;
               _displayPositionY = 0;
               _displayPositionOverride = 0;
               snapshot.Clear();
               snapshot = null;
               _showDyingCount = 0;
               // Note disposing has been done.
               disposed = true;
            }
         }
      }
      #endregion
      #region Properties

      /// <summary>
      /// Always reports "GameObject2D". The setter discards any value, including the null assigned
      /// during disposal.
      /// </summary>
      public string ClassID { get { return "GameObject2D"; } set { } }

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

      public bool IsComplete
      {
         get { return _isComplete; }
         set { _isComplete = value; }
      }

      public bool IsPlayingSound
      {
         get { return _isPlayingSound; }
         set { _isPlayingSound = value; }
      }

      public bool IsJumpKick
      {
         get { return _isJumpKick; }
         set { _isJumpKick = value; }
      }

      public bool IsJumpKick2
      {
         get { return _isJumpKick2; }
         set { _isJumpKick2 = value; }
      }

      public bool IsSpawning
      {
         get { return _isSpawning; }
         set { _isSpawning = value; }
      }

      public int FrameCount
      {
         get { return _frameNumber; }
         set { _frameNumber = value; }
      }

      public int ThrowID
      {
         get { return _throwID; }
         set { _throwID = value; }
      }

      public int HoldBackTimer
      {
         get { return _holdBackTimer; }
         set { _holdBackTimer = value; }
      }

      public float ActualWidth
      {
         get { return _actualWidth; }
         set { _actualWidth = value; }
      }

      public float ActualHeight
      {
         get { return _actualHeight; }
         set { _actualHeight = value; }
      }

      public float DisplayHealth
      {
         get
         {
            if (_modelSettings != null)
            {
               // Returns health as a rounded percentage of MaxHealth: 45 of 60 gives 75. The
               // setter is not symmetric, because it stores raw health rather than a percentage.
               return (float)Math.Round((_currentHealth / _modelSettings.MaxHealth) * 100);
            }
            else
            {
               return 0;

            }

         }
         set { _currentHealth = value; }
      }

      public bool IsJumping
      {
         get { return _isJumping; }
         set { _isJumping = value; }
      }

      public bool IsVisible
      {
         get { return _isVisible; }
         set { _isVisible = value; }
      }

      public Int32 jumpTime
      {
         get { return _jumpTime; }
         set { _jumpTime = value; }
      }

      public AniState CurrentState
      {
         get { return _currentState; }
         set { _currentState = value; }
      }

      public WalkState WalkState
      {
         get { return _walkState; }
         set { _walkState = value; }
      }

      public Int32 MaxFrames
      {
         get { return _maxFrameCount; }
         set { _maxFrameCount = value; }
      }

      public AniState PreviousState
      {
         get { return _previousState; }
         set { _previousState = value; }
      }

      public Vector2 Position
      {
         get { return _position; }
         set { _position = value; }
      }
      public Vector2 BouncePosition
      {
         get { return _bouncePosition; }
         set { _bouncePosition = value; }
      }

      public Vector2 CheckPosition
      {
         get
         {
            Vector2 position = _position;

            // For models whose name contains "hero" and that are jump-kicking, in Jump, or flagged
            // as jumping, the returned copy is shifted 500 in Y. All other objects get the plain
            // position. _position itself is never changed.
            if ((ObjectSettings.ModelName.Contains("hero")))
            {
               if (Settings.IsJumpKicking(_currentState) ||
                   _currentState == AniState.Jump ||
                   _isJumping)
               {
                  position.Y += 500;
               }
            }
            return position;
         }
      }

      public Vector2 CheckCameraPosition
      {
         get
         {
            Vector2 position = _cameraPosition;

            // Applies the same 500 shift as CheckPosition, but to the camera-space position.
            if ((ObjectSettings.ModelName.Contains("hero")))
            {
               if (Settings.IsJumpKicking(_currentState) ||
                   _currentState == AniState.Jump ||
                   _isJumping)
               {
                  position.Y += 500;
               }
            }
            return position;
         }
      }

      public Vector2 StartPosition
      {
         get { return _startPosition; }
         set { _startPosition = value; }
      }

      public Vector2 CameraPosition
      {
         get { return _cameraPosition; }
         set { _cameraPosition = value; }
      }

      public Texture2D CurrentTexture
      {
         get { return _currentAnimation; }
         set { _currentAnimation = value; }
      }

      public Color[] ObjectTextureData
      {
         get { return _objectTextureData; }
         set { _objectTextureData = value; }
      }

      public Rectangle SourceRectangle
      {
         get { return _sourceRectangle; }
         set { _sourceRectangle = value; }
      }

      public Int32 ParentID
      {
         get { return _parentID; }
         set { _parentID = value; }
      }

      public Int32 ID
      {
         get { return _ID; }
         set { _ID = value; }
      }
      public SpriteEffects SetFacingLocation
      {
         get { return _setFacingLocation; }
         set
         {
            _setFacingLocation = value;
            // Keeps _shadowPlacement opposite to the facing. Only this setter updates it; the
            // constructor and Update write _setFacingLocation directly and leave it as it was.
            if (_setFacingLocation == SpriteEffects.None)
            {
               _shadowPlacement = SpriteEffects.FlipHorizontally;
            }
            else
            {
               _shadowPlacement = SpriteEffects.None;
            }

         }
      }

      /// <summary>
      /// Mirrored facing, kept in step only by the SetFacingLocation setter.
      /// </summary>
      private SpriteEffects _shadowPlacement;

      public WeaponState WeaponState
      {
         get { return _weaponState; }
         set { _weaponState = value; }
      }

      public ModelSettings ObjectSettings
      {
         get { return _modelSettings; }
         set { _modelSettings = value; }
      }

      public bool IsKickedBack
      {
         get { return _isKickedBack; }
         set
         {
            // Assigning either true or false records the current position as the arc anchor and
            // resets the frame count to 10. Update's fall arc starts from this anchor.
            _bouncePosition = _position;
            _isKickedBack = value;
            _maxFrameCount = 10;
         }
      }
      /// <summary>
      /// Vertical shadow nudge, set per object type in the constructor.
      /// </summary>
      private Int32 offSetY = 0;
      /// <summary>
      /// Extra shadow rotation in radians; the constructor sets it only for explodable props.
      /// </summary>
      private float offSetRotate = 0f;
      #endregion

      #region Game Object

      public GameObject2D(Vector2 modelPosition, Int32 id, ModelSettings modelData)
      {
         _position = modelPosition;
         _ID = id;
         _showDyingCount = 0;
         _walkState = WalkState.Normal;
         // Every object starts with fists at index 0. With AmmoLeft at -1, ShotAmmo's decrement
         // goes to -2, -3 and so on and never reaches the 0 that triggers a switch, so
         // ChangeWeapon never skips fists.
         WeaponItem weaponItem = new WeaponItem();
         weaponItem.AmmoLeft = -1;
         weaponItem.WeaponType = WeaponState.Fists;
         _weapons.Add(weaponItem);
         _weaponState = _weapons[0].WeaponType;
         // modelData must be non-null. The instance created on this line is replaced at once, and
         // the given settings object is held by reference.
         _modelSettings = new ModelSettings();
         _modelSettings = modelData;
         _currentHealth = modelData.Health;
         _isVisible = modelData.IsVisible;
         _isSpawning = false;
         _isKickedBack = false;
         _holdBackTimer = 0;
         snapshot = new Dictionary<string, int[]>();
         // Only the exact value "L" starts the object flipped. Any other value, including null,
         // leaves it unflipped.
         if (modelData.Facing == "L")
         {
            _setFacingLocation = SpriteEffects.FlipHorizontally;
         }
         else
         {
            _setFacingLocation = SpriteEffects.None;
         }

         // _currentAnimation is still null here, so SetState(Idle) always runs. If the model has
         // no TextureData entry, SetState does nothing and the state keeps its default value.
         if (_currentAnimation == null)
         {
            SetState(AniState.Idle);
         }
         isCompletelyDead = false;
         // Shadow offsets per type: explodable props get a 0.3 radian tilt (negative for "car2")
         // and -15 in Y, backgrounds get +10, and bosses get -10.
         if (ObjectSettings.Type == ObjectType.Explodable)
         {
            if (ObjectSettings.ModelName == "car2")
            {
               offSetRotate = -0.3f;
               offSetY = -15;
            }
            else
            {
               offSetRotate = 0.3f;
               offSetY = -15;
            }
         }
         if (ObjectSettings.Type == ObjectType.Background)
         {
            offSetY = 10;
         }
         if (ObjectSettings.Type == ObjectType.Boss)
         {
            offSetY = -10;
         }
         _jumpPosition = Vector2.Zero;



      }

      public bool IsCompletelyDead
      {
         get
         {
            return isCompletelyDead;
         }
         set
         {
            isCompletelyDead = value;
         }
      }

      public Int32 GetAmmoLeft()
      {
         // Ammo of the selected weapon; -1 for the starting fists.
         return _weapons[_weaponNumber].AmmoLeft;
      }

      public void ShotAmmo()
      {
         // The switch happens only when ammo lands exactly on 0.
         _weapons[_weaponNumber].AmmoLeft -= 1;
         if (_weapons[_weaponNumber].AmmoLeft == 0)
         {
            ChangeWeapon();
         }
      }

      public void ChangeWeapon()
      {
         // Steps to the next weapon and recursively skips any with exactly 0 ammo. Example: with
         // weapons [fists -1, gun 0, knife 2] and index 0 selected, index 1 is skipped and the
         // knife at index 2 is selected.
         _weaponNumber = (_weaponNumber + 1) % _weapons.Count();
         if (_weapons[_weaponNumber].AmmoLeft == 0)
         {
            ChangeWeapon();
         }
         else
         {
            _weaponState = _weapons[_weaponNumber].WeaponType;
         }
      }

      public void AddAndSetWeapon(WeaponItem weaponItem)
      {
         // Picking up a type already held adds its ammo to the existing entry: a pistol with 3
         // ammo plus a pickup of 5 gives 8. An unknown type is appended, so each type appears at
         // most once.
         if (_weapons.Exists(x => x.WeaponType == weaponItem.WeaponType))
         {
            _weapons.First(x => x.WeaponType == weaponItem.WeaponType).AmmoLeft += weaponItem.AmmoLeft;
         }
         else
         {
            _weapons.Add(weaponItem);
         }
         // The type was just merged or added, so the lookup finds it. The fallback to fists at
         // index 0 covers a -1 result.
         _weaponNumber = FindWeaponNumber(weaponItem.WeaponType);
         if (_weaponNumber != -1)
         {
            _weaponState = _weapons[_weaponNumber].WeaponType;
         }
         else
         {
            _weaponState = WeaponState.Fists;
            _weaponNumber = 0;
         }
      }

      public Int32 FindWeaponNumber(WeaponState weaponState)
      {
         // Returns the first index holding that type, or -1 when none does.
         for (int i = 0; i < _weapons.Count(); i++)
         {
            if (_weapons[i].WeaponType == weaponState)
            {
               return i;
            }
         }
         return -1;
      }

      public void UpdateHealth(Int32 healthChange)
      {
         // Adds the signed change to raw health without clamping, so DisplayHealth can fall below
         // 0 or exceed 100.
         _currentHealth += healthChange;
      }
      #region Animation
      public void SetState(AniState newState)
      {
         string stateName = newState.ToString();

         // Nothing changes unless TextureData has an entry for the model name. When it does, the
         // previous state, texture, frame size and new state all come from that entry.
         if (LevelController.TextureData.ContainsKey(ObjectSettings.ModelName))
         {
            _previousState = _currentState;
            _currentAnimation = LevelController.TextureData[ObjectSettings.ModelName].Texture;
            _settingState = newState;
            // Dying keeps the previous row and column, forces 15 frames and restarts the blink
            // counter.
            if (newState == AniState.Dying)
            {
               _maxFrameCount = 15;
               _showDyingCount = 0;
            }
            else if (LevelController.TextureData[ObjectSettings.ModelName].TextureInfo.ContainsKey(stateName))
            {
               // TextureInfo entries are [row, frame count, fixed column]. For example, {2, 6, 0}
               // plays six frames across row 2.
               _displayPositionY = LevelController.TextureData[ObjectSettings.ModelName].TextureInfo[stateName][0];
               _maxFrameCount = LevelController.TextureData[ObjectSettings.ModelName].TextureInfo[stateName][1];
               _displayPositionOverride = LevelController.TextureData[ObjectSettings.ModelName].TextureInfo[stateName][2];
            }
            else
            {
               // A state with no entry shows the first column of row 0 as a single frame.
               _displayPositionY = 0;
               _displayPositionOverride = 0;
               _maxFrameCount = 1;
            }
            _actualWidth = LevelController.TextureData[ObjectSettings.ModelName].Dimensions.X;
            _actualHeight = LevelController.TextureData[ObjectSettings.ModelName].Dimensions.Y;
            _currentState = newState;
         }
      }
      #endregion

      public void Update(Camera2D camera, GameTime gameTime, Dictionary<string, PreviousKeyState> previousKeys)
      {
         // Invisible objects skip everything, including frame timing and drawing.
         if (_isVisible)
         {
            Vector2 origin = new Vector2(0, 0);
            _frameElapsed += gameTime.ElapsedGameTime.TotalSeconds;
            // Frame duration in seconds is 0.060 by default, 0.025 for Jump, Throw and non-boss
            // punches, 0.040 for any boss state, and 0.5 while Dying. Later checks override
            // earlier ones, so a dying boss uses 0.5.
            float secondsPerFrame = .060f;
            if (_currentState == AniState.Jump ||
                _currentState == AniState.Punch && _modelSettings.Type != ObjectType.Boss ||
                _currentState == AniState.Punch2 && _modelSettings.Type != ObjectType.Boss ||
                _currentState == AniState.Throw)
            {
               secondsPerFrame = .025f;
            }
            if (_modelSettings.Type == ObjectType.Boss)
            {
               secondsPerFrame = .040f;
            }
            if (_currentState == AniState.Dying)
            {
               secondsPerFrame = .500f;
            }
            if (_frameElapsed > secondsPerFrame)
            {
               // At most one frame advances per Update, and leftover time is dropped. With 6
               // frames, frame 5 wraps to 0.
               _frameNumber = (_frameNumber + 1) % _maxFrameCount;


               if (_frameNumber > _maxFrameCount)
               {
                  _frameNumber = 0;
               }
               _frameElapsed = 0;
            }
            // Catches a frame index left over from a longer animation after SetState shrank the
            // count, since SetState does not reset _frameNumber.
            if (_frameNumber >= _maxFrameCount)
            {
               _frameNumber = 0;
            }
            Int32 sourceY = _displayPositionY * (Int32)LevelController.TextureData[ObjectSettings.ModelName].Dimensions.Y;
            // With a frame width of 100, height 120, row 2 and frame 3, the rectangle is (300,
            // 240, 100, 120). The fixed column is used when it is nonzero, or when CurrentState
            // was assigned directly, because only SetState updates _settingState.
            if (_displayPositionOverride == 0 && _settingState == _currentState)
            {
               _sourceRectangle = new Rectangle(_frameNumber *
                                                (Int32)LevelController.TextureData[ObjectSettings.ModelName].Dimensions.X,
                                                sourceY,
                                                (Int32)(LevelController.TextureData[ObjectSettings.ModelName].Dimensions.X),
                                                (Int32)LevelController.TextureData[ObjectSettings.ModelName].Dimensions.Y);
            }
            else
            {

               _sourceRectangle = new Rectangle(_displayPositionOverride *
                                                (Int32)LevelController.TextureData[ObjectSettings.ModelName].Dimensions.X,
                                                sourceY,
                                                (Int32)(LevelController.TextureData[ObjectSettings.ModelName].Dimensions.X),
                                                (Int32)LevelController.TextureData[ObjectSettings.ModelName].Dimensions.Y);

            }
            // Only GoodGuy objects turn with the last horizontal key recorded under their
            // DisplayName; all others keep their facing.
            if (previousKeys.ContainsKey(ObjectSettings.DisplayName) && previousKeys[ObjectSettings.DisplayName] == PreviousKeyState.Left && _modelSettings.Type == ObjectType.GoodGuy)
            {
               _setFacingLocation = SpriteEffects.FlipHorizontally;
            }
            else if (previousKeys.ContainsKey(ObjectSettings.DisplayName) && previousKeys[ObjectSettings.DisplayName] == PreviousKeyState.Right && _modelSettings.Type == ObjectType.GoodGuy)
            {
               _setFacingLocation = SpriteEffects.None;
            }
            // Each collision flag pushes the object by MoveSpeed times Delta along its axis, and
            // two opposite flags cancel out. Dead, headless and exploding objects are not moved.
            if (_currentState != AniState.Dead && _currentState != AniState.DeadHeadless && _currentState != AniState.Explode)
            {
               if (_isCollidingLeftX)
               {
                  _position.X -= ObjectSettings.MoveSpeed * _delta;
               }
               if (_isCollidingRightX)
               {
                  _position.X += ObjectSettings.MoveSpeed * _delta;
               }
               if (_isCollidingTopY)
               {
                  _position.Y -= ObjectSettings.MoveSpeed * _delta;
               }
               if (_isCollidingBottomY)
               {
                  _position.Y += ObjectSettings.MoveSpeed * _delta;
               }
            }
            if (_currentState == AniState.Fall && _isKickedBack)
            {
               // Traces an arc from the anchor. On the first update the angle is 272, so |sin|
               // times 272/4 is about 68 and Y is about anchor.Y + jumpTime - 68, while |cos| is
               // about 0.035 and X barely moves. After that the drift changes by 5 and the angle
               // drops by 15, to 257.
               _position = new Vector2((float)(_bouncePosition.X + (offSet) - Math.Abs(Math.Cos(MathHelper.ToRadians(bounce)))), (float)(_bouncePosition.Y + jumpTime - Math.Abs(Math.Sin(MathHelper.ToRadians(bounce)))
                                                                                              * bounce / 4));
               // jumpTime is reset here, so the fall arc always starts from the anchor Y.
               jumpTime = 0;
               _isJumping = false;

               if (_setFacingLocation == SpriteEffects.FlipHorizontally)
               {
                  offSet += 5;
               }
               else
               {
                  offSet -= 5;
               }
               bounce -= 15;
            }
            // Leaving Fall clears the kick-back flag and restores the arc's starting angle and
            // drift, so the next fall starts fresh.
            if (_currentState != AniState.Fall)
            {
               _isKickedBack = false;
               bounce = 272;
               offSet = 0;
            }
            // For jumpTime 11 through 29, the object lunges 10 pixels per Update: left when
            // flipped, right otherwise. This method reads jumpTime and only writes it during the
            // kick-back fall.
            if (_currentState == AniState.JumpKick && jumpTime > 10 && jumpTime < 30)
            {
               if (_setFacingLocation == SpriteEffects.FlipHorizontally)
               {
                  _position.X -= 10;
               }
               else
               {
                  _position.X += 10;
               }
            }

            // Reads as ((Jump or JumpKick) and jumpTime == 1) or Fall. The ground line is latched
            // once at take-off and tracked on every update while falling.
            if ((_currentState == AniState.Jump || _currentState == AniState.JumpKick) && jumpTime == 1 || _currentState == AniState.Fall)
            {
               _jumpPosition.Y = _position.Y;

            }
            if ((_currentState == AniState.JumpKick || _currentState == AniState.JumpKick2))
            {

               // A jump kick ends only at exactly jumpTime 30. If jumpTime passes 30 without
               // equalling it, the state is not changed here.
               if (jumpTime == 30)
               {
                  SetState(AniState.Idle);
               }
            }
            // Centre of one frame, used as the draw origin of the main sprite and the item's
            // shadow.
            origin = new Vector2(LevelController.TextureData[ObjectSettings.ModelName].Dimensions.X / 2, LevelController.TextureData[ObjectSettings.ModelName].Dimensions.Y / 2);
            // Each object opens and closes its own deferred batch within this call.
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // A dying object is drawn only when the counter is 1 or 7, the only values from 0 to 9
            // that satisfy both remainders.
            if (CurrentState != AniState.Dying ||
               (CurrentState == AniState.Dying && _showDyingCount % 2 == 1 && _showDyingCount % 3 == 1))
            {
               try
               {
                  SpriteEffects flip = SpriteEffects.None;
                  // A horizontal flip plus a turn of 3.2 radians, just over π, amounts to a near
                  // vertical flip, so the shadow keeps the sprite's facing.
                  if (_setFacingLocation == SpriteEffects.None)
                  {
                     flip = SpriteEffects.FlipHorizontally;
                  }
                  // The shadow sits half a frame below the screen position. Jump states use the
                  // latched ground line instead, and bad guys and dead objects are raised 5 more.
                  Int32 shadowY = (Int32)_cameraPosition.Y + _sourceRectangle.Height / 2 - 5 + offSetY;
                  if (_currentState == AniState.Jump || _currentState == AniState.JumpKick || _currentState == AniState.Fall)
                  {
                     shadowY = (Int32)_jumpPosition.Y + _sourceRectangle.Height / 2 - 10;
                  }
                  if (ObjectSettings.Type == ObjectType.BadGuy || _currentState == AniState.Dead)
                  {
                     shadowY = shadowY - 5;
                  }
                  // The shadow is the same frame squashed to half height, drawn black at alpha 85
                  // and pivoted on its bottom centre.
                  DisplayManager.SpriteBatch.Draw(_currentAnimation,
                     new Rectangle((Int32)(_cameraPosition.X), shadowY, _sourceRectangle.Width, _sourceRectangle.Height / 2), _sourceRectangle,
                                   new Color(0, 0, 0, 85), 3.2f + offSetRotate, new Vector2(_sourceRectangle.Width / 2, _sourceRectangle.Height), flip, 0);

                  // The sprite is drawn centred on the camera position at 1.2 times its size.
                  DisplayManager.SpriteBatch.Draw(_currentAnimation, _cameraPosition, _sourceRectangle, Color.White, 0, origin, 1.2f, _setFacingLocation, 0);
                  string throwTypeInString = _throwType.ToString();
                  // The held item is drawn only in throw weapon state with a throwable set, and
                  // never while falling or finally dead.
                  if (WeaponState == WeaponState.Throw && _throwType != ThrowableType.None && !Settings.IsFinallyDead(_currentState) && _currentState != AniState.Fall)
                  {
                     // The item texture is looked up by the ThrowableType name, so each throwable
                     // type shown needs a TextureData entry under that name.
                     Rectangle sourceThrowRec = new Rectangle(0, 0, (Int32)LevelController.TextureData[throwTypeInString].Dimensions.X, (Int32)LevelController.TextureData[throwTypeInString].Dimensions.Y);

                     Vector2 throwPos = _cameraPosition;
                     throwPos.Y -= (LevelController.TextureData[throwTypeInString].Dimensions.Y - 5);
                     // Horizontal placement of the item depends on the model name: fixed shifts
                     // for "boss1", "boss6" and "grunt", a facing-dependent 35 plus the item width
                     // for "boss10", and half the item width for all other models.
                     if (ObjectSettings.ModelName == "boss1" ||
                        ObjectSettings.ModelName == "boss6" ||
                        ObjectSettings.ModelName == "grunt")
                     {
                        if (_setFacingLocation == SpriteEffects.None)
                        {
                           throwPos.X += 70;
                        }
                        else
                        {
                           throwPos.X += 40;
                        }
                     }
                     else if (ObjectSettings.ModelName == "boss10")
                     {
                        if (_setFacingLocation == SpriteEffects.None)
                        {
                           throwPos.X += 35;
                        }
                        else
                        {
                           throwPos.X -= 35;
                        }
                        throwPos.X += LevelController.TextureData[throwTypeInString].Dimensions.X;
                     }
                     else
                     {
                        throwPos.X += LevelController.TextureData[throwTypeInString].Dimensions.X / 2;
                     }
                     // Benches are moved back by half their width, which cancels the half-width
                     // shift in the general case.
                     if (_throwType == ThrowableType.Bench)
                     {
                        throwPos.X -= LevelController.TextureData[throwTypeInString].Dimensions.X / 2;
                     }
                     // The item's shadow is drawn black at alpha 89 and half height below the
                     // holder's frame, using the holder's frame origin.
                     DisplayManager.SpriteBatch.Draw(
                            LevelController.TextureData[throwTypeInString].Texture,
                            new Rectangle((Int32)(throwPos.X) - 10, (Int32)_cameraPosition.Y + _sourceRectangle.Height + sourceThrowRec.Height / 2 - 15, sourceThrowRec.Width, sourceThrowRec.Height / 2), sourceThrowRec,
                            new Color(0, 0, 0, 89), 0, origin, flip, 0);
                     DisplayManager.SpriteBatch.Draw(
                                          LevelController.TextureData[throwTypeInString].Texture,
                                          throwPos, sourceThrowRec,
                                          Color.White, 0, origin, 1f, _setFacingLocation, 0);


                  }
               }
               catch (Exception e)
               {
                  // Drawing errors are written to the console and swallowed, so SpriteBatch.End
                  // below still runs and the batch is never left open.
                  Console.Out.Write("Error" + e.Message + e.StackTrace);
               }

            }
            DisplayManager.SpriteBatch.End();



            // Advances on every visible Update, whatever the state, so the blink phase continues
            // from wherever it was.
            _showDyingCount = (_showDyingCount + 1) % 10;


         }
      }

      #endregion
   }
}
