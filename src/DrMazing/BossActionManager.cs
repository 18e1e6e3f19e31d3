/*
 * Runs one boss's behaviour one frame at a time. Update picks which hero to chase, then walks,
 * retreats, jumps, idles or attacks by calling SetState on the boss. It moves the boss through
 * MoveGameObject and JumpGameObject. The chosen projectile kind goes back to the caller through
 * the ref projectileType, and a minion request goes back through the ref isQueueMiniBoss. Many
 * choices come from Util.random, and the fields (jump offset, shot counter, minion count and
 * latch, last attack roll) carry over from call to call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Misc;

namespace DrMazing
{
    public class BossActionManager
    {
        #region Field Region
        /// <summary>
        /// Horizontal shift added to the jump's start point. It is reset to 0 when a jump begins or
        /// ends and moves by 30 per jump step.
        /// </summary>
        private float jumpOffSet;
        /// <summary>
        /// Counts boss8 basic shots from 0 to 9 and then wraps. The values 1, 4 and 7 pick the
        /// large fireball, which makes three in every ten such shots large.
        /// </summary>
        private int toggleShoot;
        /// <summary>
        /// Nothing in this class lowers this count, so a boss5 gets at most four minion requests
        /// over the instance's life.
        /// </summary>
        private int miniBossCount;
        /// <summary>
        /// Latch that allows one minion request per Punch2 round. It clears once the boss leaves
        /// Punch2 or its frame count is below 4.
        /// </summary>
        private bool isMiniBossQueued;

        /// <summary>
        /// Last close-range roll, from 0 to 9. Because it is a field, frames that take no new roll
        /// reuse the previous value to choose between punch, second punch and idle.
        /// </summary>
        int rand = 0;
        #endregion

        #region Constructor Region

        public BossActionManager()
        {
            this.toggleShoot = 0;
        }

        #endregion

        #region Method Region

        public bool HasBossHit(Vector2 heroPosition)
        {
            return false;
        }

        /// <summary>
        /// Does nothing more once the boss is dead or while a Fall or Hit animation is still
        /// playing. Otherwise the steps run in this order: retreat or walk, advance a jump, act
        /// when every hero is beyond IdleRange, attack when one is inside HitRange, and queue a
        /// boss5 minion. A later SetState in the same frame replaces an earlier one.
        /// </summary>
        public void Update(GameTime gameTime, ref IGameObject2D boss, ref IGameObject2D hero,
            ref IGameObject2D hero2, Camera2D camera, ref ProjectileType projectileType, bool _hasTwoPlayers, 
            ref bool isQueueMiniBoss)
        {
            try
            {
                // Movement scales with elapsed seconds: a MoveSpeed of 120 on a 1/60 s frame moves
                // the boss 2 units on each axis.
                float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (boss.DisplayHealth <= 0)
                {
                    boss.SetState(AniState.Dead);
                }

                float distanceResult;

                // This stays true unless a Fall or Hit animation has not yet reached MaxFrames.
                // While it is false, the boss takes no action.
                bool isThrowCompleted = true;
                if (boss.CurrentState == AniState.Fall || boss.CurrentState == AniState.Hit)
                {
                    if (boss.FrameCount < boss.MaxFrames)
                    {
                        isThrowCompleted = false;
                    }
                }
                IGameObject2D objectMoveTo;
                if (boss.CurrentState != AniState.Dead)
                {
                    if (isThrowCompleted)
                    {
                        // Since && binds before ||, the first hero is chosen in one-player mode,
                        // or when it is alive and at least as close on X as the second. Failing
                        // that, the second hero is chosen if alive, and otherwise the first hero
                        // is still the target. Example: with the boss at X 500, hero at 300 and
                        // hero2 at 650, the distances are 200 and 150, so a living hero2 is
                        // chased.
                        if (!_hasTwoPlayers || (_hasTwoPlayers && hero.DisplayHealth > 0)
                            && MathHelper.Distance(boss.Position.X, hero.Position.X) <= MathHelper.Distance(boss.Position.X, hero2.Position.X))
                        {
                            objectMoveTo = hero;
                        }
                        else if(_hasTwoPlayers && hero2.DisplayHealth > 0)
                        {
                          objectMoveTo = hero2;
                        }
                        else
                        {
                            objectMoveTo = hero;
                        }

                        // MoveGameObject steps away from the target while in HoldBack. The timer
                        // drops by one per frame, so a timer of 55 gives 55 frames of retreat
                        // before walking returns to Normal.
                        if (boss.WalkState == WalkState.HoldBack)
                        {
                            if (boss.WeaponState == WeaponState.Throw)
                            {
                                boss.SetState(AniState.CarryWalk);
                            }
                            else
                            {
                                boss.SetState(AniState.Walk);
                            }

                            distanceResult = boss.ObjectSettings.MoveSpeed * deltaTime;
                            boss = MoveGameObject(boss, objectMoveTo, distanceResult);
                            if(boss.HoldBackTimer > 0)
                            {
                                boss.HoldBackTimer--;
                            }
                            if (boss.HoldBackTimer == 0)
                            {
                                boss.WalkState = WalkState.Normal;
                            }
                        }
                        else { 
                        // Walking happens only between HitRange and IdleRange on X. Closer than
                        // that, the attack logic decides; farther, the out-of-range logic does.
                        if (MathHelper.Distance(boss.Position.X, objectMoveTo.Position.X) >= boss.ObjectSettings.HitRange &&
                           MathHelper.Distance(boss.Position.X, objectMoveTo.Position.X) <= boss.ObjectSettings.IdleRange)
                        {

                            if ((boss.CurrentState != AniState.Jump && boss.CurrentState != AniState.Throw) || 
                                (boss.CurrentState == AniState.Punch && boss.FrameCount >9))
                            {
                                if (boss.WeaponState == WeaponState.Throw)
                                {
                                    boss.SetState(AniState.CarryWalk);
                                }
                                else
                                {
                                    boss.SetState(AniState.Walk);
                                }
                                // This needs no running timer and frame 9. It then takes a 17 in
                                // 50 roll (0 to 49 leaving remainder 1 by 3), then a 27 in 80
                                // roll. Passing both gives 50 frames of Random walking; otherwise
                                // walking returns to Normal. A running timer is instead counted
                                // down.
                                if(boss.HoldBackTimer == 0 && Util.random.Next(0, 50) % 3 == 1 &&
                                boss.FrameCount == 9)
                                {
                                    if(Util.random.Next(0, 80) % 3 == 1)
                                    {
                                        boss.WalkState = WalkState.Random;
                                        boss.HoldBackTimer = 50;
                                    }
                                    else
                                    {
                                        boss.WalkState = WalkState.Normal;
                                    }
                                }
                                else if(boss.HoldBackTimer == 0)
                                {
                                    boss.WalkState = WalkState.Normal;
                                }else if(boss.HoldBackTimer > 0)
                                {
                                    boss.HoldBackTimer -= 1;
                                }
                                distanceResult = boss.ObjectSettings.MoveSpeed * deltaTime;
                                boss = MoveGameObject(boss, objectMoveTo, distanceResult);
                            }
                        }

                        //jump
                        if (boss.CurrentState == AniState.Jump && boss.jumpTime < 10)
                        {
                            if (!boss.IsJumping)
                            {
                                jumpOffSet = 0;
                                boss.StartPosition = boss.Position;

                            }
                            boss = this.JumpGameObject(boss, objectMoveTo, 10.0f, camera);
                            boss.IsJumping = true;

                        }
                        else
                        {
                            boss.IsJumping = false;
                            boss.jumpTime = 0;
                            jumpOffSet = 0;
                        }
                        if (boss.CurrentState == AniState.Jump && boss.jumpTime >= 10)
                        {

                            boss.SetState(AniState.Idle);
                            jumpOffSet = 0;
                            boss.jumpTime = 0;
                        }

                        if ((!_hasTwoPlayers && MathHelper.Distance(boss.Position.X, hero.Position.X) > boss.ObjectSettings.IdleRange) ||
                            (_hasTwoPlayers && MathHelper.Distance(boss.Position.X, hero.Position.X) > boss.ObjectSettings.IdleRange &&
                            MathHelper.Distance(boss.Position.X, hero2.Position.X) > boss.ObjectSettings.IdleRange))
                        {
                            // This applies when the only hero, or both heroes, are beyond
                            // IdleRange. Each test draws a fresh number, giving roughly one third
                            // idle, two ninths a ranged attack and four ninths a jump; a boss
                            // already in Jump is left alone.
                            if (boss.CurrentState != AniState.Jump && Util.random.Next() % 3 == 1)
                            {
                                if (boss.WeaponState != WeaponState.Throw)
                                {
                                    boss.SetState(AniState.Idle);
                                }
                                else
                                {
                                    boss.SetState(AniState.CarryIdle);
                                }
                            }
                            else if(boss.CurrentState != AniState.Jump && Util.random.Next() % 3 == 2)
                            {
                                // Only boss3, boss7, boss8 and boss9 have a ranged attack here;
                                // any other model idles, using CarryIdle when it holds a
                                // throwable.
                                switch (boss.ObjectSettings.ModelName)
                                {
                                    case "boss3":
                                        projectileType = ProjectileType.DoubleLazerGreen;
                                        boss.SetState(AniState.Punch);
                                        break;
                                    case "boss7":
                                        projectileType = ProjectileType.Lightning;
                                        boss.SetState(AniState.Punch2);
                                        break;
                                    case "boss8":
                                        projectileType = ProjectileType.Fireball;
                                        boss.SetState(AniState.Punch);
                                        break;
                                    case "boss9":
                                        projectileType = ProjectileType.Ring;
                                        boss.SetState(AniState.Punch);
                                        break;
                                    default:
                                        if (boss.WeaponState != WeaponState.Throw)
                                        {
                                            boss.SetState(AniState.Idle);
                                        }
                                        else
                                        {
                                            boss.SetState(AniState.CarryIdle);
                                        }
                                        break;
                                }
                                
                                boss.WalkState = WalkState.Normal;
                            }
                            else if(boss.CurrentState != AniState.Jump)
                                boss.SetState(AniState.Jump);
                        }

                        if (boss.CurrentState != AniState.Jump)
                        {
                                // The HoldBackTimer test applies only in two-player mode, where
                                // either hero inside HitRange counts.
                                if ((!_hasTwoPlayers && MathHelper.Distance(boss.Position.X, hero.Position.X) < boss.ObjectSettings.HitRange) ||
                                (_hasTwoPlayers && (MathHelper.Distance(boss.Position.X, hero.Position.X) < boss.ObjectSettings.HitRange ||
                                MathHelper.Distance(boss.Position.X, hero2.Position.X) < boss.ObjectSettings.HitRange) && boss.HoldBackTimer == 0))
                                {

                                    // A boss with a throwable enters Throw and calls ShotAmmo on
                                    // every frame a hero is in range.
                                    if (boss.WeaponState == WeaponState.Throw)
                                    {
                                        boss.SetState(AniState.Throw);
                                        boss.ShotAmmo();
                                    }
                                    else
                                    {
                                    // A new roll is taken only at frame 9 or later, or when the
                                    // animation has a single frame. A roll of 5 (1 in 10) starts a
                                    // 55-frame HoldBack. A separate 2 in 5 roll clears
                                    // IsPlayingSound so that a laugh can play again.
                                    if (boss.MaxFrames == 1 || boss.FrameCount >= 9)
                                    {
                                        rand = Util.random.Next(0, 10);
                                        if (rand == 5)
                                        {
                                            boss.HoldBackTimer = 55;
                                            boss.WalkState = WalkState.HoldBack;
                                        }
                                        if (Util.random.Next(0, 5) % 2 == 1)
                                        {
                                            boss.IsPlayingSound = false;
                                        }
                                    }
                                    if (boss.WalkState != WalkState.HoldBack) {
                                        // A rand of 0 to 2 gives Punch and rand 8 or 9 gives
                                        // Punch2. Values 3, 4, 6 and 7 idle, and 5 has already
                                        // switched to HoldBack. Unnamed models, boss5 and boss10
                                        // leave projectileType as the caller passed it.
                                        if (boss.CurrentState != AniState.Jump && rand <= 2)
                                        {
                                            switch (boss.ObjectSettings.ModelName)
                                            {
                                                case "boss3":
                                                    projectileType = ProjectileType.DoubleLazerGreen;
                                                    boss.SetState(AniState.Punch);
                                                    break;
                                                case "boss8":
                                                    // Counting from 0, the 2nd, 5th and 8th shots of
                                                    // each ten are FireballLarge.
                                                    if (toggleShoot % 3 == 1)
                                                    {
                                                        projectileType = ProjectileType.FireballLarge;
                                                    }
                                                    else
                                                    {
                                                        projectileType = ProjectileType.Fireball;
                                                    }
                                                    toggleShoot = ((toggleShoot + 1) % 10);
                                                    boss.SetState(AniState.Punch);
                                                    break;
                                                case "boss5":
                                                    boss.SetState(AniState.Punch);
                                                    break;
                                                case "boss9":
                                                    projectileType = ProjectileType.Ring;
                                                    // Next(0, 10) % 2 == 1 is a one in two chance. After
                                                    // that, IsPlayingSound blocks further laughs until
                                                    // the 2 in 5 roll or a default branch clears it.
                                                    if (Util.random.Next(0, 10) % 2 == 1 && !boss.IsPlayingSound)
                                                    {
                                                        DisplayManager.AudioSystem.PlaySound("lastBossLaugh");
                                                        boss.IsPlayingSound = true;
                                                    }
                                                    boss.SetState(AniState.Punch);
                                                    break;
                                                case "boss10":
                                                    if (Util.random.Next(0, 10) % 2 == 1 && !boss.IsPlayingSound)
                                                    {
                                                        DisplayManager.AudioSystem.PlaySound("lastBossLaugh");
                                                        boss.IsPlayingSound = true;
                                                    }
                                                    boss.SetState(AniState.Punch);
                                                    break;
                                                case "boss7":
                                                    if (Util.random.Next(0, 10) % 2 == 1 && !boss.IsPlayingSound)
                                                    {
                                                        DisplayManager.AudioSystem.PlaySound("fulgoraLaugh");
                                                        boss.IsPlayingSound = true;
                                                    }
                                                    boss.SetState(AniState.Punch);
                                                    break;
                                                default:
                                                    boss.IsPlayingSound = false;
                                                    boss.SetState(AniState.Punch);
                                                    break;
                                                    
                                            }

                                        }
                                        else if (boss.CurrentState != AniState.Jump && rand > 7)
                                        {
                                            switch (boss.ObjectSettings.ModelName)
                                            {
                                                
                                                case "boss2":
                                                    projectileType = ProjectileType.Scream;
                                                    break;
                                                case "boss3":
                                                    if (Util.random.Next(0, 10) % 2 == 1 && boss.CurrentState != AniState.Punch2 && !boss.IsPlayingSound)
                                                    {
                                                        DisplayManager.AudioSystem.PlaySound("robotYell");
                                                        boss.IsPlayingSound = true;
                                                    }
                                                    break;
                                                
                                                default:
                                                    boss.IsPlayingSound = false;
                                                    break;
                                            }
                                            boss.SetState(AniState.Punch2);
                                            boss.WalkState = WalkState.Normal;
                                        }
                                        else if (boss.CurrentState != AniState.Jump)
                                        {
                                            if (boss.WeaponState != WeaponState.Throw)
                                            {
                                                boss.SetState(AniState.Idle);
                                            }
                                            else
                                            {
                                                boss.SetState(AniState.CarryIdle);
                                            }
                                            boss.WalkState = WalkState.Normal;


                                        }
                                    }
                                }
                                }
                            // From frame 4 of Punch2, the latch limits requests to one per round
                            // and the count caps them at four in total. This method only ever sets
                            // isQueueMiniBoss to true, never back to false.
                            if (boss.ObjectSettings.ModelName == "boss5" &&
                                boss.CurrentState == AniState.Punch2
                                && boss.FrameCount >= 4 && this.miniBossCount < 4 && !this.isMiniBossQueued)
                            {
                                // One minion for each round of the attack.
                                isQueueMiniBoss = true;
                                this.miniBossCount = miniBossCount + 1;
                                this.isMiniBossQueued = true;
                            }
                            else if (boss.CurrentState != AniState.Punch2 || boss.FrameCount < 4)
                            {
                                this.isMiniBossQueued = false;
                            }
                        }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception ends this frame's update after the message and stack trace are
                // written to the console. Changes already made to the boss stay in place.
                Console.Out.Write("Error" + e.Message + e.StackTrace);

            }



        }

        /// <summary>
        /// Steps X and Y separately by distance toward hero's position, or away from it in
        /// HoldBack, and returns the same object. A coordinate equal to the target's still steps,
        /// so the boss hovers within one step of it. Facing follows the target's side, so a
        /// retreating boss still faces it. Only Y is clamped. Example: (100, 300) moving toward
        /// (200, 250) with distance 2 gives (102, 298), unflipped.
        /// </summary>
        public IGameObject2D MoveGameObject(IGameObject2D gameObject, IGameObject2D hero,
            float distance)
        {
            Vector2 selectedPosition = hero.Position;
            switch(gameObject.WalkState)
            {
                case WalkState.Random:
                    // Random mode shifts the target X by the difference of two rolls from 0 to 19,
                    // which is between -19 and 19.
                    selectedPosition = new Vector2(selectedPosition.X + (Util.random.Next(0, 20) - Util.random.Next(0, 20)), 
                        -Util.random.Next(0, 1) * ((float)Math.Sqrt(selectedPosition.Y)));
                    break;
                case WalkState.HoldBack:
                    distance = -distance;
                    break;
            }
            if (gameObject.Position.X <= selectedPosition.X)
            {
                gameObject.Position += new Vector2(distance, 0f);
                gameObject.SetFacingLocation = SpriteEffects.None;
            }
            else
            {
                gameObject.Position += new Vector2(-distance, 0f);
                gameObject.SetFacingLocation = SpriteEffects.FlipHorizontally;
            }

            if (gameObject.Position.Y <= selectedPosition.Y)
            {
                gameObject.Position += new Vector2(0f, distance);
            }
            else
            {
                gameObject.Position += new Vector2(0f, -distance);
            }

            Vector2 position = gameObject.Position;
            // The Y value is held between LevelController._walkLimit.UpLimit and DownLimit; X is
            // not limited.
            position.Y = MathHelper.Clamp(gameObject.Position.Y,
                    LevelController._walkLimit.UpLimit,
                    LevelController._walkLimit.DownLimit);

            gameObject.Position = position;

            return gameObject;
        }

        /// <summary>
        /// Each call sets the boss to one point of a ten-step jump and increments jumpTime. Once
        /// jumpTime reaches 10, the call only sets IsJumping.
        /// </summary>
        public IGameObject2D JumpGameObject(IGameObject2D boss, IGameObject2D hero,
            float distance, Camera2D camera)
        {
            Vector2 startPosition = new Vector2(boss.StartPosition.X, boss.StartPosition.Y);
            Vector2 DesiredPosition = Vector2.Zero;
            boss.IsJumping = true;

            int jumpAngle = 0;
            if (boss.jumpTime < 10)
            {
                // Step t gives the angle 360 - (9 - t) * 40, which is 0 at t = 0 and 360 at t = 9.
                // The value subtracted from the start Y is |sin(angle) * angle + 10|, about 10,
                // 114, 65, 198, 266 and 10 at t = 0, 3, 4, 6, 7 and 9. X is the start plus the
                // offset, less |cos(angle)| of at most 1, and both coordinates are truncated to
                // whole numbers.
                jumpAngle = 360 - ((9 - boss.jumpTime) * 40);
                DesiredPosition = new Vector2((int)(startPosition.X + jumpOffSet - Math.Abs(Math.Cos(MathHelper.ToRadians(jumpAngle))))
                    , (int)(startPosition.Y - Math.Abs((Math.Sin(MathHelper.ToRadians(jumpAngle))) * jumpAngle + 10)));
                boss.Position = DesiredPosition;
                if (boss.SetFacingLocation == SpriteEffects.FlipHorizontally)
                {
                    // The offset changes after the position is set, so step t lies 30 * t from the
                    // start in the facing direction, which is 270 at the last step.
                    jumpOffSet -= 30;
                }
                else
                {
                    jumpOffSet += 30;
                }
                boss.jumpTime = boss.jumpTime + 1;
            }

            return boss;
        }

        #endregion
    }
}
