/*
 * Task for the instruction screen. Start clears the exit flag and prepares input and audio. It
 * then loads a scenario from gameCore.xmlInstruction and registers textures under names the
 * scenario data refers to. Update advances the scenario each frame unless the system Guide is
 * open. When the scenario terminates, Update schedules the title task and returns ExitTask. Draw
 * clears the screen to black, draws the scenario and, while the task manager is mid-transition,
 * overlays black at the manager's fade level.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;


namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// タスク：説明
	//-----------------------------------------------------------------------------
	public class TaskInstruction : TaskBase
	{
		public InputManager inputManager = new InputManager();
		public AudioManager audioManager = new AudioManager();
		public Scenario scenario = new Scenario();

		/// <summary>
		/// Once set, the scenario is no longer updated, which keeps SetNextTask from being
		/// requested twice during the transition.
		/// </summary>
		bool isExit;

		public void Start( GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			isExit = false;
			inputManager.Initialize( gameCore.currentPlayerIndex );
			audioManager.Initialize();
			scenario.Initialize( gameCore.xmlInstruction );
			// The string keys must match the names used in the instruction XML for the scenario to
			// find these textures.
			scenario.SetTexture( "instruction", gameCore.textureScreenInstruction );
			scenario.SetTexture( "guide1", gameCore.textureScreenGuide1 );
			scenario.SetTexture( "clearstep1", gameCore.textureClearstep1 );
			scenario.SetTexture( "clearstep2", gameCore.textureClearstep2 );
			scenario.SetTexture( "clearstep3", gameCore.textureClearstep3 );
			scenario.SetTexture( "clearstep4", gameCore.textureClearstep4 );
			scenario.SetTexture( "clearstep5", gameCore.textureClearstep5 );
			scenario.SetTexture( "clearstep6", gameCore.textureClearstep6 );
			scenario.SetTexture( "clearstep7", gameCore.textureClearstep7 );
		}

		public void End( GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			// Forces a full garbage collection when the task ends.
			GC.Collect();
		}

		public TaskReturnVal Update( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			inputManager.Update();

			// Input is polled even while the Guide is shown, so its state stays current, but
			// nothing else advances.
			if( Guide.IsVisible )
			{
				return TaskReturnVal.None;
			}

			if( isExit == false )
			{
				ScenarioReturnVal scenarioRetVal = scenario.Update( inputManager, audioManager );
				if( scenarioRetVal == ScenarioReturnVal.Terminate )
				{
					isExit = true;
					gameCore.taskManager.SetNextTask( gameCore.taskTitle );
					// Returns before RequestExecute, so sounds requested by the scenario on this
					// final frame are not played.
					return TaskReturnVal.ExitTask;
				}
			}


			audioManager.RequestExecute( soundBank );

			return TaskReturnVal.None;
		}

		public void Draw(	GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
		{
			gameCore.drawManager.DrawFade( graphics, content, gameCore.effectColor, Color.Black );

			scenario.Draw( gameTime, graphics, content, soundBank, gameCore );

			if( gameCore.taskManager.GetStatus() != TaskManagerStatus.None )
			{
				// The fade parameter is scaled to a byte alpha; for example, 0.5 gives 127 after
				// truncation.
				byte alpha = (byte)( gameCore.taskManager.GetFadeParam() * 255.0f );
				gameCore.drawManager.DrawFade( graphics, content, gameCore.effectColor, new Color( (byte)0, (byte)0, (byte)0, alpha ) );
			}
		}

		public void OnExiting()
		{

		}
	}
}
