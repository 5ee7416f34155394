// Stand-in for XNA Framework 3.1 audio (XACT): reads no file and plays nothing; a cue prints
// "play NAME" when played and "stop NAME" when stopped, one line each, so a run can be heard in text.
using System;

namespace Microsoft.Xna.Framework.Audio
{
	public enum AudioStopOptions { Immediate }

	public class AudioEngine : IDisposable
	{
		public AudioEngine( string settingsFile ) { }
		public void Update() { }
		public void Dispose() { }
	}

	public class WaveBank : IDisposable
	{
		public WaveBank( AudioEngine audioEngine, string nonStreamingWaveBankFilename ) { }
		public WaveBank( AudioEngine audioEngine, string streamingWaveBankFilename, int offset, short packetsize ) { }
		public void Dispose() { }
	}

	public class SoundBank : IDisposable
	{
		public SoundBank( AudioEngine audioEngine, string filename ) { }
		public Cue GetCue( string name ) { return new Cue( name ); }
		public void Dispose() { }
	}

	public class Cue
	{
		string name;

		internal Cue( string name ) { this.name = name; }
		public void Play() { Console.WriteLine( "play " + name ); }
		public void Stop( AudioStopOptions options ) { Console.WriteLine( "stop " + name ); }
	}
}
