using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace DrMazing
{
    // This struct represents a sequence of animation frames. 
    // Each animation has a texture (which contains one or more 
    // frames), along with a frame width and height and frame count.
    internal struct AnimationPlayer
    {
        private Animation animation;
        public Animation Animation
        {
            get { return animation; }
        }

        // The current frame index.
        private int frameIndex;
        public int FrameIndex
        {
            get { return frameIndex; }
        }
        // The amount of time in seconds that the current frame has been shown for.
        private float time;

        // The origin when we're drawing the texture. We'll set this to the
        // character's Character.PlayerPosition after loading the animation.

        // To get the character's Character.PlayerPosition, we take half of the width of a frame and
        // the full height.

        public Vector2 Origin
        {
            // The origin is the bottom centre of a frame, so the given position is where the
            // character's feet stand. For example, a 64x96 frame gives an origin of (32, 96).
            get { return new Vector2(Animation.FrameWidth / 2.0f, Animation.FrameHeight); }
        }


        // Begins or continues a animation on a given character.
        public void PlayAnimation(Animation animation)
        {
            // If this animation is already running, do not restart it.
            if (Animation == animation)
                return;
            // Start the new animation.
            this.animation = animation;
            // The frame and timer are reset only when a different animation starts. Replaying the
            // same one keeps its progress.
            this.frameIndex = 0;
            this.time = 0.0f;
        }

        // Advances the time position and draws the current frame of the animation.
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch,
            Vector2 position, SpriteEffects spriteEffects)
        {
            // If the animation is null, then there's nothing to do here.
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Add the total game time that has passed since update was last called to
            // the total time that the current frame has been shown for.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // If we make it to the end of the frame time, we cycle through to the beginned
            while (time > Animation.FrameTime)
            {
                // The loop spends the elapsed time one frame at a time. With a FrameTime of 0.1 s,
                // a 0.25 s gap advances two frames and leaves 0.05 s.
                time -= Animation.FrameTime;

                // We stop if we're not looping
                if (Animation.IsLooping)
                {
                    // Looping wraps to frame 0. A non-looping animation holds on its last frame.
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    // The frames are laid out side by side in one strip, so frame n starts at x =
                    // n * FrameWidth.
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Calculate the source directangle of the current frame.

            Rectangle source = new Rectangle(FrameIndex * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.Texture.Height);

            // Draw the current frame.
            spriteBatch.Draw(Animation.Texture, position, source, Color.White,
                    0.0f, Origin, 1.0f, spriteEffects, 0.0f);
        }
    }
}
