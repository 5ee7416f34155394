/*
 * Runs the game-over screen as a task with a two-item menu and its music. The menu reports events
 * through a UserInterfaceBridge to Message, which queues sound effects and records the chosen
 * index in uiCommand. The next Update reads uiCommand, selects the next task and returns ExitTask.
 * Menu input and drawing go through UserInterfaceManager over userinterfaceList, which End clears.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	public class TaskGameover : TaskBase
	{
		public InputManager inputManager = new InputManager();
		public AudioManager audioManager = new AudioManager();
		private bool isExit;
		/// <summary>
		/// -1 means no choice yet; 0 and 1 are the menu indices, in the order the items are put.
		/// </summary>
		private int uiCommand = -1;
		private System.Collections.Generic.List<UserInterfaceBase> userinterfaceList = new System.Collections.Generic.List<UserInterfaceBase>();
		private UserInterfaceBridge uiBridge;
		private UserInterfaceList uiList;
		private string stringMenu1 = "コンティニュー";
		private string stringMenu2 = "タイトルに戻る";
		public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			isExit = false;
			inputManager.Initialize(gameCore.currentPlayerIndex);
			audioManager.Initialize();
			uiBridge = new UserInterfaceBridge(new UserInterfaceBridge.MessageBridge(Message));
			uiList = new UserInterfaceList();
			uiList.SetOwner(uiBridge);
			uiList.SetStatus(UserInterfaceStatus.Show);
			uiList.SetRect(440, 304, 840, 416);
			uiList.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
			uiList.Clear();
			uiList.Put(stringMenu1);
			uiList.Put(stringMenu2);
			userinterfaceList.Add(uiList);
			UserInterfaceManager.Active(userinterfaceList, uiList);
			uiCommand = -1;

			this.audioManager.RequestPlay("bgm_gameover");
		}
		public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			audioManager.Stop(soundBank);
			// Cleared because Start adds uiList again on each entry; without this, old elements
			// would pile up across visits.
			userinterfaceList.Clear();
			GC.Collect();
		}
		public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			inputManager.Update();
			if (Guide.IsVisible)
			{
				return TaskReturnVal.None;
			}
			// A choice recorded by Message is acted on here, in the next Update; isExit keeps it
			// from repeating while TaskManager keeps calling Update during the fade-out.
			if ((isExit == false) && (uiCommand != -1))
			{
				// Index 0 continues to the composition task, and 1 returns to the title.
				if (uiCommand == 0)
				{
					gameCore.taskManager.SetNextTask(gameCore.taskComposition);
				}
				else if (uiCommand == 1)
				{
					gameCore.taskManager.SetNextTask(gameCore.taskTitle);
				}
				uiCommand = -1;
				isExit = true;
				return TaskReturnVal.ExitTask;
			}
			UserInterfaceManager.Update(gameTime, graphics, content, soundBank, gameCore, inputManager, userinterfaceList);
			// Sound effects queued by Message during the UI update have wait 0, so they play in
			// this same frame.
			audioManager.RequestExecute(soundBank);
			return TaskReturnVal.None;
		}
		public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureBattleResult, 0, 0, 1280, 720, 0, 0, 1024, 1024, Color.White, SpriteAttribute.None);
			UserInterfaceManager.Draw(gameTime, graphics, content, soundBank, gameCore, userinterfaceList);
			if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
			{
				byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255);
				gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color((byte)0, (byte)0, (byte)0, alpha));
			}
		}
		public void OnExiting()
		{
		}
		private void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
		{
			// Decide maps to the OK effect and cancel to the cancel effect; cursor moves also use
			// the cancel effect.
			if (message == UserInterfaceMessage.Sound)
			{
				if (param1 == (int)UserInterfaceSoundParam.Decide)
				{
					if (param2 == (int)UserInterfaceSoundDecideParam.Decide)
					{
						audioManager.RequestPlay("se_system_ok");
					}
					else if (param2 == (int)UserInterfaceSoundDecideParam.Cancel)
					{
						audioManager.RequestPlay("se_system_cancel");
					}
				}
				else if (param1 == (int)UserInterfaceSoundParam.Cursor)
				{
					if (param2 == (int)UserInterfaceSoundCursorParam.Decide)
					{
						audioManager.RequestPlay("se_system_ok");
					}
					else if (param2 == (int)UserInterfaceSoundCursorParam.Cancel)
					{
						audioManager.RequestPlay("se_system_cancel");
					}
					else if (param2 == (int)UserInterfaceSoundCursorParam.Move)
					{
						audioManager.RequestPlay("se_system_cancel");
					}
				}
			}
			else if (userinterface == uiList)
			{
				if (message == UserInterfaceMessage.Command)
				{
					if (param1 == (int)UserInterfaceList.Command.Decide)
					{
						// param2 is the chosen item index, matching the order of the Put calls in
						// Start.
						uiCommand = param2;
						uiList.SetStatus(UserInterfaceStatus.None);
					}
				}
			}
		}
	}
}
