using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MagicComposition;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using TormeBex;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Tests
{
	/// <summary>
	/// Runs the program as Program.Main joins it: a Game1 whose pad lines come from standard
	/// input, one a frame, chosen by a policy that may look at the game; what it prints is kept.
	/// </summary>
	public sealed class Session : TextReader
	{
		public readonly Game1 Game = new Game1();
		public readonly StringWriter Output = new StringWriter();
		public int Frame;
		Func<Session, string> pad;
		int maxFrames;

		public GameCore Core { get { return (GameCore)typeof( Game1 ).GetField( "gameCore", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( Game ); } }
		public TaskBase Task { get { return (TaskBase)typeof( TaskManager ).GetField( "taskCurrent", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( Core.taskManager ); } }
		public bool Fading { get { return Core.taskManager.GetStatus() != TaskManagerStatus.None; } }
		public int Stage { get { return Core.stageManager.OnEvent( StageEvent.GetStageNo, 0 ); } }

		/// <summary>
		/// Runs until the game exits or maxFrames pass; true when the game ended by itself.
		/// </summary>
		public bool Run( Func<Session, string> pad, int maxFrames = 20000 )
		{
			this.pad = pad;
			this.maxFrames = maxFrames;
			TextReader oldIn = Console.In;
			TextWriter oldOut = Console.Out;
			Console.SetIn( this );
			Console.SetOut( Output );
			try {
				Game.Run();
			}
			finally {
				Console.SetIn( oldIn );
				Console.SetOut( oldOut );
			}
			return Frame <= maxFrames;
		}

		public override string ReadLine()
		{
			Frame++;
			return Frame > maxFrames ? null : pad( this );
		}

		/// <summary>
		/// Presses A every other frame: enough to read through any story or message.
		/// </summary>
		public string Tap() { return Frame % 2 == 0 ? "A" : ""; }

		public List<string> Printed() { return new List<string>( Output.ToString().Split( Environment.NewLine, StringSplitOptions.RemoveEmptyEntries ) ); }

		/// <summary>
		/// Pad lines that boot to the title and wait out its fade-in.
		/// </summary>
		public static readonly string[] Boot = { "A", "*130" };
	}

	/// <summary>
	/// A bare host that calls back once a frame, with the pad read from the given lines, for
	/// driving the game's own classes a frame at a time.
	/// </summary>
	public sealed class Frames : Microsoft.Xna.Framework.Game
	{
		Action<int> frame;
		int count;

		public static string Run( string pad, Action<int> frame )
		{
			TextReader oldIn = Console.In;
			TextWriter oldOut = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetIn( new StringReader( pad ) );
			Console.SetOut( output );
			try {
				new Frames { frame = frame }.Run();
			}
			finally {
				Console.SetIn( oldIn );
				Console.SetOut( oldOut );
			}
			return output.ToString();
		}

		protected override void Update( GameTime gameTime ) { frame( count++ ); }
	}

	/// <summary>
	/// Turns trial mode off for one test and back on after it.
	/// </summary>
	public sealed class FullVersion : IDisposable
	{
		public FullVersion() { Guide.SimulateTrialMode = false; }
		public void Dispose() { Guide.SimulateTrialMode = true; }
	}
}
