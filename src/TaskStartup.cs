/*
 * Start-screen task that waits until InputManager.GetControlPlayerIndex returns a controller in
 * the PlayerIndex.One to Four range. It then stores that controller as the current player and
 * queues the title task. Update does nothing while the system Guide is showing and stops checking
 * input once it has exited. Draw shows the title image, a centred prompt and the task-transition
 * fade.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace TormeBex
{
    public class TaskStartup : TaskBase
    {
        /// <summary>
        /// The prompt's character count sets its horizontal centring in Draw.
        /// </summary>
        private string stringPressAnyButton = "何かボタンを押してください";

        private bool isExit;

        public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // 変数の初期化
            isExit = false;
        }

        public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            GC.Collect();
        }

        public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // システムUIが表示されている間は処理しない
            if (Guide.IsVisible)
            {
                return TaskReturnVal.None;
            }

            if (!isExit)
            {
                int playerIndex;

                // コントローラ
                int minPlayerIndex = (int)PlayerIndex.One;
                int maxPlayerIndex = (int)PlayerIndex.Four;

                playerIndex = InputManager.GetControlPlayerIndex();

                // Any value outside 0..3 (PlayerIndex.One to Four) is ignored, and the task keeps
                // waiting.
                if (minPlayerIndex <= playerIndex && playerIndex <= maxPlayerIndex)
                {
                    isExit = true;
                    // Later tasks, such as TaskScenarioBattleBegin, read input only from this
                    // stored controller.
                    gameCore.currentPlayerIndex = (PlayerIndex)(playerIndex);
                    gameCore.taskManager.SetNextTask(gameCore.taskTitle);
                    return TaskReturnVal.ExitTask;
                }

            }

            return TaskReturnVal.None;
        }

        public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Stretches the 1024x1024 texture region over the full 1280x720 screen.
            gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureScreenTitle, 0, 0, 1280, 720, 0, 0, 1024, 1024, Color.White, SpriteAttribute.None);

            // Centres the prompt on x = 640 with a 36-pixel advance per character. The
            // 13-character prompt gives 640 - 13 * 36 / 2 = 406.
            gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 640 - stringPressAnyButton.Length * 36 / 2, 148, 32, 32, 4, Color.White, Color.White, stringPressAnyButton);

            // While the task manager fades, a black overlay is drawn last, with opacity from
            // GetFadeParam scaled to 0–255.
            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255);
                gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color((byte)(0), (byte)(0), (byte)(0), alpha));
            }
        }

        public void OnExiting()
        {

        }
    }
}
