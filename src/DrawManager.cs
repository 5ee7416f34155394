using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// 描画管理クラス
	//-----------------------------------------------------------------------------
	/// <summary>
	/// Draws sprites, text, fades and rectangles as coloured, textured quads in the pixels of the
	/// 1280x720 screen, and models through the effects the callers have set up.
	/// </summary>
	public class DrawManager
	{
		/// <summary>
		/// Size in texels of one glyph cell in the dictionary font textures.
		/// </summary>
		private const int fontCell = 32;

		private VertexDeclaration vertexDeclaration;
		private VertexPositionColorTexture[] vertex = new VertexPositionColorTexture[ 4 ];

		public DrawManager( GraphicsDeviceManager graphics )
		{
			vertexDeclaration = new VertexDeclaration( graphics.GraphicsDevice, VertexPositionColorTexture.VertexElements );
		}

		/// <summary>
		/// Draws the source rectangle of the texture (in texels) over the screen rectangle,
		/// flipped as the attribute says.
		/// </summary>
		public void DrawSprite2D( GraphicsDeviceManager graphics, ContentManager content, Effect effect, Texture2D texture, int x, int y, int width, int height, int textureX, int textureY, int textureWidth, int textureHeight, Color color, SpriteAttribute spriteAttribute )
		{
			float u1 = (float)textureX / texture.Width;
			float v1 = (float)textureY / texture.Height;
			float u2 = (float)( textureX + textureWidth ) / texture.Width;
			float v2 = (float)( textureY + textureHeight ) / texture.Height;
			float temp;
			if( spriteAttribute == SpriteAttribute.HorizontalReverse || spriteAttribute == SpriteAttribute.AllReverse )
			{
				temp = u1;
				u1 = u2;
				u2 = temp;
			}
			if( spriteAttribute == SpriteAttribute.VerticalReverse || spriteAttribute == SpriteAttribute.AllReverse )
			{
				temp = v1;
				v1 = v2;
				v2 = temp;
			}
			effect.Parameters[ "tex0_Tex" ].SetValue( texture );
			DrawQuad( graphics, effect, x, y, width, height, u1, v1, u2, v2, color, color );
		}

		/// <summary>
		/// Draws each character from its cell in the font texture set; characters the dictionary
		/// does not know are left blank. Each character advances width + spacing pixels.
		/// </summary>
		public void DrawText( GraphicsDeviceManager graphics, ContentManager content, Effect effect, Texture2D[] textureSet, FontDictionary fontDictionary, int x, int y, int width, int height, int spacing, Color colorTop, Color colorBottom, string text )
		{
			FontDictionaryData fontDictionaryData;
			for( int i = 0; i < text.Length; i++ )
			{
				fontDictionary.GetFontDictionaryData( text[ i ].ToString(), out fontDictionaryData );
				if( fontDictionaryData.textureID != -1 )
				{
					Texture2D texture = textureSet[ fontDictionaryData.textureID ];
					effect.Parameters[ "tex0_Tex" ].SetValue( texture );
					DrawQuad( graphics, effect, x + i * ( width + spacing ), y, width, height,
						(float)fontDictionaryData.textureU / texture.Width, (float)fontDictionaryData.textureV / texture.Height,
						(float)( fontDictionaryData.textureU + fontCell ) / texture.Width, (float)( fontDictionaryData.textureV + fontCell ) / texture.Height,
						colorTop, colorBottom );
				}
			}
		}

		/// <summary>
		/// Draws each character from a single font texture holding character codes 0..255 in a
		/// 16x16 grid of cells.
		/// </summary>
		public void DrawText( GraphicsDeviceManager graphics, ContentManager content, Effect effect, Texture2D texture, int x, int y, int width, int height, int spacing, Color colorTop, Color colorBottom, string text )
		{
			effect.Parameters[ "tex0_Tex" ].SetValue( texture );
			for( int i = 0; i < text.Length; i++ )
			{
				int code = text[ i ] % 256;
				float u = ( code % 16 ) / 16.0f;
				float v = ( code / 16 ) / 16.0f;
				DrawQuad( graphics, effect, x + i * ( width + spacing ), y, width, height, u, v, u + 1.0f / 16.0f, v + 1.0f / 16.0f, colorTop, colorBottom );
			}
		}

		/// <summary>
		/// Covers the whole screen with the colour; its alpha sets how much shows through.
		/// </summary>
		public void DrawFade( GraphicsDeviceManager graphics, ContentManager content, Effect effect, Color color )
		{
			DrawQuad( graphics, effect, 0, 0, 1280, 720, 0.0f, 0.0f, 0.0f, 0.0f, color, color );
		}

		/// <summary>
		/// Fills the rectangle, shading from the top colour to the bottom colour.
		/// </summary>
		public void DrawRect( GraphicsDeviceManager graphics, ContentManager content, Effect effect, int x, int y, int width, int height, Color colorTop, Color colorBottom )
		{
			DrawQuad( graphics, effect, x, y, width, height, 0.0f, 0.0f, 0.0f, 0.0f, colorTop, colorBottom );
		}

		/// <summary>
		/// Draws every part of the model with the effect, whose technique and parameters the
		/// caller has set.
		/// </summary>
		public void DrawModel( GraphicsDeviceManager graphics, ContentManager content, Effect effect, Model model )
		{
			foreach( ModelMesh mesh in model.Meshes )
			{
				foreach( ModelMeshPart part in mesh.MeshParts )
				{
					part.Effect = effect;
				}
				mesh.Draw();
			}
		}

		/// <summary>
		/// Draws the model with one material per mesh part, in the order of the parts.
		/// </summary>
		public void DrawModel( GraphicsDeviceManager graphics, ContentManager content, Model model, MaterialSet[] material )
		{
			int index = 0;
			foreach( ModelMesh mesh in model.Meshes )
			{
				foreach( ModelMeshPart part in mesh.MeshParts )
				{
					part.Effect = material[ index ].effect;
					if( material[ index ].tex0 != null )
					{
						material[ index ].effect.Parameters[ "tex0_Tex" ].SetValue( material[ index ].tex0 );
					}
					if( material[ index ].tex1 != null )
					{
						material[ index ].effect.Parameters[ "tex1_Tex" ].SetValue( material[ index ].tex1 );
					}
					index++;
				}
				mesh.Draw();
			}
		}

		private void DrawQuad( GraphicsDeviceManager graphics, Effect effect, int x, int y, int width, int height, float u1, float v1, float u2, float v2, Color colorTop, Color colorBottom )
		{
			// Screen pixels to clip space: x 0..1280 gives -1..1, y 0..720 gives 1..-1.
			float left = x / 640.0f - 1.0f;
			float right = ( x + width ) / 640.0f - 1.0f;
			float top = 1.0f - y / 360.0f;
			float bottom = 1.0f - ( y + height ) / 360.0f;
			vertex[ 0 ] = new VertexPositionColorTexture( new Vector3( left, top, 0.0f ), colorTop, new Vector2( u1, v1 ) );
			vertex[ 1 ] = new VertexPositionColorTexture( new Vector3( right, top, 0.0f ), colorTop, new Vector2( u2, v1 ) );
			vertex[ 2 ] = new VertexPositionColorTexture( new Vector3( left, bottom, 0.0f ), colorBottom, new Vector2( u1, v2 ) );
			vertex[ 3 ] = new VertexPositionColorTexture( new Vector3( right, bottom, 0.0f ), colorBottom, new Vector2( u2, v2 ) );

			GraphicsDevice device = graphics.GraphicsDevice;
			device.VertexDeclaration = vertexDeclaration;
			effect.Begin();
			foreach( EffectPass pass in effect.CurrentTechnique.Passes )
			{
				pass.Begin();
				device.DrawUserPrimitives( PrimitiveType.TriangleStrip, vertex, 0, 2 );
				pass.End();
			}
			effect.End();
		}
	}
}
