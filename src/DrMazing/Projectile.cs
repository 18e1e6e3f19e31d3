using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrMazing
{
    /// <summary>
    /// One shot, grenade, thrown item, scream, fireball, ring, lightning, falling ship, smoke or
    /// debris. ProjectileManager sets and reads it; every member starts at its default, because the
    /// callers never set some of them (DistanceCount, IsHit, HitCounter, OffSetY, ToggleScale).
    /// </summary>
    public class Projectile
    {
        public ProjectileType ProjectileType { get; set; }
        public ThrowableType ThrowableType { get; set; }
        public Vector2 StartPosition { get; set; }
        public Vector2 CurrentPosition { get; set; }
        public Vector2 StoredPosition { get; set; }
        public float Speed { get; set; }
        public float DistanceCount { get; set; }
        public int ShotFrom { get; set; }
        public int ThrowID { get; set; }
        public SpriteEffects Facing { get; set; }
        public DateTime TimeStamp { get; set; }
        public float OffSet { get; set; }
        public float OffSetX { get; set; }
        public float OffSetY { get; set; }
        public float RotationValue { get; set; }
        public float ScaleValue { get; set; }
        public bool ToggleScale { get; set; }
        public int HitCounter { get; set; }
        public bool IsHit { get; set; }
        public bool IsComplete { get; set; }
    }
}
