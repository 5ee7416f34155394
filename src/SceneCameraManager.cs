/*
 * Controls the camera's eye position and look-at target. SetPosition and SetLookAt jump
 * immediately. MovePosition and MoveLookAt start a smooth move from the current value, and
 * Vibration starts a vertical shake that shrinks over time. Update must run once per frame to
 * advance all three; it also writes the unshaken eye position into the Phong and normal-map
 * shaders. CreateMatrix builds the view matrix from the current state and adds the shake offset to
 * both eye and target. IsMotion and IsVibration let callers wait for moves or shakes to finish.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// カメラマネージャクラス
	//-----------------------------------------------------------------------------
	public class SceneCameraManager
	{
		/// <summary>
		/// Each animation is a flag, a length in frames and a counter; the counters count up from 0
		/// to the length.
		/// </summary>
		bool positionMove;
		int positionMoveFrame;
		int positionMoveFrameCnt;
		bool lookatMove;
		int lookatMoveFrame;
		int lookatMoveFrameCnt;

		Vector3 position = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 lookat = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 positionFrom = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 positionTo = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 lookatFrom = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 lookatTo = new Vector3( 0.0f, 0.0f, 0.0f );
		bool vibration;
		int vibrationFrame;
		int vibrationFrameCnt;
		float vibrationPower;
		/// <summary>
		/// Current shake offset, plus the start and target of the 5-frame segment being eased. Only
		/// Y is ever set non-zero.
		/// </summary>
		Vector3 vibrationOffset = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 vibrationOffsetFrom = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 vibrationOffsetTo = new Vector3( 0.0f, 0.0f, 0.0f );
		
		public void Update( GameCore gameCore )
		{
			float degree;
			float weight;

			if( positionMove == true )
			{
				// Degree runs from 180 to 360, so (cos + 1) / 2 goes smoothly from 0 to 1, easing
				// at both ends. With a 30-frame move at count 15: degree 270, cos 0, weight 0.5,
				// halfway. A frame count of 0 makes 0f / 0f NaN.
				degree = (float)positionMoveFrameCnt / (float)positionMoveFrame * 180.0f + 180.0f;
				weight = ( (float)Math.Cos( MathHelper.ToRadians( degree ) ) + 1.0f ) / 2.0f;
				position.X = ( positionTo.X - positionFrom.X ) * weight + positionFrom.X;
				position.Y = ( positionTo.Y - positionFrom.Y ) * weight + positionFrom.Y;
				position.Z = ( positionTo.Z - positionFrom.Z ) * weight + positionFrom.Z;

				// The final update, with count equal to frame, lands exactly on positionTo (cos
				// 360° = 1), so a move of N frames spans N + 1 updates. While the flag is set,
				// every update overwrites position, including values from SetPosition.
				if( positionMoveFrame == positionMoveFrameCnt )
				{
					positionMove = false;
				}
				else
				{
					positionMoveFrameCnt++;
				}
			}

			if( lookatMove == true )
			{
				degree = (float)lookatMoveFrameCnt / (float)lookatMoveFrame * 180.0f + 180.0f;
				weight = ( (float)Math.Cos( MathHelper.ToRadians( degree ) ) + 1.0f ) / 2.0f;
				lookat.X = ( lookatTo.X - lookatFrom.X ) * weight + lookatFrom.X;
				lookat.Y = ( lookatTo.Y - lookatFrom.Y ) * weight + lookatFrom.Y;
				lookat.Z = ( lookatTo.Z - lookatFrom.Z ) * weight + lookatFrom.Z;

				if( lookatMoveFrame == lookatMoveFrameCnt )
				{
					lookatMove = false;
				}
				else
				{
					lookatMoveFrameCnt++;
				}
			}
			if( vibration == true )
			{
				// Every 5 frames a new target Y is chosen. Cases 0 and 2 match, as do 1 and 3, so
				// the sign simply alternates, scaled by a weight that falls linearly from 1 to 0.
				// For frame 40 and power 10, the targets are +10 at count 0, −8.75 at count 5 and
				// +7.5 at count 10.
				if( ( vibrationFrameCnt % 5 ) == 0 )
				{
					// Each segment starts from wherever the previous one reached, not from its
					// target.
					vibrationOffsetFrom.X = vibrationOffset.X;
					vibrationOffsetFrom.Y = vibrationOffset.Y;
					vibrationOffsetFrom.Z = vibrationOffset.Z;
					weight = 1.0f - (float)vibrationFrameCnt / (float)vibrationFrame;

					switch( ( vibrationFrameCnt / 5 ) % 4 )
					{
					case 0:
						vibrationOffsetTo.Y = vibrationPower * weight;
						break;
					case 1:
						vibrationOffsetTo.Y = -vibrationPower * weight;
						break;
					case 2:
						vibrationOffsetTo.Y = vibrationPower * weight;
						break;
					case 3:
						vibrationOffsetTo.Y = -vibrationPower * weight;
						break;
					}
				}
				weight = (float)( vibrationFrameCnt % 5 ) / 5.0f;
				// Within a segment the weights are 0, 0.049, 0.191, 0.412 and 0.691 for counts 0
				// to 4. The target is never fully reached before the next segment begins, which
				// keeps the motion continuous.
				weight = 1.0f - (float)Math.Cos( weight * 90.0f * (float)Math.PI / 180.0f );
				vibrationOffset.X = ( vibrationOffsetTo.X - vibrationOffsetFrom.X ) * weight + vibrationOffsetFrom.X;
				vibrationOffset.Y = ( vibrationOffsetTo.Y - vibrationOffsetFrom.Y ) * weight + vibrationOffsetFrom.Y;
				vibrationOffset.Z = ( vibrationOffsetTo.Z - vibrationOffsetFrom.Z ) * weight + vibrationOffsetFrom.Z;

				vibrationFrameCnt++;
				// Tested after the increment, so a frame count of 1 gives exactly one shaken
				// update. The final offset is left in place, but CreateMatrix ignores it once the
				// flag clears.
				if( vibrationFrameCnt == vibrationFrame )
				{
					vibration = false;
				}
			}

			//シェーダにカメラ位置をセット
			Effect effect;
			// Shaders receive the eye position without the shake offset, so lighting does not
			// shake.
			effect = gameCore.effectPhong;
			effect.Parameters[ "fvEyePosition" ].SetValue( position );
			effect = gameCore.effectNormalMap;
			effect.Parameters[ "fvEyePosition" ].SetValue( position );
		}

		public void SetPosition( Vector3 position )
		{
			this.position.X = position.X;
			this.position.Y = position.Y;
			this.position.Z = position.Z;
		}

		/// <summary>
		/// Starts from the current position, so calling it during a move continues from wherever
		/// the camera has eased to.
		/// </summary>
		public void MovePosition( Vector3 position, int frame )
		{
			positionMove = true;
			positionMoveFrame = frame;
			positionMoveFrameCnt = 0;
			positionFrom.X = this.position.X;
			positionFrom.Y = this.position.Y;
			positionFrom.Z = this.position.Z;
			positionTo.X = position.X;
			positionTo.Y = position.Y;
			positionTo.Z = position.Z;
		}

		public void SetLookAt( Vector3 lookat )
		{
			this.lookat.X = lookat.X;
			this.lookat.Y = lookat.Y;
			this.lookat.Z = lookat.Z;
		}

		public void MoveLookAt( Vector3 lookat, int frame )
		{
			lookatMove = true;
			lookatMoveFrame = frame;
			lookatMoveFrameCnt = 0;
			lookatFrom.X = this.lookat.X;
			lookatFrom.Y = this.lookat.Y;
			lookatFrom.Z = this.lookat.Z;
			lookatTo.X = lookat.X;
			lookatTo.Y = lookat.Y;
			lookatTo.Z = lookat.Z;
		}
		public void Vibration( int frame, float power )
		{
			vibration = true;
			vibrationFrame = frame;
			vibrationFrameCnt = 0;
			vibrationPower = power;
			vibrationOffset.X = 0.0f;
			vibrationOffset.Y = 0.0f;
			vibrationOffset.Z = 0.0f;
			vibrationOffsetFrom.X = 0.0f;
			vibrationOffsetFrom.Y = 0.0f;
			vibrationOffsetFrom.Z = 0.0f;
			vibrationOffsetTo.X = 0.0f;
			vibrationOffsetTo.Y = 0.0f;
			vibrationOffsetTo.Z = 0.0f;
		}
		/// <summary>
		/// Clears every shake field, so the next CreateMatrix uses the plain eye and target.
		/// </summary>
		public void VibrationStop()
		{
			vibration = false;
			vibrationFrame = 0;
			vibrationFrameCnt = 0;
			vibrationPower = 0.0f;
			vibrationOffset.X = 0.0f;
			vibrationOffset.Y = 0.0f;
			vibrationOffset.Z = 0.0f;
			vibrationOffsetFrom.X = 0.0f;
			vibrationOffsetFrom.Y = 0.0f;
			vibrationOffsetFrom.Z = 0.0f;
			vibrationOffsetTo.X = 0.0f;
			vibrationOffsetTo.Y = 0.0f;
			vibrationOffsetTo.Z = 0.0f;
		}

		public bool IsMotion()
		{
			// Covers only position and look-at moves; a running shake is reported separately by
			// IsVibration.
			if( ( positionMove == true ) || ( lookatMove == true ) )
			{
				return true;
			}
			return false;
		}

		public bool IsVibration()
		{
			if( vibration == true )
			{
				return true;
			}
			return false;
		}

		public Matrix CreateMatrix()
		{
			if( vibration == true )
			{
				// The same offset goes on eye and target, so the shake moves the view without
				// turning it.
				return Matrix.CreateLookAt( position + vibrationOffset, lookat + vibrationOffset, Vector3.Up );
			}
			return Matrix.CreateLookAt( position, lookat, Vector3.Up );

		}
	}
}
