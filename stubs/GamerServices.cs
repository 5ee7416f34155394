// Stand-in for XNA Framework 3.1 gamer services (sign-in, marketplace, storage selector, guide).
// One gamer is signed in, on PlayerIndex.One. The game always runs in trial mode unless a test
// sets SimulateTrialMode to false; ShowMarketplace only prints "marketplace" and never sells.
// The storage selector completes at once with the storage device of Storage.cs.
using System;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent( Game game ) : base( game ) { }
	}

	public abstract class Gamer
	{
		public static ReadOnlyCollection<SignedInGamer> SignedInGamers { get; } = new ReadOnlyCollection<SignedInGamer>( new SignedInGamer[] { new SignedInGamer() } );
	}

	public class SignedInGamer : Gamer
	{
		public PlayerIndex PlayerIndex { get { return PlayerIndex.One; } }
	}

	public static class Guide
	{
		public static bool IsVisible { get { return false; } }
		public static bool SimulateTrialMode { get; set; } = true;
		public static bool IsTrialMode { get { return SimulateTrialMode; } }

		public static void ShowMarketplace( PlayerIndex player )
		{
			Console.WriteLine( "marketplace" );
		}

		public static IAsyncResult BeginShowStorageDeviceSelector( PlayerIndex player, AsyncCallback callback, object state )
		{
			SelectorResult result = new SelectorResult( state );
			if( callback != null ) callback( result );
			return result;
		}

		public static StorageDevice EndShowStorageDeviceSelector( IAsyncResult result )
		{
			return new StorageDevice();
		}

		class SelectorResult : IAsyncResult
		{
			public SelectorResult( object state ) { AsyncState = state; }
			public object AsyncState { get; private set; }
			public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent( true ); } }
			public bool CompletedSynchronously { get { return true; } }
			public bool IsCompleted { get { return true; } }
		}
	}
}
