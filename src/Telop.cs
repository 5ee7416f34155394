using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace TormeBex
{
	/// <summary>
	/// A scrolling text line across the top of a 1280-pixel-wide screen, drawn over a
	/// half-transparent band.
	/// </summary>
	public class Telop
	{
		string telop;
		int scroll;

		public Telop()
		{
		}

		public void SetString( string telop )
		{
			this.telop = telop;
			// A new string always starts scrolling from the left edge.
			this.scroll = 0;
		}

		public void Update( GameCore gameCore )
		{
			if( this.telop == null ) return;

			scroll = scroll - 1;
			// The text moves one pixel per update and wraps after one full string width; a
			// 10-character text wraps after 320 updates.
			if (scroll < -(telop.Length * 32)) scroll = 0;
		}

		public void Draw( GraphicsDeviceManager graphics, ContentManager content, GameCore gameCore )
		{
			if( this.telop == null ) return;

			gameCore.drawManager.DrawRect(
				graphics,
				content,
				gameCore.effectColor,
				-32, -32,
				1280+64, 36+72,
				new Color( new Vector4(0f,0f,0f,0.5f) ),
				new Color( new Vector4(0f,0f,0f,0.5f) )
			);

			int xPos = scroll;
			// Copies of the string are laid end to end until the screen width is covered, so the
			// ticker shows no gap; an empty string is drawn once.
			do {
				gameCore.drawManager.DrawText(
					graphics,
					content,
					gameCore.effectSprite2D,
					gameCore.textureFontJpSet,
					gameCore.fontDictionary,
					xPos, 40,
					32, 32,
					0,
					Color.White, Color.White,
					telop
				);
				xPos += telop.Length * 32;
			} while (xPos < 1280 && telop.Length > 0);
		}
	}
}
