using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#pragma warning disable

namespace MagicComposition
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        ContentManager content;
        SpriteBatch spriteBatch;
		TormeBex.GameCore gameCore;

        /// <summary>
        /// The engine core is built here and is given the graphics manager and the content manager
        /// it draws with.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager( this );
			content = new ContentManager( this.Services );
            Content.RootDirectory = "Content";

			gameCore = new TormeBex.GameCore( graphics, content, this );
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
			// The core is set up before base.Initialize, which goes on to call LoadContent, so the
			// core exists before its content loads.
			gameCore.Initialize();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

			gameCore.LoadGraphicsContent( true );
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
			gameCore.UnloadGraphicsContent( true );
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
			// The game exits only when the core asks for it; all per-frame logic lives in the
			// core.
			if( gameCore.Update( gameTime ) == TormeBex.GameCoreReturnVal.Exit ) this.Exit();


            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The screen is cleared to black before the core draws each frame.
            GraphicsDevice.Clear(Color.Black);

			gameCore.Draw( gameTime );

            base.Draw(gameTime);
        }

		protected override void OnExiting(object sender, EventArgs args)
		{
			// The core runs its exit handling before the framework finishes shutting down.
			gameCore.OnExiting( sender, args );
			base.OnExiting( sender, args );
		}
	}
}
