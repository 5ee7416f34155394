using System;
using System.IO;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		/// <summary>
		/// The start command's path: Program.Main boots, any button opens the title, and choosing
		/// the third row ends the program by itself, with the menu sounds.
		/// </summary>
		[Fact]
		public void BootTitleAndQuitEndTheProgramByItself()
		{
			StringReader pad = new StringReader( "A\n*130\nDown\n\nDown\n\nA\n*100\nleft over\n" );
			StringWriter output = new StringWriter();
			TextReader oldIn = Console.In;
			TextWriter oldOut = Console.Out;
			Console.SetIn( pad );
			Console.SetOut( output );
			try {
				typeof( MagicComposition.Game1 ).Assembly.EntryPoint.Invoke( null, new object[] { new string[ 0 ] } );
			}
			finally {
				Console.SetIn( oldIn );
				Console.SetOut( oldOut );
			}
			Assert.Equal( "left over", pad.ReadToEnd().Trim() );
			Assert.Equal( "play se_system_cancel\nstop se_system_cancel\nplay se_system_cancel\nplay se_system_ok\n", output.ToString().Replace( "\r", "" ) );
		}
	}
}
