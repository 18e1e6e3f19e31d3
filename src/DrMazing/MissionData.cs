/*
 * Holds one mission's data as ReadMissions fills it: id, text, a face texture, boss and
 * falling-ship queue flags, and a viewed flag that starts false. IsViewed and IsFalling keep their
 * values in private backing fields.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace DrMazing
{
    public class MissionData
    {
        #region Fields

        bool _isViewed;
        bool _isFalling;

        public String MissionId
        {
            set;
            get;
        }

        public String MissionText
        {
            set;
            get;
        }
        public bool IsViewed
        {
            set { _isViewed = value; }
            get { return _isViewed; }
        }

        public bool IsFalling
        {
            set { _isFalling = value; }
            get { return _isFalling; }
        }

        public bool QueueBoss
        {
            set;
            get;
        }

        public bool QueueFallingShip
        {
            set;
            get;
        }       

        public Texture2D face { get; set; }

        #endregion
    }
}
