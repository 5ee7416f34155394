/*
 * Runs the title screen as a task: Start builds five UI panels that all report to one
 * UserInterfaceBridge, whose callback Message moves the player between the main menu, the start
 * choice, the difficulty list and the storage error panel. Message and the async OnLoad callback
 * never leave the task themselves; they only set uiCommand, which the next Update reads to choose
 * the next task through gameCore.taskManager and return ExitTask or ExitApp. Start must run before
 * Update or Draw, since it fills every panel field. Draw paints the background, the panels, a
 * trial-mode hint and a fade overlay.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace TormeBex
{
	public class TaskTitle : TaskBase
	{
        /// <summary>
        /// Initialized for gameCore.currentPlayerIndex in Start and polled at the top of every
        /// Update, before any early return.
        /// </summary>
        public InputManager inputManager = new InputManager();
        public AudioManager audioManager = new AudioManager();

		/// <summary>
		/// Set once a command has been acted on, so later Updates skip the uiCommand checks until
		/// Start resets it.
		/// </summary>
		private bool isExit = false;
        private GameCore gameCore = null;

        /// <summary>
        /// Pending command for Update: -1 means none, 0 new game at the chosen level, 1
        /// instructions, 2 quit, 3 continue from a loaded save.
        /// </summary>
        private int uiCommand = -1;
        /// <summary>
        /// Every panel of this screen; Start appends to it and End clears it, so the next Start
        /// builds from an empty list.
        /// </summary>
        private List<UserInterfaceBase> userinterfaceList = new List<UserInterfaceBase>();
        /// <summary>
        /// Each list's Put order sets the param2 index Message receives, e.g. stringMenu1 through
        /// stringMenu3 arrive as items 0, 1 and 2.
        /// </summary>
        private string stringMenu1 = "ゲームをはじめる";
        private string stringMenu2 = "ゲームの遊び方";
        private string stringMenu3 = "終了";
        private string stringGameStart1 = "最初からはじめる";
        private string stringGameStart2 = "続きからはじめる";
        private string stringLevelSelect1 = "難易度を選んでください";
        private string stringLevelSelect2 = "イージー";
        private string stringLevelSelect3 = "ノーマル";
        private string stringLevelSelect4 = "ハード";
        private string stringStorageError1 = "ストレージのアクセスに失敗しました";
        private string stringStorageError2 = "サインインしていない場合はサインインしてください";

        /// <summary>
        /// Common owner of all panels; their messages reach Message through it.
        /// </summary>
        private UserInterfaceBridge uiBridge;
        private UserInterfaceList uiMainMenu;
        private UserInterfaceList uiGameStart;
        private UserInterfaceText uiLevelSelectCaption;
        private UserInterfaceList uiLevelSelect;
        private UserInterfaceText uiStorageError;
        /// <summary>
        /// Index chosen in uiLevelSelect (0 to 2 for its three entries), passed on as
        /// StageEvent.SetLevel.
        /// </summary>
        private int level;

		public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
            // Kept in a field because OnLoad receives only the IAsyncResult and still needs the
            // stage manager.
            this.gameCore = gameCore;
            this.isExit = false;
            this.inputManager.Initialize(gameCore.currentPlayerIndex);
            this.audioManager.Initialize();

            this.uiBridge = new UserInterfaceBridge(Message);

            this.uiMainMenu = new UserInterfaceList();
            this.uiMainMenu.SetOwner(this.uiBridge);
            // Only the main menu starts shown; the other panels stay at None until Message or
            // OnLoad reveals them.
            this.uiMainMenu.SetStatus(UserInterfaceStatus.Show);
            this.uiMainMenu.SetRect(704, 96, 1144, 244);
            this.uiMainMenu.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
            this.uiMainMenu.Clear();
            this.uiMainMenu.Put(this.stringMenu1);
            this.uiMainMenu.Put(this.stringMenu2);
            this.uiMainMenu.Put(this.stringMenu3);
            this.userinterfaceList.Add(this.uiMainMenu);

            this.uiGameStart = new UserInterfaceList();
            this.uiGameStart.SetOwner(this.uiBridge);
            this.uiGameStart.SetStatus(UserInterfaceStatus.None);
            this.uiGameStart.SetRect(704, 96, 1144, 208);
            this.uiGameStart.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
            this.uiGameStart.Clear();
            this.uiGameStart.Put(this.stringGameStart1);
            this.uiGameStart.Put(this.stringGameStart2);
            this.userinterfaceList.Add(this.uiGameStart);

            this.uiLevelSelectCaption = new UserInterfaceText();
            this.uiLevelSelectCaption.SetOwner(this.uiBridge);
            this.uiLevelSelectCaption.SetStatus(UserInterfaceStatus.None);
            this.uiLevelSelectCaption.SetRect(704, 96, 1144, 172);
            this.uiLevelSelectCaption.SetTextMode(UserInterfaceText.TextMode.FontDictionary);
            this.uiLevelSelectCaption.Clear();
            this.uiLevelSelectCaption.Put(this.stringLevelSelect1);
            this.userinterfaceList.Add(this.uiLevelSelectCaption);

            this.uiLevelSelect = new UserInterfaceList();
            this.uiLevelSelect.SetOwner(this.uiBridge);
            this.uiLevelSelect.SetStatus(UserInterfaceStatus.None);
            // Shares the caption's horizontal extent and starts at 172, the caption's last
            // coordinate, so the list sits directly under it.
            this.uiLevelSelect.SetRect(704, 172, 1144, 320);
            this.uiLevelSelect.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
            this.uiLevelSelect.Clear();
            this.uiLevelSelect.Put(this.stringLevelSelect2);
            this.uiLevelSelect.Put(this.stringLevelSelect3);
            this.uiLevelSelect.Put(this.stringLevelSelect4);
            this.userinterfaceList.Add(this.uiLevelSelect);

            this.uiStorageError = new UserInterfaceText();
            this.uiStorageError.SetOwner(this.uiBridge);
            this.uiStorageError.SetStatus(UserInterfaceStatus.None);
            this.uiStorageError.SetRect(190, 304, 1090, 416);
            this.uiStorageError.SetTextMode(UserInterfaceText.TextMode.FontDictionary);
            this.uiStorageError.SetTextAlign(UserInterfaceText.TextAlign.Center);
            this.uiStorageError.Clear();
            this.uiStorageError.Put(this.stringStorageError1);
            this.uiStorageError.Put(this.stringStorageError2);
            this.userinterfaceList.Add(this.uiStorageError);

            UserInterfaceManager.Active(this.userinterfaceList, this.uiMainMenu);
            // Drops any command left from an earlier visit so Update does not act on it at once.
            this.uiCommand = -1;
		}

		public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
            this.audioManager.Stop(soundBank);
            this.userinterfaceList.Clear();

            System.GC.Collect();
		}

		/// <summary>
		/// Order matters: input first, then the Guide and trial checks, then pending commands, then
		/// panel updates, then queued sounds.
		/// </summary>
		public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
            this.inputManager.Update();

            // While the system Guide overlay is open, nothing else runs, so the menus neither move
            // nor consume input behind it.
            if (Guide.IsVisible == true)
            {
                return TaskReturnVal.None;
            }
            // In trial mode a press that GetStateDown reports as 64 opens the Marketplace when the
            // player is signed in; the frame ends either way, so the menus never also see that
            // press.
            if (Guide.IsTrialMode == true && this.inputManager.GetStateDown() == 64)
            {
                if (IsSignin(gameCore) == true)
                {
                    Guide.ShowMarketplace(gameCore.currentPlayerIndex);
                }

                return TaskReturnVal.None;
            }

            if (this.isExit == false)
            {
                if (this.uiCommand == 0)
                {
                    this.uiCommand = -1;
                    this.isExit = true;

                    // Initialize comes before SetLevel so the chosen level is applied to freshly
                    // reset stage state.
                    gameCore.stageManager.OnEvent(StageEvent.Initialize, 0);
                    gameCore.stageManager.OnEvent(StageEvent.SetLevel, this.level);
                    gameCore.taskManager.SetNextTask(gameCore.taskScenario);

                    return TaskReturnVal.ExitTask;
                }
                else if (this.uiCommand == 1)
                {
                    this.uiCommand = -1;
                    this.isExit = true;

                    gameCore.taskManager.SetNextTask(gameCore.taskInstruction);

                    return TaskReturnVal.ExitTask;
                }
                else if (this.uiCommand == 2)
                {
                    this.uiCommand = -1;
                    this.isExit = true;

                    // Quitting sets no next task and reports ExitApp instead of ExitTask.
                    gameCore.taskManager.SetNextTask(null);

                    return TaskReturnVal.ExitApp;
                }
                else if (this.uiCommand == 3)
                {
                    this.uiCommand = -1;
                    this.isExit = true;

                    // Continue skips Initialize and SetLevel, relying on the state
                    // stageManager.Load already restored.
                    gameCore.taskManager.SetNextTask(gameCore.taskScenario);

                    return TaskReturnVal.ExitTask;
                }
            }

            // Runs after the command checks, so a command set by Message during this call is acted
            // on in the next frame.
            UserInterfaceManager.Update(gameTime, graphics, content, soundBank, gameCore, this.inputManager, this.userinterfaceList);

            // Plays the sounds Message queued through RequestPlay during the panel update above.
            this.audioManager.RequestExecute(soundBank);

			return TaskReturnVal.None;
        }

		public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
            // Stretches a 1024x1024 source region over the full 1280x720 screen.
            gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureScreenTitle,
                0, 0, 1280, 720, 0, 0, 1024, 1024,
                Microsoft.Xna.Framework.Graphics.Color.White, SpriteAttribute.None);
            UserInterfaceManager.Draw(gameTime, graphics, content, soundBank, gameCore, this.userinterfaceList);
            if (Guide.IsTrialMode == true)
            {
                if (IsSignin(gameCore) == true)
                {
                    gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, 
                        gameCore.textureFontJpSet, gameCore.fontDictionary, 
                        64, 656, 32, 32, 0,
                        Microsoft.Xna.Framework.Graphics.Color.White, Microsoft.Xna.Framework.Graphics.Color.White,
                        "Ｘボタン：マーケットプレイスを表示する"); 
                }
            }

            // While the task manager is transitioning, a black layer covers the screen with an
            // alpha taken from its fade value.
            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                Microsoft.Xna.Framework.Graphics.Color color;
                // The fade value is scaled to a byte and truncated, e.g. 0.5 gives 127.5, stored
                // as 127.
                byte a = (byte)(gameCore.taskManager.GetFadeParam() * 255.0f);

                color = new Microsoft.Xna.Framework.Graphics.Color(0, 0, 0, a);
                gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, color);
            }
		}

		public void OnExiting()
		{
		}

        /// <summary>
        /// Receives every panel message via uiBridge; Sound messages become sound requests, others
        /// drive panel visibility and uiCommand depending on which panel sent them.
        /// </summary>
        private void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            if (message == UserInterfaceMessage.Sound)
            {
                // param1 0 maps param2 0 to the ok sound and 1 to cancel; param1 1 maps 0 to ok
                // and both 1 and 2 to cancel; other values play nothing.
                if (param1 == 0)
                {
                    if (param2 == 0)
                    {
                        this.audioManager.RequestPlay("se_system_ok");
                    }
                    else if (param2 == 1)
                    {
                        this.audioManager.RequestPlay("se_system_cancel");
                    }
                }
                else if (param1 == 1)
                {
                    if (param2 == 0)
                    {
                        this.audioManager.RequestPlay("se_system_ok");
                    }
                    else if (param2 == 1)
                    {
                        this.audioManager.RequestPlay("se_system_cancel");
                    }
                    else if (param2 == 2)
                    {
                        this.audioManager.RequestPlay("se_system_cancel");
                    }
                }
            }
            else
            {
                if (userinterface == this.uiMainMenu)
                {
                    if (message == UserInterfaceMessage.Command)
                    {
                        if (param1 == 0)
                        {
                            // Item 0 opens the start submenu; items 1 and 2 become uiCommand 1 or
                            // 2 for Update, with the menu hidden meanwhile.
                            if (param2 == 0)
                            {
                                this.uiMainMenu.SetStatus(UserInterfaceStatus.None);
                                this.uiGameStart.SetStatus(UserInterfaceStatus.Show);
                                UserInterfaceManager.Active(this.userinterfaceList, this.uiGameStart);
                            }
                            else
                            {
                                this.uiCommand = param2;
                                this.uiMainMenu.SetStatus(UserInterfaceStatus.None);
                            }
                        }
                    }
                }
                else if (userinterface == this.uiGameStart)
                {
                    if (message == UserInterfaceMessage.Command)
                    {
                        if (param1 == 0)
                        {
                            if (param2 == 0)
                            {
                                this.uiGameStart.SetStatus(UserInterfaceStatus.None);
                                this.uiLevelSelectCaption.SetStatus(UserInterfaceStatus.Show);
                                this.uiLevelSelect.SetStatus(UserInterfaceStatus.Show);
                                UserInterfaceManager.Active(this.userinterfaceList, this.uiLevelSelect);
                            }
                            else
                            {
                                // Continue hides the submenu and opens the storage device selector
                                // asynchronously, so OnLoad runs later; if starting the selector
                                // throws, the submenu is shown again.
                                this.uiGameStart.SetStatus(UserInterfaceStatus.None);

                                var callback = new AsyncCallback(OnLoad);
                                try
                                {
                                    Guide.BeginShowStorageDeviceSelector(gameCore.currentPlayerIndex, callback, null);
                                }
                                catch (Exception)
                                {
                                    this.uiGameStart.SetStatus(UserInterfaceStatus.Show);
                                }
                            }
                        }
                        else if (param1 == 1)
                        {
                            // param1 1 steps back to the main menu and makes it active again.
                            this.uiGameStart.SetStatus(UserInterfaceStatus.None);
                            this.uiMainMenu.SetStatus(UserInterfaceStatus.Show);
                            UserInterfaceManager.Active(this.userinterfaceList, this.uiMainMenu);
                        }
                    }
                }
                else if (userinterface == this.uiLevelSelect)
                {
                    if (message == UserInterfaceMessage.Command)
                    {
                        if (param1 == 0)
                        {
                            // A difficulty choice becomes new-game command 0, with param2 stored
                            // as the level for Update to pass on.
                            this.uiCommand = 0;
                            this.uiMainMenu.SetStatus(UserInterfaceStatus.None);
                            this.uiLevelSelectCaption.SetStatus(UserInterfaceStatus.None);
                            this.uiLevelSelect.SetStatus(UserInterfaceStatus.None);
                            this.level = param2;
                        }
                        else if (param1 == 1)
                        {
                            this.uiLevelSelectCaption.SetStatus(UserInterfaceStatus.None);
                            this.uiLevelSelect.SetStatus(UserInterfaceStatus.None);
                            this.uiGameStart.SetStatus(UserInterfaceStatus.Show);
                            UserInterfaceManager.Active(this.userinterfaceList, this.uiGameStart);
                        }
                    }
                }
                else if (userinterface == this.uiStorageError)
                {
                    // Any command on the error panel dismisses it and returns to the start
                    // submenu.
                    if (message == UserInterfaceMessage.Command)
                    {
                        this.uiStorageError.SetStatus(UserInterfaceStatus.None);
                        this.uiGameStart.SetStatus(UserInterfaceStatus.Show);
                        UserInterfaceManager.Active(this.userinterfaceList, this.uiGameStart);
                    }
                }
            }
        }

        /// <summary>
        /// True only if some signed-in gamer uses gameCore.currentPlayerIndex; the scan stops at
        /// the first match and returns false when nobody is signed in.
        /// </summary>
        private bool IsSignin(GameCore gameCore)
        {
            bool isSignin = false;

            foreach (var current in Gamer.SignedInGamers)
            {
                if (current.PlayerIndex == gameCore.currentPlayerIndex)
                {
                    isSignin = true;
                    break;
                }
            }

            return isSignin;
        }

        /// <summary>
        /// Completion callback of the storage selector: stageManager.Load takes the async result
        /// and its outcome picks the next panel or command.
        /// </summary>
        private void OnLoad(IAsyncResult result)
        {
            SaveLoadResult saveLoadResult = this.gameCore.stageManager.Load(result);

            switch (saveLoadResult)
            {
                case SaveLoadResult.Complete:
                    // Leaves the switch to Update, which sees command 3 and moves to the scenario
                    // task.
                    this.uiCommand = 3;
                    break;

                case SaveLoadResult.Cancel:
                    // A cancelled selection returns to the start submenu.
                    this.uiGameStart.SetStatus(UserInterfaceStatus.Show);
                    UserInterfaceManager.Active(this.userinterfaceList, this.uiGameStart);
                    break;

                case SaveLoadResult.Exception:
                    // A storage failure shows the error panel, whose dismissal leads back to the
                    // start submenu.
                    this.uiStorageError.SetStatus(UserInterfaceStatus.Show);
                    UserInterfaceManager.Active(this.userinterfaceList, this.uiStorageError);
                    break;

                case SaveLoadResult.FileNotFound:
                    // With no save file, the player is sent to difficulty selection as for a new
                    // game.
                    this.uiLevelSelectCaption.SetStatus(UserInterfaceStatus.Show);
                    this.uiLevelSelect.SetStatus(UserInterfaceStatus.Show);
                    UserInterfaceManager.Active(this.userinterfaceList, this.uiLevelSelect);
                    break;
            }
        }
    }
}
