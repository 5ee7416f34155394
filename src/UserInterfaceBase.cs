/*
 * Base for UI panels that have a rectangle, status flags and an optional owner. SetRect and
 * SetStatus send a message only when the value actually changes. SendMessage delivers to the owner
 * first and then to the panel itself. The Size message rebuilds four x and four y cut lines, and
 * DrawFrame uses them to draw a nine-cell frame with 16-pixel borders.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace TormeBex
{
	public abstract class UserInterfaceBase
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
		public UserInterfaceStatus status;
		public UserInterfaceBase owner;

		// abstract member
		public abstract void Update( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore );

		public abstract void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore );

		////////////////////////////////////////////////////////
		// virtual member
		////////////////////////////////////////////////////////
		public virtual void Message( UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2 )
		{
			// Example: left 100 and right 300 give x = 100, 116, 284, 300. The middle column
			// stretches, while the borders stay 16 pixels wide.
			if( message == UserInterfaceMessage.Size ) {
				x[0] = left;
				x[1] = left + 16.0f;
				x[2] = right - 16.0f;
				x[3] = right;

				y[0] = top;
				y[1] = top + 16.0f;
				y[2] = bottom - 16.0f;
				y[3] = bottom;
			}
			else if( message == UserInterfaceMessage.Active ) {
				// A param1 of 0 clears the Active flag and 1 sets it; other values are ignored.
				// Both go through SetStatus, so a Status message is sent only on an actual change.
				if( param1 == 0 ) { // deactive
					SetStatus( status & (~UserInterfaceStatus.Active) );
				}
				else if( param1 == 1 ) { // active
					SetStatus( status | UserInterfaceStatus.Active );
				}
			}
		}

		////////////////////////////////////////////////////////
		// member method
		////////////////////////////////////////////////////////
		public void SetOwner( UserInterfaceBase owner )
		{
			this.owner = owner;
		}

		public void SetStatus( UserInterfaceStatus status )
		{
			if( this.status != status ) {
				this.status = status;
				SendMessage( UserInterfaceMessage.Status, 0, 0 );
			}
		}

		public void SetRect( int left, int top, int right, int bottom )
		{
			if( this.left != left || this.top != top || this.right != right || this.bottom != bottom ) {
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
				SendMessage( UserInterfaceMessage.Size, 0, 0 );
			}
		}

		public void SendMessage( UserInterfaceMessage message, int param1, int param2 )
		{
			if( owner != null ) {
				owner.Message( message, this, param1, param2 );
			}
			Message( message, this, param1, param2 );
		}

		public void DrawFrame( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			// Panels narrower or shorter than 32 pixels are skipped, because the two 16-pixel
			// borders would overlap.
			if( right - left < 32 || bottom - top < 32 ) return;

			for( int yIndex=0 ; yIndex<3 ; yIndex++ ) {
				for( int xIndex=0 ; xIndex<3 ; xIndex++ ) {
					gameCore.drawManager.DrawSprite2D(
						graphics,
						content,
						gameCore.effectSprite2D,
						gameCore.textureUserinterfaceFrame,
						(int)x[xIndex        ],(int)y[yIndex        ],
						(int)x[xIndex+1]-(int)x[xIndex], (int)y[yIndex+1]-(int)y[yIndex],
						(int)t[xIndex        ], (int)t[yIndex         ],
						(int)t[xIndex+1]-(int)t[xIndex], (int)t[yIndex+1]-(int)t[yIndex],
						Color.White,
						SpriteAttribute.None
					);
				}
			}
		}

		/// <summary>
		/// Screen cut lines, filled only by the Size message that SetRect sends when the rectangle
		/// changes.
		/// </summary>
		private float[] x = new float[4];
		private float[] y = new float[4];

		/// <summary>
		/// Texture cut points shared by both axes: 0 to 16 is the border, 16 to 48 the stretched
		/// center, and 48 to 64 the far border.
		/// </summary>
		private float[] t = new float[4];
		
		public UserInterfaceBase()
		{
			t[0] =  0.0f;
			t[1] = 16.0f;
			t[2] = 48.0f;
			t[3] = 64.0f;
		}

	}
}
