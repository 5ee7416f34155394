/*
 * Runs the save point screen as a task: a two-item menu to save and continue or to continue
 * without saving, plus a hidden storage error message. Both elements report through one
 * UserInterfaceBridge to Message. Choosing save hides the menu and opens the system storage device
 * selector, whose completion calls OnSave to save through stageManager. Message and OnSave either
 * set uiCommand to 0 or re-show an element, and the next Update turns uiCommand 0 into a move to
 * the scenario task.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	public class TaskSavePoint : TaskBase
	{
		public InputManager inputManager = new InputManager();
		private AudioManager audioManager = new AudioManager();
		private bool isExit;
		/// <summary>
		/// Kept from Start because Message and OnSave need it and receive no game core parameter.
		/// </summary>
		private GameCore gameCore;
		private int uiCommand = -1;
		private System.Collections.Generic.List<UserInterfaceBase> userinterfaceList = new System.Collections.Generic.List<UserInterfaceBase>();
		private UserInterfaceBridge uiBridge;
		private UserInterfaceList uiList;
		private UserInterfaceText uiStorageError;
		private string stringSaveMenu1 = "セーブして続ける";
		private string stringSaveMenu2 = "セーブしないで続ける";
		private string stringStorageError1 = "ストレージのアクセスに失敗しました";
		private string stringStorageError2 = "サインインしていない場合はサインインしてください";
		public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			this.gameCore = gameCore;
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
			uiList.Put(stringSaveMenu1);
			uiList.Put(stringSaveMenu2);
			userinterfaceList.Add(uiList);
			uiStorageError = new UserInterfaceText();
			uiStorageError.SetOwner(uiBridge);
			// The error text starts hidden and is shown only when saving ends with an exception
			// result.
			uiStorageError.SetStatus(UserInterfaceStatus.None);
			uiStorageError.SetRect(190, 304, 1090, 416);
			uiStorageError.SetTextMode(UserInterfaceText.TextMode.FontDictionary);
			uiStorageError.SetTextAlign(UserInterfaceText.TextAlign.Center);
			uiStorageError.Clear();
			uiStorageError.Put(stringStorageError1);
			uiStorageError.Put(stringStorageError2);
			userinterfaceList.Add(uiStorageError);
			UserInterfaceManager.Active(userinterfaceList, uiList);
			uiCommand = -1;
		}
		public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			audioManager.Stop(soundBank);
			// Cleared because Start adds both elements again on each entry.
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
			// Only the value 0 leads anywhere; it is set either after a completed save or when
			// continuing without saving.
			if ((isExit == false) && (uiCommand != -1) && (uiCommand == 0))
			{
				gameCore.taskManager.SetNextTask(gameCore.taskScenario);
				uiCommand = -1;
				isExit = true;
				return TaskReturnVal.ExitTask;
			}
			UserInterfaceManager.Update(gameTime, graphics, content, soundBank, gameCore, inputManager, userinterfaceList);
			// Only sound effects are queued on this screen; it requests no music.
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
						// The menu is hidden as soon as an item is decided; each path other than a
						// successful save brings it back, either directly or through the error
						// text.
						uiList.SetStatus(UserInterfaceStatus.None);
						if (param2 == 0)
						{
							AsyncCallback callback = new AsyncCallback(OnSave);
							try
							{
								// Opens the storage device selector for the current player, and
								// OnSave runs when it completes; if the call throws, the menu is
								// shown again.
								Guide.BeginShowStorageDeviceSelector(gameCore.currentPlayerIndex, callback, null);
							}
							catch (Exception)
							{
								uiList.SetStatus(UserInterfaceStatus.Show);
							}
						}
						else if (param2 == 1)
						{
							uiCommand = 0;
						}
					}
				}
			}
			else if (userinterface == uiStorageError)
			{
				if (message == UserInterfaceMessage.Command)
				{
					// Dismissing the error text returns to the menu and makes the menu active
					// again.
					uiStorageError.SetStatus(UserInterfaceStatus.None);
					uiList.SetStatus(UserInterfaceStatus.Show);
					UserInterfaceManager.Active(userinterfaceList, uiList);
				}
			}
		}
		private void OnSave(IAsyncResult result)
		{
			// Save receives the selector's IAsyncResult and reports the outcome as a
			// SaveLoadResult.
			SaveLoadResult saveLoadResult = gameCore.stageManager.Save(result);
			switch (saveLoadResult)
			{
				// Complete sets uiCommand so the next Update leaves for the scenario; Cancel and
				// FileNotFound re-show the menu; Exception shows and activates the error text.
				case SaveLoadResult.Complete:
					uiCommand = 0;
					break;
				case SaveLoadResult.Cancel:
					uiList.SetStatus(UserInterfaceStatus.Show);
					UserInterfaceManager.Active(userinterfaceList, uiList);
					break;
				case SaveLoadResult.Exception:
					uiStorageError.SetStatus(UserInterfaceStatus.Show);
					UserInterfaceManager.Active(userinterfaceList, uiStorageError);
					break;
				case SaveLoadResult.FileNotFound:
					uiList.SetStatus(UserInterfaceStatus.Show);
					UserInterfaceManager.Active(userinterfaceList, uiList);
					break;
			}
		}
	}
}
