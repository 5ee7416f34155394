/*
 * Runs the battle result screen as a task. Start fills a TextMessage with labelled stage
 * statistics fetched through stageManager events and queues the result music. Update advances the
 * text; once all of it is shown and A is pressed, it picks the next task and returns ExitTask.
 * Draw renders the background, the text and the fade overlay driven by the task manager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	public class TaskBattleResult : TaskBase
	{
		public InputManager inputManager = new InputManager();
		private AudioManager audioManager = new AudioManager();
		private bool isExit;
		private TextMessage textMessage;
		private string stringBattleResult1 = "戦闘結果";
		private string stringBattleResult2 = "所要ターン数　　　：";
		private string stringBattleResult3 = "残りヒットポイント：";
		private string stringBattleResult4 = "最大ダメージ　　　：";
		private string stringBattleResult5 = "平均ダメージ　　　：";
		private string stringBattleResult6 = "ステージスコア　　：";
		private string stringBattleResult7 = "トータルスコア　　：";
		public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			isExit = false;
			inputManager.Initialize(gameCore.currentPlayerIndex);
			audioManager.Initialize();
			textMessage = new TextMessage();
			textMessage.Put(stringBattleResult1);
			// Lines of a full-width space act as blank spacers between the statistics.
			textMessage.Put("　");
			textMessage.Put("　");
			textMessage.Put(stringBattleResult2 + gameCore.stageManager.OnEvent(StageEvent.GetTurn, 0));
			textMessage.Put("　");
			textMessage.Put(stringBattleResult3 + gameCore.stageManager.OnEvent(StageEvent.GetHitPoint, 0));
			textMessage.Put("　");
			textMessage.Put(stringBattleResult4 + gameCore.stageManager.OnEvent(StageEvent.GetDamageMax, 0));
			textMessage.Put("　");
			textMessage.Put(stringBattleResult5 + gameCore.stageManager.OnEvent(StageEvent.GetDamageAvg, 0));
			textMessage.Put("　");
			textMessage.Put("　");
			textMessage.Put(stringBattleResult6 + gameCore.stageManager.OnEvent(StageEvent.GetStageScore, 0));
			textMessage.Put("　");
			textMessage.Put(stringBattleResult7 + gameCore.stageManager.OnEvent(StageEvent.GetScore, 0));
			audioManager.RequestPlay("bgm_battleresult");
		}
		public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			audioManager.Stop(soundBank);
			GC.Collect();
		}
		public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			inputManager.Update();
			// While the system guide is open, only the input state is refreshed and nothing else
			// advances.
			if (Guide.IsVisible)
			{
				return TaskReturnVal.None;
			}
			textMessage.Update(gameCore);
			// isExit blocks a second exit, because TaskManager keeps calling Update during the
			// fade-out and a repeated ExitTask would restart the fade.
			if ((isExit == false) && (textMessage.IsDisplayAll() == true) && (inputManager.GetStateDown(InputButton.A) == true))
			{
				isExit = true;
				int stageNo = gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0);
				// Trial mode returns to the title, stage number 6 goes to the ending, and any
				// other stage goes to the save point.
				if (Guide.IsTrialMode == true)
				{
					gameCore.taskManager.SetNextTask(gameCore.taskTitle);
				}
				else if (stageNo == 6)
				{
					gameCore.taskManager.SetNextTask(gameCore.taskEnding);
				}
				else
				{
					gameCore.taskManager.SetNextTask(gameCore.taskSavePoint);
				}
				return TaskReturnVal.ExitTask;
			}
			// Queued audio, including the music requested in Start, is played only here, so the
			// music starts on the first Update rather than in Start.
			audioManager.RequestExecute(soundBank);
			return TaskReturnVal.None;
		}
		public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			int messageBoxX = 64;
			int messageBoxY = 36;
			gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureBattleResult, 0, 0, 1280, 720, 0, 0, 1024, 1024, Color.White, SpriteAttribute.None);
			textMessage.Draw(gameTime, graphics, content, soundBank, gameCore, messageBoxX + 32, messageBoxY + 32);
			if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
			{
				// The fade parameter in 0..1 becomes the alpha of a black overlay; 0.5 gives 127.
				byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255);
				gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color((byte)0, (byte)0, (byte)0, alpha));
			}
		}
		public void OnExiting()
		{
		}
	}
}
