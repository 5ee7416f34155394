/*
 * Reveals a block of text lines one character per Update, like a typewriter, carrying on across
 * line breaks. Put appends a line and grows the total length, Update raises the revealed count
 * toward that total, and Draw spends the count line by line. Clear empties the block for the next
 * message.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
    public class TextMessage
    {
        private List<string> listText = new List<string>();
        /// <summary>
        /// length is the sum of all line lengths; display is the count revealed so far and never
        /// exceeds length.
        /// </summary>
        private int length;
        private int display;
        public void Update( GameCore gameCore )
        {
            if ( display < length )
            {
                display++;
            }
        }
        public void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, int x, int y )
        {
            int displayLength;
            // With lines "abc" and "de" and display 4, the first line is drawn whole, 1 is left,
            // and the second line draws only "d" before the loop stops.
            displayLength = display;
            foreach ( string str in listText )
            {
                if ( displayLength < str.Length )
                {
                    gameCore.drawManager.DrawText(
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        gameCore.textureFontJpSet,
                        gameCore.fontDictionary,
                        x,
                        y,
                        32,
                        32,
                        4,
                        Color.White,
                        Color.White,
                        str.Substring( 0, displayLength )
                    );
                    break;
                }
                else
                {
                    gameCore.drawManager.DrawText(
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        gameCore.textureFontJpSet,
                        gameCore.fontDictionary,
                        x,
                        y,
                        32,
                        32,
                        4,
                        Color.White,
                        Color.White,
                        str
                    );
                }
                displayLength = displayLength - str.Length;
                // Lines are 36 pixels apart for 32-pixel glyphs.
                y += 36;
            }
        }
        public void Clear()
        {
            listText.Clear();
            length = 0;
            display = 0;
        }
        public void Put( string text )
        {
            listText.Add( text );
            length += text.Length;
        }
        public bool IsDisplayAll()
        {
            // True right after Clear, or once every character is shown.
            if ( display == length )
            {
                return true;
            }
            return false;
        }
    }
}
