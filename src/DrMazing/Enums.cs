/*
 * Defines the enums shared across the game. AniState and ObjectType are bit-flag sets whose
 * composite members group several bits, so one AND test checks membership in a whole group.
 * PreviousKeyState is marked as flags but holds plain consecutive numbers. The remaining enums are
 * plain choices for layout, projectiles, screens, weapons, image and text effects, throwables and
 * menu entries.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace DrMazing
{
	/// <summary>
	/// Each basic AniState is one distinct bit, so a test such as (state &amp; AniState.Fight) != 0
	/// matches any punch, kick or gun shot. No member is zero, so a default AniState matches no
	/// named value.
	/// </summary>
	[Flags]
	public enum AniState
	{
		Idle = 0x1,
		Walk = 0x2,
		Jump = 0x4,
		Punch = 0x8,
		Punch2 = 0x10,
		Dead = 0x20,
		DeadHeadless = 0x40,
		Hit = 0x80,
		Pow = 0x100,
		Decapitate = 0x200,
		Fall = 0x400,
		Throw = 0x800,
		Intro = 0x1000,
		Shocked = 0x2000,
		Explode = 0x4000,
		JumpKick = 0x8000,
		GunShoot = 0x10000,
		GunWalk = 0x20000,
		GunIdle = 0x40000,
		JumpKick2 = 0x80000,
		Spawn = 0x100000,
		Dying = 0x200000,
		CarryWalk = 0x400000,
		CarryIdle = 0x800000,
		DropBomb = 0x1000000,
		Smoke = 0x2000000,
		/// <summary>
		/// FinallyDead is this set without Pow and Decapitate.
		/// </summary>
		AniInteractionEnd = Dead | DeadHeadless | Pow | Decapitate | Explode | Dying,
		Fight = Punch | Punch2 | JumpKick | GunShoot | JumpKick2,
		JumpKicking = JumpKick | JumpKick2,
		NonIdle = Hit | Fall | JumpKick | JumpKick2 | Spawn,
		FinallyDead = Dead | DeadHeadless | Explode | Dying,
		/// <summary>
		/// OnGround adds Fall and Shocked to the death states, so it also holds for objects that
		/// are still alive.
		/// </summary>
		OnGround = Dead | Fall | Shocked | Explode | Dying
	}
	/// <summary>
	/// Each ObjectType is one bit, so an object's type can be tested against a group such as
	/// BadGuys or ThrowableItem with a single AND.
	/// </summary>
	[Flags]
	public enum ObjectType
	{
		GoodGuy = 0x1,
		BadGuy = 0x2,
		BadGuyShooter = 0x4,
		BadGuyGrenader = 0x8,
		BadGuyMissle = 0x10,
		Boss = 0x20,
		MainBoss = 0x40,
		Interaction = 0x80,
		Explodable = 0x100,
		Background = 0x200,
		HealthPowerUp = 0x400,
		GrenadePowerUp = 0x800,
		Shocker = 0x1000,
		BadGuyLazer = 0x2000,
		GunPowerUp = 0x4000,
		BadGuyDuplicator = 0x8000,
		Trashcan = 0x10000,
		Crate = 0x20000,
		SpacePart = 0x40000,
		Bench = 0x80000,
		Trashcan2 = 0x100000,
		MiniBoss = 0x200000,
		BadGuyWithoutBoss = BadGuy | BadGuyShooter | BadGuyGrenader | BadGuyMissle | Shocker |
				 BadGuyLazer | BadGuyDuplicator | MiniBoss,
		/// <summary>
		/// BadGuys adds Boss but not MainBoss.
		/// </summary>
		BadGuys = BadGuyWithoutBoss | Boss,
		/// <summary>
		/// BadGuyListing leaves out Shocker and MiniBoss.
		/// </summary>
		BadGuyListing = BadGuy | BadGuyShooter | BadGuyGrenader | BadGuyMissle |
						BadGuyLazer | BadGuyDuplicator,
		/// <summary>
		/// BadGuysWithoutShocker includes MiniBoss and leaves out BadGuyDuplicator as well as
		/// Shocker.
		/// </summary>
		BadGuysWithoutShocker = BadGuy | BadGuyShooter | BadGuyGrenader | BadGuyMissle | BadGuyLazer | MiniBoss,
		ProjectileProof = Boss | Explodable | HealthPowerUp | GrenadePowerUp | GunPowerUp,
		NonMoveableItems = Interaction | Explodable | Background,
		FightableObjects = GoodGuy | BadGuyWithoutBoss,
		FightableObjectsWithBoss = FightableObjects | Boss,
		ThrowableItem = Trashcan2 | Trashcan | Crate | Bench | SpacePart,
		InadimateObject = ThrowableItem | Background | HealthPowerUp | Shocker,
		PowerUpGoodGuyAndDuplicator = BadGuyDuplicator | GoodGuy | HealthPowerUp | GrenadePowerUp | GunPowerUp
	}
	public enum OriginPlace
	{
		TopCenter,
		TopLeft,
		TopRight,
		MiddleCenter,
		MiddleLeft,
		MiddleRight,
		BottomCenter,
		BottomLeft,
		BottomRight
	}
	/// <summary>
	/// The values are consecutive numbers, not single bits, so OR-ing them yields another member.
	/// For example Down | Left is 1 | 2 = 3, which equals Right. Treat each value as naming a
	/// single key.
	/// </summary>
	[Flags]
	public enum PreviousKeyState
	{
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3,
		X = 4,
		A = 5,
		B = 6,
		Y = 7
	}
	public enum ProjectileType
	{
		LazerGreen,
		DoubleLazerGreen,
		Grenade,
		Bullet,
		None,
		Scream,
		Fireball,
		FireballLarge,
		Ring,
		Lightning,
		FallingShip,
		Throwable,
		Smoke,
		FallingDebris1,
		FallingDebris2
	}
	public enum ScreenState
	{
		Active,
		Exiting,
		Hidden
	}
	public enum WalkState
	{
		Normal,
		HoldBack,
		Random
	}
	public enum WeaponState
	{
		Gun,
		Grenade,
		Fists,
		Throw
	}
	public enum ImageDisplayType
	{
		Grow,
		GrowSlow,
		GrowFreakinSlow,
		GrowTitle,
		None,
		Blur,
		FadeIn,
		FadeOut,
		FadeWhiteOut
	}
	public enum ImageAlignment
	{
		Center,
		Left
	}
	public enum ImageMovement
	{
		Rotate,
		RotateReset,
		MoveX,
		MoveY,
		RandomExplode,
		None,
		Fall,
		Fade
	}
	public enum TextAlignment
	{
		Center,
		Left
	}
	public enum TextDisplayType
	{
		Grow,
		GrowSlow,
		GrowTitle,
		None,
		Fade
	}
	public enum ThrowableType
	{
		Trashcan,
		Trashcan2,
		Crate,
		SpacePart,
		Bench,
		None
	}
	public enum MenuStates
	{
		Start,
		Resume,
		OnePlayerGame,
		TwoPlayerGame,
		QuitCurrentGame,
		AreYouSure,
		Instructions,
		Credits,
		Exit,
		Purchase,
		Sorry
	}
}
