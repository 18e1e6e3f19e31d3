/*
 * Groups a texture with its content name and dimensions, plus a string-keyed table of integer
 * arrays that starts empty and is never filled in this class.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace DrMazing
{
    public class ObjectTextureData
    {
        public Texture2D Texture {get;set;}
        public string TextureName { get; set; }
        public Vector2 Dimensions { get; set; }
        public Dictionary<string, int[]> TextureInfo = new Dictionary<string, int[]>();
    }
}
