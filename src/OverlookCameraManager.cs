/*
 * Orbit camera that circles a look-at point at a given distance, turned by the right thumbstick,
 * with eased moves of the look-at point and the distance and a decaying shake. The Set and Move
 * methods and Vibration change the targets. Update, called once per frame, advances each move by
 * one step, rebuilds the eye position and sends it to three shader effects. CreateMatrix then
 * builds the view matrix from the state Update left behind. IsMotion and IsVibration let callers
 * wait until the moves or the shake end.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
    public class OverlookCameraManager
    {
        private Vector3 position = new Vector3( 0.0f, 0.0f, 0.0f );
        private float positionYaw;
        /// <summary>
        /// Yaw and pitch are in degrees; pitch starts at 30 and Update keeps it within 20 to 80.
        /// </summary>
        private float positionPitch = 30.0f;
        private float positionDistance = 500.0f;
        /// <summary>
        /// Each eased move keeps a start value, a target, a length in frames and a counter; its
        /// flag stays set until the counter reaches the length.
        /// </summary>
        private bool positionDistanceMove;
        private int positionDistanceFrame;
        private int positionDistanceFrameCnt;
        private float positionDistanceFrom;
        private float positionDistanceTo;
        private Vector3 lookat = new Vector3( 0.0f, 0.0f, 0.0f );
        private bool lookatMove;
        private int lookatMoveFrame;
        private int lookatMoveFrameCnt;
        private Vector3 lookatFrom = new Vector3( 0.0f, 0.0f, 0.0f );
        private Vector3 lookatTo = new Vector3( 0.0f, 0.0f, 0.0f );
        private bool vibration;
        private int vibrationFrame;
        private int vibrationFrameCnt;
        private float vibrationPower;
        /// <summary>
        /// Shake offset added to eye and target alike, eased toward a new corner target chosen
        /// every five frames.
        /// </summary>
        private Vector3 vibrationOffset = new Vector3( 0.0f, 0.0f, 0.0f );
        private Vector3 vibrationOffsetFrom = new Vector3( 0.0f, 0.0f, 0.0f );
        private Vector3 vibrationOffsetTo = new Vector3( 0.0f, 0.0f, 0.0f );
        public OverlookCameraManager()
        {
        }
        public void Update( GameCore gameCore )
        {
            float t;
            if ( lookatMove == true )
            {
                //パーセント終了値
                float df;
                //三角比を求める角度
                float deg;
                // Ease in and out: the angle runs from 180 to 360 degrees, so (cos + 1) / 2 rises
                // from 0 to 1, slowly at both ends. A quarter of the way the angle is 225 and df
                // is about 0.146; halfway df is 0.5.
                deg = ( float )( lookatMoveFrameCnt ) / ( float )( lookatMoveFrame ) * 180.0f + 180.0f;
                df = ( ( float )Math.Cos( MathHelper.ToRadians( deg ) ) + 1.0f ) / 2.0f;
                lookat.X = ( lookatTo.X - lookatFrom.X ) * df + lookatFrom.X;
                lookat.Y = ( lookatTo.Y - lookatFrom.Y ) * df + lookatFrom.Y;
                lookat.Z = ( lookatTo.Z - lookatFrom.Z ) * df + lookatFrom.Z;
                // The last step is applied with the counter equal to the length, so the point
                // lands on the target before the flag clears.
                if ( lookatMoveFrame == lookatMoveFrameCnt )
                {
                    lookatMove = false;
                }
                else
                {
                    lookatMoveFrameCnt++;
                }
            }
            if ( positionDistanceMove == true )
            {
                //パーセント終了値
                float df;
                //三角比を求める角度
                float deg;
                // Ease out: sine over 0 to 90 degrees moves fast and then settles. Going from 500
                // to 300 in 10 frames, frame 5 gives sin 45° ≈ 0.707 and a distance of about
                // 358.6.
                deg = ( float )( positionDistanceFrameCnt ) / ( float )( positionDistanceFrame ) * 90.0f;
                df = ( float )Math.Sin( MathHelper.ToRadians( deg ) );
                positionDistance = df * ( positionDistanceTo - positionDistanceFrom ) + positionDistanceFrom;
                if ( positionDistanceFrame == positionDistanceFrameCnt )
                {
                    positionDistanceMove = false;
                }
                else
                {
                    positionDistanceFrameCnt++;
                }
            }
            // Stick axes lie between -1 and 1, so each call turns at most one degree; pushing
            // right lowers yaw and pushing up lowers pitch.
            positionYaw -= GamePad.GetState( gameCore.currentPlayerIndex ).ThumbSticks.Right.X;
            positionPitch -= GamePad.GetState( gameCore.currentPlayerIndex ).ThumbSticks.Right.Y;
            // One correction is enough because the angle moves at most one degree per call.
            if ( positionYaw < 0.0f )
            {
                positionYaw += 360.0f;
            }
            if ( positionYaw > 360.0f )
            {
                positionYaw -= 360.0f;
            }
            if ( positionPitch < 20.0f )
            {
                positionPitch = 20.0f;
            }
            if ( positionPitch > 80.0f )
            {
                positionPitch = 80.0f;
            }
            // The eye starts behind the target on the negative Z axis, is tilted up by pitch about
            // X, swung by yaw about Y, and then offset by the look-at point. With pitch 30, yaw 0
            // and distance 500, it sits at (0, 250, -433) relative to the target.
            position.X = 0.0f;
            position.Y = 0.0f;
            position.Z = -positionDistance;	//注意点:手前からマイナス方向なのでマイナス表示
            position = Vector3.Transform( position, Matrix.CreateRotationX( MathHelper.ToRadians( positionPitch ) ) * Matrix.CreateRotationY( MathHelper.ToRadians( positionYaw ) ) );
            position.X += lookat.X;
            position.Y += lookat.Y;
            position.Z += lookat.Z;
            if ( vibration == true )
            {
                // Every five frames a new target is chosen: the segment index cycles 0 to 3 with X
                // signs -, +, +, - and Y signs +, -, +, -, jumping between the corners of a
                // square, and its size is scaled by the share of the shake still left, so the
                // shake dies away.
                if ( ( vibrationFrameCnt % 5 ) == 0 )
                {
                    // The new segment starts from wherever the offset has got to, not from the
                    // previous target.
                    vibrationOffsetFrom.X = vibrationOffset.X;
                    vibrationOffsetFrom.Y = vibrationOffset.Y;
                    vibrationOffsetFrom.Z = vibrationOffset.Z;
                    t = 1.0f - ( float )( vibrationFrameCnt ) / ( float )( vibrationFrame );
                    switch ( ( vibrationFrameCnt / 5 ) % 4 )
                    {
                        case 0:
                        case 3:
                            vibrationOffsetTo.X = -vibrationPower * t;
                            break;
                        case 1:
                        case 2:
                            vibrationOffsetTo.X = vibrationPower * t;
                            break;
                    }
                    switch ( ( vibrationFrameCnt / 5 ) % 4 )
                    {
                        case 0:
                        case 2:
                            vibrationOffsetTo.Y = vibrationPower * t;
                            break;
                        case 1:
                        case 3:
                            vibrationOffsetTo.Y = -vibrationPower * t;
                            break;
                    }
                }
                // Within a segment the weight 1 - cos takes the values 0, 0.049, 0.191, 0.412 and
                // 0.691 on its five frames, so each segment starts slowly.
                t = ( vibrationFrameCnt % 5 ) / 5.0f;
                t = 1.0f - ( float )( Math.Cos( ( t * 90.0f ) * Math.PI / 180.0f ) );
                vibrationOffset.X = ( vibrationOffsetTo.X - vibrationOffsetFrom.X ) * t + vibrationOffsetFrom.X;
                vibrationOffset.Y = ( vibrationOffsetTo.Y - vibrationOffsetFrom.Y ) * t + vibrationOffsetFrom.Y;
                vibrationOffset.Z = ( vibrationOffsetTo.Z - vibrationOffsetFrom.Z ) * t + vibrationOffsetFrom.Z;
                vibrationFrameCnt++;
                // Z stays zero, because no target ever sets it.
                if ( vibrationFrameCnt == vibrationFrame )
                {
                    vibration = false;
                }
            }
            Effect effect;
            // The eye position without the shake offset goes into each effect's fvEyePosition on
            // every Update.
            effect = gameCore.effectPhong;
            effect.Parameters[ "fvEyePosition" ].SetValue( position );
            effect = gameCore.effectPhongTexture;
            effect.Parameters[ "fvEyePosition" ].SetValue( position );
            effect = gameCore.effectNormalMap;
            effect.Parameters[ "fvEyePosition" ].SetValue( position );
        }
        /// <summary>
        /// Jumps at once, but a running MoveLookAt overwrites this on the next Update.
        /// </summary>
        public void SetLookAt( Vector3 lookat )
        {
            this.lookat.X = lookat.X;
            this.lookat.Y = lookat.Y;
            this.lookat.Z = lookat.Z;
        }
        /// <summary>
        /// Starts from the current look-at point, so a move begun during another move continues
        /// from where the point is now.
        /// </summary>
        public void MoveLookAt( Vector3 lookat, int frame )
        {
            this.lookatMove = true;
            this.lookatMoveFrame = frame;
            this.lookatMoveFrameCnt = 0;
            this.lookatFrom.X = this.lookat.X;
            this.lookatFrom.Y = this.lookat.Y;
            this.lookatFrom.Z = this.lookat.Z;
            this.lookatTo.X = lookat.X;
            this.lookatTo.Y = lookat.Y;
            this.lookatTo.Z = lookat.Z;
        }
        /// <summary>
        /// Jumps at once, but a running MovePositionDistance overwrites this on the next Update.
        /// </summary>
        public void SetPositionDistance( float positionDistance )
        {
            this.positionDistance = positionDistance;
        }
        public void MovePositionDistance( float positionDistance, int frame )
        {
            this.positionDistanceMove = true;
            this.positionDistanceFrame = frame;
            this.positionDistanceFrameCnt = 0;
            this.positionDistanceFrom = this.positionDistance;
            this.positionDistanceTo = positionDistance;
        }
        /// <summary>
        /// Restarts the shake with zeroed offsets; frame is its length in Update calls and power
        /// its largest offset in world units.
        /// </summary>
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
            // The shake is not counted here; IsVibration reports it.
            if ( lookatMove == true || positionDistanceMove == true )
            {
                return true;
            }
            return false;
        }
        public bool IsVibration()
        {
            if ( vibration == true )
            {
                return true;
            }
            return false;
        }
        public Matrix CreateMatrix()
        {
            if ( vibration == true )
            {
                // Adding the same offset to eye and target shifts the camera without changing the
                // direction it looks.
                return Matrix.CreateLookAt( position + vibrationOffset, lookat + vibrationOffset, Vector3.Up );
            }
            return Matrix.CreateLookAt( position, lookat, Vector3.Up );
        }
        public void Transform( ref Vector3 vector )
        {
            // Rotates the vector about Y by the current yaw only, ignoring pitch, so a horizontal
            // vector stays horizontal.
            vector = Vector3.Transform( vector, Matrix.CreateRotationY( MathHelper.ToRadians( positionYaw ) ) );
        }
    }
}
