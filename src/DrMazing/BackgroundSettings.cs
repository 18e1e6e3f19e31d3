/*
 * Holds the placement, drawing and motion values of one background image and fills them from a row
 * of text fields. Read walks the row by fixed index and leaves a value unchanged when its entry is
 * empty. It loads each named texture through the ContentManager into
 * LevelController.BackgroundTextureData, so a name already in that dictionary is not loaded again.
 * On a new instance, the constructor's defaults are what empty entries fall back to.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;

namespace DrMazing
{
    public class BackgroundSettings
    {
        #region Field Region

        /// <summary>
        /// Filled from fields 4 and 5 of a row. _texturePosition is separate and comes from fields
        /// 0 and 1.
        /// </summary>
        private Vector2 _position;
        private Vector2 _texturePosition;
        private int _textureWidth, _textureHeight;
        /// <summary>
        /// Read never writes this value; only the StartPosition setter does.
        /// </summary>
        private Vector2 _startPosition;
        private string _name;
        private string _displayLevel;
        private ImageMovement _imageMovementSetting;
        /// <summary>
        /// Read fills _start, _min, _max and _speed only when field 9 names a movement; otherwise
        /// they keep their current values, zero on a new instance. Read never touches _tempX or
        /// _tempY.
        /// </summary>
        private float _min, _max,
            _start, _speed, _tempX, _tempY;
        private bool _moveState, _isAnimated, _isComplete;
        private OriginPlace _origin;
        private float _scale;
        private Color _color;
        private SpriteEffects _facing;
        private float _rotation;

        #endregion

        /// <summary>
        /// Any field a row leaves empty keeps these values; for example, an empty field 7 leaves
        /// the display level at "1".
        /// </summary>
        public BackgroundSettings()
        {
            _imageMovementSetting = ImageMovement.None;
            _origin = OriginPlace.TopLeft;
            _displayLevel = "1";
            _tempX = 0f;
            _tempY = 255f;
            _moveState = false;
            _isAnimated = false;
            _isComplete = false;
            _scale = 1f;
            _color = Color.White;
            _facing = SpriteEffects.None;
        }

        #region Property Region

        public SpriteEffects Facing
        {
            get { return _facing; }
            set { _facing = value; }
        }
        public Vector2 TexturePosition
        {
            get { return _texturePosition; }
            set { _texturePosition = value; }
        }
        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public Vector2 StartPosition
        {
            get { return _startPosition; }
            set { _startPosition = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string DisplayLevel
        {
            get { return _displayLevel; }
            set { _displayLevel = value; }
        }
        public ImageMovement ImageMovementSetting
        {
            get { return _imageMovementSetting; }
            set { _imageMovementSetting = value; }
        }
        public float Min
        {
            get { return _min; }
            set { _min = value; }
        }
        public float Max
        {
            get { return _max; }
            set { _max = value; }
        }
        public float Start
        {
            get { return _start; }
            set { _start = value; }
        }
        public float Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        public float TempX
        {
            get { return _tempX; }
            set { _tempX= value; }
        }

        public float TempY
        {
            get { return _tempY; }
            set { _tempY = value; }
        }
        public float Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        public int TextureWidth
        {
            get { return _textureWidth; }
            set { _textureWidth = value; }
        }
        public int TextureHeight
        {
            get { return _textureHeight; }
            set { _textureHeight = value; }
        }
        public float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        public bool MoveState
        {
            get { return _moveState; }
            set { _moveState = value; }
        }
        public bool IsAnimated
        {
            get { return _isAnimated; }
            set { _isAnimated = value; }
        }
        public bool IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }
        public OriginPlace Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }
        #endregion

        /// <summary>
        /// Fields 0 to 7 are indexed directly, so the array needs at least eight entries; fields 8
        /// to 14 are checked against the length first. Non-numeric text in a numeric field throws
        /// from int.Parse or float.Parse, and the float fields use Settings.Culture's number
        /// format. Example: the entries 0, 0, 800, 600, 0, 0, sky, 2 give an 800 by 600 texture
        /// with both positions at (0, 0). They also load "sky" unless it is already cached, set
        /// level "2" and leave the movement at None.
        /// </summary>
        public void Read(string[] data, ContentManager content)
        {
            //texture position
            if (!string.IsNullOrEmpty(data[0]) && !string.IsNullOrEmpty(data[1]))
                _texturePosition = new Vector2(
                    int.Parse(data[0]),
                    int.Parse(data[1]));
            //texture width and texture height
            if (!string.IsNullOrEmpty(data[2]) && !string.IsNullOrEmpty(data[3]))
            {
                // Width and height are set only together: if either entry is empty, both keep
                // their current values.
                _textureWidth = int.Parse(data[2]);
                _textureHeight = int.Parse(data[3]);
            }
            //position (x,y)
            if (!string.IsNullOrEmpty(data[4]) && !string.IsNullOrEmpty(data[5]))
                _position = new Vector2(
                    int.Parse(data[4]),
                    int.Parse(data[5]));
            //content
            if (!string.IsNullOrEmpty(data[6]))
            {
                _name = data[6];
                // The dictionary is reached through the LevelController type, so every instance
                // shares it and a second row with the same name reuses the loaded texture.
                if (!LevelController.BackgroundTextureData.ContainsKey(_name))
                {
                    LevelController.BackgroundTextureData.Add(
                        _name,
                        content.Load<Texture2D>(data[6]));
                }
            }
            //display level
            if (!string.IsNullOrEmpty(data[7]))
                _displayLevel = data[7];

            //animate 8
            if (data.Count() > 8 && !string.IsNullOrEmpty(data[8]))
                _isAnimated = Boolean.Parse(data[8]);

            //image movement setting 9,
            if (data.Count() > 9 && !string.IsNullOrEmpty(data[9]))
            {
                // The name is matched ignoring case, and an unknown name throws ArgumentException.
                // When field 9 is missing or empty, the else branch resets the movement to None.
                // Start, min, max, speed and origin keep their earlier values in that case.
                _imageMovementSetting =
                    (ImageMovement)Enum.Parse(
                    typeof(ImageMovement),
                    data[9], true);

                //start 10
                if (data.Count() > 10 && !string.IsNullOrEmpty(data[10]))
                    _start = float.Parse(data[10], Settings.Culture.NumberFormat);
                //min 11
                if (data.Count() > 11 && !string.IsNullOrEmpty(data[11]))
                    _min = float.Parse(data[11], Settings.Culture.NumberFormat);

                //max 12
                if (data.Count() > 12 && !string.IsNullOrEmpty(data[12]))
                    _max = float.Parse(data[12], Settings.Culture.NumberFormat);

                //speed 13
                if (data.Count() > 13 && !string.IsNullOrEmpty(data[13]))
                    _speed = float.Parse(data[13], Settings.Culture.NumberFormat);

                //origin 14

                if (data.Count() > 14 && !string.IsNullOrEmpty(data[14]))
                    _origin = (OriginPlace)Enum.Parse(
                        typeof(OriginPlace),
                        data[14], true);
                         
            }
            else if(_imageMovementSetting != ImageMovement.None)
                _imageMovementSetting = ImageMovement.None;


        }
    }
}
