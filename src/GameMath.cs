using System;

namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// 計算関数群
	//-----------------------------------------------------------------------------
	public static class GameMath
	{
		/// <summary>
		/// Direction in whole degrees (0..359) of the vector (x, y), measured from the x axis
		/// toward the y axis.
		/// </summary>
		public static int GetDirection( float x, float y )
		{
			int direction = (int)Math.Round( Math.Atan2( y, x ) * 180.0 / Math.PI );
			return ( direction + 360 ) % 360;
		}

		/// <summary>
		/// Turns current a quarter of the way toward target along the shorter way round, and onto
		/// it once the step would be below one degree.
		/// </summary>
		public static void DirectionSlerp( ref int target, ref int current )
		{
			int difference = ( ( target - current ) % 360 + 540 ) % 360 - 180;
			if( difference / 4 == 0 )
			{
				current = target;
			}
			else
			{
				current = ( current + difference / 4 + 360 ) % 360;
			}
		}
	}
}
