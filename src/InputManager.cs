/*
 * Turns one gamepad's polled state into an int bitmask of InputButton flags each frame, and
 * derives masks of the buttons that went down or came up since the previous Update. Initialize
 * picks the pad and clears the masks. Update must run once per frame before the getters, which
 * only read what it stored. Vibration starts the motors and sets a frame countdown that Update
 * decrements, stopping the motors when it reaches zero. A static helper scans pads 0 to 3 for the
 * first one showing input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace TormeBex
{
	public class InputManager
	{
		// controller player
		PlayerIndex playerIndex;

		// controller states
		int statePressed;
		/// <summary>
		/// Previous frame's mask, kept so Update can compare it with the new one to find edges.
		/// </summary>
		int statePressedOld;
		int stateDown;
		int stateUp;
		/// <summary>
		/// Number of Update calls left before the motors are switched off; 0 means no stop is
		/// pending.
		/// </summary>
		int vibrationTime;

		/// <summary>
		/// Must be called before Update so the pad index is set. Because the old mask starts at 0,
		/// a button already held on the first Update is reported as newly down.
		/// </summary>
		public void Initialize( PlayerIndex playerIndex )
		{
			this.playerIndex = playerIndex;
			this.statePressed = 0;
			this.statePressedOld = 0;
			this.stateDown = 0;
			this.stateUp = 0;
			this.vibrationTime = 0;

			return;
		}

		public void Update()
		{
			// The current mask is moved to the old one before the new mask is rebuilt from zero,
			// so each Update compares exactly two consecutive frames.
			this.statePressedOld = this.statePressed;
			this.statePressed = 0;

			if( GamePad.GetState( playerIndex ).DPad.Up == ButtonState.Pressed         ) this.statePressed |= (int)InputButton.Up;
			if( GamePad.GetState( playerIndex ).DPad.Down == ButtonState.Pressed       ) this.statePressed |= (int)InputButton.Down;
			if( GamePad.GetState( playerIndex ).DPad.Left == ButtonState.Pressed       ) this.statePressed |= (int)InputButton.Left;
			if( GamePad.GetState( playerIndex ).DPad.Right == ButtonState.Pressed      ) this.statePressed |= (int)InputButton.Right;

			// Tilting the left stick past 0.1 sets the same direction bits as the D-pad. Both are
			// ORed into one bit, so pressing the pad and tilting the stick together still reads as
			// a single press.
			if( GamePad.GetState( playerIndex ).ThumbSticks.Left.Y >= +0.1f            ) this.statePressed |= (int)InputButton.Up;
			if( GamePad.GetState( playerIndex ).ThumbSticks.Left.Y <= -0.1f            ) this.statePressed |= (int)InputButton.Down;
			if( GamePad.GetState( playerIndex ).ThumbSticks.Left.X <= -0.1f            ) this.statePressed |= (int)InputButton.Left;
			if( GamePad.GetState( playerIndex ).ThumbSticks.Left.X >= +0.1f            ) this.statePressed |= (int)InputButton.Right;

			if( GamePad.GetState( playerIndex ).Buttons.A == ButtonState.Pressed       ) this.statePressed |= (int)InputButton.A;
			if( GamePad.GetState( playerIndex ).Buttons.B == ButtonState.Pressed       ) this.statePressed |= (int)InputButton.B;
			if( GamePad.GetState( playerIndex ).Buttons.X == ButtonState.Pressed       ) this.statePressed |= (int)InputButton.X;
			if( GamePad.GetState( playerIndex ).Buttons.Y == ButtonState.Pressed       ) this.statePressed |= (int)InputButton.Y;

			if( GamePad.GetState( playerIndex ).Buttons.LeftShoulder == ButtonState.Pressed    ) this.statePressed |= (int)InputButton.LeftShoulder;
			if( GamePad.GetState( playerIndex ).Buttons.RightShoulder == ButtonState.Pressed   ) this.statePressed |= (int)InputButton.RightShoulder;
			if( GamePad.GetState( playerIndex ).Buttons.LeftStick == ButtonState.Pressed       ) this.statePressed |= (int)InputButton.LeftStick;
			if( GamePad.GetState( playerIndex ).Buttons.RightStick == ButtonState.Pressed      ) this.statePressed |= (int)InputButton.RightStick;
			if( GamePad.GetState( playerIndex ).Buttons.Start == ButtonState.Pressed           ) this.statePressed |= (int)InputButton.Start;
			if( GamePad.GetState( playerIndex ).Buttons.Back == ButtonState.Pressed            ) this.statePressed |= (int)InputButton.Back;

			// Analog triggers count as pressed once pulled to 0.1 or more, which lets them share
			// the bitmask with the digital buttons.
			if( GamePad.GetState( playerIndex ).Triggers.Left >= 0.1f                    ) this.statePressed |= (int)InputButton.LeftTrigger;
			if( GamePad.GetState( playerIndex ).Triggers.Right >= 0.1f                   ) this.statePressed |= (int)InputButton.RightTrigger;

			// Example: old 0b0110, new 0b0011, XOR 0b0101. ANDed with new this gives down 0b0001;
			// ANDed with the inverse of new it gives up 0b0100.
			this.stateDown = ( this.statePressed ^ this.statePressedOld ) &  this.statePressed;
			this.stateUp   = ( this.statePressed ^ this.statePressedOld ) & ~this.statePressed;

			// The countdown stops at zero and sends the motor-off call once. Any other call to
			// SetVibration is left alone.
			if( this.vibrationTime > 0 ) {
				this.vibrationTime -= 1;
				if( this.vibrationTime == 0 ) {
					GamePad.SetVibration( this.playerIndex, 0.0f, 0.0f );
				}
			}
		}

		public int GetStatePressed()
		{
			return this.statePressed;
		}

		/// <summary>
		/// Tests the flag against the mask stored by the last Update. If the value passed has
		/// several bits set, the result is true when any one of them is pressed.
		/// </summary>
		public bool GetStatePressed( InputButton inputButton )
		{
			if( ( this.statePressed & (int)inputButton ) != 0  ) {
				return true;
			}
			else {
				return false;
			}
		}

		public int GetStateDown()
		{
			return this.stateDown;
		}

		/// <summary>
		/// True only on the Update where the button changed from released to pressed, so holding it
		/// fires once.
		/// </summary>
		public bool GetStateDown( InputButton inputButton )
		{
			if( ( this.stateDown & (int)inputButton ) != 0  ) {
				return true;
			}
			else {
				return false;
			}
		}

		public int GetStateUp()
		{
			return this.stateUp;
		}

		public bool GetStateUp( InputButton inputButton )
		{
			if( ( this.stateUp & (int)inputButton ) != 0  ) {
				return true;
			}
			else {
				return false;
			}
		}

		/// <summary>
		/// The duration is counted in Update calls. A value of 0 or less leaves the motors running
		/// with no automatic stop, because Update only counts down from a positive value.
		/// </summary>
		public void Vibration( float leftMotor, float rightMotor, int vibrationTime )
		{
			GamePad.SetVibration( this.playerIndex, leftMotor, rightMotor );
			this.vibrationTime = vibrationTime;
		}

		////////////////////////////////////////////////////////
		// static
		////////////////////////////////////////////////////////
		public static int GetControlPlayerIndex()
		{
			// Pads are checked in order 0 to 3, and the first match wins. Only triggers and face,
			// shoulder, stick, Start and Back buttons count; the D-pad and stick tilt do not. The
			// method returns -1 when nothing is pressed.
			for( int i=0 ; i < 4 ; i++ ) {
				PlayerIndex playerIndex = (PlayerIndex)i;

				if( GamePad.GetState( playerIndex ).Triggers.Left >= 0.1f ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Triggers.Right >= 0.1f ) return (int)playerIndex;

				if( GamePad.GetState( playerIndex ).Buttons.A == ButtonState.Pressed ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Buttons.B == ButtonState.Pressed ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Buttons.X == ButtonState.Pressed ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Buttons.Y == ButtonState.Pressed ) return (int)playerIndex;

				if( GamePad.GetState( playerIndex ).Buttons.LeftShoulder == ButtonState.Pressed ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Buttons.RightShoulder == ButtonState.Pressed ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Buttons.LeftStick == ButtonState.Pressed ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Buttons.RightStick == ButtonState.Pressed ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Buttons.Start == ButtonState.Pressed ) return (int)playerIndex;
				if( GamePad.GetState( playerIndex ).Buttons.Back == ButtonState.Pressed ) return (int)playerIndex;
			}
			return -1;
		}
	}
}
