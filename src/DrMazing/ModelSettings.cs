/*
 * Holds one model's tuning data, such as name, health, type, speed, ranges, visibility and facing.
 * Read fills it field by field from a split text row, and GameObject2D keeps a reference to it.
 * The class is marked [Serializable] and keeps a public parameterless constructor.
 */
using System;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;

namespace DrMazing
{
   [Serializable]
   public class ModelSettings
   {
      private string _mapId;
      private string _modelName;
      private string _displayName;
      private Int32 _health;
      /// <summary>
      /// Set together with Health by Read; GameObject2D divides current health by it to get a
      /// percentage.
      /// </summary>
      private Int32 _maxHealth;
      private ObjectType _type;
      private float _moveSpeed;
      private float _hitRange;
      private Int32 _hitPoints;
      private float _idleRange;
      private bool _isVisible;
      private string _facing;


      public ModelSettings() // Must have constructor
      {
      }

      #region Properties

      public string MapId
      {
         get { return _mapId; }
         set { _mapId = value; }
      }

      public string ModelName
      {
         get { return _modelName; }
         set { _modelName = value; }
      }

      public string DisplayName
      {
         get { return _displayName; }
         set { _displayName = value; }
      }

      public Int32 Health
      {
         get { return _health; }
         set { _health = value; }
      }

      public Int32 MaxHealth
      {
         get { return _maxHealth; }
         set { _maxHealth = value; }
      }

      public ObjectType Type
      {
         get { return _type; }
         set { _type = value; }
      }

      public float MoveSpeed
      {
         get { return _moveSpeed; }
         set { _moveSpeed = value; }
      }

      public float HitRange
      {
         get { return _hitRange; }
         set { _hitRange = value; }
      }

      public Int32 HitPoints
      {
         get { return _hitPoints; }
         set { _hitPoints = value; }
      }

      public float IdleRange
      {
         get { return _idleRange; }
         set { _idleRange = value; }
      }

      public bool IsVisible
      {
         get { return _isVisible; }
         set { _isVisible = value; }
      }
      public string Facing
      {
         get { return _facing; }
         set { _facing = value; }
      }

      #endregion

      public void Read(string[] data)
      {
         // Expects at least 11 entries in a fixed order; fewer throw IndexOutOfRangeException.
         // Null or empty entries leave the current value unchanged, so a row can fill only some of
         // the fields.
         if (!string.IsNullOrEmpty(data[0]))
         {
            _mapId = data[0].Trim();
         }
         if (!string.IsNullOrEmpty(data[1]))
         {
            _modelName = data[1].Trim();
         }
         if (!string.IsNullOrEmpty(data[2]))
         {
            _displayName = data[2].Trim();
         }
         if (!string.IsNullOrEmpty(data[3]))
         {
            // Health and MaxHealth both take the parsed value, so a model starts at full health.
            _health = _maxHealth = Int32.Parse(data[3].Trim());
         }
         if (!string.IsNullOrEmpty(data[4]))
         {
            try
            {
               // IsDefined needs the exact, case-sensitive enum name, and this entry is not
               // trimmed. Any other text, or a parse exception, falls back to Interaction.
               if (Enum.IsDefined(typeof(ObjectType), data[4]))
               {
                  _type = (ObjectType)Enum.Parse(typeof(ObjectType), data[4], true);
               }
               else
               {
                  _type = ObjectType.Interaction;
               }
            }
            catch (Exception)
            {
               _type = ObjectType.Interaction;
            }
         }
         if (!string.IsNullOrEmpty(data[5]))
         {
            // Floats are parsed with Settings.Culture's number format, so the decimal separator
            // must match that culture. Malformed numbers throw.
            _moveSpeed = float.Parse(data[5].Trim(), Settings.Culture.NumberFormat);
         }
         if (!string.IsNullOrEmpty(data[6]))
         {
            _hitRange = float.Parse(data[6].Trim(), Settings.Culture.NumberFormat);
         }
         if (!string.IsNullOrEmpty(data[7]))
         {
            _idleRange = float.Parse(data[7].Trim(), Settings.Culture.NumberFormat);
         }
         if (!string.IsNullOrEmpty(data[8]))
         {
            // bool.Parse accepts "true" or "false" in any case and throws on anything else.
            _isVisible = bool.Parse(data[8].Trim());
         }
         if (!string.IsNullOrEmpty(data[9]))
         {
            _hitPoints = Int32.Parse(data[9].Trim());
         }
         if (!string.IsNullOrEmpty(data[10]))
         {
            // Stored untrimmed; GameObject2D flips the model only on the exact value "L".
            _facing = data[10];
         }
      }
   }
}
