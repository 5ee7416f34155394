/*
 * Checks the frame-by-frame rules under the title and story scenes. These cover TaskManager's
 * fades and task switches, InputManager's edges, AudioManager's delayed and pooled requests, the
 * Scenario script commands, TextMessage, FontDictionary and StageManager's new-game reset. Most
 * tests drive one class with a stub or with null arguments. The script tests run a Scenario
 * through Frames.Run and read its private state after each frame.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using TormeBex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The rules under the title and the story scenes: task switching, input edges, audio requests, the story
	/// script commands, typed messages, the font dictionary and the new-game reset.
	/// </summary>
	public class SceneRuleTests
	{
		/// <summary>
		/// A stub task that records Start and End and returns, once, whatever exit value the test
		/// set.
		/// </summary>
		class Task : TaskBase
		{
			public TaskReturnVal next = TaskReturnVal.None;
			public List<string> calls = new List<string>();
			public void Start( GraphicsDeviceManager graphics, Microsoft.Xna.Framework.Content.ContentManager content, SoundBank soundBank, GameCore gameCore ) { calls.Add( "start" ); }
			public void End( GraphicsDeviceManager graphics, Microsoft.Xna.Framework.Content.ContentManager content, SoundBank soundBank, GameCore gameCore ) { calls.Add( "end" ); }
			/// <summary>
			/// next is cleared after it is returned, so each value set reaches the manager on one
			/// update only.
			/// </summary>
			public TaskReturnVal Update( GameTime gameTime, GraphicsDeviceManager graphics, Microsoft.Xna.Framework.Content.ContentManager content, SoundBank soundBank, GameCore gameCore ) { TaskReturnVal r = next; next = TaskReturnVal.None; return r; }
			public void Draw( GameTime gameTime, GraphicsDeviceManager graphics, Microsoft.Xna.Framework.Content.ContentManager content, SoundBank soundBank, GameCore gameCore ) { }
			public void OnExiting() { }
		}

		/// <summary>
		/// Passes nulls for the graphics, content, sound bank and core, which the stub never reads.
		/// </summary>
		static TaskManagerReturnVal Step( TaskManager taskManager ) { return taskManager.Update( null, null, null, null, null ); }

		[Fact]
		public void TaskManagerFadesInRunsAndFadesOutIntoTheNextTask()
		{
			Task first = new Task(), second = new Task();
			// The constructor starts the first task at once, fully dark, with a four-frame fade.
			TaskManager taskManager = new TaskManager( null, null, null, null, first, 4 );
			Assert.Equal( new[] { "start" }, first.calls );
			Assert.Equal( 1.0f, taskManager.GetFadeParam() );
			// Four updates still leave the manager fading in, and the fifth ends the fade at 0, so
			// a fade of n frames spans n + 1 updates.
			for( int i = 0; i < 4; i++ ) Step( taskManager );
			Assert.Equal( TaskManagerStatus.FadeIn, taskManager.GetStatus() );
			Step( taskManager );
			Assert.Equal( TaskManagerStatus.None, taskManager.GetStatus() );
			Assert.Equal( 0.0f, taskManager.GetFadeParam() );

			taskManager.SetNextTask( second );
			// The exit starts a fade-out at 1/4 = 0.25. The next task starts only when that
			// fade-out is done.
			first.next = TaskReturnVal.ExitTask;
			Step( taskManager );
			Assert.Equal( TaskManagerStatus.FadeOut, taskManager.GetStatus() );
			Assert.Equal( 0.25f, taskManager.GetFadeParam() );
			for( int i = 0; i < 3; i++ ) Step( taskManager );
			Assert.Empty( second.calls );
			// On the fourth fade-out update the first task ends, the second starts and a new
			// fade-in begins.
			Step( taskManager );
			Assert.Equal( new[] { "start", "end" }, first.calls );
			Assert.Equal( new[] { "start" }, second.calls );
			Assert.Equal( TaskManagerStatus.FadeIn, taskManager.GetStatus() );
		}

		[Fact]
		public void AnExitDuringTheFadeInFadesOutFromTheSameDarknessAndANullTaskEndsTheApp()
		{
			Task first = new Task();
			TaskManager taskManager = new TaskManager( null, null, null, null, first, 10 );
			Step( taskManager );
			Step( taskManager );
			Step( taskManager );
			// Three updates of a ten-frame fade-in leave 1 − 3/10 = 0.7.
			Assert.Equal( 0.7f, taskManager.GetFadeParam(), 3 );
			first.next = TaskReturnVal.ExitTask;
			// An exit during the fade-in keeps counting from the same darkness, 0.8, instead of
			// starting over at 0.
			Step( taskManager );
			Assert.Equal( 0.8f, taskManager.GetFadeParam(), 3 );
			Step( taskManager );
			Assert.Equal( TaskManagerStatus.FadeOut, taskManager.GetStatus() );
			Step( taskManager );
			Step( taskManager );
			Assert.Equal( new[] { "start", "end" }, first.calls );
			// With no next task set, the update after the first task ends returns Exit.
			Assert.Equal( TaskManagerReturnVal.Exit, Step( taskManager ) );
		}

		[Fact]
		public void InputManagerFindsPressesAndReleasesAndTheStickThreshold()
		{
			InputManager input = new InputManager();
			input.Initialize( PlayerIndex.One );
			List<string> seen = new List<string>();
			// Each line is one frame of space-separated buttons, with LeftThumb taking x,y. The
			// values read pressed/down/up. A is 16 and X is 64, so A X gives 80 with only X newly
			// down. A stick at 0.05 is ignored, 0.1 gives 10, and -0.5,0.5 gives 5.
			Frames.Run( "A\nA X\nX\nLeftThumb=0.05,-0.05 RightTrigger\nLeftThumb=0.1,-0.1\nLeftThumb=-0.5,0.5\n", frame => {
				input.Update();
				seen.Add( input.GetStatePressed() + "/" + input.GetStateDown() + "/" + input.GetStateUp() );
			} );
			Assert.Equal( new[] { "16/16/0", "80/64/0", "64/0/16", "512/512/64", "10/10/512", "5/5/10" }, seen );
		}

		[Fact]
		public void AudioRequestsWaitTheirFramesAreNotDoubledAndComeFromAPool()
		{
			AudioManager audio = new AudioManager();
			SoundBank soundBank = new SoundBank( null, "" );
			audio.Initialize();
			string printed = Frames.Printed( () => {
				// The duplicate se request is dropped. The output shows se at the first execution,
				// bgm at the second and the stop of se at the third. The direct Play then stops
				// the playing bgm and starts it again.
				audio.RequestPlay( "bgm", 2 );
				audio.RequestPlay( "se" );
				audio.RequestPlay( "se" );
				audio.RequestExecute( soundBank );
				audio.RequestStop( "se", 1 );
				audio.RequestExecute( soundBank );
				audio.RequestExecute( soundBank );
				audio.Play( soundBank, "bgm" );
			} );
			Assert.Equal( "play se\nplay bgm\nstop se\nstop bgm\nplay bgm\n", printed );

			// The pool holds 64 requests between two executions; the rest are dropped.
			audio = new AudioManager();
			audio.Initialize();
			printed = Frames.Printed( () => {
				// Only se0 to se63 find a slot. After the execution the pool is free again for the
				// next request.
				for( int i = 0; i < 70; i++ ) audio.RequestPlay( "se" + i );
				audio.RequestExecute( soundBank );
				audio.RequestPlay( "again" );
				audio.RequestExecute( soundBank );
			} );
			Assert.Contains( "play se63\n", printed );
			Assert.DoesNotContain( "play se64\n", printed );
			Assert.EndsWith( "play again\n", printed );

			// A request already queued goes back to the pool.
			audio = new AudioManager();
			audio.Initialize();
			printed = Frames.Printed( () => {
				for( int i = 0; i < 70; i++ ) {
					// Repeating a request that is already queued takes no new slot, so "again"
					// still fits after 140 calls. The delayed stop is not printed at this single
					// execution.
					audio.RequestPlay( "se" );
					audio.RequestStop( "se", 1 );
				}
				audio.RequestPlay( "again" );
				audio.RequestExecute( soundBank );
			} );
			Assert.Equal( "play se\nplay again\n", printed );
		}

		/// <summary>
		/// Runs a script a frame at a time with the pad lines given; returns the scenario's state
		/// name after each frame and what it played.
		/// </summary>
		static List<string> RunScript( string pad, out string printed, Func<string, string, bool> expansion, params string[] script )
		{
			Scenario scenario = new Scenario();
			scenario.Initialize( new List<string>( script ) );
			// A null callback leaves the script without an expansion handler.
			scenario.SetExpansionCommand( expansion == null ? null : new Scenario.ScenarioExpansionCommand( expansion ) );
			InputManager input = new InputManager();
			input.Initialize( PlayerIndex.One );
			AudioManager audio = new AudioManager();
			audio.Initialize();
			List<string> states = new List<string>();
			printed = Frames.Run( pad, frame => {
				input.Update();
				ScenarioReturnVal result = scenario.Update( input, audio );
				// Executing the audio requests every frame prints them into the captured output.
				audio.RequestExecute( new SoundBank( null, "" ) );
				ScenarioImage[] image = Session.Field<ScenarioImage[]>( scenario, "image" );
				// Each frame is recorded as the status, the first image layer's status and its
				// picture name, or as end once Update returns Terminate.
				states.Add( result == ScenarioReturnVal.Terminate ? "end" : Session.Field<ScenarioStatus>( scenario, "status" ) + " " + image[ 0 ].status + " " + image[ 0 ].name );
			} ).Replace( "\r", "" );
			return states;
		}

		static int Count( List<string> states, string state ) { return states.FindAll( s => s == state ).Count; }

		[Fact]
		public void ImagesFadeInAndOutAndAreReplacedOnTheirLayer()
		{
			string printed;
			List<string> states = RunScript( new string( '\n', 100 ), out printed, null,
				"image,a,0,0,0,10,10", "image,a,0,0,0,10,10", "image,b,0,0,0,10,10", "waittime,0" );
			// The same picture again is passed over; another one fades the first out, then in.
			Assert.Equal( 30, Count( states, "Image Fadein a" ) );
			Assert.Equal( 30, Count( states, "Image Fadeout a" ) );
			Assert.Equal( 30, Count( states, "Image Fadein b" ) );
			// The three 30-frame fades take 90 frames, and end is reported at index 91.
			Assert.Equal( 91, states.IndexOf( "end" ) );
		}

		[Fact]
		public void TextTypesOutAndASkipsItThenWaitsHoldTheScript()
		{
			string printed;
			// textend,20 holds the script for 20 frames once the text is out, and waittime,5 holds
			// it for five, with end at index 27.
			List<string> states = RunScript( new string( '\n', 50 ), out printed, null, "textbegin", "text,abc", "textend,20", "waittime,5" );
			Assert.Equal( 20, Count( states, "Text None null" ) );
			Assert.Equal( 5, Count( states, "Waittime None null" ) );
			Assert.Equal( 27, states.IndexOf( "end" ) );

			// An A while the text types skips past textend without waiting it out, and
			// waitkeypress then holds until the next A.
			states = RunScript( "\n\nA\n\n\nA\n\n", out printed, null, "textbegin", "text,abc", "textend,20", "waitkeypress" );
			Assert.Equal( new[] { "Text None null", "Text None null", "Command None null", "Waitkeypress None null", "Waitkeypress None null", "Command None null", "end" }, states.GetRange( 0, 7 ) );
		}

		[Fact]
		public void MusicAndVoicesChangeAndStopAndConsecutiveVoicesCount()
		{
			string printed;
			// All of these lines run in one frame. m1, named twice, plays once and m2 replaces it.
			// setconsecutivevoice sets the prefix c_ and the number 9, so each consecutivevoice
			// plays the next number in four digits.
			RunScript( "\n\n\n", out printed, null,
				"bgm,m1", "bgm,m1", "bgm,m2", "voice,v1", "setconsecutivevoice,2,c_,9", "consecutivevoice,2", "consecutivevoice,2", "se,s", "voice,null", "bgm,null" );
			// One frame's requests: the plays, then the stops.
			Assert.Equal( "play m1\nplay m2\nplay v1\nplay c_0009\nplay c_0010\nplay s\nstop m1\nstop v1\nstop c_0009\nstop c_0010\nstop m2\n", printed );

			// A stopped track named again plays again; blank and unknown lines are passed over.
			RunScript( "\n\n\n\n", out printed, null, "bgm,m1", "bgm,null", "", "bgmm,m2", "waittime,1", "bgm,m1" );
			Assert.Equal( "play m1\nstop m1\nplay m1\n", printed );
		}

		[Fact]
		public void TrialendStopsTheScriptOnlyInTrialMode()
		{
			string printed;
			// In trial mode, the default, trialend ends the script on the first frame and the se
			// after it never runs.
			Assert.Equal( "end", RunScript( "\n", out printed, null, "trialend", "se,after" )[ 0 ] );
			Assert.Equal( "", printed );
			using( new FullVersion() ) {
				RunScript( "\n", out printed, null, "trialend", "se,after" );
				Assert.Equal( "play after\n", printed );
			}
		}

		[Fact]
		public void AnExpansionCommandHoldsTheScriptUntilItCompletes()
		{
			string printed;
			int calls = 0;
			// The callback returns true on its fourth call, so the script holds for three frames
			// and ends on the fourth.
			List<string> states = RunScript( new string( '\n', 10 ), out printed, ( command, param ) => command == "fade" && param == "in" && ++calls == 4, "expansioncommand,fade,in" );
			Assert.Equal( 4, calls );
			Assert.Equal( new[] { "ExpansionCommand None null", "ExpansionCommand None null", "ExpansionCommand None null", "end" }, states.GetRange( 0, 4 ) );

			// The story tasks hold the script through their 60-frame background fade.
			MethodInfo background = typeof( TaskScenario ).GetMethod( "ScenarioExpansionCommand", BindingFlags.NonPublic | BindingFlags.Instance );
			TaskScenario task = new TaskScenario();
			int held = 0;
			while( !(bool)background.Invoke( task, new object[] { "background3d", "off" } ) ) held++;
			// background3d,off returns false for 61 calls before it reports done.
			Assert.Equal( 61, held );
		}

		[Fact]
		public void MessagesRevealOneCharacterAFrameAndUnknownGlyphsAreSkipped()
		{
			TextMessage message = new TextMessage();
			// Put appends, and one Update reveals one character, so "abc" is complete after the
			// third Update.
			message.Put( "ab" );
			message.Put( "c" );
			message.Update( null );
			message.Update( null );
			Assert.False( message.IsDisplayAll() );
			message.Update( null );
			Assert.True( message.IsDisplayAll() );

			// A dictionary value is the texture id, u and v, separated by commas.
			FontDictionary font = new FontDictionary( new Dictionary<string, string> { { "a", "2,64,96" } } );
			FontDictionaryData data;
			font.GetFontDictionaryData( "a", out data );
			Assert.Equal( new[] { 2, 64, 96 }, new[] { data.textureID, data.textureU, data.textureV } );
			// A glyph missing from the dictionary gives id -1 with u and v at 0.
			font.GetFontDictionaryData( "z", out data );
			Assert.Equal( new[] { -1, 0, 0 }, new[] { data.textureID, data.textureU, data.textureV } );
		}

		[Fact]
		public void ANewGameClearsStageScoreAndCountersButKeepsTheLevel()
		{
			StageManager stage = new StageManager();
			stage.OnEvent( StageEvent.SetLevel, 2 );
			stage.OnEvent( StageEvent.SetStageNo, 3 );
			stage.OnEvent( StageEvent.SetDamage, 100 );
			stage.OnEvent( StageEvent.SetHitPoint, 320 );
			stage.OnEvent( StageEvent.StageEnd, 0 );
			// Level 2 with 100 damage and 320 hit points gives a running score of 2000.
			Assert.Equal( 2000, stage.OnEvent( StageEvent.GetScore, 0 ) );
			// Initialize clears the score, the stage number and the counters, but keeps the level.
			stage.OnEvent( StageEvent.Initialize, 0 );
			foreach( StageEvent get in new[] { StageEvent.GetScore, StageEvent.GetStageNo, StageEvent.GetDamageMax, StageEvent.GetHitPoint, StageEvent.GetStageScore } )
				Assert.Equal( 0, stage.OnEvent( get, 0 ) );
			Assert.Equal( 2, stage.OnEvent( StageEvent.GetLevel, 0 ) );
		}
	}
}
