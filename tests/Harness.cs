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

		Queue<string> keys = new Queue<string>();

		/// <summary>
		/// Queues presses, each followed by a frame with nothing held.
		/// </summary>
		public Session Press( params string[] buttons )
		{
			foreach( string button in buttons ) {
				keys.Enqueue( button );
				keys.Enqueue( "" );
			}
			return this;
		}

		/// <summary>
		/// The next queued press, or nothing; null (the input ends) once `done` holds.
		/// </summary>
		public string Keys( Func<Session, bool> done )
		{
			if( done( this ) ) return null;
			if( Fading || keys.Count == 0 ) return "";
			return keys.Dequeue();
		}

		/// <summary>
		/// Boots, then plays: the queued presses in menus, the composition solved with spell 0,
		/// A tapped elsewhere; the input ends once `done` holds.
		/// </summary>
		public string Play( Func<Session, bool> done )
		{
			if( Frame == 1 ) return "A";
			if( done( this ) ) return null;
			if( Fading ) return "";
			if( Task is TaskTitle || Task is TaskSavePoint || Task is TaskGameover ) return keys.Count == 0 ? "" : keys.Dequeue();
			if( Task is TaskComposition ) return Compose( 0, true );
			return Tap();
		}

		/// <summary>
		/// Presses A every other frame: enough to read through any story or message.
		/// </summary>
		public string Tap() { return Frame % 2 == 0 ? "A" : ""; }

		public List<string> Printed() { return new List<string>( Output.ToString().Split( Environment.NewLine, StringSplitOptions.RemoveEmptyEntries ) ); }

		public static T Field<T>( object owner, string name )
		{
			return (T)owner.GetType().GetField( name, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( owner );
		}

		/// <summary>
		/// Plays the composition task: keeps the cat (row 0 of the skip question), chooses spell
		/// `spell` and, when `solve`, walks the cat with the left stick to each cell the seeded
		/// scramble changed and presses A there; otherwise presses B until the changes run out.
		/// </summary>
		public string Compose( int spell, bool solve )
		{
			TaskComposition composition = (TaskComposition)Task;
			CompositionStatus status = Field<CompositionStatus>( composition, "status" );
			if( status == CompositionStatus.SkipSelect ) return Tap();
			if( status == CompositionStatus.MagicSelect ) {
				Core.random = new Random( 7 );
				centers = null;
				return Frame % 2 == 0 ? "" : Field<UserInterfaceList>( composition, "uiMagic" ).GetSelect() < spell ? "Down" : "A";
			}
			if( status != CompositionStatus.Composition || Frame % 2 == 0 ) return "";
			if( !solve ) return "B";
			if( centers == null ) centers = Scramble( new Random( 7 ), Core.listMagicData[ Field<int>( composition, "magicId" ) ].shuffleTime );
			Vector3 cursor = Field<Vector3>( composition, "cursor" );
			float dx = ( centers[ 0 ] % 5 - 2 ) * 200 - cursor.X;
			float dz = ( centers[ 0 ] / 5 - 2 ) * 200 - cursor.Z;
			if( Math.Abs( dx ) < 50 && Math.Abs( dz ) < 50 ) {
				centers.RemoveAt( 0 );
				return "A";
			}
			// With the camera unturned, the stick's X moves the cat toward -X and its Y toward +Z.
			return "LeftThumb=" + ( Math.Abs( dx ) < 50 ? 0 : -Math.Sign( dx ) ) + "," + ( Math.Abs( dz ) < 50 ? 0 : Math.Sign( dz ) );
		}

		List<int> centers;

		/// <summary>
		/// The cells the puzzle's scramble turned back, as the composition task draws them.
		/// </summary>
		static List<int> Scramble( Random random, int times )
		{
			List<int> cells = new List<int>();
			int oldX = -1, oldY = -1;
			for( int n = 0; n < times; n++ ) {
				int x, y;
				do x = random.Next( 0, 5 ); while( x == oldX );
				do y = random.Next( 0, 5 ); while( y == oldY );
				oldX = x;
				oldY = y;
				cells.Add( x + y * 5 );
			}
			return cells;
		}

		/// <summary>
		/// Makes the given task the first one run, in place of the boot screen.
		/// </summary>
		public string StartAt( TaskBase task )
		{
			Core.taskManager = new TaskManager( null, null, null, Core, task, 60 );
			return "";
		}

		/// <summary>
		/// A game whose content is loaded and whose first frame has not run.
		/// </summary>
		public static Session Loaded()
		{
			Session s = new Session();
			s.Run( x => null );
			return s;
		}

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
			Console.SetIn( new StringReader( pad ) );
			try {
				return Printed( () => new Frames { frame = frame }.Run() );
			}
			finally {
				Console.SetIn( oldIn );
			}
		}

		protected override void Update( GameTime gameTime ) { frame( count++ ); }

		/// <summary>
		/// What the action prints.
		/// </summary>
		public static string Printed( Action action )
		{
			TextWriter oldOut = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut( output );
			try {
				action();
			}
			finally {
				Console.SetOut( oldOut );
			}
			return output.ToString().Replace( "\r", "" );
		}
	}

	/// <summary>
	/// Points the storage device at a new folder (or, with `broken`, at a file, where no folder
	/// can be made) for one test.
	/// </summary>
	public sealed class Storage : IDisposable
	{
		public readonly string Root = Path.Combine( Path.GetTempPath(), "storage-" + Guid.NewGuid().ToString( "N" ) );

		public Storage( bool broken = false )
		{
			if( broken ) File.WriteAllText( Root, "" );
			Environment.SetEnvironmentVariable( "XNA_STORAGE_ROOT", Root );
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable( "XNA_STORAGE_ROOT", null );
			if( File.Exists( Root ) ) File.Delete( Root );
			if( Directory.Exists( Root ) ) Directory.Delete( Root, true );
		}

		/// <summary>
		/// Saves or loads through the storage selector, as the save point and the title do.
		/// </summary>
		public static SaveLoadResult Save( StageManager stageManager ) { return stageManager.Save( Guide.BeginShowStorageDeviceSelector( PlayerIndex.One, null, null ) ); }
		public static SaveLoadResult Load( StageManager stageManager ) { return stageManager.Load( Guide.BeginShowStorageDeviceSelector( PlayerIndex.One, null, null ) ); }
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
