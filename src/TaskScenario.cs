/*
 * Runs two visual-novel tasks that differ only in which chapter list they play and where they go
 * when the scenario ends. TaskScenarioBattleEnd plays the stage's "B" chapter, sends StageClear
 * and moves on to taskBattleResult. TaskScenario plays the stage's ordinary chapter and moves on
 * to taskComposition. In both, Start chooses the chapter by stage number and registers textures
 * and the expansion-command callback on the Scenario. Update advances the scenario only when no
 * task fade is running. Draw layers an optional 3D room with its own black fade, then the
 * scenario, then the task-switch fade.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace TormeBex
{
	/// <summary>
	/// ビジュアルノベル戦闘終了シナリオタスク.
	/// </summary>
	public class TaskScenarioBattleEnd : TaskBase
	{
		/// <summary>
		/// Input and audio are owned by this task and re-initialized on every Start, so nothing
		/// carries over from a previous run except the counters noted below.
		/// </summary>
		public InputManager						inputManager								= new InputManager();				// 入力管理
		public AudioManager						audioManager								= new AudioManager();				// オーディオ管理
		public Scenario							scenario									= new Scenario();					// シナリオ

		/// <summary>
		/// The camera is set to a fixed position and target in Start and read each frame by
		/// CreateMatrix.
		/// </summary>
		private SceneCameraManager				cameraManager								= new SceneCameraManager();			// カメラ管理

		/// <summary>
		/// Once set, later Update calls skip the scenario, even if the task switch has not happened
		/// yet.
		/// </summary>
		bool isExit;																										// 離脱

		public Matrix matrixView;																							// ビュー行列
		public Matrix matrixViewInverse;																					// ビュー行列逆行列
		public Matrix matrixProjection;																						// プロジェクション行列

		/// <summary>
		/// When true, Draw renders the room model behind the scenario; only the "background3d"
		/// expansion command sets it.
		/// </summary>
		private bool background3D;																							// 3D背景

		/// <summary>
		/// Total number of steps in a background fade; it is always 60 when a fade is running, so
		/// the alpha division in Draw never divides by zero.
		/// </summary>
		int backgroundFade;																									// 背景フェード
		/// <summary>
		/// Steps already taken in the current background fade, from 0 up to backgroundFade.
		/// </summary>
		int backgroundFadeCnt;																								// 背景フェード
		/// <summary>
		/// 0 means no fade; 1 means the room fades in from black; 2 means the room fades out to
		/// black.
		/// </summary>
		int backgroundFadeMode;																								// 背景フェードモード

		/// <summary>
		/// 開始処理.
		/// </summary>
		public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			// 各フラグ初期化.
			isExit = false;

			// 各エンジン初期化.
			inputManager.Initialize(gameCore.currentPlayerIndex);										// 入力管理
			audioManager.Initialize();																	// オーディオ管理

			cameraManager.SetPosition(new Vector3(-150.0f, 175.0f, 500.0f));
			cameraManager.SetLookAt(new Vector3(0.0f, 100.0f, 0.0f));

			background3D = false;

			// 各エンジン初期化.
			int stageNo = gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0);

			// The stage number indexes a six-entry array, so a stage outside 0..5 throws
			// IndexOutOfRangeException here.
			List<string>[] xmlChapterB = new List<string>[6];
			xmlChapterB[0] = gameCore.xmlChapter1B;
			xmlChapterB[1] = gameCore.xmlChapter2B;
			xmlChapterB[2] = gameCore.xmlChapter3B;
			xmlChapterB[3] = gameCore.xmlChapter4B;
			xmlChapterB[4] = gameCore.xmlChapter5B;
			xmlChapterB[5] = gameCore.xmlChapter6B;
			scenario.Initialize(xmlChapterB[stageNo]);
			// The names given here are the keys that scenario scripts use to refer to these
			// textures; this task also registers battle_background.
			scenario.SetTexture("textback", gameCore.textureVisualTextback);							// テクスチャ設定
			scenario.SetTexture("battle_background", gameCore.textureBattleBackground);					// テクスチャ設定
			scenario.SetTexture("visual_mike00", gameCore.textureVisualMike00);							// テクスチャ設定
			scenario.SetTexture("visual_mike01", gameCore.textureVisualMike01);							// テクスチャ設定
			scenario.SetTexture("visual_fine00", gameCore.textureVisualFine00);							// テクスチャ設定
			scenario.SetTexture("visual_fine01", gameCore.textureVisualFine01);							// テクスチャ設定
			// Hands the Scenario this task's handler for commands that the Scenario does not
			// handle itself.
			scenario.SetExpansionCommand(ScenarioExpansionCommand);										// 拡張コマンド取得
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			// オーディオ再生終了.
			audioManager.Stop(soundBank);

			GC.Collect();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			// 入力更新.
			inputManager.Update();
			// While the system Guide is shown, input is still polled, but the scenario, the
			// matrices and the audio requests all pause for the frame.
			if (Guide.IsVisible) return TaskReturnVal.None;

			// 離脱判定.
			if (!isExit) {
				// シナリオ更新.
				ScenarioReturnVal scenarioReturnVal = ScenarioReturnVal.None;
				// The scenario only advances while no fade runs, so it is held still during task
				// fade-in and fade-out.
				if (gameCore.taskManager.GetStatus() == TaskManagerStatus.None) {
					scenarioReturnVal = scenario.Update(inputManager, audioManager);
					if (scenarioReturnVal == ScenarioReturnVal.Terminate) {
						isExit = true;

						// 次のタスクを設定.
						gameCore.stageManager.OnEvent(StageEvent.StageClear, 0);
						gameCore.taskManager.SetNextTask(gameCore.taskBattleResult);	// 戦闘終了
						return TaskReturnVal.ExitTask;
					}
				}
			}

			// マトリックス行列作成.
			CreateMatrix(graphics);

			// オーディオ更新.
			audioManager.RequestExecute(soundBank);

			return TaskReturnVal.None;
		}

		/// <summary>
		/// 描画.
		/// </summary>
		public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			#region 3D背景を表示する。
			// The room is drawn first, so the scenario images and text appear on top of it.
			if (background3D == true) {
				// エフェクト初期化.
				Effect effectNormalMap = gameCore.effectNormalMap;
				// These set only the camera matrices and techniques; DrawModel itself sets nothing
				// but the material textures, so any of these effects that the room materials use
				// must be prepared here. Only the normal-map effect is also given an identity
				// world matrix.
				effectNormalMap.Parameters["matWorld"].SetValue(Matrix.Identity);
				effectNormalMap.Parameters["matView"].SetValue(matrixView);
				effectNormalMap.Parameters["matProjection"].SetValue(matrixProjection);
				effectNormalMap.CurrentTechnique = effectNormalMap.Techniques["NormalMap"];

				Effect effectPhong = gameCore.effectPhong;
				effectPhong.Parameters["matView"].SetValue(matrixView);
				effectPhong.Parameters["matProjection"].SetValue(matrixProjection);
				effectPhong.CurrentTechnique = effectPhong.Techniques["Phong"];

				Effect effectTextureMap = gameCore.effectTextureMap;
				effectTextureMap.Parameters["matView"].SetValue(matrixView);
				effectTextureMap.Parameters["matProjection"].SetValue(matrixProjection);
				effectTextureMap.CurrentTechnique = effectTextureMap.Techniques["TextureMap"];

				Effect effectLightning = gameCore.effectLightning;
				effectLightning.Parameters["matView"].SetValue(matrixView);
				effectLightning.Parameters["matProjection"].SetValue(matrixProjection);
				effectLightning.CurrentTechnique = effectLightning.Techniques["Lightning"];

				gameCore.drawManager.DrawModel(graphics, content, gameCore.modelRoom, gameCore.materialRoom);

				if (backgroundFadeMode != 0) {
					// Worked example: at step 30 of 60, 30*255/60 = 127; in mode 1 this becomes
					// 128. Mode 1 therefore goes from opaque black (255) to clear, while mode 2
					// goes from clear to opaque black.
					int alpha = backgroundFadeCnt * 255 / backgroundFade;
					if (backgroundFadeMode == 1) {
						alpha = 255 - alpha;
					}
					// This black quad is drawn before the scenario, so it darkens only the room
					// and not the text or character images.
					gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, (byte)alpha));
				}
			}
			#endregion

			// 描画.
			scenario.Draw(gameTime, graphics, content, soundBank, gameCore);

			// フェード.
			if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None) {
				// For example, a fade parameter of 0.5 gives 127.5, which the byte cast cuts to
				// 127.
				byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255.0f);
				// This is drawn after everything else, so the task-switch fade covers the room and
				// the scenario alike.
				gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, alpha));
			}
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		public void OnExiting()
		{
		}

		/// <summary>
		/// シナリオ拡張コマンドを実行する。
		/// </summary>
		private bool ScenarioExpansionCommand(string command, string param)
		{
			// The return value reports whether the command has finished: true for unknown commands
			// and for a completed fade, false while a fade is still running.
			switch (command) {
				case "background3d":
					// "on" turns the room on at once, under full black. "off" leaves it drawn
					// until its fade-out is complete.
					if (backgroundFadeMode == 0) {
						if (param == "on") {
							background3D = true;
							backgroundFade = 60;
							backgroundFadeCnt = 0;
							backgroundFadeMode = 1;
						} else if (param == "off") {
							backgroundFade = 60;
							backgroundFadeCnt = 0;
							backgroundFadeMode = 2;
						}
						return false;
					} else {
						// Call 1 starts the fade and calls 2 to 61 raise the counter to 60, all
						// returning false. Call 62 ends the fade and returns true.
						if (backgroundFadeCnt == backgroundFade) {
							if (backgroundFadeMode == 2) {
								// The room is switched off only after its fade to black has
								// finished.
								background3D = false;
							}
							backgroundFadeMode = 0;
						} else {
							backgroundFadeCnt++;
							return false;
						}
					}
					break;

				default:
					break;
			}

			return true;
		}

		/// <summary>
		/// マトリックス行列作成.
		/// </summary>
		private void CreateMatrix(GraphicsDeviceManager graphics)
		{
			matrixView = cameraManager.CreateMatrix();
			matrixViewInverse = Matrix.Invert(matrixView);
			// Zeroing the translation row leaves only the rotation of the inverted view.
			matrixViewInverse.M41 = matrixViewInverse.M42 = matrixViewInverse.M43 = 0.0f;
			matrixViewInverse.M44 = 1.0f;
			// The 45-degree vertical field of view and the 16:9 aspect ratio match the 1280x720
			// screen; the near plane is at 1 and the far plane at 10000.
			matrixProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), 16.0f / 9.0f, 1.0f, 10000.0f);
		}
	}

	/// <summary>
	/// ビジュアルノベルシナリオタスク.
	/// </summary>
	public class TaskScenario : TaskBase
	{
		public InputManager						inputManager								= new InputManager();				// 入力管理
		public AudioManager						audioManager								= new AudioManager();				// オーディオ管理
		public Scenario							scenario									= new Scenario();					// シナリオ

		private SceneCameraManager				cameraManager								= new SceneCameraManager();			// カメラ管理

		bool isExit;																										// 離脱

		public Matrix matrixView;																							// ビュー行列
		public Matrix matrixViewInverse;																					// ビュー行列逆行列
		public Matrix matrixProjection;																						// プロジェクション行列

		private bool background3D;																							// 3D背景

		int backgroundFade;																									// 背景フェード
		int backgroundFadeCnt;																								// 背景フェード
		int backgroundFadeMode;																								// 背景フェードモード

		/// <summary>
		/// 開始処理.
		/// </summary>
		public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			// 各フラグ初期化.
			isExit = false;

			// 各エンジン初期化.
			inputManager.Initialize(gameCore.currentPlayerIndex);										// 入力管理
			audioManager.Initialize();																	// オーディオ管理

			cameraManager.SetPosition(new Vector3(-150.0f, 175.0f, 500.0f));
			cameraManager.SetLookAt(new Vector3(0.0f, 100.0f, 0.0f));

			background3D = false;

			// 各エンジン初期化.
			int stageNo = gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0);

			// These are the ordinary chapter lists, and, unlike the battle-end task, this task
			// does not register battle_background.
			List<string>[] xmlChapter = new List<string>[6];
			xmlChapter[0] = gameCore.xmlChapter1;
			xmlChapter[1] = gameCore.xmlChapter2;
			xmlChapter[2] = gameCore.xmlChapter3;
			xmlChapter[3] = gameCore.xmlChapter4;
			xmlChapter[4] = gameCore.xmlChapter5;
			xmlChapter[5] = gameCore.xmlChapter6;
			scenario.Initialize(xmlChapter[stageNo]);
			scenario.SetTexture("textback", gameCore.textureVisualTextback);							// テクスチャ設定
			scenario.SetTexture("visual_mike00", gameCore.textureVisualMike00);							// テクスチャ設定
			scenario.SetTexture("visual_mike01", gameCore.textureVisualMike01);							// テクスチャ設定
			scenario.SetTexture("visual_fine00", gameCore.textureVisualFine00);							// テクスチャ設定
			scenario.SetTexture("visual_fine01", gameCore.textureVisualFine01);							// テクスチャ設定
			scenario.SetExpansionCommand(ScenarioExpansionCommand);										// 拡張コマンド取得
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			// オーディオ再生終了.
			audioManager.Stop(soundBank);

			GC.Collect();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			// 入力更新.
			inputManager.Update();
			if (Guide.IsVisible) return TaskReturnVal.None;

			// 離脱判定.
			if (!isExit) {
				// シナリオ更新.
				ScenarioReturnVal scenarioReturnVal = ScenarioReturnVal.None;
				// The scenario advances only while no task fade is running.
				if (gameCore.taskManager.GetStatus() == TaskManagerStatus.None) {
					scenarioReturnVal = scenario.Update(inputManager, audioManager);
					if (scenarioReturnVal == ScenarioReturnVal.Terminate) {
						isExit = true;
						// No StageClear event is sent here; the next task is taskComposition.
						gameCore.taskManager.SetNextTask(gameCore.taskComposition);
						return TaskReturnVal.ExitTask;
					}
				}
			}

			// マトリックス行列作成.
			CreateMatrix(graphics);

			// オーディオ更新.
			audioManager.RequestExecute(soundBank);

			return TaskReturnVal.None;
		}

		/// <summary>
		/// 描画.
		/// </summary>
		public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			#region 3D背景を表示する。
			// Drawing, the 60-step background fade and the alpha values below work exactly as in
			// TaskScenarioBattleEnd.
			if (background3D == true) {
				// エフェクト初期化.
				Effect effectNormalMap = gameCore.effectNormalMap;
				effectNormalMap.Parameters["matWorld"].SetValue(Matrix.Identity);
				effectNormalMap.Parameters["matView"].SetValue(matrixView);
				effectNormalMap.Parameters["matProjection"].SetValue(matrixProjection);
				effectNormalMap.CurrentTechnique = effectNormalMap.Techniques["NormalMap"];

				Effect effectPhong = gameCore.effectPhong;
				effectPhong.Parameters["matView"].SetValue(matrixView);
				effectPhong.Parameters["matProjection"].SetValue(matrixProjection);
				effectPhong.CurrentTechnique = effectPhong.Techniques["Phong"];

				Effect effectTextureMap = gameCore.effectTextureMap;
				effectTextureMap.Parameters["matView"].SetValue(matrixView);
				effectTextureMap.Parameters["matProjection"].SetValue(matrixProjection);
				effectTextureMap.CurrentTechnique = effectTextureMap.Techniques["TextureMap"];

				Effect effectLightning = gameCore.effectLightning;
				effectLightning.Parameters["matView"].SetValue(matrixView);
				effectLightning.Parameters["matProjection"].SetValue(matrixProjection);
				effectLightning.CurrentTechnique = effectLightning.Techniques["Lightning"];

				gameCore.drawManager.DrawModel(graphics, content, gameCore.modelRoom, gameCore.materialRoom);

				if (backgroundFadeMode != 0) {
					int alpha = backgroundFadeCnt * 255 / backgroundFade;
					if (backgroundFadeMode == 1) {
						alpha = 255 - alpha;
					}
					gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, (byte)alpha));
				}
			}
			#endregion

			// 描画.
			scenario.Draw(gameTime, graphics, content, soundBank, gameCore);

			// フェード.
			if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None) {
				byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255.0f);
				gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, alpha));
			}
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		public void OnExiting()
		{
		}

		/// <summary>
		/// シナリオ拡張コマンドを実行する。
		/// </summary>
		private bool ScenarioExpansionCommand(string command, string param)
		{
			// Has the same call sequence as the battle-end handler: 62 calls per fade, of which
			// the first 61 return false.
			switch (command) {
				case "background3d":
					if (backgroundFadeMode == 0) {
						if (param == "on") {
							background3D = true;
							backgroundFade = 60;
							backgroundFadeCnt = 0;
							backgroundFadeMode = 1;
						} else if (param == "off") {
							backgroundFade = 60;
							backgroundFadeCnt = 0;
							backgroundFadeMode = 2;
						}
						return false;
					} else {
						if (backgroundFadeCnt == backgroundFade) {
							if (backgroundFadeMode == 2) {
								background3D = false;
							}
							backgroundFadeMode = 0;
						} else {
							backgroundFadeCnt++;
							return false;
						}
					}
					break;

				default:
					break;
			}

			return true;
		}

		/// <summary>
		/// マトリックス行列作成.
		/// </summary>
		private void CreateMatrix(GraphicsDeviceManager graphics)
		{
			matrixView = cameraManager.CreateMatrix();
			matrixViewInverse = Matrix.Invert(matrixView);
			matrixViewInverse.M41 = matrixViewInverse.M42 = matrixViewInverse.M43 = 0.0f;
			matrixViewInverse.M44 = 1.0f;
			matrixProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), 16.0f / 9.0f, 1.0f, 10000.0f);
		}
	}
}
