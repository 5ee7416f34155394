/*
 * A panel that draws its frame and then a list of text lines, one per row. Lines use either the
 * plain font with a 16-pixel advance or the dictionary font with a 32-pixel advance, aligned left,
 * right or center. In its message handler, input codes 4 and 5 become Command 0 or 1, each
 * followed by a Sound message, sent to the owner and to the panel itself.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace TormeBex
{
	public class UserInterfaceText : UserInterfaceBase
	{
		public enum TextMode
		{
			Normal,
			FontDictionary,
		}
		public enum TextAlign
		{
			Left,
			Right,
			Center,
		}
		private TextMode textMode;
		private TextAlign textAlign;

		private List<string> text = new List<string>();

		////////////////////////////////////////////////////////
		// member method
		////////////////////////////////////////////////////////
		public void Clear()
		{
			text.Clear();
		}

		public void Put( string text )
		{
			this.text.Add( text );
		}

		public void SetTextMode( TextMode textMode )
		{
			this.textMode = textMode;
		}

		public void SetTextAlign( TextAlign textAlign )
		{
			this.textAlign = textAlign;
		}

		////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////
		// virtual member method
		////////////////////////////////////////////////////////
		////////////////////////////////////////////////////////
		public override void Update( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
		}

		public override void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			int xPos=0;

			DrawFrame( gameTime, graphics, content, soundBank, gameCore );

			// The first row starts 22 pixels below top (the 16-pixel border plus 6), and each row
			// after it moves down 36.
			int yPos = top + 16*1 + 6;
			for( int line=0 ; line<text.Count ; line++ ) 
			{
				if( textMode == TextMode.Normal ) {
					if( textAlign == TextAlign.Left ) {
						xPos = left + 20;
					}
					else if( textAlign == TextAlign.Right ) {
						// Width is estimated as the character count times 16. Example: right 400
						// and 10 characters give 400-20-160 = 220.
						xPos = right - 20 - text[line].Length * 16;
					}
					else if( textAlign == TextAlign.Center ) {
						// Example: left 100, right 500, 8 characters give 300-64 = 236, centering
						// the estimated 128-pixel width.
						xPos = (right+left)/2 - text[line].Length * 16 / 2;
					}

					gameCore.drawManager.DrawText(
						graphics,
						content,
						gameCore.effectSprite2D,
						gameCore.textureFont,
						xPos, yPos,
						20, 32,
						-4,
						Color.White, Color.White,
						text[line]
					);
		
				}
				else if( textMode == TextMode.FontDictionary ) {
					if( textAlign == TextAlign.Left ) {
						xPos = left + 20;
					}
					else if( textAlign == TextAlign.Right ) {
						// The dictionary font advances 32 pixels per character, so the same
						// alignment formulas use 32 instead of 16.
						xPos = right - 20 - text[line].Length * 32;
					}
					else if( textAlign == TextAlign.Center ) {
						xPos = (right+left)/2 - text[line].Length * 32 / 2;
					}

					gameCore.drawManager.DrawText(
						graphics,
						content,
						gameCore.effectSprite2D,
						gameCore.textureFontJpSet,
						gameCore.fontDictionary,
						xPos, yPos,
						32, 32,
						0,
						Color.White, Color.White,
						text[line]
					);
		
				}
				yPos += 16*2+4;
			}
		}

		////////////////////////////////////////////////////////
		// virtual member method
		////////////////////////////////////////////////////////
		public override void Message( UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2 )
		{
			// The base is called first so that Size and Active messages keep updating the frame
			// and status.
			base.Message( message, userinterface, param1, param2 );

			if( message == UserInterfaceMessage.Input ) {
				// Only 4 and 5 are handled; other input codes are ignored. The Command and Sound
				// messages come back to this method through SendMessage, but since they are not
				// Input they do not loop.
				if( param1 == 4 ) {
					SendMessage( UserInterfaceMessage.Command, 0, 0 );
					SendMessage( UserInterfaceMessage.Sound, 0, 0 );
				}
				else if( param1 == 5 ) {
					SendMessage( UserInterfaceMessage.Command, 1, 0 );
					SendMessage( UserInterfaceMessage.Sound, 0, 0 );
				}
			}
		}
	}
}
