/*
 * Plays the chapter scenario that precedes a battle, then hands control to the battle task. Start
 * picks the chapter script by the stage number from the stage manager, registers textures and
 * installs ScenarioExpansionCommand for extra scenario commands. Update advances the scenario only
 * while the task manager is not fading. When the scenario terminates, Update queues the battle
 * task and returns ExitTask. The 'background3d' command shows or hides a 3D room that fades over a
 * 60-step counter. Draw renders the room using view and projection matrices that Update rebuilds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
    public class TaskScenarioBattleBegin : TaskBase
    {
        public InputManager inputManager = new InputManager();
        public AudioManager audioManager = new AudioManager();
        public Scenario scenario = new Scenario();
        private SceneCameraManager cameraManager = new SceneCameraManager();

        /// <summary>
        /// Set once the scenario terminates, so later Update calls skip the scenario and only
        /// rebuild matrices and play sound.
        /// </summary>
        private bool isExit;
        public Matrix matrixView;
        /// <summary>
        /// Inverse view with its translation cleared, leaving only the camera rotation.
        /// </summary>
        public Matrix matrixViewInverse;
        public Matrix matrixProjection;

        /// <summary>
        /// Whether Draw renders the 3D room under the scenario. It is set when a fade-in starts and
        /// cleared only after a fade-out completes.
        /// </summary>
        private bool background3D;

        /// <summary>
        /// Fade length, elapsed count and mode (0 idle, 1 fading in, 2 fading out).
        /// </summary>
        private int backgroundFade;
        private int backgroundFadeCnt;
        private int backgroundFadeMode;

        public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            isExit = false;

            // Reads input only from the controller that TaskStartup stored as the current player.
            inputManager.Initialize(gameCore.currentPlayerIndex);

            audioManager.Initialize();

            // Fixed camera for the 3D room, placed up and to the left of the origin and looking at
            // a point 100 units up.
            cameraManager.SetPosition(new Vector3(-150.0f, 175.0f, 500.0f));

            cameraManager.SetLookAt(new Vector3(0.0f, 100.0f, 0.0f));

            background3D = false;

            // The stage number indexes the six chapter scripts below, so it must be 0 to 5, or the
            // array lookup throws IndexOutOfRangeException.
            int stageNumber = gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0);
            List<string>[] xmlChapter = new List<string>[6];

            // 本編
            xmlChapter[0] = gameCore.xmlChapter1A;
            xmlChapter[1] = gameCore.xmlChapter2A;
            xmlChapter[2] = gameCore.xmlChapter3A;
            xmlChapter[3] = gameCore.xmlChapter4A;
            xmlChapter[4] = gameCore.xmlChapter5A;
            xmlChapter[5] = gameCore.xmlChapter6A;

            scenario.Initialize(xmlChapter[stageNumber]);
            scenario.SetTexture("textback", gameCore.textureVisualTextback);
            scenario.SetTexture("battle_background", gameCore.textureBattleBackground);
            scenario.SetTexture("visual_mike00", gameCore.textureVisualMike00);
            scenario.SetTexture("visual_mike01", gameCore.textureVisualMike01);
            scenario.SetTexture("visual_fine00", gameCore.textureVisualFine00);
            scenario.SetTexture("visual_fine01", gameCore.textureVisualFine01);
            // ScenarioExpansionCommand returns false while a background fade is starting or
            // running, and true otherwise.
            scenario.SetExpansionCommand(ScenarioExpansionCommand);
        }

        public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            audioManager.Stop(soundBank);
            GC.Collect();
        }

        public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Input is polled before the Guide check, so its state stays current even while the
            // system UI is open.
            inputManager.Update();

            // システムUIが表示されている間は処理しない
            if (Guide.IsVisible)
            {
                return TaskReturnVal.None;
            }

            if (!isExit)
            {
                ScenarioReturnVal scenarioReturnVal;

                // While the task manager is fading, the scenario is frozen and consumes no input.
                if (gameCore.taskManager.GetStatus() == TaskManagerStatus.None)
                {
                    // シナリオ更新
                    scenarioReturnVal = scenario.Update(inputManager, audioManager);

                    // フェードインが完了していて終了していた場合、遷移させる
                    if (scenarioReturnVal == ScenarioReturnVal.Terminate)
                    {
                        isExit = true;
                        // Queues the battle task; isExit keeps this branch from running again
                        // during the transition.
                        gameCore.taskManager.SetNextTask(gameCore.taskBattle);
                        return TaskReturnVal.ExitTask;
                    }
                }
            }

            // 行列生成
            CreateMatrix(graphics);

            // サウンドプレイ
            audioManager.RequestExecute(soundBank);

            return TaskReturnVal.None;
        }

        public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            if (background3D)
            {
                // normalmap
                Effect effect = gameCore.effectNormalMap;
                effect.Parameters["matWorld"].SetValue(Matrix.Identity);
                effect.Parameters["matView"].SetValue(matrixView);
                effect.Parameters["matProjection"].SetValue(matrixProjection);
                effect.CurrentTechnique = effect.Techniques["NormalMap"];

                // phong
                effect = gameCore.effectPhong;
                effect.Parameters["matView"].SetValue(matrixView);
                effect.Parameters["matProjection"].SetValue(matrixProjection);
                effect.CurrentTechnique = effect.Techniques["Phong"];

                // texturemap
                effect = gameCore.effectTextureMap;
                effect.Parameters["matView"].SetValue(matrixView);
                effect.Parameters["matProjection"].SetValue(matrixProjection);
                effect.CurrentTechnique = effect.Techniques["TextureMap"];

                // lightning
                effect = gameCore.effectLightning;
                effect.Parameters["matView"].SetValue(matrixView);
                effect.Parameters["matProjection"].SetValue(matrixProjection);
                effect.CurrentTechnique = effect.Techniques["Lightning"];

                gameCore.drawManager.DrawModel(graphics, content, gameCore.modelRoom, gameCore.materialRoom);

                // フェード
                if (backgroundFadeMode != 0)
                {
                    // Scales the counter to an alpha from 0 to 255 with integer division. With
                    // backgroundFade 60 and count 30, value is 7650 / 60 = 127.
                    int value = backgroundFadeCnt * 255 / backgroundFade;

                    // On fade-in the overlay starts opaque and clears (count 0 gives 255, count 60
                    // gives 0). On fade-out it goes from clear to fully black.
                    if (backgroundFadeMode == 1)
                    {
                        value = 255 - value;
                    }

                    gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color((byte)(0), (byte)(0), (byte)(0), (byte)(value)));
                }
            }

            // The scenario is drawn over the room and its fade. The task-transition overlay goes
            // last and covers everything.
            scenario.Draw(gameTime, graphics, content, soundBank, gameCore);

            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255);
                gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color((byte)(0), (byte)(0), (byte)(0), alpha));
            }
        }

        public void OnExiting()
        {

        }

        /// <summary>
        /// For 'background3d' with no fade running, 'on' or 'off' starts a 60-step fade and returns
        /// false. During a fade, each call advances the count and returns false. The call that
        /// finds the count at 60 ends the fade and returns true. An 'on' therefore takes 62 calls
        /// in all: 1 start, 60 increments and 1 finish. Other commands return true at once.
        /// </summary>
        private bool ScenarioExpansionCommand(string command, string param)
        {
            if (command == "background3d")
            {
                if (backgroundFadeMode == 0)
                {
                    if (param == "on")
                    {
                        // background3D is set as the fade-in starts, so the room is drawn behind
                        // the opaque overlay from the first frame.
                        background3D = true;
                        backgroundFade = 60;
                        backgroundFadeCnt = 0;
                        backgroundFadeMode = 1;
                    }
                    else if (param == "off")
                    {
                        backgroundFade = 60;
                        backgroundFadeCnt = 0;
                        backgroundFadeMode = 2;
                    }
                    return false;
                }
                else
                {
                    // The param is ignored while a fade runs.
                    if (backgroundFadeCnt == backgroundFade)
                    {
                        if (backgroundFadeMode == 2)
                        {
                            // The room stays visible through the whole fade-out and is hidden only
                            // once the overlay has reached full black.
                            background3D = false;
                        }
                        backgroundFadeMode = 0;
                    }
                    else
                    {
                        backgroundFadeCnt++;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the view from the camera on every update and uses a fixed 45-degree perspective
        /// with a 1280x720 aspect ratio, near plane 1 and far plane 10000.
        /// </summary>
        private void CreateMatrix(GraphicsDeviceManager graphics)
        {
            // ビュー行列
            matrixView = cameraManager.CreateMatrix();
            matrixViewInverse = Matrix.Invert(matrixView);

            // 平行移動量は無効にする
            matrixViewInverse.M41 = matrixViewInverse.M42 = matrixViewInverse.M43 = 0.0f;
            matrixViewInverse.M44 = 1.0f;

            // 射影行列
            matrixProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), 1280.0f / 720.0f, 1.0f, 10000.0f);
        }
    }
}
