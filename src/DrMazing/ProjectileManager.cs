/*
 * Runs every projectile in a 2D XNA-framework scene. Add creates projectiles, limited per shooter,
 * into one shared list. Update walks that list once per frame and hands each unfinished projectile
 * to a Draw method for its type, which both renders it with DisplayManager.SpriteBatch and
 * advances its counters. HasHit lets callers test one object against all live projectiles. Each
 * Draw method sets its own lifetime through DistanceCount and sets IsComplete when done; finished
 * projectiles stay in the list and are skipped. Falling ships append smoke to the same list during
 * Update, and landed throwables are handed out through GetNewItems until ClearNewItems is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Misc;

namespace DrMazing
{
    public class ProjectileManager : IDisposable
    {
        /// <summary>
        /// Every projectile added so far, live or complete. Update, HasHit and the Draw methods all
        /// index into it, and DrawFallingShip appends to it while Update is iterating.
        /// </summary>
        private List<Projectile> _projectiles = null;
        /// <summary>
        /// Maps a shooter ID to the timestamp of that shooter's last accepted shot. Only Add reads
        /// and writes it, and a rejected shot leaves the stored time unchanged.
        /// </summary>
        private Dictionary<int, DateTime> _lastShot = new Dictionary<int,DateTime>();
        private Boolean disposed;
        ContentManager content;
        /// <summary>
        /// Two-second span used by DrawProjectileRing: each frame's elapsed time divided by it
        /// gives the scale step.
        /// </summary>
        TimeSpan scaleIn = TimeSpan.FromSeconds(2.0);
        /// <summary>
        /// Throwables that have landed, queued by DrawProjectileThrowable for the caller to pick
        /// up.
        /// </summary>
        private List<Projectile>  _newItems = new List<Projectile>();

        public ProjectileManager(IServiceProvider serviceProvider)
        {
            // ContentManager rooted at the "Content" folder; Dispose unloads it.
            content = new ContentManager(serviceProvider, "Content");
            _projectiles = new List<Projectile>();
            _newItems = new List<Projectile>();
        }

        /// <summary>
        /// The finalizer passes false, so it only sets the disposed flag; the lists and content are
        /// released only through Dispose().
        /// </summary>
        ~ProjectileManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            if (!disposed)
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// With disposing true, clears both lists and unloads content once. The flag is set either
        /// way, so any later call does nothing.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                //free managed objects
                if (disposing)
                {
                    _projectiles.Clear();
                    _newItems.Clear();
                    content.Unload();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Returns the live list, not a copy: items that DrawProjectileThrowable adds later show up
        /// in it, so read it before calling ClearNewItems.
        /// </summary>
        public List<Projectile> GetNewItems()
        {
            return this._newItems;
        }

        /// <summary>
        /// Empties the current list before swapping in a fresh one, so any reference a caller still
        /// holds from GetNewItems is emptied too.
        /// </summary>
        public void ClearNewItems()
        {
            this._newItems.Clear();
            this._newItems = new List<Projectile>();
        }

        /// <summary>
        /// Accepts the shot when fromID has no recorded shot, or when its last shot is more than
        /// 250 ms older than timeStamp, measured in whole milliseconds. Otherwise it returns false
        /// and creates nothing. Example: last shot at 1000 ms and timeStamp 1200 ms gives 200, so
        /// the shot is rejected. 1251 ms is accepted, but exactly 1250 is not, since the test is
        /// strictly greater. A DoubleLazerGreen shot adds two projectiles but records one
        /// timestamp.
        /// </summary>
        public Boolean Add(IGameObject2D fromObject, ProjectileType projectileType, ThrowableType throwableType, Vector2 position, float speed, int fromID, int throwID, SpriteEffects facing, DateTime timeStamp)
        {
            //to prevent spam bullets
            if (_lastShot.Count() == 0 || (!_lastShot.ContainsKey(fromID)) || (_lastShot.ContainsKey(fromID) && ((timeStamp.Ticks / TimeSpan.TicksPerMillisecond) - (_lastShot[fromID].Ticks / TimeSpan.TicksPerMillisecond)) > (250)))
            {
                // Starts at the given position with no offsets, no rotation and scale 1; the type
                // checks below may move the start point.
                Projectile p = new Projectile();
                p.ProjectileType = projectileType;
                p.StartPosition = p.CurrentPosition = position;
                p.Speed = speed;
                p.ShotFrom = fromID;
                p.Facing = facing;
                p.TimeStamp = timeStamp;
                p.OffSet = 0;
                p.OffSetX = 0;
                p.RotationValue = 0;
                p.ScaleValue = 1;
                p.ThrowableType = throwableType;
                p.ThrowID = throwID;

                // Each start-point adjustment below starts again from the original position, so a
                // later one replaces an earlier one rather than adding to it. A GoodGuy firing a
                // Scream starts 50 above the position, not 60.
                if (fromObject.ObjectSettings.Type == ObjectType.GoodGuy)
                {
                    Vector2 newPos = position;
                    newPos.Y = newPos.Y - 10f;
                    p.StartPosition = p.CurrentPosition = newPos;
                }

                if (projectileType == ProjectileType.Scream)
                {
                    Vector2 newPos = position;
                    newPos.Y = newPos.Y - 50f;
                    p.StartPosition = p.CurrentPosition = newPos;
                }

                if (projectileType == ProjectileType.DoubleLazerGreen && fromObject.ObjectSettings.ModelName == "boss5") // move boss lasers
                {
                    // The boss5 beam starts 35 below and 30 toward its direction of travel, which
                    // is left for FlipHorizontally.
                    Vector2 newPos = position;
                    newPos.Y = newPos.Y + 35f;
                    if (p.Facing == SpriteEffects.FlipHorizontally)
                    {
                        newPos.X = newPos.X - 30f;
                    }
                    else
                    {
                        newPos.X = newPos.X + 30f;
                    }
                    p.StartPosition = p.CurrentPosition = newPos;
                }

                // Other shooters' double beams start 50 above and 50 behind the direction of
                // travel. Example: facing None at (100, 200) gives (50, 150), and the GoodGuy
                // shift is discarded.
                if (projectileType == ProjectileType.DoubleLazerGreen && fromObject.ObjectSettings.ModelName != "boss5")
                {
                    Vector2 newPos = position;
                    newPos.Y = newPos.Y - 50f;
                    if (p.Facing == SpriteEffects.FlipHorizontally)
                    {
                        newPos.X = newPos.X + 50f;
                    }
                    else
                    {
                        newPos.X = newPos.X - 50f;
                    }
                    p.StartPosition = p.CurrentPosition = newPos;
                }

                p.OffSetY = 0;
                p.IsComplete = false;
                _projectiles.Add(p);

                // The second beam of a double laser is built from p's adjusted start point; see
                // AddProjectile.
                if (projectileType == ProjectileType.DoubleLazerGreen)
                {
                    this.AddProjectile(p);
                }

                // The timestamp is stored under p.ShotFrom, which equals fromID.
                if (_lastShot.ContainsKey(p.ShotFrom))
                {
                    _lastShot[p.ShotFrom] = timeStamp;
                }
                else
                {
                    _lastShot.Add(p.ShotFrom, timeStamp);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies type, start, speed, shooter, facing and timestamp from oldProjectile, but not
        /// ThrowableType or ThrowID. It then shifts the start 8 down and 20 against the direction
        /// of travel: with FlipHorizontally X grows by 20, otherwise it shrinks by 20. The copy
        /// skips the rate check in Add and is not recorded in _lastShot.
        /// </summary>
        public void AddProjectile(Projectile oldProjectile)
        {
            Projectile p = new Projectile();
            p.ProjectileType = oldProjectile.ProjectileType;
            p.StartPosition = p.CurrentPosition = oldProjectile.StartPosition;
            p.Speed = oldProjectile.Speed;
            p.ShotFrom = oldProjectile.ShotFrom;
            p.Facing = oldProjectile.Facing;
            p.TimeStamp = oldProjectile.TimeStamp;
            p.OffSet = 0;
            p.OffSetX = 0;
            p.RotationValue = 0;
            p.ScaleValue = 0;
            p.HitCounter = 0;
            Vector2 newPos = oldProjectile.StartPosition;
            p.StoredPosition = Vector2.Zero;

            newPos.Y = newPos.Y + 8f;
            if (p.Facing == SpriteEffects.FlipHorizontally)
            {
                newPos.X = newPos.X + 20f;
            }
            else
            {
                newPos.X = newPos.X - 20f;
            }
            p.StartPosition = p.CurrentPosition = newPos;
            _projectiles.Add(p);
        }

        /// <summary>
        /// Scans projectiles in list order and returns true at the first unfinished one from
        /// another shooter that is close enough. It writes that shooter into shotFrom and a grouped
        /// type into projectileType: the five beam types report LazerGreen, Scream reports Bullet,
        /// and both debris types report FallingDebris1. A hit changes only a Grenade (IsHit); the
        /// others keep flying and can hit again on later calls. Any exception is written to the
        /// console, and the result is false.
        /// </summary>
        public Boolean HasHit(Vector2 objectCameraPosition, Vector2 objectPosition, int ID, ref int shotFrom, ref ProjectileType projectileType)
        {
            try
            {
                for (int i = 0; i < _projectiles.Count(); i++)
                {
                    if (_projectiles[i] != null && _projectiles[i].IsComplete == false)
                    {
                        switch (_projectiles[i].ProjectileType)
                        {
                            case ProjectileType.LazerGreen: //stops at first hit
                            case ProjectileType.DoubleLazerGreen:
                            case ProjectileType.Fireball:
                            case ProjectileType.Ring:
                            case ProjectileType.Lightning:
                                // Beam types compare their screen-space CurrentPosition with
                                // objectCameraPosition, passing a tolerance of 50 to
                                // Util.WithinPosition.
                                if (Util.WithinPosition(_projectiles[i].CurrentPosition, objectCameraPosition, 50f) && _projectiles[i].ShotFrom != ID && _projectiles[i].IsComplete == false)
                                {
                                    shotFrom = _projectiles[i].ShotFrom;
                                    projectileType = ProjectileType.LazerGreen;
                                    return true; //hit
                                }
                                break;
                            case ProjectileType.FireballLarge: //stops at first hit
                                // Same test with a larger tolerance of 65.
                                if (Util.WithinPosition(_projectiles[i].CurrentPosition, objectCameraPosition, 65f) && _projectiles[i].ShotFrom != ID && _projectiles[i].IsComplete == false)
                                {
                                    shotFrom = _projectiles[i].ShotFrom;
                                    projectileType = ProjectileType.FireballLarge;
                                    return true; //hit
                                }
                                break;
                            case ProjectileType.Throwable:
                                // A throwable can hit only while still in the air (DistanceCount
                                // below 360). It compares StoredPosition, which
                                // DrawProjectileThrowable keeps in level space, with
                                // objectPosition rather than the camera position.
                                if (_projectiles[i].DistanceCount < 360 && Util.WithinPosition(_projectiles[i].StoredPosition, objectPosition, 50f) && _projectiles[i].ShotFrom != ID && _projectiles[i].IsComplete == false)
                                {
                                    shotFrom = _projectiles[i].ShotFrom;
                                    projectileType = ProjectileType.Throwable;
                                    return true; //hit
                                }
                                break;
                            case ProjectileType.FallingDebris1:
                            case ProjectileType.FallingDebris2:
                                // Debris compares StoredPosition with objectPosition while
                                // DistanceCount is below 720, the same limit at which
                                // DrawFallingDebris finishes it.
                                if (_projectiles[i].DistanceCount < 720 && Util.WithinPosition(_projectiles[i].StoredPosition, objectPosition, 50f) && _projectiles[i].ShotFrom != ID && _projectiles[i].IsComplete == false)
                                {
                                    shotFrom = _projectiles[i].ShotFrom;
                                    projectileType = ProjectileType.FallingDebris1;
                                    return true; //hit
                                }
                                break;
                            case ProjectileType.Grenade:
                                // A grenade can hit only from DistanceCount 120 onward, late in
                                // its arc or after landing. Setting IsHit makes
                                // DrawProjectileGrenade hold it at StoredPosition and finish it a
                                // few frames later.
                                if (_projectiles[i].DistanceCount >= 120 && Util.WithinPosition(_projectiles[i].StoredPosition, objectCameraPosition, 35f) && _projectiles[i].ShotFrom != ID && _projectiles[i].IsComplete == false)
                                {
                                    shotFrom = _projectiles[i].ShotFrom;
                                    projectileType = ProjectileType.Grenade;
                                    _projectiles[i].IsHit = true;
                                    return true; //hit
                                }
                                break;
                            case ProjectileType.Bullet:
                            case ProjectileType.Scream:
                                // Bullets and screams are ignored until DistanceCount reaches 40;
                                // with Speed 1 that is their first 40 frames.
                                if (_projectiles[i].DistanceCount >= 40 && Util.WithinPosition(_projectiles[i].CurrentPosition, objectCameraPosition, 50f) && _projectiles[i].ShotFrom != ID && _projectiles[i].IsComplete == false)
                                {
                                    shotFrom = _projectiles[i].ShotFrom;
                                    projectileType = ProjectileType.Bullet;
                                    return true; //hit
                                }
                                break;
                            case ProjectileType.FallingShip:
                                // A falling ship can hit from DistanceCount 100 until
                                // DrawFallingShip finishes it at 160.
                                if (_projectiles[i].DistanceCount >= 100 && Util.WithinPosition(_projectiles[i].CurrentPosition, objectCameraPosition, 50f) && _projectiles[i].ShotFrom != ID && _projectiles[i].IsComplete == false)
                                {
                                    shotFrom = _projectiles[i].ShotFrom;
                                    projectileType = ProjectileType.FallingShip;
                                    return true; //hit
                                }
                                break;
                            // Any type not listed, such as Smoke, hits nothing; the scan goes
                            // on to the projectiles after it.
                            default:
                                // This overwrites the ref value while the scan goes on. So when
                                // nothing hits, projectileType comes back as None if any unlisted
                                // type was scanned, and unchanged otherwise.
                                projectileType = ProjectileType.None;
                                break;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Console.Out.Write("Error" + x.Message + x.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Calls the Draw method that matches each unfinished projectile's type and stores the
        /// returned projectile back in its slot. Count() is read on every pass, so smoke appended
        /// by DrawFallingShip is drawn in the same frame. Each Draw method calls Begin and End on
        /// DisplayManager.SpriteBatch itself, so Update must run while no batch on it is open. An
        /// exception skips the rest of the frame's projectiles and is only written to the console.
        /// </summary>
        public void Update(GameTime gameTime, Camera2D camera)
        {
            try
            {
                if (_projectiles != null && _projectiles.Count() > 0)
                {
                    for (int i = 0; i < _projectiles.Count(); i++)
                    {
                        if (_projectiles[i] != null && _projectiles[i].IsComplete == false)
                        {
                            // Types with no case here, such as None, are skipped every frame
                            // without being advanced.
                            switch (_projectiles[i].ProjectileType)
                            {
                                case ProjectileType.LazerGreen:
                                case ProjectileType.DoubleLazerGreen:
                                    _projectiles[i] = this.DrawProjectileLazer(_projectiles[i]);
                                    break;
                                case ProjectileType.Grenade:
                                    _projectiles[i] = this.DrawProjectileGrenade(_projectiles[i], camera);
                                    break;
                                case ProjectileType.Throwable:
                                    _projectiles[i] = this.DrawProjectileThrowable(_projectiles[i], camera);
                                    break;
                                case ProjectileType.Bullet:
                                    _projectiles[i] = this.DrawProjectileBullet(_projectiles[i], camera);
                                    break;
                                case ProjectileType.Scream:
                                    _projectiles[i] = this.DrawProjectileScream(_projectiles[i], camera);
                                    break;
                                case ProjectileType.Fireball:
                                    _projectiles[i] = this.DrawProjectileFireball(_projectiles[i]);
                                    break;
                                case ProjectileType.FireballLarge:
                                    _projectiles[i] = this.DrawProjectileFireballLarge(_projectiles[i]);
                                    break;
                                case ProjectileType.Ring:
                                    _projectiles[i] = this.DrawProjectileRing(gameTime, _projectiles[i]);
                                    break;
                                case ProjectileType.Lightning:
                                    _projectiles[i] = this.DrawProjectileLightning(_projectiles[i]);
                                    break;
                                case ProjectileType.FallingShip:
                                    _projectiles[i] = this.DrawFallingShip(_projectiles[i], camera);
                                    break;
                                case ProjectileType.Smoke:
                                    _projectiles[i] = this.DrawSmokeBehindShip(_projectiles[i], camera);
                                    break;
                                case ProjectileType.FallingDebris1:
                                case ProjectileType.FallingDebris2:
                                    _projectiles[i] = this.DrawFallingDebris(_projectiles[i], camera);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Console.Out.Write("Error" + x.Message + x.StackTrace);
            }
        }

        /// <summary>
        /// Drops a piece of debris straight down from 10 above its start, turning it slowly, until
        /// DistanceCount reaches 720. Its position is rebuilt each frame from the
        /// camera-transformed start plus OffSetY, so it stays anchored to the level as the camera
        /// moves. OffSetY grows by Speed truncated to int, while DistanceCount grows by the full
        /// Speed: with Speed 2.5 the piece falls 2 per frame and finishes after 288 frames.
        /// </summary>
        public Projectile DrawFallingDebris(Projectile projectile, Camera2D camera)
        {

            try
            {
                int speed = (int)projectile.Speed;
                Vector2 adjust = Vector2.Zero;
                adjust.Y = -10f;
                Vector2 oPos = new Vector2((projectile.StartPosition.X), (projectile.StartPosition.Y + adjust.Y));
                oPos = camera.TransformLevel(oPos, 1f);
                Vector2 newPos = Vector2.Zero;

                if (projectile.DistanceCount < 720)
                {
                    newPos = new Vector2((int)(oPos.X + projectile.OffSetX), (int)(oPos.Y + projectile.OffSetY));

                    // FallingDebris2 uses a different region of the same sprite sheet from
                    // FallingDebris1.
                    Rectangle rect = new Rectangle(331, 237, 95, 98);
                    if (projectile.ProjectileType == ProjectileType.FallingDebris2)
                    {
                        rect = new Rectangle(443, 238, 98, 102);
                    }
                    DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)newPos.Y, rect.Width, rect.Height), new Rectangle(rect.X, rect.Y, rect.Width, rect.Height), new Color(255, 255, 255, 255), projectile.RotationValue, new Vector2(rect.Width / 2, rect.Height / 2), projectile.Facing, 0f);
                    DisplayManager.SpriteBatch.End();
                    projectile.RotationValue += 0.01f;
                    // This guard matters only if DistanceCount were negative; from zero upward it
                    // always passes.
                    if (projectile.DistanceCount >= 0)
                    {
                        projectile.OffSetY += speed;
                    }
                    projectile.DistanceCount += projectile.Speed;
                    // CurrentPosition is left in screen coordinates, not level coordinates.
                    projectile.CurrentPosition = newPos;
                }
                else
                {
                    projectile.IsComplete = true;
                }
            }
            catch (Exception x)
            {
                Console.Out.Write("Error" + x.Message + x.StackTrace);
            }
            return projectile;

        }

        /// <summary>
        /// Animates a ship falling from its start. Each frame it drifts 5 along its facing (left
        /// for FlipHorizontally), drops 10 and turns 0.05. It is drawn and moves only while
        /// DistanceCount is between 20 and 120, about 100 frames at Speed 1. From 120 to 160 the
        /// 86x83 region is drawn enlarged instead, and at 160 the ship completes.
        /// </summary>
        public Projectile DrawFallingShip(Projectile projectile, Camera2D camera)
        {
            int speed = 0;
            // Vertical step per frame; the end image is also drawn this much higher.
            int up = 10;
            Vector2 adjust = Vector2.Zero;
            if (projectile.Facing == SpriteEffects.FlipHorizontally)
            {
                adjust.X = 10f;
                speed = -5;
            }
            else
            {
                adjust.X = -10f;
                speed = 5;
            }
            adjust.Y = -10f;
            Vector2 oPos = new Vector2((projectile.StartPosition.X + adjust.X), (projectile.StartPosition.Y + adjust.Y));
            oPos = camera.TransformLevel(oPos, 1f);
            Vector2 newPos = Vector2.Zero;

            if (projectile.DistanceCount < 160)
            {
                newPos = new Vector2((int)(oPos.X + projectile.OffSetX), (int)(oPos.Y + projectile.OffSetY));
                if (projectile.DistanceCount > 20 && projectile.DistanceCount < 120)
                {
                    DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)newPos.Y, 169, 104), new Rectangle(5, 23, 169, 104), new Color(255, 255, 255, 255), projectile.RotationValue, new Vector2(169 / 2, 104 / 2), projectile.Facing, 0f);
                    DisplayManager.SpriteBatch.End();
                    projectile.RotationValue += 0.05f;
                    if (projectile.DistanceCount >= 0)
                    {
                        projectile.OffSetX += speed;
                        projectile.OffSetY += up;
                    }

                    // Spawns smoke when DistanceCount modulo 5 equals 1. With Speed 1 that happens
                    // at 21, 26, 31 and so on, every fifth frame. With Speed 5 counting from zero,
                    // the counter only reaches multiples of 5, so no smoke appears.
                    if (projectile.DistanceCount % 5 == 1)
                    {
                        Projectile p = new Projectile();
                        p.ProjectileType = ProjectileType.Smoke;
                        // The smoke's start is converted back to level space, so the
                        // TransformLevel call in DrawSmokeBehindShip keeps it fixed in the level
                        // as the camera scrolls.
                        oPos = camera.UnTransformLevel(newPos, 1f);
                        p.StartPosition = p.CurrentPosition = new Vector2(oPos.X - 5, oPos.Y - 5);
                        p.Speed = 1;
                        p.ShotFrom = projectile.ShotFrom;
                        p.Facing = projectile.Facing;
                        p.TimeStamp = projectile.TimeStamp;
                        p.OffSet = 0;
                        // For smoke, OffSetX is the alpha: it starts at 128 and fades by 1 per
                        // frame.
                        p.OffSetX = 128;
                        p.RotationValue = 0;
                        p.ScaleValue = 1;
                        p.ThrowableType = ThrowableType.None;
                        // This is added while Update is iterating; Update reads Count() on each
                        // pass, so the smoke is drawn in the same frame.
                        _projectiles.Add(p);
                    }

                }
                else if (projectile.DistanceCount >= 120 && projectile.DistanceCount <= 160)
                {
                    DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    // The 86x83 source region is stretched to 186x183 and raised by up. It is
                    // placed at 0.88 of the screen X, so X 500 becomes 440.
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)(newPos.X * 0.88), (int)(newPos.Y - up), 186, 183), new Rectangle(732, 1168, 86, 83), new Color(255, 255, 255, 255));
                    DisplayManager.SpriteBatch.End();
                }
                // DistanceCount advances even below 20, when nothing is drawn or moved, which
                // delays the visible fall.
                projectile.DistanceCount += projectile.Speed;
                projectile.CurrentPosition = newPos;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;

        }

        /// <summary>
        /// With Speed 1 and OffSetX 128 from DrawFallingShip, the smoke lasts 128 frames while its
        /// alpha, clamped to 0..255, falls from 128 to 1, and it turns 0.005 per frame. It never
        /// moves; its screen position is rebuilt from StartPosition through the camera each frame.
        /// </summary>
        public Projectile DrawSmokeBehindShip(Projectile projectile, Camera2D camera)
        {
            Vector2 oPos = new Vector2((projectile.StartPosition.X), (projectile.StartPosition.Y));
            oPos = camera.TransformLevel(oPos, 1f);
            if (projectile.DistanceCount < 128)
            {
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)oPos.X, (int)oPos.Y, 100, 98), new Rectangle(676, 559, 100, 98), new Color(255, 255, 255, (int)MathHelper.Clamp(projectile.OffSetX, 0, 255)), projectile.RotationValue, new Vector2(100 / 2, 98 / 2), projectile.Facing, 0f);
                DisplayManager.SpriteBatch.End();
                projectile.RotationValue += 0.005f;
                if (projectile.DistanceCount >= 0)
                {
                    projectile.OffSetX -= 1;
                }
                projectile.DistanceCount += projectile.Speed;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;

        }



        /// <summary>
        /// Draws a beam sprite and moves CurrentPosition by Speed per frame: right for
        /// SpriteEffects.None, left otherwise. The sprite is drawn 90 or 100 ahead of that position
        /// in the direction of travel. DistanceCount counts frames, not distance, so the beam
        /// always lives 50 frames: at Speed 12 it travels 600. No camera transform is applied;
        /// CurrentPosition is used as given.
        /// </summary>
        public Projectile DrawProjectileLazer(Projectile projectile)
        {
            Vector2 adjust = Vector2.Zero;
            if (projectile.Facing == SpriteEffects.FlipHorizontally)
            {
                adjust.X = -100f;
            }
            else
            {
                adjust.X = 90f;
            }
            adjust.Y = -5f;

            if (projectile.DistanceCount < 50)
            {
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)(projectile.CurrentPosition.X + adjust.X), (int)(projectile.CurrentPosition.Y + adjust.Y), 52, 12), new Rectangle(762, 1105, 52, 12), new Color(255, 255, 255, 255));
                Vector2 newPos = Vector2.Zero;
                if (projectile.Facing == SpriteEffects.None)
                {
                    newPos = new Vector2(projectile.CurrentPosition.X + projectile.Speed, projectile.CurrentPosition.Y);
                }
                else
                {
                    newPos = new Vector2(projectile.CurrentPosition.X - projectile.Speed, projectile.CurrentPosition.Y);
                }
                projectile.CurrentPosition = newPos;
                DisplayManager.SpriteBatch.End();
                projectile.DistanceCount += 1;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;

        }

        /// <summary>
        /// Same motion and 50-frame life as DrawProjectileLazer, with a 51x24 sprite region
        /// instead.
        /// </summary>
        public Projectile DrawProjectileLightning(Projectile projectile)
        {
            Vector2 adjust = Vector2.Zero;
            if (projectile.Facing == SpriteEffects.FlipHorizontally)
            {
                adjust.X = -100f;
            }
            else
            {
                adjust.X = 90f;
            }
            adjust.Y = -5f;

            if (projectile.DistanceCount < 50)
            {
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)(projectile.CurrentPosition.X + adjust.X), (int)(projectile.CurrentPosition.Y + adjust.Y), 51, 24), new Rectangle(889, 1196, 51, 24), new Color(255, 255, 255, 255));
                Vector2 newPos = Vector2.Zero;
                if (projectile.Facing == SpriteEffects.None)
                {
                    newPos = new Vector2(projectile.CurrentPosition.X + projectile.Speed, projectile.CurrentPosition.Y);
                }
                else
                {
                    newPos = new Vector2(projectile.CurrentPosition.X - projectile.Speed, projectile.CurrentPosition.Y);
                }
                projectile.CurrentPosition = newPos;
                DisplayManager.SpriteBatch.End();
                projectile.DistanceCount += 1;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;

        }

        /// <summary>
        /// Same straight-line motion, but it lasts 100 frames and spins 1 radian per frame about
        /// the middle of its 26x27 region.
        /// </summary>
        public Projectile DrawProjectileFireball(Projectile projectile)
        {
            Vector2 adjust = Vector2.Zero;
            if (projectile.Facing == SpriteEffects.FlipHorizontally)
            {
                adjust.X = -100f;
            }
            else
            {
                adjust.X = 90f;
            }
            adjust.Y = -5f;

            if (projectile.DistanceCount < 100)
            {
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)(projectile.CurrentPosition.X + adjust.X), (int)(projectile.CurrentPosition.Y + adjust.Y), 26, 27), new Rectangle(979, 1103, 26, 27), new Color(255, 255, 255, 255), projectile.RotationValue, new Vector2(26 / 2, 27 / 2), projectile.Facing, 0f);
                Vector2 newPos = Vector2.Zero;
                if (projectile.Facing == SpriteEffects.None)
                {
                    newPos = new Vector2(projectile.CurrentPosition.X + projectile.Speed, projectile.CurrentPosition.Y);
                }
                else
                {
                    newPos = new Vector2(projectile.CurrentPosition.X - projectile.Speed, projectile.CurrentPosition.Y);
                }
                projectile.RotationValue += 1f;
                projectile.CurrentPosition = newPos;
                DisplayManager.SpriteBatch.End();
                projectile.DistanceCount += 1;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;

        }

        /// <summary>
        /// Draws the fireball's sprite region at scale 3 through the position-and-scale overload,
        /// so it appears 78x81, centred on the adjusted position. Otherwise it moves and lives like
        /// DrawProjectileFireball.
        /// </summary>
        public Projectile DrawProjectileFireballLarge(Projectile projectile)
        {
            Vector2 adjust = Vector2.Zero;
            if (projectile.Facing == SpriteEffects.FlipHorizontally)
            {
                adjust.X = -100f;
            }
            else
            {
                adjust.X = 90f;
            }
            adjust.Y = -5f;

            if (projectile.DistanceCount < 100)
            {
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Vector2(projectile.CurrentPosition.X + (int)adjust.X, projectile.CurrentPosition.Y + (int)adjust.Y), new Rectangle(979, 1103, 26, 27), new Color(255, 255, 255, 255), projectile.RotationValue, new Vector2(26 / 2, 27 / 2), 3, projectile.Facing, 0f);
                Vector2 newPos = Vector2.Zero;
                if (projectile.Facing == SpriteEffects.None)
                {
                    newPos = new Vector2(projectile.CurrentPosition.X + projectile.Speed, projectile.CurrentPosition.Y);
                }
                else
                {
                    newPos = new Vector2(projectile.CurrentPosition.X - projectile.Speed, projectile.CurrentPosition.Y);
                }
                projectile.RotationValue += 1f;
                projectile.CurrentPosition = newPos;
                DisplayManager.SpriteBatch.End();
                projectile.DistanceCount += 1;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;

        }

        /// <summary>
        /// Moves like the other straight projectiles for 100 frames while its scale pulses. Each
        /// frame's step is the elapsed milliseconds divided by scaleIn's 2000, about 0.0083 at 60
        /// frames per second. The direction flips whenever the scale leaves the band 1 to 1.3.
        /// Starting at 1 with ToggleScale false, it grows for about 37 frames, shrinks back below
        /// 1, and repeats.
        /// </summary>
        public Projectile DrawProjectileRing(GameTime gameTime, Projectile projectile)
        {

            Vector2 adjust = Vector2.Zero;
            if (projectile.Facing == SpriteEffects.FlipHorizontally)
            {
                adjust.X = -100f;
            }
            else
            {
                adjust.X = 90f;
            }
            adjust.Y = -5f;

            if (projectile.DistanceCount < 100)
            {
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                // Drawn about the sprite's centre (10, 26) at ScaleValue, so the pulse grows from
                // the middle.
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Vector2((int)(projectile.CurrentPosition.X + adjust.X), (int)(projectile.CurrentPosition.Y + adjust.Y)), new Rectangle(846, 1181, 20, 52), new Color(255, 255, 255, 255), 0f, new Vector2(10, 26), projectile.ScaleValue, projectile.Facing, 0f);

                float time = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / scaleIn.TotalMilliseconds);

                if (Math.Abs(projectile.ScaleValue) > 1.3 || Math.Abs(projectile.ScaleValue) < 1f)
                {
                    projectile.ToggleScale = !projectile.ToggleScale;
                }

                if (projectile.ToggleScale)
                {
                    projectile.ScaleValue = projectile.ScaleValue - time;
                }
                else
                {
                    projectile.ScaleValue = projectile.ScaleValue + time;
                }


                Vector2 newPos = Vector2.Zero;
                if (projectile.Facing == SpriteEffects.None)
                {
                    newPos = new Vector2(projectile.CurrentPosition.X + projectile.Speed, projectile.CurrentPosition.Y);
                }
                else
                {
                    newPos = new Vector2(projectile.CurrentPosition.X - projectile.Speed, projectile.CurrentPosition.Y);
                }
                projectile.CurrentPosition = newPos;
                DisplayManager.SpriteBatch.End();
                projectile.DistanceCount += 1;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;

        }

        /// <summary>
        /// Throws a grenade along a bouncing arc from the camera-transformed start. Below
        /// DistanceCount 360, up = 360 - DistanceCount and the lift is |sin(up°)| * up + 10. That
        /// gives 280 at DistanceCount 90, 10 at 180 and 100 at 270, so a high hump is followed by a
        /// lower one. OffSet moves it along the facing by 4 plus Util.random.Next(0, 10) each
        /// frame; the cosine term shifts it by at most 1. From 360 to 400 the landing image is
        /// shown, and at 400 the grenade completes.
        /// </summary>
        public Projectile DrawProjectileGrenade(Projectile projectile, Camera2D camera)
        {
            Vector2 oPos = new Vector2(projectile.StartPosition.X, projectile.StartPosition.Y);

            oPos = camera.TransformLevel(oPos, 1f);

            Vector2 newPos = Vector2.Zero;

            if (projectile.DistanceCount < 400)
            {
                if (projectile.IsHit == false)
                {
                    int up = 0;
                    if (projectile.DistanceCount < 360)
                    {
                        up = (int)(360 - projectile.DistanceCount);
                    }

                    newPos = new Vector2((int)(oPos.X + projectile.OffSet - Math.Abs(Math.Cos(MathHelper.ToRadians(up)))), (int)(oPos.Y - (Math.Abs(Math.Sin(MathHelper.ToRadians(up)) * up + (10)))));

                    if (projectile.DistanceCount < 360)
                    {
                        DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                        // The shadow is the grenade region tinted black at alpha 85, squashed to
                        // half height and rotated 3.2 radians about its bottom centre. It follows
                        // the grenade's X but stays 50 below the untransformed StartPosition.Y.
                        DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)projectile.StartPosition.Y + 50, 27, 17), new Rectangle(843, 1099, 27, 35), new Color(0, 0, 0, 85), 3.2f, new Vector2(13f, 35f), SpriteEffects.None, 0f);
                        DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)newPos.Y, 27, 35), new Rectangle(843, 1099, 27, 35), new Color(255, 255, 255, 255));
                        DisplayManager.SpriteBatch.End();
                        if (projectile.DistanceCount >= 0)
                        {
                            if (projectile.Facing == SpriteEffects.FlipHorizontally)
                            {
                                projectile.OffSet -= (4 + Util.random.Next(0, 10));
                            }
                            else
                            {
                                projectile.OffSet += (4 + Util.random.Next(0, 10));
                            }
                        }
                        // StoredPosition holds the screen position that HasHit tests against
                        // objectCameraPosition; it stops updating once the arc ends at 360.
                        projectile.StoredPosition = newPos;
                    }
                }
                else
                {
                    // After a hit, the grenade stays where HasHit found it.
                    newPos = projectile.StoredPosition;
                }
                // After landing without a hit, newPos is the start shifted by OffSet less 1 and
                // lifted 10, because up is 0 there.
                if ((projectile.IsHit == true) || (projectile.DistanceCount >= 360 && projectile.DistanceCount <= 400))
                {
                    DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)newPos.Y, 86, 83), new Rectangle(732, 1168, 86, 83), new Color(255, 255, 255, 255));
                    DisplayManager.SpriteBatch.End();
                    projectile.CurrentPosition = newPos;
                    projectile.StoredPosition = newPos;
                    if (projectile.IsHit == true)
                    {
                        // Counting from HitCounter 0, the grenade completes on the fifth frame
                        // after the hit, unless DistanceCount reaches 400 first.
                        if (projectile.HitCounter == 4)
                        {
                            projectile.IsComplete = true;
                        }
                        else
                        {
                            projectile.HitCounter += 1;
                        }
                    }
                }
                // DistanceCount keeps advancing after a hit, so the 400 limit still applies.
                projectile.DistanceCount += projectile.Speed;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;
        }

        /// <summary>
        /// Throwables use the same arc as grenades, but store their position in level space. When
        /// they land, past DistanceCount 360, they are queued once in _newItems and
        /// then marked complete. Unknown types fall back to the first trashcan sprite.
        /// </summary>
        public Projectile DrawProjectileThrowable(Projectile projectile, Camera2D camera)
        {
            // The chosen region's width and height also size the shadow and the drawn image.
            Rectangle spriteSheetLocation;
            switch (projectile.ThrowableType)
            {
                case ThrowableType.Trashcan:
                    spriteSheetLocation = new Rectangle(386, 381, 60, 56);
                    break;
                case ThrowableType.Trashcan2:
                    spriteSheetLocation = new Rectangle(617, 464, 41, 59);
                    break;
                case ThrowableType.Crate:
                    spriteSheetLocation = new Rectangle(538, 381, 59, 54);
                    break;
                case ThrowableType.SpacePart:
                    spriteSheetLocation = new Rectangle(468, 383, 60, 57);
                    break;
                case ThrowableType.Bench:
                    spriteSheetLocation = new Rectangle(614, 377, 101, 67);
                    break;
                default:
                    spriteSheetLocation = new Rectangle(386, 381, 60, 56);
                    break;

            }

            Vector2 oPos = projectile.StartPosition;

            oPos = camera.TransformLevel(oPos, 1f);

            Vector2 newPos = Vector2.Zero;
            // Follows the grenade's arc, but this range includes 360, so the last in-flight frame
            // has up 0 and sits 10 above the start.
            if (projectile.DistanceCount <= 360)
            {
                int up = 0;
                if (projectile.DistanceCount < 360)
                {
                    up = (int)(360 - projectile.DistanceCount);
                }
                newPos = new Vector2((int)(oPos.X + projectile.OffSet - Math.Abs(Math.Cos(MathHelper.ToRadians(up)))), (int)(oPos.Y - (Math.Abs(Math.Sin(MathHelper.ToRadians(up)) * up + (10)))));
                DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                // The shadow is drawn at half the sprite's height about its bottom centre, like
                // the grenade's.
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)projectile.StartPosition.Y + 50, spriteSheetLocation.Width, spriteSheetLocation.Height / 2), new Rectangle(spriteSheetLocation.X, spriteSheetLocation.Y, spriteSheetLocation.Width, spriteSheetLocation.Height), new Color(0, 0, 0, 85), 3.2f, new Vector2(spriteSheetLocation.Width / 2, spriteSheetLocation.Height), SpriteEffects.None, 0f);
                DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)newPos.Y, spriteSheetLocation.Width, spriteSheetLocation.Height), new Rectangle(spriteSheetLocation.X, spriteSheetLocation.Y, spriteSheetLocation.Width, spriteSheetLocation.Height), new Color(255, 255, 255, 255));
                DisplayManager.SpriteBatch.End();
                if (projectile.DistanceCount <= 360)
                {
                    if (projectile.DistanceCount >= 0)
                    {
                        if (projectile.Facing == SpriteEffects.FlipHorizontally)
                        {
                            projectile.OffSet -= (4 + Util.random.Next(0, 10));
                        }
                        else
                        {
                            projectile.OffSet += (4 + Util.random.Next(0, 10));
                        }
                    }
                    // Stored in level space via UnTransformLevel, which is why HasHit compares it
                    // with objectPosition rather than the camera position.
                    projectile.StoredPosition = camera.UnTransformLevel(newPos, 1f);
                }
            }
            else
            {
                // Because of this check, a throwable is queued in _newItems only once, even if
                // this method is called again after it lands.
                if (projectile.IsComplete == false)
                {
                    int up = 1;

                    // The landing point is in level space, built from the untransformed
                    // StartPosition plus OffSet; with up 1 the cosine term is just under 1. The Y
                    // computed here is replaced on the next line by 50 below the start, where the
                    // shadow was drawn.
                    newPos = new Vector2((int)(projectile.StartPosition.X + projectile.OffSet - Math.Abs(Math.Cos(MathHelper.ToRadians(up)))), (int)(projectile.StartPosition.Y - (Math.Abs(Math.Sin(MathHelper.ToRadians(up)) * up + (10)))));
                    newPos.Y = projectile.StartPosition.Y + 50;
                    projectile.CurrentPosition = projectile.StartPosition = newPos;
                    // The same projectile object is queued, now carrying the landing point as both
                    // its start and current position.
                    this._newItems.Add(projectile);
                }
                projectile.IsComplete = true;
            }
            // The counter stops growing past 400, so it cannot run on for a landed throwable.
            if (projectile.DistanceCount <= 400)
            {
                projectile.DistanceCount += projectile.Speed;
            }
            return projectile;
        }

        /// <summary>
        /// Each frame a bullet moves 20 along its facing (left for FlipHorizontally) and drops 10.
        /// It starts 40 behind and 10 above StartPosition and is re-anchored through the camera
        /// every frame. It is drawn and moves while DistanceCount is below 60. From 60 to 80 the
        /// 86x83 region is drawn at 0.88 of its last screen X and 10 higher, and at 80 it
        /// completes. With Speed 1 it flies 60 frames, covering 1200 across and 600 down.
        /// </summary>
        public Projectile DrawProjectileBullet(Projectile projectile, Camera2D camera)
        {
            int speed = 0;
            int up = 10;
            Vector2 adjust = Vector2.Zero;
            if (projectile.Facing == SpriteEffects.FlipHorizontally)
            {
                adjust.X = 40f;
                speed = -20;
            }
            else
            {
                adjust.X = -40f;
                speed = 20;
            }
            adjust.Y = -10f;
            Vector2 oPos = new Vector2((projectile.StartPosition.X + adjust.X), (projectile.StartPosition.Y + adjust.Y));
            oPos = camera.TransformLevel(oPos, 1f);
            Vector2 newPos = Vector2.Zero;

            if (projectile.DistanceCount < 80)
            {
                // Rebuilt each frame from the transformed start plus the accumulated offsets, not
                // from the previous CurrentPosition.
                newPos = new Vector2((int)(oPos.X + projectile.OffSetX), (int)(oPos.Y + projectile.OffSetY));
                if (projectile.DistanceCount < 60)
                {

                    DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)newPos.Y, 21, 21), new Rectangle(893, 1105, 21, 21), new Color(255, 255, 255, 255), 0f, new Vector2(21 / 2, 21 / 2), projectile.Facing, 0f);
                    DisplayManager.SpriteBatch.End();
                    if (projectile.DistanceCount >= 0)
                    {
                        projectile.OffSetX += speed;
                        projectile.OffSetY += up;
                    }
                }
                else if (projectile.DistanceCount >= 60 && projectile.DistanceCount <= 80)
                {
                    DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)(newPos.X * 0.88), (int)(newPos.Y - up), 86, 83), new Rectangle(732, 1168, 86, 83), new Color(255, 255, 255, 255));
                    DisplayManager.SpriteBatch.End();
                }
                projectile.DistanceCount += projectile.Speed;
                projectile.CurrentPosition = newPos;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;
        }

        /// <summary>
        /// Works like DrawProjectileBullet, but it moves 30 per frame and starts 10 behind. Nothing
        /// is drawn or moved until DistanceCount passes 20, so with Speed 1 it is visible and
        /// moving for 39 frames (21 to 59). The end image shows from 60 to 80.
        /// </summary>
        public Projectile DrawProjectileScream(Projectile projectile, Camera2D camera)
        {
            int speed = 0;
            int up = 10;
            Vector2 adjust = Vector2.Zero;
            if (projectile.Facing == SpriteEffects.FlipHorizontally)
            {
                adjust.X = 10f;
                speed = -30;
            }
            else
            {
                adjust.X = -10f;
                speed = 30;
            }
            adjust.Y = -10f;
            Vector2 oPos = new Vector2((projectile.StartPosition.X + adjust.X), (projectile.StartPosition.Y + adjust.Y));
            oPos = camera.TransformLevel(oPos, 1f);
            Vector2 newPos = Vector2.Zero;

            if (projectile.DistanceCount < 80)
            {
                newPos = new Vector2((int)(oPos.X + projectile.OffSetX), (int)(oPos.Y + projectile.OffSetY));
                if (projectile.DistanceCount > 20 && projectile.DistanceCount < 60)
                {
                    DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)newPos.X, (int)newPos.Y, 21, 20), new Rectangle(940, 1106, 21, 20), new Color(255, 255, 255, 255), 0f, new Vector2(21 / 2, 20 / 2), projectile.Facing, 0f);
                    DisplayManager.SpriteBatch.End();
                    if (projectile.DistanceCount >= 0)
                    {
                        projectile.OffSetX += speed;
                        projectile.OffSetY += up;
                    }
                }
                else if (projectile.DistanceCount >= 60 && projectile.DistanceCount <= 80)
                {
                    DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    DisplayManager.SpriteBatch.Draw(LevelController.BackgroundTextureData["BackgroundObjects\\backgroundItems"], new Rectangle((int)(newPos.X * 0.88), (int)(newPos.Y - up), 86, 83), new Rectangle(732, 1168, 86, 83), new Color(255, 255, 255, 255));
                    DisplayManager.SpriteBatch.End();
                }
                projectile.DistanceCount += projectile.Speed;
                // CurrentPosition is in screen space; HasHit checks it against
                // objectCameraPosition once DistanceCount reaches 40.
                projectile.CurrentPosition = newPos;
            }
            else
            {
                projectile.IsComplete = true;
            }
            return projectile;
        }
    }
}
