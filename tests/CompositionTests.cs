/*
 * Plays the composition puzzle from a new game on the first stage and checks its rules, rewards
 * and sounds. Most tests press A, A, Down, A to reach the first stage, then let Session play on
 * while reading TaskComposition's private status, clearTime, changeTime and cursor each frame.
 * Other tests use a loaded session and call private methods such as ProcessMagicSelect and
 * MagiccircleChange through reflection. Status reads the current task, so it is only called while
 * that task is a TaskComposition.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using TormeBex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The composition puzzle, from a new game on the first stage, and its rules.
	/// </summary>
	public class CompositionTests
	{
		/// <summary>
		/// Reads the status field of whatever task is current; callers check for TaskComposition
		/// first.
		/// </summary>
		static CompositionStatus Status( Session s ) { return Session.Field<CompositionStatus>( s.Task, "status" ); }
		/// <summary>
		/// The player's figures live in the battle task even while the composition runs, so spells
		/// and hit points are read from there.
		/// </summary>
		static CharacterStatus Player( Session s ) { return Session.Field<CharacterStatus>( s.Core.taskBattle, "player" ); }

		[Fact]
		public void LeavingItToTheCatSkipsThePuzzlesAndPlaysTheSkippedBattle()
		{
			Session s = new Session();
			s.Press( "A", "A", "Down", "A" );
			bool skipped = false;
			s.Run( x => {
				if( x.Task is TaskBattle ) skipped = Session.Field<bool>( x.Task, "battleSkip" );
				// Down and A fall on alternate even frames with blank frames between, so each one
				// is a separate press.
				if( x.Task is TaskComposition && Status( x ) == CompositionStatus.SkipSelect ) return x.Frame % 4 == 0 ? "Down" : x.Frame % 4 == 2 ? "A" : "";
				return x.Play( y => y.Task is TaskBattleResult );
			} );
			Assert.True( skipped );
			Assert.Empty( Player( s ).listMagic );
			Assert.Contains( "play se_kill", s.Printed() );
			Assert.DoesNotContain( "play se_complete", s.Printed() );
		}

		[Fact]
		public void SolvingEachDaysPuzzleGainsTheSpellAndHitPointsForTheTimeLeft()
		{
			Session s = new Session();
			s.Press( "A", "A", "Down", "A" );
			List<int> reward = new List<int>();
			int clearTime = 0;
			CompositionStatus last = CompositionStatus.None;
			s.Run( x => {
				if( x.Task is TaskComposition ) {
					CompositionStatus status = Status( x );
					// A change from Composition to Cutin marks a solved puzzle; the reward is 1000
					// × clearTime / 3600 from the previous frame, for example 1800 gives 500.
					if( status == CompositionStatus.Cutin && last == CompositionStatus.Composition ) reward.Add( 1000 * clearTime / 3600 );
					// Read after the check, so the reward uses the value from before the
					// transition.
					clearTime = Session.Field<int>( x.Task, "clearTime" );
					last = status;
				}
				return x.Play( y => y.Task is TaskScenarioBattleBegin );
			} );
			Assert.Equal( 2, reward.Count );
			// Only the first day's reward is bounded; 500 or more means at least half of the 3600
			// remained.
			Assert.InRange( reward[ 0 ], 500, 999 );
			Assert.Equal( new List<int> { 0, 0 }, Player( s ).listMagic );
			// The starting 2500 plus both day rewards.
			Assert.Equal( 2500 + reward[ 0 ] + reward[ 1 ], Player( s ).hitPoint );
			List<string> printed = s.Printed();
			Assert.Contains( "play se_step", printed );
			Assert.Contains( "play se_elementchange", printed );
			Assert.Equal( 2, printed.FindAll( line => line == "play se_complete" ).Count );
		}

		[Fact]
		public void RunningOutOfChangesFailsAndAStageWithNoSpellEndsInGameOver()
		{
			Session s = new Session();
			s.Press( "A", "A", "Down", "A" );
			s.Run( x => x.Task is TaskComposition ? x.Compose( 0, false ) : x.Play( y => y.Task is TaskGameover ) );
			// Both days fail, one se_failed each, and no spell is gained.
			Assert.Equal( 2, s.Printed().FindAll( line => line == "play se_failed" ).Count );
			Assert.Empty( Player( s ).listMagic );
			Assert.IsType<TaskGameover>( s.Task );
		}

		[Fact]
		public void TheSticksShoulderAndStartMoveTheCatAndTheCamera()
		{
			Session s = new Session();
			s.Press( "A", "A", "Down", "A" );
			// One pad line is applied per frame: left stick, left stick with RightShoulder held,
			// right stick, then Start.
			string[] pad = { "LeftThumb=-1,0", "LeftThumb=-1,0 RightShoulder", "RightThumb=1,0", "Start" };
			List<string> seen = new List<string>();
			int step = -1;
			s.Run( x => {
				// Frames outside the puzzle itself are played on with no extra condition.
				if( !( x.Task is TaskComposition ) || Status( x ) != CompositionStatus.Composition ) return x.Play( y => false );
				object camera = Session.Field<object>( x.Task, "cameraManager" );
				// Nothing is recorded on the first frame (step −1) because no pad line has been
				// applied yet.
				if( step >= 0 ) seen.Add( Session.Field<Vector3>( x.Task, "cursor" ).X + " " + Session.Field<float>( camera, "positionYaw" ) + " " + Session.Field<int>( x.Task, "cameraMode" ) );
				// Returning null after the last line ends the run.
				return ++step < pad.Length ? pad[ step ] : null;
			} );
			// The cursor X goes 3 then 9, the right stick turns the yaw to 359, and Start sets
			// cameraMode to 1.
			Assert.Equal( new[] { "3 0 0", "9 0 0", "9 359 0", "9 359 1" }, seen );
		}

		[Fact]
		public void TheSpellListGrowsWithTheStageAndTheLevelSetsTheChanges()
		{
			Session s = Session.Loaded();
			TaskComposition composition = s.Core.taskComposition;
			int[] offered = new int[ 6 ];
			for( int stage = 0; stage < 6; stage++ ) {
				s.Core.stageManager.OnEvent( StageEvent.SetStageNo, stage );
				// Start and End are called directly with null for their first three arguments, so
				// only the core is used.
				composition.Start( null, null, null, s.Core );
				offered[ stage ] = Session.Field<List<string>>( Session.Field<UserInterfaceList>( composition, "uiMagic" ), "item" ).Count;
				composition.End( null, null, null, s.Core );
			}
			// The offered list grows by 5 every second stage.
			Assert.Equal( new[] { 5, 5, 10, 10, 15, 15 }, offered );

			// Spell 4 scrambles 4 times: easy gives twice the changes, normal one and a half, hard as many.
			MethodInfo select = typeof( TaskComposition ).GetMethod( "ProcessMagicSelect", BindingFlags.NonPublic | BindingFlags.Instance );
			int[] changes = new int[ 3 ];
			for( int level = 0; level < 3; level++ ) {
				s.Core.stageManager.OnEvent( StageEvent.SetLevel, level );
				// uiCommand 4 selects spell 4 before ProcessMagicSelect reads it.
				typeof( TaskComposition ).GetField( "uiCommand", BindingFlags.NonPublic | BindingFlags.Instance ).SetValue( composition, 4 );
				select.Invoke( composition, new object[] { s.Core } );
				changes[ level ] = Session.Field<int>( composition, "changeTime" );
			}
			Assert.Equal( new[] { 8, 6, 4 }, changes );
			// The target pattern of the puzzle is the chosen spell's pattern.
			Assert.Equal( s.Core.listMagicData[ 4 ].pattern, Session.Field<int[]>( composition, "magiccircleAnswer" ) );
		}

		[Fact]
		public void APressTurnsTheFourNeighboursAndWrapsAtTheEdgesAndCorners()
		{
			// Arguments are the board, the column or row, the other coordinate and the step
			// applied to the neighbours.
			MethodInfo change = typeof( TaskComposition ).GetMethod( "MagiccircleChange", BindingFlags.NonPublic | BindingFlags.Instance );
			TaskComposition composition = new TaskComposition();
			int[] board = new int[ 25 ];
			board[ 1 ] = 4;
			// Invoke takes an object array; the board is the same array, so its changes show here.
			object[] args = { board, 0, 0, 1 };
			change.Invoke( composition, args );
			// At (0,0) only cells 1 and 5 change: 4 + 1 wraps to 0 and 0 + 1 gives 1, while the
			// pressed cell stays 0.
			Assert.Equal( new[] { 0, 0, 0, 0, 0, 1 }, new[] { board[ 0 ], board[ 1 ], board[ 2 ], board[ 4 ], board[ 6 ], board[ 5 ] } );
			args = new object[] { board, 2, 2, -1 };
			change.Invoke( composition, args );
			// In the middle the four neighbours go from 0 − 1 to 4 and the centre stays 0.
			Assert.Equal( new[] { 4, 4, 4, 4, 0 }, new[] { board[ 7 ], board[ 11 ], board[ 13 ], board[ 17 ], board[ 12 ] } );
			args = new object[] { board, 4, 4, -1 };
			change.Invoke( composition, args );
			// At corner (4,4) only two neighbours turn to 4; the 4 already there come from the
			// previous press.
			Assert.Equal( 2, Array.FindAll( board, v => v == 4 ).Length - 4 );
		}

		[Fact]
		public void SolvingOnTheLastPressIsASuccessAndTheStagesDayCountEndsThePhase()
		{
			Session s = new Session();
			s.Press( "A", "A", "Down", "A" );
			bool trimmed = false;
			s.Run( x => {
				// Trimmed once for each puzzle as it becomes Ready.
				if( x.Task is TaskComposition && Status( x ) == CompositionStatus.Ready && !trimmed ) {
					// Leave exactly as many changes as the scramble made.
					typeof( TaskComposition ).GetField( "changeTime", BindingFlags.NonPublic | BindingFlags.Instance ).SetValue( x.Task, x.Core.listMagicData[ 0 ].shuffleTime );
					trimmed = true;
				}
				// Cleared at spell selection so the next day's puzzle is trimmed too.
				if( x.Task is TaskComposition && Status( x ) == CompositionStatus.MagicSelect ) trimmed = false;
				return x.Play( y => y.Task is TaskScenarioBattleBegin );
			} );
			Assert.Equal( 2, s.Printed().FindAll( line => line == "play se_complete" ).Count );
			Assert.DoesNotContain( "play se_failed", s.Printed() );
			// Two days were played on the first stage before the phase ended.
			Assert.Equal( 2, Session.Field<int>( s.Core.taskComposition, "days" ) );
		}
	}
}
