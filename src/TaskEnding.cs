/*
 * Plays the ending credits as twelve cards over a fixed background, each card fading in and out on
 * a frame counter, then holds the last card until the A button sends the game back to the title
 * task. Start resets the counters, rebuilds the card lists and requests the ending music. Update
 * moves the card index, counter and text alpha only while the task manager reports no transition.
 * Draw reads those same fields to render the current card centred, plus a black overlay during
 * transitions, and End stops the audio.
 */
namespace TormeBex
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    public class TaskEnding : TaskBase
    {
        public InputManager inputManager = new InputManager();
        private bool isExit = false;
        private AudioManager audioManager = new AudioManager();
        /// <summary>
        /// Last value the per-card counter reaches; the first 60 frames fade in and the final 60
        /// fade out, with full opacity between.
        /// </summary>
        private int displayFrame = 420;
        /// <summary>
        /// Index of the current card; once it equals listCredit.Length (12) the sequence is over
        /// and the screen waits for input.
        /// </summary>
        private int display = 0;
        private int displayFrameCnt = 0;
        /// <summary>
        /// Only the alpha channel changes after construction; Update rewrites it each frame and
        /// Draw uses it for both text colours.
        /// </summary>
        private Color displayColor = new Color(0xff, 0xff, 0xff, 0xff);
        /// <summary>
        /// Twelve cards, each a heading line followed by the lines drawn beneath it.
        /// </summary>
        private List<string>[] listCredit = new List<string>[12];
        private string stringEndingCredit1_1 = "魔法合成屋さんのミケ";
        private string stringEndingCredit1_2 = "キャスト";
        private string stringEndingCredit2_1 = "ミケ";
        private string stringEndingCredit2_2 = "青木　ゆかり";
        private string stringEndingCredit3_1 = "フィーネ";
        private string stringEndingCredit3_2 = "森野　蒼";
        private string stringEndingCredit4_1 = "魔法合成屋さんのミケ";
        private string stringEndingCredit4_2 = "制作スタッフ";
        private string stringEndingCredit5_1 = "ゲームデザイン・プログラム・背景デザイン";
        private string stringEndingCredit5_2 = "田中一郎";
        private string stringEndingCredit6_1 = "キャラクタデザイン";
        private string stringEndingCredit6_2 = "はると";
        private string stringEndingCredit7_1 = "シナリオ原案";
        private string stringEndingCredit7_2 = "田中一郎";
        private string stringEndingCredit8_1 = "シナリオ";
        private string stringEndingCredit8_2 = "白石恵美";
        private string stringEndingCredit9_1 = "音響監督";
        private string stringEndingCredit9_2 = "つばさ";
        private string stringEndingCredit10_1 = "音楽";
        private string stringEndingCredit10_2 = "サンプル音楽工房";
        private string stringEndingCredit11_1 = "効果音提供";
        private string stringEndingCredit11_2 = "ザ・マッチメイカァズ";
        private string stringEndingCredit12_1 = "制作";
        private string stringEndingCredit12_2 = "ほしぞら工房";

        /// <summary>
        /// Rebuilds the lists and goes back to the first card on each start, so a second run does
        /// not append duplicates or open on the last card.
        /// </summary>
        public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            this.isExit = false;
            this.display = 0;
            this.displayFrameCnt = 0;
            this.inputManager.Initialize(gameCore.currentPlayerIndex);
            this.audioManager.Initialize();
            for (int i = 0; i < this.listCredit.Length; i++)
            {
                this.listCredit[i] = new List<string>();
            }
            this.listCredit[0].Add(this.stringEndingCredit1_1);
            this.listCredit[0].Add(this.stringEndingCredit1_2);
            this.listCredit[1].Add(this.stringEndingCredit2_1);
            this.listCredit[1].Add(this.stringEndingCredit2_2);
            this.listCredit[2].Add(this.stringEndingCredit3_1);
            this.listCredit[2].Add(this.stringEndingCredit3_2);
            this.listCredit[3].Add(this.stringEndingCredit4_1);
            this.listCredit[3].Add(this.stringEndingCredit4_2);
            this.listCredit[4].Add(this.stringEndingCredit5_1);
            this.listCredit[4].Add(this.stringEndingCredit5_2);
            this.listCredit[5].Add(this.stringEndingCredit6_1);
            this.listCredit[5].Add(this.stringEndingCredit6_2);
            this.listCredit[6].Add(this.stringEndingCredit7_1);
            this.listCredit[6].Add(this.stringEndingCredit7_2);
            this.listCredit[7].Add(this.stringEndingCredit8_1);
            this.listCredit[7].Add(this.stringEndingCredit8_2);
            this.listCredit[8].Add(this.stringEndingCredit9_1);
            this.listCredit[8].Add(this.stringEndingCredit9_2);
            this.listCredit[9].Add(this.stringEndingCredit10_1);
            this.listCredit[9].Add(this.stringEndingCredit10_2);
            this.listCredit[10].Add(this.stringEndingCredit11_1);
            this.listCredit[10].Add(this.stringEndingCredit11_2);
            this.listCredit[11].Add(this.stringEndingCredit12_1);
            this.listCredit[11].Add(this.stringEndingCredit12_2);
            // Playback is only requested here; Update hands the sound bank to RequestExecute each
            // frame.
            this.audioManager.RequestPlay("bgm_ending");
        }

        public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            this.audioManager.Stop(soundBank);
            GC.Collect();
        }

        public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            this.inputManager.Update();
            // While the system guide is shown, the task freezes: input is polled but no counter,
            // alpha or audio work runs.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
            {
                return TaskReturnVal.None;
            }
            // Counters advance only outside a task-manager transition; during a transition the
            // text alpha is forced to 0 so only the fade overlay shows.
            if (gameCore.taskManager.GetStatus() == TaskManagerStatus.None)
            {
                if (this.display == this.listCredit.Length)
                {
                    // isExit keeps SetNextTask from being issued a second time.
                    if (!this.isExit && this.inputManager.GetStateDown(InputButton.A))
                    {
                        this.isExit = true;
                        gameCore.taskManager.SetNextTask(gameCore.taskTitle);
                        return TaskReturnVal.ExitTask;
                    }
                    this.displayColor.A = 255;
                }
                else
                {
                    if (this.displayFrameCnt < 60)
                    {
                        // Multiplying before dividing keeps integer precision: a counter of 30
                        // gives 255*30/60 = 127.
                        this.displayColor.A = (byte)(255 * this.displayFrameCnt / 60);
                    }
                    else if (this.displayFrameCnt > (this.displayFrame - 60))
                    {
                        // The fade-out window covers counts 361 to 420; the last card stays opaque
                        // so it carries straight into the waiting state.
                        if (this.display == (this.listCredit.Length - 1))
                        {
                            this.displayColor.A = 255;
                        }
                        else
                        {
                            // A counter of 390 gives 255*30/60 = 127, and 420 gives 0.
                            this.displayColor.A = (byte)(255 * (this.displayFrame - this.displayFrameCnt) / 60);
                        }
                    }
                    else
                    {
                        this.displayColor.A = 255;
                    }
                    // The index moves on only after the counter has reached 420, so each card
                    // spans 421 updates (counts 0 to 420).
                    if (this.displayFrameCnt == this.displayFrame)
                    {
                        this.displayFrameCnt = 0;
                        this.display++;
                    }
                    else
                    {
                        this.displayFrameCnt++;
                    }
                }
            }
            else
            {
                this.displayColor.A = 0;
            }
            // Pending audio requests run every frame, including during transitions.
            this.audioManager.RequestExecute(soundBank);
            return TaskReturnVal.None;
        }

        public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Stretches a 1024x1024 region of the ending texture over a 1280x720 area starting at
            // the origin.
            gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureScreenEnding, 0, 0, 1280, 720, 0, 0, 1024, 1024, Color.White, SpriteAttribute.None);

            List<string> currentListCredit;
            // After the last card, display equals the array length and would be out of range, so
            // the last card is reused.
            if (this.display == this.listCredit.Length)
            {
                currentListCredit = this.listCredit[this.listCredit.Length - 1];
            }
            else
            {
                currentListCredit = this.listCredit[this.display];
            }
            // Centres the heading on x = 640 assuming a 36-pixel advance per character: 10
            // characters give 640 - 180 = 460.
            gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 640 - currentListCredit[0].Length * 36 / 2, 256, 32, 32, 4, this.displayColor, this.displayColor, currentListCredit[0]);
            // Lines after the heading start at y = 364, 108 pixels below it, and step down 36
            // pixels each.
            for (int i = 1; i < currentListCredit.Count; i++)
            {
                gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 640 - currentListCredit[i].Length * 36 / 2, 364 + (i -1) * 36, 32, 32, 4, this.displayColor, this.displayColor, currentListCredit[i]);
            }
            
            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                // The task manager's fade value is scaled by 255 into the overlay's alpha.
                byte a = (byte)(gameCore.taskManager.GetFadeParam() * 255.0f);
                gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color(0, 0, 0, a));
            }
        }

        public void OnExiting()
        {
        }
    }
}
