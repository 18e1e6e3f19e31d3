using Microsoft.Xna.Framework;
using DrMazing;
using System.Globalization;

namespace DrMazing
{
    /// <summary>
    /// Static tuning values and type-group tests. Every Is* method treats its argument as a bit set
    /// and returns true when it shares at least one bit with the mask, so an enum value of zero
    /// never matches any group.
    /// </summary>
    public class Settings
    {
        public static float gravity = -0.0098F;
        public static float friction = 0.01F;
        public static float maxMoveVel = 0.3F;
        public static int MaxLives = 3;
        public static int MaxContinues = 3;
        public static int MaxLevel = 11;
        public static CultureInfo Culture = new CultureInfo("en-US", false);

        /// <summary>
        /// The masks depend on the numeric values of ObjectType. Renumbering or adding members
        /// means rechecking every mask below.
        /// </summary>
        public static bool IsThrowableItem(ObjectType item)
        {
            return ((int)item & 2031616) > 0;
        }
        public static bool IsBadGuyWithoutBoss(ObjectType item)
        {
            return ((int)item & 2142238) > 0;
        }
        public static bool IsBadGuys(ObjectType item)
        {
            return ((int)item & 2142270) > 0;
        }
        public static bool IsBadGuysListing(ObjectType item)
        {
            return ((int)item & 40990) > 0;
        }
        public static bool IsBadGuysWithoutShocker(ObjectType item)
        {
            return ((int)item & 2105374) > 0;
        }
        public static bool IsProjectileProof(ObjectType item)
        {
            return ((int)item & 19744) > 0;
        }
        public static bool IsNonMoveableItems(ObjectType item)
        {
            return ((int)item & 896) > 0;
        }
        public static bool IsPowerUpGoodGuyAndDuplicator(ObjectType item)
        {
            return ((int)item & 52225) > 0;
        }
        public static bool IsFightableObjects(ObjectType item)
        {
            return ((int)item & 2142239) > 0;
        }
        public static bool IsFightableObjectsWithBoss(ObjectType item)
        {
            return ((int)item & 2142271) > 0;
        }
        public static bool IsInadminateObject(ObjectType item)
        {
            return ((int)item & 2037248) > 0;
        }

        /// <summary>
        /// The same rule applies here to the numeric values of AniState.
        /// </summary>
        public static bool IsAniInteractionEnd(AniState item)
        {
            return ((int)item & 2114400) > 0;
        }
        public static bool IsFight(AniState item)
        {
            return ((int)item & 622616) > 0;
        }
        public static bool IsNonIdle(AniState item)
        {
            return ((int)item & 1606784) > 0;
        }
        public static bool IsJumpKicking(AniState item)
        {
            return ((int)item & 557056) > 0;
        }
        public static bool IsFinallyDead(AniState item)
        {
            return ((int)item & 2113632) > 0;
        }
        public static bool IsOnGround(AniState item)
        {
            return ((int)item & 2122784) > 0;
        }
        public static bool IsDying(AniState item)
        {
            return ((int)item & 2097152) > 0;
        }
    }
}
