/*
 * Scrolling list box of strings. select is the cursor row inside the visible window and display is
 * the index of the first visible item, so the chosen item is select + display. A Size message sets
 * the cursor frame's columns and how many rows fit. Input messages move or scroll the cursor,
 * decide or cancel, and report each outcome through Command and Sound messages. Draw renders the
 * frame, a nine-slice cursor behind the selected row while the control is active, each visible
 * item aligned by the chosen text mode, and arrows when items are hidden above or below. Until a
 * Size message arrives, displayMax is 0 and no rows are drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;

namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// ユーザーインターフェースクラス List
	//-----------------------------------------------------------------------------
	public class UserInterfaceList : UserInterfaceBase
	{
		public enum TextMode
		{
			Normal,
			FontDictionary
		}
		TextMode textMode = TextMode.Normal;

		public enum TextAlign
		{
			Left,
			Right,
			Center
		}
		TextAlign textAlign = TextAlign.Left;

		/// <summary>
		/// param1 of the Command message sent when a row is decided.
		/// </summary>
		public enum Command
		{
			Decide
		}

		int select;
		int display;
		int displayMax;
		List<string> item = new List<string>();

		/// <summary>
		/// x and y are four cut lines on screen; t holds the matching source coordinates 0, 16, 48
		/// and 64. This gives 16-texel corners and a 32-texel middle for the cursor slices.
		/// </summary>
		float[] x = new float[4];
		float[] y = new float[4];
		float[] t = new float[4];

        public UserInterfaceList()
        {
			t[ 0 ] = 0.0f;
			t[ 1 ] = 16.0f;
			t[ 2 ] = 48.0f;
			t[ 3 ] = 64.0f;
        }

		public override void Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
		}

		public override void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			DrawFrame( gameTime, graphics, content, soundBank, gameCore );

			int textRight = 0;
			// The first row's top sits 22 pixels below the frame top; each row then advances 36.
			int textTop = this.top + 20 + 2;
			for( int lp = display; lp < display + displayMax; lp++ )
			{
				// Stops early when the window extends past the last item.
				if( lp == item.Count )
				{
					break;
				}

				if( ( lp == select + display ) && ( ( status & UserInterfaceStatus.Active ) != 0 ) )
				{
					// The cursor box starts 8 pixels above the row, with cuts at +16, +32 and +48.
					// It is 48 pixels tall: the 36-pixel row pitch plus 12.
					y[ 0 ] = textTop - 2 - 6;
					y[ 1 ] = y[ 0 ] + 16.0f;
					y[ 2 ] = y[ 0 ] + 32.0f + 4.0f + 12.0f - 16;
					y[ 3 ] = y[ 0 ] + 32.0f + 4.0f + 12.0f;
					// Draws a 3×3 nine-slice: the corners keep their size, while the edges and
					// centre stretch to the row width.
					for( int ly = 0; ly < 3; ly++ )
					{
						for( int lx = 0; lx < 3; lx++ )
						{
							gameCore.drawManager.DrawSprite2D( graphics, content, gameCore.effectSprite2D, gameCore.textureUserinterfaceCursor, (int)x[ lx ], (int)y[ ly ], ( (int)x[ lx + 1 ] - (int)x[ lx ] ), ( (int)y[ ly + 1 ] - (int)y[ ly ] ), (int)t[ lx ], (int)t[ ly ], ( (int)t[ lx + 1 ] - (int)t[ lx ] ), ( (int)t[ ly + 1 ] - (int)t[ ly ] ), Color.White, SpriteAttribute.None );
						}

					}
				}


				if( textMode == TextMode.Normal )
				{
					if( textAlign == TextAlign.Left )
					{
						textRight = left + 20;
					}
					else if( textAlign == TextAlign.Right )
					{
						// Text width is estimated at 16 pixels per character. For right = 600 and
						// "ABC", drawing starts at 600 − 20 − 48 = 532.
						textRight = right - 20 - item[ lp ].Length * 16;
					}
					else if( textAlign == TextAlign.Center )
					{
						// Centred on the frame: with left 100, right 500 and 5 characters, it
						// starts at 300 − 40 = 260.
						textRight = ( right + left ) / 2 - item[ lp ].Length * 16 / 2;
					}
					gameCore.drawManager.DrawText( graphics, content, gameCore.effectSprite2D, gameCore.textureFont, textRight, textTop, 20, 32, -4, Color.White, Color.White, item[ lp ] );
				}
				else if( textMode == TextMode.FontDictionary )
				{
					if( textAlign == TextAlign.Left )
					{
						textRight = left + 20;
					}
					else if( textAlign == TextAlign.Right )
					{
						// This mode estimates 32 pixels per character, matching the 32-wide cells
						// passed to DrawText.
						textRight = right - 20 - item[ lp ].Length * 32;
					}
					else if( textAlign == TextAlign.Center )
					{
						textRight = ( right + left ) / 2 - item[ lp ].Length * 32 / 2;
					}
					gameCore.drawManager.DrawText( graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, textRight, textTop, 32, 32, 0, Color.White, Color.White, item[ lp ] );
				}
				textTop += ( 32 + 4 );
			}

			if( display > 0 )
			{
				gameCore.drawManager.DrawSprite2D( graphics, content, gameCore.effectSprite2D, gameCore.textureUserinterfaceListScroll, right - 32 - 8, top + 8, 32, 32, 0, 0, 32, 32, Color.White, SpriteAttribute.None );
			}
			if( display + displayMax < item.Count )
			{
				// The same arrow sprite, flipped vertically, marks items below the window.
				gameCore.drawManager.DrawSprite2D( graphics, content, gameCore.effectSprite2D, gameCore.textureUserinterfaceListScroll, right - 32 - 8, bottom - 32 - 8, 32, 32, 0, 0, 32, 32, Color.White, SpriteAttribute.VerticalReverse );
			}
		}

		public override void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
		{
			base.Message(message, userinterface, param1, param2);

			if( message == UserInterfaceMessage.Size )
			{
				x[ 0 ] = left + 8;
				x[ 1 ] = left + 8 + 16;
				x[ 2 ] = right - 8 - 16;
				x[ 3 ] = right - 8;
				// Counts the rows that fit after 20 pixels of margin top and bottom, using integer
				// division. A height of 220 gives 180 / 36 = 5.
				displayMax = ( bottom - top - 20 - 20 ) / ( 32 + 4 );
			}
			else if( message == UserInterfaceMessage.Input )
			{
				bool isSelected = false;
				// Input codes: 0 moves up, 1 moves down, 4 decides and 5 cancels; any other code
				// changes nothing. Decide sends Command 0 with the chosen index, while cancel
				// sends Command 1 with 0.
				if( param1 == 4 )
				{
					SendMessage( UserInterfaceMessage.Command, 0, select + display );
					SendMessage( UserInterfaceMessage.Sound, 1, 0 );
				}
				else if( param1 == 5 )
				{
					SendMessage( UserInterfaceMessage.Command, 1, 0 );
					SendMessage( UserInterfaceMessage.Sound, 1, 1 );
				}
				else
				{
					// When every item fits, only the cursor moves, and it is capped at the last
					// item. With an empty list, select stays 0.
					if( item.Count <= displayMax )
					{
						if( param1 == 0 )
						{
							if( select > 0 )
							{
								select -= 1;
								isSelected = true;
							}
						}
						else if( param1 == 1 )
						{
							if( select < item.Count - 1 )
							{
								select += 1;
								isSelected = true;
							}
						}
					}
					else
					{
						// Otherwise the cursor moves inside the window and scrolls once it hits an
						// edge. With 10 items and 5 rows, pressing down at row 4 raises display by
						// one at a time, up to 5.
						if( param1 == 0 )
						{
							if( select > 0 )
							{
								select -= 1;
								isSelected = true;
							}
							else
							{
								if( display > 0 )
								{
									display -= 1;
									isSelected = true;
								}
							}
						}
						else if( param1 == 1 )
						{
							if( select < displayMax - 1 )
							{
								select += 1;
								isSelected = true;
							}
							else
							{
								if( display < item.Count - displayMax )
								{
									display += 1;
									isSelected = true;
								}
							}
						}
					}

					if( isSelected == true )
					{
						// Sent only when the cursor or window actually moved, as Command 2 with
						// the new chosen index.
						SendMessage( UserInterfaceMessage.Command, 2, select + display );
						SendMessage( UserInterfaceMessage.Sound, 1, 2 );
					}
				}
			}
		}

		/// <summary>
		/// Items and position are cleared together, so an old selection never points past the new
		/// list.
		/// </summary>
		public void Clear()
		{
			item.Clear();
			select = 0;
			display = 0;
		}

		public void Put( string item )
		{
			this.item.Add( item );
		}

		public void SetTextMode( TextMode textMode )
		{
			this.textMode = textMode;
		}

		public void SetTextAlign( TextAlign textAlign )
		{
			this.textAlign = textAlign;
		}

		/// <summary>
		/// Returns the index into the item list; on an empty list it still returns 0.
		/// </summary>
		public int GetSelect()
		{
			return select + display;
		}
	}
}
