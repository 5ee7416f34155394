using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using TormeBex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The boot screen, the title menu, how to play, a new game, the story scenes and trial mode,
	/// through Game1 as the program joins it.
	/// </summary>
	public class SceneTests
	{
		static List<string> Plays( Session s ) { return s.Printed().FindAll( line => line.StartsWith( "play" ) ); }

		[Fact]
		public void AnyButtonOnTheBootScreenOpensTheTitle()
		{
			Session s = new Session();
			s.Run( x => x.Task is TaskTitle ? null : x.Frame == 20 ? "RightShoulder" : "", 400 );
			Assert.IsType<TaskTitle>( s.Task );
			// A press 19 frames into the boot fade-in fades out from the same darkness: 19 frames more.
			Assert.Equal( 40, s.Frame );
		}

		[Fact]
		public void TitleMenuMovesDecidesAndBacksOutWithItsSounds()
		{
			Session s = new Session();
			s.Press( "A", "B", "Down", "Down", "Down", "Up", "A" );
			s.Run( x => x.Frame == 1 ? "A" : x.Keys( y => y.Task is TaskInstruction ) );
			// The third Down meets the end of the list and is silent.
			Assert.Equal( new[] { "play se_system_ok", "play se_system_cancel", "play se_system_cancel", "play se_system_cancel", "play se_system_cancel", "play se_system_ok" }, Plays( s ) );
		}

		[Fact]
		public void HowToPlayRunsItsScriptAndReturnsToTheTitle()
		{
			Session s = new Session();
			bool seen = false;
			s.Press( "Down", "A" );
			s.Run( x => {
				if( x.Task is TaskInstruction ) seen = true;
				if( seen && x.Task is TaskTitle ) return null;
				return seen ? x.Tap() : x.Play( y => false );
			} );
			Assert.True( seen );
			// Two pictures with typed text and seven 30-frame clear steps take well over 600 frames.
			Assert.InRange( s.Frame, 800, 2000 );
		}

		[Fact]
		public void NewGameStartsTheFirstStoryAtTheChosenLevelWithNoScore()
		{
			Session s = new Session();
			s.Press( "A", "A", "Down", "Down", "A" );
			s.Run( x => {
				if( x.Frame == 2 ) x.Core.stageManager.OnEvent( StageEvent.SetStageNo, 4 );
				return x.Play( y => y.Task is TaskScenario );
			} );
			Assert.Equal( 0, s.Stage );
			Assert.Equal( 2, s.Core.stageManager.OnEvent( StageEvent.GetLevel, 0 ) );
			Assert.Equal( 0, s.Core.stageManager.OnEvent( StageEvent.GetScore, 0 ) );
		}

		[Fact]
		public void TheThreeStoryScenesPlayTheirScriptsAndHandOn()
		{
			Session s = new Session();
			List<string> tasks = new List<string>();
			s.Press( "A", "A", "Down", "A" );
			s.Run( x => {
				string name = x.Task.GetType().Name;
				if( tasks.Count == 0 || tasks[ tasks.Count - 1 ] != name ) tasks.Add( name );
				return x.Play( y => y.Task is TaskBattleResult );
			} );
			Assert.Equal( new[] { "TaskStartup", "TaskTitle", "TaskScenario", "TaskComposition", "TaskScenarioBattleBegin", "TaskBattle", "TaskScenarioBattleEnd", "TaskBattleResult" }, tasks );
			Assert.Equal( 1, s.Stage );
			List<string> printed = s.Printed();
			// Music, a voice, two consecutive voices (each stopping the one before) and the music's stop.
			int start = printed.IndexOf( "play bgm_story1" );
			Assert.Equal( new[] { "play bgm_story1", "play v_mike_01", "play v_fine_01_0001", "stop v_mike_01", "play se_door", "play v_fine_01_0002", "stop v_fine_01_0001", "stop v_fine_01_0002", "stop bgm_story1" },
				printed.GetRange( start, 9 ) );
			Assert.Contains( "play v_fine_01_a", printed );
			Assert.Contains( "play v_fine_01_b", printed );
		}

		[Fact]
		public void TrialModeStopsTheStoryAtTrialendAndOffersTheMarketplace()
		{
			Session s = new Session();
			bool result = false;
			s.Press( "A", "A", "Down", "A", "X" );
			s.Run( x => {
				if( x.Task is TaskBattleResult ) result = true;
				if( !result ) return x.Play( y => false );
				return x.Task is TaskTitle ? x.Keys( y => y.Printed().Contains( "marketplace" ) ) : x.Tap();
			} );
			Assert.Contains( "play v_fine_01_b", s.Printed() );
			Assert.DoesNotContain( "play v_mike_end", s.Printed() );
			Assert.IsType<TaskTitle>( s.Task );
			Assert.Contains( "marketplace", s.Printed() );

			using( new FullVersion() ) {
				Session full = new Session();
				full.Press( "A", "A", "Down", "A" );
				full.Run( x => x.Play( y => y.Task is TaskBattleResult ) );
				Assert.Contains( "play v_mike_end", full.Printed() );
			}
		}
	}
}
