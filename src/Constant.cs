/*
 * Holds a font lookup entry with a texture index and U/V offsets, plus gauge sides.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
    public struct FontDictionaryData
    {
        public int 	textureID;
        public int textureU;
        public int textureV;
    }

    public enum GaugeAttribute
    {
        Left,
        Right
    }
}
