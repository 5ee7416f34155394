/*
 * Plays the whole game through Session with trial mode off and storage moved to a temporary
 * folder. It checks the save point, continuing from the title, StageManager's save and load
 * results, and the timing of the ending's cards. Helpers either set progress directly on a
 * StageManager or start the game at a chosen task on the first frame. Each run ends when the pad
 * policy returns null.
 */
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using TormeBex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Behind the trial check: the save point, continuing from the title and the ending, with
	/// the storage and card timing rules.
	/// </summary>
	public class SaveTests
	{
		/// <summary>
		/// Builds one finished stage at the given level and damage with 64 hit points, and sets the
		/// stage number after StageEnd. The expected scores below are 100 for level 1 with 50
		/// damage, and 160 or 100 for level 2 with 40 or 25 damage.
		/// </summary>
		static StageManager Progress( int stage, int level, int damage )
		{
			StageManager stageManager = new StageManager();
			stageManager.OnEvent( StageEvent.SetLevel, level );
			stageManager.OnEvent( StageEvent.SetDamage, damage );
			stageManager.OnEvent( StageEvent.SetHitPoint, 64 );
			stageManager.OnEvent( StageEvent.StageEnd, 0 );
			stageManager.OnEvent( StageEvent.SetStageNo, stage );
			return stageManager;
		}

		static Session SavePoint( params string[] keys )
		{
			Session s = new Session();
			s.Press( keys );
			s.Run( x => {
				if( x.Frame == 1 ) {
					// Frame 1 comes before any task update, so the save point starts with this
					// progress.
					x.Core.stageManager = Progress( 2, 1, 50 );
					return x.StartAt( x.Core.taskSavePoint );
				}
				// Queued presses go in while the save point runs. The run ends once the task
				// changes, or once the ok sound has been printed after frame 200.
				return x.Task is TaskSavePoint ? x.Keys( y => y.Printed().Contains( "play se_system_ok" ) && y.Frame > 200 ) : null;
			} );
			return s;
		}

		[Fact]
		public void TheSavePointSavesAndGoesOnOrGoesOnWithoutSaving()
		{
			using( new FullVersion() )
			using( Storage storage = new Storage() ) {
				// A saves and goes on to the story, and loading that save back gives stage 2,
				// level 1 and score 100.
				Session s = SavePoint( "A" );
				Assert.IsType<TaskScenario>( s.Task );
				StageManager loaded = new StageManager();
				Assert.Equal( SaveLoadResult.Complete, Storage.Load( loaded ) );
				Assert.Equal( new[] { 2, 1, 100 }, new[] { loaded.OnEvent( StageEvent.GetStageNo, 0 ), loaded.OnEvent( StageEvent.GetLevel, 0 ), loaded.OnEvent( StageEvent.GetScore, 0 ) } );

				// Removing the folder shows whether the next run writes anything.
				Directory.Delete( storage.Root, true );
				// Down then A goes on without saving, so no folder is made.
				s = SavePoint( "Down", "A" );
				Assert.IsType<TaskScenario>( s.Task );
				Assert.False( Directory.Exists( storage.Root ) );
			}
		}

		[Fact]
		public void AStorageFailureAtTheSavePointShowsTheErrorAndDismissingItReturnsToTheMenu()
		{
			using( new FullVersion() )
			using( new Storage( broken: true ) ) {
				// With a file where the folder should be, the first A fails to save and shows the
				// error, and the second A dismisses it.
				Session s = SavePoint( "A", "A" );
				Assert.IsType<TaskSavePoint>( s.Task );
				Assert.Equal( UserInterfaceStatus.None, Session.Field<UserInterfaceText>( s.Task, "uiStorageError" ).status );
				Assert.Equal( UserInterfaceStatus.Show | UserInterfaceStatus.Active, Session.Field<UserInterfaceList>( s.Task, "uiList" ).status );
			}
		}

		static Session Continue( params string[] more )
		{
			Session s = new Session();
			// A ends the boot screen, then Down and A on the title choose continue.
			s.Press( "A", "Down", "A" );
			s.Press( more );
			// The run ends when the story starts, or after frame 400 once no fade is running.
			s.Run( x => x.Play( y => y.Task is TaskScenario || ( y.Frame > 400 && !y.Fading ) ) );
			return s;
		}

		[Fact]
		public void ContinueResumesTheSavedStageAndLevelOrWithNoSaveOpensTheLevelSelect()
		{
			using( new FullVersion() )
			using( new Storage() ) {
				// With no save present, continue opens the level select.
				Session s = Continue();
				Assert.IsType<TaskTitle>( s.Task );
				Assert.Equal( UserInterfaceStatus.Show | UserInterfaceStatus.Active, Session.Field<UserInterfaceList>( s.Task, "uiLevelSelect" ).status );

				// Down and A in the level select pick level 1, which starts stage 0.
				s = Continue( "Down", "A" );
				Assert.IsType<TaskScenario>( s.Task );
				Assert.Equal( new[] { 0, 1 }, new[] { s.Stage, s.Core.stageManager.OnEvent( StageEvent.GetLevel, 0 ) } );

				// A save of stage 4 at level 2 is resumed together with its score of 160.
				Storage.Save( Progress( 4, 2, 40 ) );
				s = Continue();
				Assert.IsType<TaskScenario>( s.Task );
				Assert.Equal( new[] { 4, 2, 160 }, new[] { s.Stage, s.Core.stageManager.OnEvent( StageEvent.GetLevel, 0 ), s.Core.stageManager.OnEvent( StageEvent.GetScore, 0 ) } );
			}
		}

		[Fact]
		public void AStorageFailureOnContinueShowsTheErrorAndDismissingItReturnsToTheStartMenu()
		{
			using( new FullVersion() )
			using( new Storage( broken: true ) ) {
				Session s = Continue();
				Assert.Equal( UserInterfaceStatus.Show | UserInterfaceStatus.Active, Session.Field<UserInterfaceText>( s.Task, "uiStorageError" ).status );
				// B dismisses the error and returns to the start menu.
				s = Continue( "B" );
				Assert.Equal( UserInterfaceStatus.None, Session.Field<UserInterfaceText>( s.Task, "uiStorageError" ).status );
				Assert.Equal( UserInterfaceStatus.Show | UserInterfaceStatus.Active, Session.Field<UserInterfaceList>( s.Task, "uiGameStart" ).status );
			}
		}

		[Fact]
		public void SavesLoadBackMissingOrFailingStorageIsReportedAndALoadClearsTheStageCounters()
		{
			using( new Storage() ) {
				StageManager loaded = new StageManager();
				Assert.Equal( SaveLoadResult.FileNotFound, Storage.Load( loaded ) );
				Assert.Equal( SaveLoadResult.Complete, Storage.Save( Progress( 3, 2, 25 ) ) );
				// These counters are set before the load, and the load clears them, so the damage
				// maximum and the turn read 0 afterwards.
				loaded.OnEvent( StageEvent.SetDamage, 70 );
				loaded.OnEvent( StageEvent.SetTurn, 2 );
				Assert.Equal( SaveLoadResult.Complete, Storage.Load( loaded ) );
				Assert.Equal( new[] { 3, 2, 100, 0, 0 }, new[] { loaded.OnEvent( StageEvent.GetStageNo, 0 ), loaded.OnEvent( StageEvent.GetLevel, 0 ), loaded.OnEvent( StageEvent.GetScore, 0 ), loaded.OnEvent( StageEvent.GetDamageMax, 0 ), loaded.OnEvent( StageEvent.GetTurn, 0 ) } );
			}
			using( new Storage( broken: true ) ) {
				// A file in place of the folder makes both the save and the load report Exception.
				Assert.Equal( SaveLoadResult.Exception, Storage.Save( Progress( 3, 2, 25 ) ) );
				Assert.Equal( SaveLoadResult.Exception, Storage.Load( new StageManager() ) );
			}
		}

		[Fact]
		public void TheEndingShowsTwelveCardsWithItsMusicAndAOnTheLastReturnsToTheTitle()
		{
			Session s = new Session();
			int[] lastCard = new int[ 2 ];
			// run counts the passes through the ending, and start marks the frame at which each
			// pass began.
			int run = 0, start = 1;
			s.Run( x => {
				if( x.Frame == 1 ) return x.StartAt( x.Core.taskEnding );
				if( !( x.Task is TaskEnding ) ) {
					// The ending a second time, back from the title, starts again from its first card.
					if( ++run == 2 ) return null;
					start = x.Frame;
					return x.StartAt( x.Core.taskEnding );
				}
				// Until the twelfth card, A is tapped every other frame. The frame that reaches it
				// is recorded once per pass.
				if( Session.Field<int>( x.Task, "display" ) < 12 ) return x.Tap();
				if( lastCard[ run ] == 0 ) lastCard[ run ] = x.Frame - start + 1;
				return x.Tap();
			} );
			// Both passes reach the last card after 61 + 12 × 421 + 1 = 5114 frames, so tapping A
			// does not shorten a card.
			Assert.IsType<TaskTitle>( s.Task );
			// The fade-in, then twelve cards of 421 frames each.
			Assert.Equal( new[] { 61 + 12 * 421 + 1, 61 + 12 * 421 + 1 }, lastCard );
			// The ending's music is the first thing printed.
			Assert.Equal( "play bgm_ending", s.Printed()[ 0 ] );
		}

		[Fact]
		public void EachCardFadesInAndOutOverSixtyFramesButTheLastStays()
		{
			Session s = new Session();
			System.Collections.Generic.List<int> alpha = new System.Collections.Generic.List<int>();
			s.Run( x => {
				if( x.Frame == 1 ) return x.StartAt( x.Core.taskEnding );
				int card = Session.Field<int>( x.Task, "display" ), count = Session.Field<int>( x.Task, "displayFrameCnt" );
				Color color = Session.Field<Color>( x.Task, "displayColor" );
				// Alpha is sampled at five counts on the first card and on the last card.
				if( ( card == 0 || card == 11 ) && ( count == 2 || count == 31 || count == 200 || count == 391 || count == 420 ) ) alpha.Add( color.A );
				return card == 12 ? null : "";
			} );
			// The first card rises from 4 to 255 and falls back to 4 by count 420. The last card
			// stays at 255 once its fade-in ends.
			Assert.Equal( new[] { 4, 127, 255, 127, 4, 4, 127, 255, 255, 255 }, alpha );
		}
	}
}
