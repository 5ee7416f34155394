/*
 * Builds UserInterfaceList menus whose bridges record Command and Sound messages as text. It then
 * feeds pad lines through InputManager and UserInterfaceManager.Update one frame at a time with
 * Frames.Run. The fields belong to one test instance, so each test starts with no menus and
 * nothing heard.
 */
using System.Collections.Generic;
using TormeBex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The menu rules that run through UserInterfaceManager, UserInterfaceList and
	/// UserInterfaceBridge, with the pad read a frame at a time.
	/// </summary>
	public class MenuTests
	{
		List<string> heard = new List<string>();
		List<UserInterfaceBase> userinterfaceList = new List<UserInterfaceBase>();
		InputManager inputManager = new InputManager();

		/// <summary>
		/// The bottom edge sets the window height, and so how many rows show at once.
		/// </summary>
		UserInterfaceList Menu( UserInterfaceBridge bridge, int bottom, params string[] rows )
		{
			UserInterfaceList list = new UserInterfaceList();
			list.SetOwner( bridge );
			list.SetStatus( UserInterfaceStatus.Show );
			list.SetRect( 0, 0, 400, bottom );
			foreach( string row in rows ) list.Put( row );
			userinterfaceList.Add( list );
			return list;
		}

		void Play( string pad )
		{
			inputManager.Initialize( Microsoft.Xna.Framework.PlayerIndex.One );
			Frames.Run( pad, frame => {
				inputManager.Update();
				UserInterfaceManager.Update( null, null, null, null, null, inputManager, userinterfaceList );
			} );
		}

		UserInterfaceBridge Recorder( string name )
		{
			// Only Command and Sound messages are kept, each as the name, the message and both
			// parameters.
			return new UserInterfaceBridge( ( message, ui, param1, param2 ) => {
				if( message == UserInterfaceMessage.Command || message == UserInterfaceMessage.Sound ) heard.Add( name + " " + message + " " + param1 + "," + param2 );
			} );
		}

		[Fact]
		public void CursorStopsAtTheEndsAndADecidesTheRowUnderItAndBCancels()
		{
			UserInterfaceList menu = Menu( Recorder( "menu" ), 148, "a", "b", "c" );
			UserInterfaceManager.Active( userinterfaceList, menu );
			// Blank lines release the pad, so each press is a new edge. Up at row 0 and the third
			// Down at row 2 send nothing. A move sends Command 2 with the new row and Sound 1,2. A
			// sends Command 0 with the row and Sound 1,0, and B sends Command 1,0 and Sound 1,1.
			Play( "Up\n\nDown\n\nDown\n\nDown\n\nA\n\nB\n" );
			Assert.Equal( new[] {
				"menu Command 2,1", "menu Sound 1,2",
				"menu Command 2,2", "menu Sound 1,2",
				"menu Command 0,2", "menu Sound 1,0",
				"menu Command 1,0", "menu Sound 1,1" }, heard );
		}

		[Fact]
		public void ALongListScrollsOnceTheCursorReachesTheWindowEdge()
		{
			// 112 pixels high leaves room for two 36-pixel rows.
			UserInterfaceList menu = Menu( Recorder( "menu" ), 112, "a", "b", "c", "d" );
			UserInterfaceManager.Active( userinterfaceList, menu );
			// The fourth Down stops at row 3 and the fourth Up stops at row 0, so A decides row 0.
			// The rows reported are list indices even though only two show.
			Play( "Down\n\nDown\n\nDown\n\nDown\n\nUp\n\nUp\n\nUp\n\nUp\n\nA\n" );
			Assert.Equal( new[] { "menu Command 2,1", "menu Command 2,2", "menu Command 2,3", "menu Command 2,2", "menu Command 2,1", "menu Command 2,0", "menu Command 0,0" },
				heard.FindAll( line => line.Contains( "Command" ) ) );
		}

		[Fact]
		public void ADecideThatActivatesAnotherMenuDoesNotReachItInTheSameFrame()
		{
			UserInterfaceList second = null;
			UserInterfaceBridge firstBridge = new UserInterfaceBridge( ( message, ui, param1, param2 ) => {
				if( message == UserInterfaceMessage.Command ) UserInterfaceManager.Active( userinterfaceList, second );
			} );
			UserInterfaceList first = Menu( firstBridge, 148, "a", "b" );
			second = Menu( Recorder( "second" ), 148, "c", "d" );
			UserInterfaceManager.Active( userinterfaceList, first );
			// The A decides in the first menu, whose bridge records nothing, and the newly active
			// second menu does not see that same press.
			Play( "A\n" );
			Assert.Empty( heard );
			Assert.True( ( second.status & UserInterfaceStatus.Active ) != 0 );
			Assert.True( ( first.status & UserInterfaceStatus.Active ) == 0 );
			// A fresh run gives the second menu its own A, which decides its row 0.
			Play( "A\n" );
			Assert.Equal( "second Command 0,0", heard[ 0 ] );
		}
	}
}
