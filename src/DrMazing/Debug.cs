/*
 * Draws a debug overlay. The constructor loads a font through its own ContentManager.
 * DisplayDebugger writes an object's camera and world positions, a sorted list of IDs, the ID
 * count and a visible count, all in one sprite batch pass. Dispose unloads the font.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Misc;
using System.Linq;

namespace DrMazing
{
    public class Debug : IDisposable
    {
        SpriteFont _sf;
        SpriteBatch spriteBatch;
        

        ContentManager content;

        public Debug(IServiceProvider serviceProvider)
        {
            content = new ContentManager(serviceProvider, "Content");
            _sf = content.Load<SpriteFont>("Fonts\\Miramonte");
        }

        public void Dispose()
        {
            // Unload releases the font loaded by this private manager, so _sf must not be drawn
            // after Dispose.
            content.Unload();
        }

        public void DisplayDebugger(IGameObject2D item, int visibleCount, List<int> deadIDs)
        {
            // Begin opens the shared batch, so every draw below must come before End, and the
            // batch must not already be open when this runs.
            DisplayManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sf, item.CameraPosition.X + "," + item.CameraPosition.Y, new Vector2(230, 230), Color.Black, Color.White, 1, Vector2.Zero);
            Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sf, item.Position.X + "," + item.Position.Y, new Vector2(230, 250), Color.Black, Color.White, 1, Vector2.Zero);

            #region Ordered Dictionary String
            // The IDs are sorted as strings, not numbers, so {9, 10, 2} displays as "10,2,9".
            List<string> orderedDeadIDs = deadIDs.ConvertAll<string>(delegate(int i) { return i.ToString(); });
            orderedDeadIDs = orderedDeadIDs.OrderBy(x => x).ToList();

            Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sf, string.Join(",", orderedDeadIDs.ToArray()), new Vector2(30, 70), Color.Black, Color.White, 1, Vector2.Zero);
            #endregion

            // The ID count goes at y 100 and the visibleCount value at y 120, below the ID list at
            // y 70.
            Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sf, deadIDs.Count().ToString(), new Vector2(30, 100), Color.Black, Color.White, 1, Vector2.Zero);
            Util.DrawShadowText(ref DisplayManager.SpriteBatch, ref _sf, visibleCount.ToString(), new Vector2(30, 120), Color.Black, Color.White, 1, Vector2.Zero);
            DisplayManager.SpriteBatch.End();
        }

    }
}
