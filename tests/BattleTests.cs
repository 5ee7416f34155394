/*
 * Drives the battle, its result screen and the game over menu through Session, checking figures,
 * screens and printed sounds. Battle and ResultAfter seed the stage manager through StageEvent
 * calls on frame 1, then StartAt the screen under test and tap A each frame until the task
 * changes; returning null ends the run. Swapping in Low makes every roll hit its low bound, which
 * fixes the damage numbers. Private state is read through Session.Field, and private methods are
 * called through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TormeBex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The battle, its result and the game over menu, with their rules.
	/// </summary>
	public class BattleTests
	{
		/// <summary>
		/// Every roll comes out at its low bound.
		/// </summary>
		class Low : Random
		{
			/// <summary>
			/// Next(min, max) always gives min, so a roll over 150..? yields 150 and the damage
			/// figures asserted below stay fixed.
			/// </summary>
			public override int Next( int minValue, int maxValue ) { return minValue; }
		}

		/// <summary>
		/// Sets up the battle of a stage as the composition leaves it, with the given spells each
		/// worth `hitPoint`, and runs it, tapping A, until it hands on.
		/// </summary>
		static Session Battle( int stage, int level, int hitPoint, params int[] spells )
		{
			Session s = new Session();
			s.Run( x => {
				if( x.Frame == 1 ) {
					x.Core.stageManager.OnEvent( StageEvent.SetStageNo, stage );
					x.Core.stageManager.OnEvent( StageEvent.SetLevel, level );
					// The figures read afterwards show a maximum of 375, so this 9999 does not
					// survive into the battle's own record.
					x.Core.stageManager.OnEvent( StageEvent.SetDamage, 9999 );
					x.Core.taskBattle.CharacterInitialize();
					// Each listed spell index is given with the same hit point worth; the starting
					// hit points read later include it (3500 with 1000 added).
					foreach( int spell in spells ) x.Core.taskBattle.SetMagic( hitPoint, spell );
					// False makes the battle play out turn by turn rather than take the skipped
					// path.
					x.Core.taskBattle.SetBattleSkip( false );
					x.Core.taskBattle.SetEnemy( x.Core );
					// Set after setup and before StartAt, so every roll made during the battle
					// comes out low.
					x.Core.random = new Low();
					return x.StartAt( x.Core.taskBattle );
				}
				// Tap A while still in the battle; once it hands on to another task, null ends the
				// run.
				return x.Task is TaskBattle ? x.Tap() : null;
			} );
			return s;
		}

		/// <summary>
		/// The argument is ignored for these getter events; 0 is passed only to fill the slot.
		/// </summary>
		static int Get( Session s, StageEvent stageEvent ) { return s.Core.stageManager.OnEvent( stageEvent, 0 ); }

		[Fact]
		public void AWonBattleRecordsItsFiguresAndScoresTheStage()
		{
			// Stage 0, level 1, one spell 0 worth 1000 hit points; 3500 is the 2500 start plus
			// that 1000.
			Session s = Battle( 0, 1, 1000, 0 );
			Assert.IsType<TaskScenarioBattleEnd>( s.Task );
			// 200 spring against a low roll of 150% is 300, at normal level 125%: 375.
			Assert.Equal( new[] { 1, 3500, 375, 375 }, new[] { Get( s, StageEvent.GetTurn ), Get( s, StageEvent.GetHitPoint ), Get( s, StageEvent.GetDamageMax ), Get( s, StageEvent.GetDamageAvg ) } );
			// Stage score: maximum damage x whole 32s of hit points x the level's 100%.
			Assert.Equal( 375 * ( 3500 / 32 ), Get( s, StageEvent.GetStageScore ) );
			// Only one stage has been played, so the total score equals the stage score.
			Assert.Equal( 375 * ( 3500 / 32 ), Get( s, StageEvent.GetScore ) );
			List<string> printed = s.Printed();
			// se_attack2 is the enemy's strike (see the next test); its absence shows the enemy
			// fell before it could hit back.
			Assert.Contains( "play se_damage2", printed );
			Assert.Contains( "play se_kill", printed );
			Assert.DoesNotContain( "play se_attack2", printed );
		}

		[Fact]
		public void DamageIsScaledByTheLevelAndClampedAtZero()
		{
			// Spells worth 0 leave only the level to vary the damage.
			int[] damage = new int[ 3 ];
			for( int level = 0; level < 3; level++ ) {
				Session s = Battle( 0, level, 0, 0 );
				Assert.IsType<TaskScenarioBattleEnd>( s.Task );
				damage[ level ] = Get( s, StageEvent.GetDamageMax );
			}
			// Levels 0, 1, 2 give 150%, 125% and 100% of the 300 base damage.
			Assert.Equal( new[] { 450, 375, 300 }, damage );
		}

		[Fact]
		public void TheEnemyHitsBackAndNoHitPointsLeftIsGameOver()
		{
			// At level 2 with two spell 1s worth 0, the enemy survives the first turn and strikes
			// back.
			Session s = new Session();
			s.Run( x => {
				if( x.Frame == 1 ) {
					x.Core.stageManager.OnEvent( StageEvent.SetStageNo, 0 );
					x.Core.stageManager.OnEvent( StageEvent.SetLevel, 2 );
					x.Core.taskBattle.CharacterInitialize();
					x.Core.taskBattle.SetMagic( 0, 1 );
					x.Core.taskBattle.SetMagic( 0, 1 );
					x.Core.taskBattle.SetEnemy( x.Core );
					// The field is read, changed and written back with SetValue, which keeps the
					// change even if CharacterStatus is a value type and GetValue gave a copy.
					FieldInfo field = typeof( TaskBattle ).GetField( "player", BindingFlags.NonPublic | BindingFlags.Instance );
					CharacterStatus player = (CharacterStatus)field.GetValue( x.Core.taskBattle );
					player.hitPoint = 150;
					field.SetValue( x.Core.taskBattle, player );
					x.Core.random = new Low();
					return x.StartAt( x.Core.taskBattle );
				}
				return x.Task is TaskBattle ? x.Tap() : null;
			} );
			Assert.IsType<TaskGameover>( s.Task );
			Assert.Contains( "play se_attack2", s.Printed() );
			// A 150 hit point player is hit below zero, yet the stored value stops at 0.
			Assert.Equal( 0, Session.Field<CharacterStatus>( s.Core.taskBattle, "player" ).hitPoint );
			// The enemy took 160 of its 300.
			Assert.Equal( 140, Session.Field<CharacterStatus>( s.Core.taskBattle, "enemy" ).hitPoint );
		}

		[Fact]
		public void UsingUpEverySpellIsGameOver()
		{
			// One spell 1 worth 0 at level 2: the spell is spent in turn 1 with the enemy still
			// alive.
			Session s = Battle( 0, 2, 0, 1 );
			Assert.IsType<TaskGameover>( s.Task );
			// 2300 is 200 below the 2500 starting figure, one enemy strike.
			Assert.Equal( 2300, Session.Field<CharacterStatus>( s.Core.taskBattle, "player" ).hitPoint );
			Assert.Equal( 1, Session.Field<int>( s.Core.taskBattle, "turn" ) );
		}

		[Fact]
		public void ElementsCarryOverAndACriticalNeedsTheStrongestElementsLowRollAt150()
		{
			// Loaded gives a session without running frames, so the private methods below are
			// called directly.
			Session s = Session.Loaded();
			TaskBattle battle = s.Core.taskBattle;
			s.Core.random = new Low();
			s.Core.stageManager.OnEvent( StageEvent.SetStageNo, 0 );
			battle.CharacterInitialize();
			battle.SetMagic( 0, 0 );
			battle.SetEnemy( s.Core );
			MethodInfo damage = typeof( TaskBattle ).GetMethod( "GetEnemyDamage", BindingFlags.NonPublic | BindingFlags.Instance );
			MethodInfo critical = typeof( TaskBattle ).GetMethod( "IsCriticalEnemyDamage", BindingFlags.NonPublic | BindingFlags.Instance );
			// Spell 0 at a low roll of 150% counts as critical.
			Assert.True( (bool)critical.Invoke( battle, new object[] { s.Core } ) );
			Assert.Equal( 300, damage.Invoke( battle, new object[] { s.Core } ) );
			// Half of the 200 spring stays and the spell adds 200 again.
			Assert.Equal( 450, damage.Invoke( battle, new object[] { s.Core } ) );

			// Spells 1 and 12 are not critical even at the low roll.
			foreach( int spell in new[] { 1, 12 } ) {
				battle.CharacterInitialize();
				battle.SetMagic( 0, spell );
				battle.SetEnemy( s.Core );
				Assert.False( (bool)critical.Invoke( battle, new object[] { s.Core } ) );
			}
			battle.CharacterInitialize();
			// With no spells set after CharacterInitialize, the damage is 0.
			Assert.Equal( 0, damage.Invoke( battle, new object[] { s.Core } ) );
		}

		/// <summary>
		/// Returns the lines of the result screen's text message; s hands back the session so
		/// callers can check where it went.
		/// </summary>
		static List<string> ResultAfter( int stage, Func<Session, string> then, out Session s )
		{
			s = new Session();
			List<string> tasks = new List<string>();
			s.Run( x => {
				if( x.Frame == 1 ) {
					x.Core.stageManager.OnEvent( StageEvent.SetStageNo, stage );
					// Turn 4 with damages 100 and 300 gives a maximum of 300 and an average of 400
					// / 4 = 100, total over turns rather than over hits.
					x.Core.stageManager.OnEvent( StageEvent.SetTurn, 4 );
					x.Core.stageManager.OnEvent( StageEvent.SetDamage, 100 );
					x.Core.stageManager.OnEvent( StageEvent.SetDamage, 300 );
					x.Core.stageManager.OnEvent( StageEvent.SetHitPoint, 640 );
					// StageEnd comes after the figures so the stage score is made from them: 300 ×
					// 20 whole 32s in 640 is 6000, shown as 4500 at the level in effect.
					x.Core.stageManager.OnEvent( StageEvent.StageEnd, 0 );
					return x.StartAt( x.Core.taskBattleResult );
				}
				if( !( x.Task is TaskBattleResult ) ) return null;
				return then( x );
			} );
			return Session.Field<List<string>>( Session.Field<TextMessage>( s.Core.taskBattleResult, "textMessage" ), "listText" );
		}

		[Fact]
		public void TheResultShowsTheFiguresAndAGoesToTheTitleInTrial()
		{
			Session s;
			// Trial mode is the default, so A leads to the title; during a fade nothing is held.
			List<string> text = ResultAfter( 1, x => x.Fading ? "" : x.Tap(), out s );
			Assert.Equal( new[] { "戦闘結果", "所要ターン数　　　：4", "残りヒットポイント：640", "最大ダメージ　　　：300", "平均ダメージ　　　：100", "ステージスコア　　：4500", "トータルスコア　　：4500" },
				text.FindAll( line => line != "　" ) );
			// The full-width blank lines are dropped before comparing, leaving only the titled
			// figures.
			Assert.IsType<TaskTitle>( s.Task );
			Assert.Equal( new[] { "play bgm_battleresult", "stop bgm_battleresult" }, s.Printed() );
		}

		[Fact]
		public void WithoutTrialTheResultGoesToTheSavePointOrAfterTheSixthStageToTheEnding()
		{
			// Inside this block the game runs as the full version.
			using( new FullVersion() ) {
				Session s;
				List<string> text = ResultAfter( 1, x => x.Tap(), out s );
				Assert.IsType<TaskSavePoint>( s.Task );
				// A, tapped from the first frame, is taken only once every character has typed out.
				Assert.InRange( s.Frame, string.Concat( text ).Length + 2, string.Concat( text ).Length + 64 );
				// Stage number 6 goes to the ending rather than the save point.
				ResultAfter( 6, x => x.Fading ? "" : x.Tap(), out s );
				Assert.IsType<TaskEnding>( s.Task );
			}
		}

		[Fact]
		public void GameOverContinuesWithTheSameStagesPuzzleOrReturnsToTheTitle()
		{
			// A alone takes the first menu item, Down then A the second.
			foreach( string[] keys in new[] { new[] { "A" }, new[] { "Down", "A" } } ) {
				Session s = new Session();
				s.Press( keys );
				s.Run( x => {
					if( x.Frame == 1 ) {
						x.Core.stageManager.OnEvent( StageEvent.SetStageNo, 3 );
						return x.StartAt( x.Core.taskGameover );
					}
					return x.Task is TaskGameover ? x.Keys( y => false ) : null;
				} );
				// The first item continues at the composition, the second returns to the title,
				// and the stage number stays 3 either way.
				Assert.IsType( keys.Length == 1 ? typeof( TaskComposition ) : typeof( TaskTitle ), s.Task );
				Assert.Equal( 3, s.Stage );
				Assert.Equal( "play bgm_gameover", s.Printed()[ 0 ] );
			}
		}
	}
}
