// Stand-in for the XNA Framework 3.1 math types: the members the game calls, with the real
// results handed on to System.Numerics (which keeps XNA's row-vector conventions).
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
	public enum PlayerIndex { One, Two, Three, Four }

	public static class MathHelper
	{
		public static float ToRadians( float degrees ) { return degrees * (float)System.Math.PI / 180.0f; }
	}

	public struct Vector2
	{
		public float X, Y;
		public Vector2( float x, float y ) { X = x; Y = y; }
	}

	public struct Vector3
	{
		public float X, Y, Z;
		public Vector3( float x, float y, float z ) { X = x; Y = y; Z = z; }
		public static Vector3 Zero { get { return new Vector3(); } }
		public static Vector3 Up { get { return new Vector3( 0.0f, 1.0f, 0.0f ); } }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.X + b.X, a.Y + b.Y, a.Z + b.Z ); }
		public static Vector3 Transform( Vector3 position, Matrix matrix ) { return From( N.Vector3.Transform( position.ToNumerics(), matrix.ToNumerics() ) ); }
		internal N.Vector3 ToNumerics() { return new N.Vector3( X, Y, Z ); }
		internal static Vector3 From( N.Vector3 v ) { return new Vector3( v.X, v.Y, v.Z ); }
	}

	public struct Vector4
	{
		public float X, Y, Z, W;
		public Vector4( float x, float y, float z, float w ) { X = x; Y = y; Z = z; W = w; }
		public static Vector4 Zero { get { return new Vector4(); } }
		public static Vector4 One { get { return new Vector4( 1.0f, 1.0f, 1.0f, 1.0f ); } }
	}

	public struct Matrix
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix Identity { get { return From( N.Matrix4x4.Identity ); } }
		public static Matrix Invert( Matrix matrix ) { N.Matrix4x4 result; N.Matrix4x4.Invert( matrix.ToNumerics(), out result ); return From( result ); }
		public static Matrix CreateScale( Vector3 scale ) { return From( N.Matrix4x4.CreateScale( scale.ToNumerics() ) ); }
		public static Matrix CreateRotationX( float radians ) { return From( N.Matrix4x4.CreateRotationX( radians ) ); }
		public static Matrix CreateRotationY( float radians ) { return From( N.Matrix4x4.CreateRotationY( radians ) ); }
		public static Matrix CreateRotationZ( float radians ) { return From( N.Matrix4x4.CreateRotationZ( radians ) ); }
		public static Matrix CreateTranslation( Vector3 position ) { return From( N.Matrix4x4.CreateTranslation( position.ToNumerics() ) ); }
		public static Matrix CreateLookAt( Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector ) { return From( N.Matrix4x4.CreateLookAt( cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics() ) ); }
		public static Matrix CreatePerspectiveFieldOfView( float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance ) { return From( N.Matrix4x4.CreatePerspectiveFieldOfView( fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance ) ); }
		public static Matrix operator *( Matrix a, Matrix b ) { return From( a.ToNumerics() * b.ToNumerics() ); }

		internal N.Matrix4x4 ToNumerics()
		{
			return new N.Matrix4x4( M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 );
		}

		internal static Matrix From( N.Matrix4x4 m )
		{
			Matrix r;
			r.M11 = m.M11; r.M12 = m.M12; r.M13 = m.M13; r.M14 = m.M14;
			r.M21 = m.M21; r.M22 = m.M22; r.M23 = m.M23; r.M24 = m.M24;
			r.M31 = m.M31; r.M32 = m.M32; r.M33 = m.M33; r.M34 = m.M34;
			r.M41 = m.M41; r.M42 = m.M42; r.M43 = m.M43; r.M44 = m.M44;
			return r;
		}
	}
}
