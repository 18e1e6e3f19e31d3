/*
 * Holds game-wide tuning values, fixed limits and a fixed culture, plus flag tests that ask
 * whether an ObjectType or AniState value belongs to a named group. Each test ANDs the value's
 * bits with the group's mask and treats any shared bit as membership. A value can therefore pass
 * several group tests at once, and a value with no bits set fails them all.
 */
using Microsoft.Xna.Framework;
using DrMazing;
using System.Globalization;

namespace DrMazing
{
    public class Settings
    {
        /// <summary>
        /// These are public static fields, not constants, so any code can change them at run time
        /// and every later reader sees the new value.
        /// </summary>
        public static float gravity = -0.0098F;
        public static float friction = 0.01F;
        public static float maxMoveVel = 0.3F;
        public static int MaxLives = 3;
        public static int MaxContinues = 3;
        public static int MaxLevel = 11;
        /// <summary>
        /// Passing false ignores the user's overridden regional settings, so text formatted or
        /// parsed with this culture uses the same separators on every machine.
        /// </summary>
        public static CultureInfo Culture = new CultureInfo("en-US", false);

        /// <summary>
        /// Each mask below is the ObjectType group of the same name.
        /// </summary>
        public static bool IsThrowableItem(ObjectType item)
        {
            // Any overlap counts. With a mask of 0b0110, a value of 0b0100 gives 4, which is
            // greater than zero, so it is true. A value of 0b1000 gives 0, so it is false. A
            // zero-valued ObjectType is always false.
            return ((int)item & (int)ObjectType.ThrowableItem) > 0;
        }
        public static bool IsBadGuyWithoutBoss(ObjectType item)
        {
            return ((int)item & (int)ObjectType.BadGuyWithoutBoss) > 0;
        }
        public static bool IsBadGuys(ObjectType item)
        {
            return ((int)item & (int)ObjectType.BadGuys) > 0;
        }
        public static bool IsBadGuysListing(ObjectType item)
        {
            return ((int)item & (int)ObjectType.BadGuyListing) > 0;
        }
        public static bool IsBadGuysWithoutShocker(ObjectType item)
        {
            return ((int)item & (int)ObjectType.BadGuysWithoutShocker) > 0;
        }
        public static bool IsProjectileProof(ObjectType item)
        {
            return ((int)item & (int)ObjectType.ProjectileProof) > 0;
        }
        public static bool IsNonMoveableItems(ObjectType item)
        {
            return ((int)item & (int)ObjectType.NonMoveableItems) > 0;
        }
        public static bool IsPowerUpGoodGuyAndDuplicator(ObjectType item)
        {
            return ((int)item & (int)ObjectType.PowerUpGoodGuyAndDuplicator) > 0;
        }
        public static bool IsFightableObjects(ObjectType item)
        {
            return ((int)item & (int)ObjectType.FightableObjects) > 0;
        }
        public static bool IsFightableObjectsWithBoss(ObjectType item)
        {
            return ((int)item & (int)ObjectType.FightableObjectsWithBoss) > 0;
        }
        public static bool IsInadminateObject(ObjectType item)
        {
            return ((int)item & (int)ObjectType.InadimateObject) > 0;
        }

        /// <summary>
        /// Here the masks are the AniState groups of the same name.
        /// </summary>
        public static bool IsAniInteractionEnd(AniState item)
        {
            // This is the same overlap test applied to animation states. A state holding several
            // flags passes if any one of them is in the group.
            return ((int)item & (int)AniState.AniInteractionEnd) > 0;
        }
        public static bool IsFight(AniState item)
        {
            return ((int)item & (int)AniState.Fight) > 0;
        }
        public static bool IsNonIdle(AniState item)
        {
            return ((int)item & (int)AniState.NonIdle) > 0;
        }
        public static bool IsJumpKicking(AniState item)
        {
            return ((int)item & (int)AniState.JumpKicking) > 0;
        }
        public static bool IsFinallyDead(AniState item)
        {
            return ((int)item & (int)AniState.FinallyDead) > 0;
        }
        public static bool IsOnGround(AniState item)
        {
            return ((int)item & (int)AniState.OnGround) > 0;
        }
        public static bool IsDying(AniState item)
        {
            return ((int)item & (int)AniState.Dying) > 0;
        }
    }
}
