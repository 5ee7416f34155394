// Stand-in for XNA Framework 3.1 graphics: the device, effects, models and textures accept every
// call the game makes and draw nothing (the renderer is not rebuilt). Art loaded through
// ContentManager is a blank placeholder made in memory.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
	public enum ShaderProfile { PS_2_0, VS_2_0 }
	public enum SurfaceFormat { Color }
	public enum DeviceType { Hardware }
	public enum MultiSampleType { None, FourSamples }
	public enum PrimitiveType { TriangleStrip }

	public struct Color
	{
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }
		public byte A { get; set; }

		public Color( byte r, byte g, byte b, byte a ) : this() { R = r; G = g; B = b; A = a; }
		public Color( float r, float g, float b, float a ) : this( ToByte( r ), ToByte( g ), ToByte( b ), ToByte( a ) ) { }
		public Color( Vector4 color ) : this( color.X, color.Y, color.Z, color.W ) { }

		public static Color White { get { return new Color( 255, 255, 255, 255 ); } }
		public static Color Black { get { return new Color( 0, 0, 0, 255 ); } }

		static byte ToByte( float value ) { return (byte)Math.Round( Math.Clamp( value, 0.0f, 1.0f ) * 255.0f ); }
	}

	public class DisplayMode
	{
		public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
	}

	public class GraphicsAdapter
	{
		public DisplayMode CurrentDisplayMode { get { return new DisplayMode(); } }

		public bool CheckDeviceMultiSampleType( DeviceType deviceType, SurfaceFormat surfaceFormat, bool isFullScreen, MultiSampleType sampleType, out int qualityLevels )
		{
			// Always reports the requested multisample type as supported with one quality level;
			// XNA asks the adapter whether the type is supported.
			qualityLevels = 1;
			return true;
		}
	}

	public class PresentationParameters
	{
		public MultiSampleType MultiSampleType { get; set; }
		public int MultiSampleQuality { get; set; }
	}

	public class GraphicsDevice
	{
		public VertexDeclaration VertexDeclaration { get; set; }
		/// <summary>
		/// Clear and DrawUserPrimitives do nothing here, whereas XNA clears the render target and
		/// draws the primitives.
		/// </summary>
		public void Clear( Color color ) { }
		public void DrawUserPrimitives<T>( PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount ) where T : struct { }
	}

	public class SpriteBatch
	{
		public SpriteBatch( GraphicsDevice graphicsDevice ) { }
	}

	public struct VertexElement
	{
	}

	public class VertexDeclaration
	{
		public VertexDeclaration( GraphicsDevice graphicsDevice, VertexElement[] elements ) { }
	}

	public struct VertexPositionColorTexture
	{
		public Vector3 Position;
		public Color Color;
		public Vector2 TextureCoordinate;
		public static readonly VertexElement[] VertexElements = new VertexElement[3];

		public VertexPositionColorTexture( Vector3 position, Color color, Vector2 textureCoordinate )
		{
			Position = position;
			Color = color;
			TextureCoordinate = textureCoordinate;
		}
	}

	public abstract class Texture
	{
	}

	public class Texture2D : Texture
	{
		internal Texture2D( int width, int height ) { Width = width; Height = height; }
		public int Width { get; private set; }
		public int Height { get; private set; }
	}

	public class Texture3D : Texture
	{
	}

	public class EffectParameter
	{
		public void SetValue( Matrix value ) { }
		public void SetValue( Vector3 value ) { }
		public void SetValue( Vector4 value ) { }
		public void SetValue( Texture value ) { }
	}

	public class EffectParameterCollection
	{
		Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

		public EffectParameter this[ string name ]
		{
			get {
				// A name the effect does not define gets a fresh parameter here, while XNA gives
				// null for such a name.
				if( !parameters.ContainsKey( name ) ) parameters[ name ] = new EffectParameter();
				return parameters[ name ];
			}
		}
	}

	public class EffectPass
	{
		public void Begin() { }
		public void End() { }
	}

	public class EffectTechnique
	{
		public EffectTechnique() { Passes = new ReadOnlyCollection<EffectPass>( new EffectPass[] { new EffectPass() } ); }
		public ReadOnlyCollection<EffectPass> Passes { get; private set; }
	}

	public class EffectTechniqueCollection
	{
		Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

		public EffectTechnique this[ string name ]
		{
			get {
				// Likewise a technique name that is not defined is made on demand here instead of
				// giving null.
				if( !techniques.ContainsKey( name ) ) techniques[ name ] = new EffectTechnique();
				return techniques[ name ];
			}
		}
	}

	public class Effect
	{
		internal Effect()
		{
			Parameters = new EffectParameterCollection();
			Techniques = new EffectTechniqueCollection();
			CurrentTechnique = new EffectTechnique();
		}

		public EffectParameterCollection Parameters { get; private set; }
		public EffectTechniqueCollection Techniques { get; private set; }
		public EffectTechnique CurrentTechnique { get; set; }
		public void Begin() { }
		public void End() { }
	}

	public class ModelMeshPart
	{
		public Effect Effect { get; set; }
	}

	public class ModelMesh
	{
		internal ModelMesh() { MeshParts = new ReadOnlyCollection<ModelMeshPart>( new ModelMeshPart[] { new ModelMeshPart() } ); }
		public ReadOnlyCollection<ModelMeshPart> MeshParts { get; private set; }
		public void Draw() { }
	}

	public class Model
	{
		internal Model() { Meshes = new ReadOnlyCollection<ModelMesh>( new ModelMesh[] { new ModelMesh() } ); }
		public ReadOnlyCollection<ModelMesh> Meshes { get; private set; }
	}
}
