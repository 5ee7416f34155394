// Stand-in for the XNA Framework 3.1 game host: the members the game calls. Run() creates the
// device, initializes, then runs one Update and one Draw per frame of pad input (see Input.cs)
// until Exit() is called or the input ends. No window is opened and nothing is rendered.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
	public class GameTime
	{
	}

	public interface IGameComponent
	{
		void Initialize();
	}

	public class GameComponent : IGameComponent
	{
		public GameComponent( Game game ) { }
		public virtual void Initialize() { }
	}

	public class GameComponentCollection : Collection<IGameComponent>
	{
	}

	public class GameServiceContainer : IServiceProvider
	{
		/// <summary>
		/// This stub always gives null, whereas XNA's GameServiceContainer returns the service
		/// registered with AddService for the type.
		/// </summary>
		public object GetService( Type serviceType ) { return null; }
	}

	public class Game : IDisposable
	{
		internal GraphicsDeviceManager graphicsDeviceManager;
		bool exitRequested;

		public Game()
		{
			Services = new GameServiceContainer();
			Components = new GameComponentCollection();
			Content = new ContentManager( Services );
		}

		public GameServiceContainer Services { get; private set; }
		public GameComponentCollection Components { get; private set; }
		public ContentManager Content { get; private set; }
		public bool IsFixedTimeStep { get; set; }
		public GraphicsDevice GraphicsDevice { get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; } }

		public void Run()
		{
			GamePad.Reset();
			if( graphicsDeviceManager != null ) graphicsDeviceManager.CreateDevice();
			Initialize();
			GameTime gameTime = new GameTime();
			while( !exitRequested && GamePad.NextFrame() ) {
				Update( gameTime );
				if( exitRequested ) break;
				Draw( gameTime );
			}
			OnExiting( this, EventArgs.Empty );
			UnloadContent();
		}

		public void Exit() { exitRequested = true; }

		protected virtual void Initialize()
		{
			foreach( IGameComponent component in Components ) component.Initialize();
			LoadContent();
		}

		protected virtual void LoadContent() { }
		protected virtual void UnloadContent() { }
		protected virtual void Update( GameTime gameTime ) { }
		protected virtual void Draw( GameTime gameTime ) { }
		protected virtual void OnExiting( object sender, EventArgs args ) { }
		public void Dispose() { }
	}

	public class GraphicsDeviceInformation
	{
		public GraphicsAdapter Adapter { get; internal set; }
		public PresentationParameters PresentationParameters { get; internal set; }
	}

	public class PreparingDeviceSettingsEventArgs : EventArgs
	{
		public GraphicsDeviceInformation GraphicsDeviceInformation { get; internal set; }
	}

	public class GraphicsDeviceManager
	{
		public GraphicsDeviceManager( Game game ) { game.graphicsDeviceManager = this; }

		public bool SynchronizeWithVerticalRetrace { get; set; }
		public ShaderProfile MinimumVertexShaderProfile { get; set; }
		public ShaderProfile MinimumPixelShaderProfile { get; set; }
		public int PreferredBackBufferWidth { get; set; }
		public int PreferredBackBufferHeight { get; set; }
		public GraphicsDevice GraphicsDevice { get; private set; }
		public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

		internal void CreateDevice()
		{
			GraphicsDeviceInformation information = new GraphicsDeviceInformation();
			information.Adapter = new GraphicsAdapter();
			information.PresentationParameters = new PresentationParameters();
			if( PreparingDeviceSettings != null ) {
				PreparingDeviceSettingsEventArgs e = new PreparingDeviceSettingsEventArgs();
				e.GraphicsDeviceInformation = information;
				PreparingDeviceSettings( this, e );
			}
			// Any changes a PreparingDeviceSettings handler makes to the presentation parameters
			// are ignored here, whereas XNA creates the device with them.
			GraphicsDevice = new GraphicsDevice();
		}
	}
}
