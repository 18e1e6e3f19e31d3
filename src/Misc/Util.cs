/*
 * Gathers stateless static helpers for games. It has a fixed-seed random source with a range
 * helper and a string shuffle. It has box-shaped proximity tests between points and between sprite
 * objects. It also checks a signed-in gamer's purchase privilege, draws text twice at a small
 * offset, and takes midpoints. Results that use the shared random field depend on the order of
 * every call made on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Timers;
using Microsoft.Xna.Framework.Graphics;
using DrMazing;

namespace Misc
{
    public class Util
    {
        /// <summary>
        /// The seed is a constant, so a run that makes the same calls in the same order gets the
        /// same numbers each time.
        /// </summary>
        public static Random random = new Random(1980);

        public static bool CanBuyGame(PlayerIndex player)
        {
            // Indexing SignedInGamers by player yields null when nobody is signed in on that
            // controller, and that is treated as having no right to buy.
            var signedInGamer = Gamer.SignedInGamers[player];
            if (signedInGamer == null)
            {
                return false;
            }

            return signedInGamer.Privileges.AllowPurchaseContent;
        }

        public static bool WithinPosition(Vector2 source, Vector2 checkObject, float distance)
        {
            // This is an inclusive square test, not a circle. With source (10,10) and distance 5,
            // a point at (15,15) passes even though it lies about 7.07 away.
            if (source.X - distance <= checkObject.X && 
                source.X + distance >= checkObject.X &&
                source.Y - distance <= checkObject.Y &&
                source.Y + distance >= checkObject.Y)
            {
                return true;
            }

            return false;
        }

        public static bool WithinXPosition(Vector2 source, Vector2 checkObject, float distance)
        {
            if (source.X - distance <= checkObject.X && source.X + distance >= checkObject.X)
                return true;

            return false;
        }

        public static bool WithinYPosition(Vector2 source, Vector2 checkObject, float distance)
        {
            if (source.Y - distance <= checkObject.Y && source.Y + distance >= checkObject.Y)
                return true;

            return false;
        }

        /// <summary>
        /// True when checkObject lies at least distance to the left of source. With source X 20 and
        /// distance 5, any X of 15 or less passes.
        /// </summary>
        public static bool GreaterThanXPosition(Vector2 source, Vector2 checkObject, float distance)
        {
            if (source.X - distance >= checkObject.X)
                return true;

            return false;
        }

        public static bool WithinPositionRectangle(IGameObject2D source, IGameObject2D checkObject, float distance)
        {
            float x1;
            float x2;
            // Which SourceRectangle edges are used depends on which Position.X is smaller. One
            // object's Left is subtracted and the other's Right is added. The Y pair below follows
            // the same pattern with Bottom and Top, chosen by which Position.Y is larger.
            if (source.Position.X <= checkObject.Position.X)
            {
                x1 = source.Position.X - source.SourceRectangle.Left;
                x2 = checkObject.Position.X + checkObject.SourceRectangle.Right;
            }
            else
            {
                x1 = source.Position.X + source.SourceRectangle.Right;
                x2 = checkObject.Position.X - checkObject.SourceRectangle.Left;
            }

            float y1;
            float y2;
            if (source.Position.Y >= checkObject.Position.Y)
            {
                y1 = source.Position.Y - source.SourceRectangle.Bottom;
                y2 = checkObject.Position.Y + checkObject.SourceRectangle.Top;
            }
            else
            {
                y1 = source.Position.Y + source.SourceRectangle.Top;
                y2 = checkObject.Position.Y - checkObject.SourceRectangle.Bottom;
            }

            // The two derived points must lie within distance of each other on both axes,
            // inclusive, as in WithinPosition.
            if (x1 - distance <= x2 && 
                x1 + distance >= x2 &&
                y1 - distance <= y2 &&
                y1 + distance >= y2)
            {
                return true;
            }

            return false;
        }

        public static float RandomBetween(float min, float max)
        {
            // Scales a double in [0, 1) into the range. With min 2, max 6 and a draw of 0.25, the
            // result is 2 + 0.25 * 4 = 3.
            return min + (float)Util.random.NextDouble() * (max - min);
        }

        // randomizes an array of string
        public static string[] RandomizeStrings(String[] arr)
        {            
            List<KeyValuePair<int,string>> list = new List<KeyValuePair<int,string>>();
            foreach (string str in arr)
            {
                // Each string is tagged with a random key and then ordered by key to shuffle. LINQ
                // orderby is stable, so equal keys keep their input order. The result has the
                // input's length, and an empty array gives an empty array.
                list.Add(new KeyValuePair<int, string>(random.Next(), str));
            }
            var sorted = from item in list orderby item.Key select item;
            string[] result = new string[arr.Length];
            int i = 0;
            foreach (var pair in sorted)
            {
                result[i] = pair.Value;
                i++;
            }
            return result;
        }
 
        // draw font with a text extrusion, for better readability
        public static void DrawShadowText(ref SpriteBatch spriteBatch, 
            ref SpriteFont spriteFont, string text, 
            Vector2 position, 
            Color colorFront, Color colorBack, float scale = 1f,
            Vector2 origin = default(Vector2))
        {
            // The front colour is drawn first, then the back colour half a pixel down and right.
            // Whether the back pass lands over or under the front depends on the sort mode of the
            // batch the caller began.
            spriteBatch.DrawString(spriteFont, text, 
                new Vector2(position.X, position.Y), 
                colorFront, 0F, origin, scale, SpriteEffects.None, 0f);

            spriteBatch.DrawString(spriteFont, text,
                new Vector2(position.X + 0.5F, position.Y + 0.5F),
                colorBack, 0F, origin, scale, SpriteEffects.None, 0f);
        }
 
        // Calculate midpoints in x and y to get position
        // x2 = (x1 + x3) / 2, z2 = (z1 + z3) / 2
        public static Vector2 Midpoint(Vector2 a, Vector2 b)
        {
            // Each coordinate is averaged separately: (0,0) and (4,6) give (2,3).
            return new Vector2(
                (a.X + b.X) / 2F, 
                (a.Y + b.Y) / 2F);
        }
         
    }
}
