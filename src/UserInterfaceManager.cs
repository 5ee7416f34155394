using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// ユーザーインターフェース管理
	//-----------------------------------------------------------------------------
	/// <summary>
	/// Runs a task's list of panels: one panel at a time is active and receives the pad input.
	/// </summary>
	public static class UserInterfaceManager
	{
		/// <summary>
		/// Input codes sent with UserInterfaceMessage.Input, in the order of the buttons below.
		/// </summary>
		private static InputButton[] inputButton = { InputButton.Up, InputButton.Down, InputButton.Left, InputButton.Right, InputButton.A, InputButton.B };

		/// <summary>
		/// Sends Active 1 to the given panel and Active 0 to every other panel in the list.
		/// </summary>
		public static void Active( List<UserInterfaceBase> userinterfaceList, UserInterfaceBase userinterface )
		{
			foreach( UserInterfaceBase current in userinterfaceList )
			{
				current.SendMessage( UserInterfaceMessage.Active, current == userinterface ? 1 : 0, 0 );
			}
		}

		/// <summary>
		/// Updates every panel, then turns this frame's new presses into Input messages for the
		/// panel that was active when the frame began; a panel that a press activates gets input
		/// from the next frame on.
		/// </summary>
		public static void Update( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, InputManager inputManager, List<UserInterfaceBase> userinterfaceList )
		{
			UserInterfaceBase active = null;
			foreach( UserInterfaceBase current in userinterfaceList )
			{
				current.Update( gameTime, graphics, content, soundBank, gameCore );
				if( active == null && ( current.status & UserInterfaceStatus.Active ) != 0 )
				{
					active = current;
				}
			}
			if( active == null )
			{
				return;
			}
			for( int code = 0; code < inputButton.Length; code++ )
			{
				if( inputManager.GetStateDown( inputButton[ code ] ) && ( active.status & UserInterfaceStatus.Active ) != 0 )
				{
					active.SendMessage( UserInterfaceMessage.Input, code, 0 );
				}
			}
		}

		/// <summary>
		/// Draws the shown panels in list order.
		/// </summary>
		public static void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, List<UserInterfaceBase> userinterfaceList )
		{
			foreach( UserInterfaceBase current in userinterfaceList )
			{
				if( ( current.status & UserInterfaceStatus.Show ) != 0 )
				{
					current.Draw( gameTime, graphics, content, soundBank, gameCore );
				}
			}
		}
	}
}
