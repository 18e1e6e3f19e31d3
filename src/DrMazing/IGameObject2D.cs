/*
 * Defines the contract that every 2D game object implements. Update is called once per frame with
 * the camera, the game time and a dictionary of previous key states keyed by string. Animation
 * runs through SetState and the CurrentState and PreviousState properties, which hold AniState
 * flags. The interface also covers weapons and ammo, the throwable being carried, health,
 * collision-side flags, jump and spawn status, and facing. It extends IDisposable, so owners are
 * expected to dispose each object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DrMazing
{
	public interface IGameObject2D : IDisposable
	{
		#region Methods
		/// <summary>
		/// The state passed in is an AniState, so callers can check CurrentState against composites
		/// such as FinallyDead or Fight.
		/// </summary>
		void SetState(AniState newState);
		/// <summary>
		/// Update a GameObject
		/// </summary>
		/// <param name="camera">Current Camera</param>
		/// <param name="gameTime">Current GameTime</param>
		void Update(Camera2D camera, GameTime gameTime, Dictionary<String, PreviousKeyState> previousKey);
		/// <summary>
		/// After the weapon item is added, WeaponState and GetAmmoLeft describe the active weapon.
		/// </summary>
		void AddAndSetWeapon(WeaponItem weaponItem);
		void ChangeWeapon();
		void ShotAmmo();
		int GetAmmoLeft();
		/// <summary>
		/// ThrowableType.None is available for an object that carries nothing.
		/// </summary>
		ThrowableType GetThrowType();
		void SetThrowType(ThrowableType throwType);
		void UpdateHealth(int removeHealthPoints);
		#endregion
		#region Properties
		Vector2 CheckPosition { get; }
		Vector2 BouncePosition { get; }
		Vector2 CheckCameraPosition { get; }
		Texture2D CurrentTexture { get; set; }
		Vector2 Position { get; set; }
		Vector2 StartPosition { get; set; }
		Vector2 CameraPosition { get; set; }
		float DisplayHealth { get; set; }
		SpriteEffects SetFacingLocation { get; set; }
		Color[] ObjectTextureData { get; set; }
		Rectangle SourceRectangle { get; set; }
		AniState CurrentState { get; set; }
		AniState PreviousState { get; set; }
		WalkState WalkState { get; set; }
		float ActualWidth { get; set; }
		float ActualHeight { get; set; }
		WeaponState WeaponState { get; set; }
		int ID { get; set; }
		int ThrowID { get; set; }
		int jumpTime { get; set; }
		int FrameCount { get; set; }
		int MaxFrames { get; set; }
		int HoldBackTimer { get; set; }
		string ClassID { get; set; }
		bool IsJumping { get; set; }
		bool IsJumpKick { get; set; }
		bool IsJumpKick2 { get; set; }
		bool IsVisible { get; set; }
		bool IsSpawning { get; set; }
		bool IsComplete { get; set; }
		bool IsPlayingSound { get; set; }
		bool IsCollidingLeftX { get; set; }
		bool IsCollidingRightX { get; set; }
		bool IsCollidingTopY { get; set; }
		bool IsCollidingBottomY { get; set; }
		bool IsKickedBack { get; set; }
		bool IsCompletelyDead { get; set; }
		float Delta { get; set; }
		ModelSettings ObjectSettings { get; set; }
		#endregion
	}
}
