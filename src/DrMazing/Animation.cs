/*
 * Describes a sprite strip laid out as equal-width frames side by side in one texture, each frame
 * as tall as the whole texture, along with the time per frame and a looping flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;


namespace DrMazing
{
    class Animation
    {
        Texture2D texture;
        float frameTime;
        bool isLooping;
        int frameWidth;

        public Texture2D Texture
        {
            get { return texture; }
        }

        public float FrameTime
        {
            get { return frameTime; }
        }

        public bool IsLooping
        {
            get { return isLooping; }
        }

        public int FrameCount
        {
            // Integer division drops any leftover columns, so a 260-pixel strip of 50-pixel frames
            // gives 5 frames, and a frameWidth of 0 throws DivideByZeroException.
            get { return Texture.Width / FrameWidth; }
        }
        public int FrameWidth
        {
            get { return frameWidth; }
        }
        public int FrameHeight
        {
            get { return Texture.Height; }
        }
        public Animation(Texture2D texture, float frameTime, bool isLooping, int frameWidth)
        {
            this.texture = texture;       
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.frameWidth = frameWidth;
        }
    }
}
