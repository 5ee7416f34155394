/*
 * Checks StageManager's per-stage and running scores, the readers for comma-separated spell and
 * stage rows, the counts in the shipped data and ImageMotion's track timing. The shipped-data test
 * loads content through Session.Loaded. Every other test drives the game's classes directly, with
 * no game loop.
 */
using System;
using System.Collections.Generic;
using TormeBex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The stage score, the spell and stage rows, and the cut-in track timing that the puzzle and
	/// the battle rest on.
	/// </summary>
	public class DataRuleTests
	{
		[Fact]
		public void TheStageScoreCountsMaximumDamageWholeStepsOfHitPointsAndTheLevel()
		{
			int[] score = new int[ 4 ];
			StageManager stage = new StageManager();
			for( int level = 0; level < 4; level++ ) {
				// Resetting at the top of each pass clears the stage counters, so the maximum and
				// the average come only from this pass's three hits.
				stage.OnEvent( StageEvent.ResetStageData, 0 );
				stage.OnEvent( StageEvent.SetLevel, level );
				stage.OnEvent( StageEvent.SetDamage, 50 );
				stage.OnEvent( StageEvent.SetDamage, 200 );
				stage.OnEvent( StageEvent.SetDamage, 80 );
				stage.OnEvent( StageEvent.SetTurn, 3 );
				stage.OnEvent( StageEvent.SetHitPoint, 95 );
				stage.OnEvent( StageEvent.StageEnd, 0 );
				score[ level ] = stage.OnEvent( StageEvent.GetStageScore, 0 );
				Assert.Equal( 200, stage.OnEvent( StageEvent.GetDamageMax, 0 ) );
				// The average is the mean of the three hits: (50 + 200 + 80) / 3 = 110.
				Assert.Equal( 110, stage.OnEvent( StageEvent.GetDamageAvg, 0 ) );
			}
			// The same play scores 300, 400 and 800 at levels 0 to 2, and nothing at level 3.
			Assert.Equal( new[] { 300, 400, 800, 0 }, score );
			// GetScore keeps a running total that ResetStageData does not clear: 300 + 400 + 800 +
			// 0 = 1500.
			Assert.Equal( 1500, stage.OnEvent( StageEvent.GetScore, 0 ) );
			stage.OnEvent( StageEvent.ResetStageData, 0 );
			// With no damage recorded, the average reads 0 rather than failing.
			Assert.Equal( 0, stage.OnEvent( StageEvent.GetDamageAvg, 0 ) );
		}

		[Fact]
		public void SpellAndStageRowsAreReadFieldByField()
		{
			// A spell row is the name, the shuffle time, four attack values, four interfere values
			// and then 25 pattern cells, the last of which is 4 here.
			MagicData magic = MagicData.CreateData( new List<string> { "x,3,1,2,3,4,5,6,7,8,0,1,2,3,4,0,1,2,3,4,0,1,2,3,4,0,1,2,3,4,0,1,2,3,4" } )[ 0 ];
			Assert.Equal( "x", magic.name );
			Assert.Equal( 3, magic.shuffleTime );
			Assert.Equal( new[] { 1, 2, 3, 4 }, magic.attack );
			Assert.Equal( new[] { 5, 6, 7, 8 }, magic.interfere );
			Assert.Equal( 4, magic.pattern[ 24 ] );
			// A stage row is days, enemy name, hit points, low attack and high attack, then four
			// low-high damage pairs that are split into two arrays.
			StageData stage = StageData.CreateData( new List<string> { "2,y,300,10,20,1,2,3,4,5,6,7,8" } )[ 0 ];
			Assert.Equal( new object[] { 2, "y", 300, 10, 20 }, new object[] { stage.days, stage.enemyName, stage.enemyHitPoint, stage.enemyAttackLow, stage.enemyAttackHigh } );
			Assert.Equal( new[] { 1, 3, 5, 7 }, stage.enemyDamageLow );
			Assert.Equal( new[] { 2, 4, 6, 8 }, stage.enemyDamageHigh );
			// A row that is short of fields throws instead of reading defaults.
			Assert.Throws<IndexOutOfRangeException>( () => StageData.CreateData( new List<string> { "2,y,300" } ) );
		}

		[Fact]
		public void ShippedDataOffersFifteenSpellsAndSixStages()
		{
			Session s = Session.Loaded();
			Assert.True( s.Core.listMagicData.Count >= 15 );
			Assert.Equal( 6, s.Core.listStageData.Count );
			s.Core.listMagicData.ForEach( magic => Assert.All( magic.pattern, cell => Assert.InRange( cell, 0, 4 ) ) );
		}

		[Fact]
		public void ACutInTrackWaitsThenRunsItsFramesAndTheTrackPoolHoldsEight()
		{
			ImageMotion motion = new ImageMotion();
			motion.Initialize();
			motion.SetTrack( 0, 0, 1, 1, 0, 0, 1, 1, 0, 0, 1, 1, 0, 0, 1, 1, ImageMotionCurve.Sin, 2, 3, false, false, null );
			int updates = 0;
			while( motion.IsMotion() ) {
				motion.Update( null );
				updates++;
			}
			// Two frames of wait, three of motion, and the update that finds it done.
			Assert.Equal( 6, updates );
			// These are nine tracks with no wait and 0 to 8 frames. If only the first eight get a
			// slot, the longest runs 7 frames, and the update that finds all of them done makes 8.
			for( int i = 0; i < 9; i++ ) motion.SetTrack( 0, 0, 1, 1, 0, 0, 1, 1, 0, 0, 1, 1, 0, 0, 1, 1, ImageMotionCurve.Linear, 0, i, false, false, null );
			updates = 0;
			while( motion.IsMotion() ) {
				motion.Update( null );
				updates++;
			}
			Assert.Equal( 8, updates );
		}
	}
}
