using Microsoft.Xna.Framework;
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
namespace DrMazing
{
    /// <summary>
    /// An Item for the Movie System
    /// </summary>
    public class MovieItem
    {
        /// <summary>
        /// Gets or sets the name of the texture.
        /// </summary>
        /// <value>
        /// The name of the texture.
        /// </value>
        public String TextureName { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public String Text { get; set; }

        /// <summary>
        /// Gets or sets the type of the text.
        /// </summary>
        /// <value>
        /// The type of the text.
        /// </value>
        public TextDisplayType TextType { get; set; }

        /// <summary>
        /// Gets or sets the type of the image.
        /// </summary>
        /// <value>
        /// The type of the image.
        /// </value>
        public ImageDisplayType ImageType { get; set; }

        /// <summary>
        /// Gets or sets the fade count.
        /// </summary>
        /// <value>
        /// The fade count.
        /// </value>
        public float FadeCount { get; set; }

        /// <summary>
        /// Gets or sets the size of the image.
        /// </summary>
        /// <value>
        /// The size of the image.
        /// </value>
        public float ScaleSize { get; set; }

        /// <summary>
        /// Gets or sets the scale of the text.
        /// </summary>
        /// <value>
        /// The scale of the text.
        /// </value>
        public float TextScaleSize { get; set; }

        /// <summary>
        /// Gets or sets the off set X.
        /// </summary>
        /// <value>
        /// The off set X.
        /// </value>
        public float OffSetX { get; set; }

        /// <summary>
        /// Gets or sets the off set Y.
        /// </summary>
        /// <value>
        /// The off set Y.
        /// </value>
        public float OffSetY { get; set; }

        /// <summary>
        /// Gets or sets the X position.
        /// </summary>
        /// <value>
        /// The X position.
        /// </value>
        public float X { get; set; }

        /// <summary>
        /// Gets or sets the Y position.
        /// </summary>
        /// <value>
        /// The Y position.
        /// </value>
        public float Y { get; set; }

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>
        /// The size of the font.
        /// </value>
        public int FontSize { get; set; }

        /// <summary>
        /// Gets or sets the counter.
        /// </summary>
        /// <value>
        /// The counter.
        /// </value>
        public double Counter { get; set; }

        /// <summary>
        /// Gets or sets the frame counter.
        /// </summary>
        /// <value>
        /// The frame counter.
        /// </value>
        public double FrameCounter { get; set; }

        /// <summary>
        /// Gets or sets the text align.
        /// </summary>
        /// <value>
        /// The text align.
        /// </value>
        public TextAlignment TextAlign { get; set; }

        /// <summary>
        /// Gets or sets the image align.
        /// </summary>
        /// <value>
        /// The image align.
        /// </value>
        public ImageAlignment ImageAlign { get; set; }

        /// <summary>
        /// Gets or sets the rotation.
        /// </summary>
        /// <value>
        /// The rotation.
        /// </value>
        public float Rotation { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public Microsoft.Xna.Framework.Color Color { get; set; }

        /// <summary>
        /// Reads the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        public void Read(String[] data)
        {
            // Defaults are reset on every call, so a reused item does not keep the color, scale or
            // rotation of the line read before it.
            Color = Microsoft.Xna.Framework.Color.White;
            FrameCounter = 0;
            ScaleSize = 1.0f;
            TextScaleSize = 1.0f;
            Rotation = 0.0f;

            // A line with fewer than ten fields leaves the missing ones as they were.
            if (data.Count() > 0 && data[0] != null)
            {
                TextureName = data[0];
            }
            if (data.Count() > 1 && data[1] != null)
            {
                Text = data[1];
            }

            // The names are matched in any case, as Parse reads them: "fadein" is FadeIn.
            if (data.Count() > 2 && data[2] != null && Enum.GetNames(typeof(TextDisplayType)).Contains(data[2], StringComparer.OrdinalIgnoreCase))
            {
                TextType = (TextDisplayType)Enum.Parse(typeof(TextDisplayType), data[2], true);
            }

            if (data.Count() > 3 && data[3] != null && Enum.GetNames(typeof(ImageDisplayType)).Contains(data[3], StringComparer.OrdinalIgnoreCase))
            {
                ImageType = (ImageDisplayType)Enum.Parse(typeof(ImageDisplayType), data[3], true);
                // FadeCount starts at 255 only for FadeIn and at 0 for every other image type. It
                // keeps its old value when the image type field is not a defined name.
                FadeCount = 0;
                if (ImageType == ImageDisplayType.FadeIn)
                {
                    FadeCount = 255;
                }
            }

            if (data.Count() > 4 && data[4] != null)
            {
                // The numbers are parsed with the game's own culture, not the machine's, so a
                // value such as "1.5" reads the same on every system. Malformed text throws
                // FormatException.
                Counter = double.Parse(data[4], Settings.Culture.NumberFormat);
            }

            if (data.Count() > 5 && data[5] != null)
            {
                X = float.Parse(data[5], Settings.Culture.NumberFormat);
            }

            if (data.Count() > 6 && data[6] != null)
            {
                Y = float.Parse(data[6], Settings.Culture.NumberFormat);
            }

            if (data.Count() > 7 && data[7] != null)
            {
                // FontSize must be a whole number. A value such as "12.0" throws instead of being
                // rounded.
                FontSize = int.Parse(data[7], Settings.Culture.NumberFormat);
            }
            if (data.Count() > 8 && data[8] != null && Enum.GetNames(typeof(TextAlignment)).Contains(data[8], StringComparer.OrdinalIgnoreCase))
            {
                TextAlign = (TextAlignment)Enum.Parse(typeof(TextAlignment), data[8], true);
            }
            if (data.Count() > 9 && data[9] != null && Enum.GetNames(typeof(ImageAlignment)).Contains(data[9], StringComparer.OrdinalIgnoreCase))
            {
                ImageAlign = (ImageAlignment)Enum.Parse(typeof(ImageAlignment), data[9], true);
            }
        }
    }
}
