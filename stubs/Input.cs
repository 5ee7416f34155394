// Stand-in for the XNA Framework 3.1 pad. Player one's pad is read from standard input, one line a
// frame: words naming what is held (A B X Y Start Back LeftShoulder RightShoulder LeftStick
// RightStick, Up Down Left Right for the D-pad, LeftTrigger RightTrigger pulled fully) and
// LeftThumb=x,y / RightThumb=x,y for the sticks (-1..1). A blank line holds nothing; a line ending
// in *N holds its state for N frames. The other pads are idle.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework.Input
{
	public enum ButtonState { Released, Pressed }

	public struct GamePadButtons
	{
		public ButtonState A, B, X, Y, Start, Back, LeftShoulder, RightShoulder, LeftStick, RightStick;
	}

	public struct GamePadDPad
	{
		public ButtonState Up, Down, Left, Right;
	}

	public struct GamePadThumbSticks
	{
		public Vector2 Left, Right;
	}

	public struct GamePadTriggers
	{
		public float Left, Right;
	}

	public struct GamePadState
	{
		public GamePadButtons Buttons;
		public GamePadDPad DPad;
		public GamePadThumbSticks ThumbSticks;
		public GamePadTriggers Triggers;
	}

	public static class GamePad
	{
		static GamePadState state;
		static int holdFrames;

		public static GamePadState GetState( PlayerIndex playerIndex )
		{
			return playerIndex == PlayerIndex.One ? state : new GamePadState();
		}

		public static bool SetVibration( PlayerIndex playerIndex, float leftMotor, float rightMotor )
		{
			return true;
		}

		internal static void Reset()
		{
			state = new GamePadState();
			holdFrames = 0;
		}

		// Moves to the next frame's state; false once the input has ended.
		internal static bool NextFrame()
		{
			if( holdFrames > 0 ) {
				holdFrames--;
				return true;
			}
			string line = Console.In.ReadLine();
			if( line == null ) {
				state = new GamePadState();
				return false;
			}
			holdFrames = 0;
			int star = line.LastIndexOf( '*' );
			if( star >= 0 ) {
				holdFrames = int.Parse( line.Substring( star + 1 ), CultureInfo.InvariantCulture ) - 1;
				line = line.Substring( 0, star );
			}
			state = Parse( line );
			return true;
		}

		static GamePadState Parse( string line )
		{
			GamePadState s = new GamePadState();
			foreach( string word in line.Split( new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries ) ) {
				switch( word ) {
				case "A": s.Buttons.A = ButtonState.Pressed; break;
				case "B": s.Buttons.B = ButtonState.Pressed; break;
				case "X": s.Buttons.X = ButtonState.Pressed; break;
				case "Y": s.Buttons.Y = ButtonState.Pressed; break;
				case "Start": s.Buttons.Start = ButtonState.Pressed; break;
				case "Back": s.Buttons.Back = ButtonState.Pressed; break;
				case "LeftShoulder": s.Buttons.LeftShoulder = ButtonState.Pressed; break;
				case "RightShoulder": s.Buttons.RightShoulder = ButtonState.Pressed; break;
				case "LeftStick": s.Buttons.LeftStick = ButtonState.Pressed; break;
				case "RightStick": s.Buttons.RightStick = ButtonState.Pressed; break;
				case "Up": s.DPad.Up = ButtonState.Pressed; break;
				case "Down": s.DPad.Down = ButtonState.Pressed; break;
				case "Left": s.DPad.Left = ButtonState.Pressed; break;
				case "Right": s.DPad.Right = ButtonState.Pressed; break;
				case "LeftTrigger": s.Triggers.Left = 1.0f; break;
				case "RightTrigger": s.Triggers.Right = 1.0f; break;
				default:
					if( word.StartsWith( "LeftThumb=" ) ) s.ThumbSticks.Left = ParseStick( word );
					else if( word.StartsWith( "RightThumb=" ) ) s.ThumbSticks.Right = ParseStick( word );
					else throw new FormatException( "unknown pad word: " + word );
					break;
				}
			}
			return s;
		}

		static Vector2 ParseStick( string word )
		{
			string[] xy = word.Substring( word.IndexOf( '=' ) + 1 ).Split( ',' );
			return new Vector2( float.Parse( xy[ 0 ], CultureInfo.InvariantCulture ), float.Parse( xy[ 1 ], CultureInfo.InvariantCulture ) );
		}
	}
}
