/*
 * Runs one turn-based battle screen as a per-frame state machine. Update advances the current
 * BattleStatus and uses step to sequence cut-in motions, hit effects, sounds and queued text. Draw
 * renders the background, enemy, effects, text, player cut-ins, status panels and fade. Callers
 * fill in the characters through CharacterInitialize, SetMagic, SetEnemy and optionally
 * SetBattleSkip; Start then sets up managers, panels, the effect pool, stage data and music. Each
 * turn spends the next entry of player.listMagic on a player attack followed by an enemy
 * counterattack, with KeyWait pauses for the A button between phases.
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
    /// The normal loop goes BattleStart, MagicListCheck, PlayerAttack, EnemyDeadCheck, EnemyAttack,
    /// PlayerDeadCheck, TurnEnd and back to MagicListCheck, with KeyWait between most pairs. The
    /// loop leaves for BattleFinish when the enemy or the player reaches exactly 0 hit points, or
    /// when no magic is left. In skip mode BattleSkip replaces the loop and always ends in
    /// BattleFinish.
    /// </summary>
    public class TaskBattle : TaskBase
    {
        //--------------------------------------------------------------------------------
        //operation variable
        //--------------------------------------------------------------------------------
        private bool isExit;                                //OnExitingを処理したかどうか
        /// <summary>
        /// The state Update dispatches on each frame. It changes only through EnterStatus,
        /// EnterKeyWait and the release inside the KeyWait case.
        /// </summary>
        private BattleStatus status;                        //戦闘状態
        /// <summary>
        /// The state that KeyWait switches to once A is pressed. It is put back to None right after
        /// use, so it only holds a value while a wait is pending.
        /// </summary>
        private BattleStatus statusNext;                    //戦闘状態
        /// <summary>
        /// Chosen by EnterKeyWait. True empties the message window before the next state; false
        /// keeps earlier lines visible alongside the next state's text.
        /// </summary>
        private bool textClear;                             //テキストをクリアするかどうか

        /// <summary>
        /// Set through SetBattleSkip before Start runs. It selects the scripted BattleSkip
        /// sequence, in which no hit points change. It also hides the status panels in Draw and
        /// sends BattleFinish straight to the battle-end scenario without reporting stage results.
        /// </summary>
        private bool battleSkip;                            //戦闘をスキップ

        /// <summary>
        /// Zero-based index into player.listMagic of the magic used in the current turn. It is
        /// incremented only in TurnEnd, and equality with the list count means every magic has been
        /// spent.
        /// </summary>
        private int turn;                                   //何回目の戦闘か
        /// <summary>
        /// Starts with 2500 hit points from CharacterInitialize plus whatever SetMagic adds. attack
        /// holds one running value per element, and GetEnemyDamage rewrites those values each turn.
        /// </summary>
        private CharacterStatus player;                     //プレイヤー
        /// <summary>
        /// Filled by SetEnemy from the stage data. attack[0] and attack[1] bound the damage dealt
        /// to the player, and damage holds four low/high percentage pairs, one per element.
        /// </summary>
        private CharacterStatus enemy;                      //エネミー

        //--------------------------------------------------------------------------------
        //action status
        //--------------------------------------------------------------------------------
        private int step;                                   //ステップ数
        /// <summary>
        /// Counts Update calls during the enemy damage motion. A value of 0 triggers the one-time
        /// critical check, and every multiple of ten spawns another hit effect.
        /// </summary>
        private int effectTiming;                           //エフェクトのタイミング

        //--------------------------------------------------------------------------------
        //manager
        //--------------------------------------------------------------------------------
        //ユーザー入力管理
        public InputManager inputManager = new InputManager();
        //サウンド管理
        private AudioManager audioManager = new AudioManager();
        //サブジェクティブカメラ
        private SceneCameraManager cameraManager = new SceneCameraManager();

        //--------------------------------------------------------------------------------
        //game object
        //--------------------------------------------------------------------------------
        private EffectLibrary effectLibrary = new EffectLibrary();          //エフェクト集
        /// <summary>
        /// Player and enemy each get their own motion, so a player cut-in and an enemy cut-in can
        /// run at once. The state machine waits on IsMotion() returning false as its signal that a
        /// cut-in has finished.
        /// </summary>
        private ImageMotion imageMotionPlayer = new ImageMotion();          //2Dプレイヤーモーション
        private ImageMotion imageMotionEnemy = new ImageMotion();           //2Dエネミーモーション

        /// <summary>
        /// Reused for every effect spawn, so its fields are overwritten before each publish call
        /// and no new vector is built per effect.
        /// </summary>
        private Vector3 effectPosition = new Vector3(0.0f, 0.0f, 0.0f);

        //ゲームオブジェクト
        private GameObjectManager gameObjectManager;
        /// <summary>
        /// Filled with 128 pre-built effect objects in Start. Both PublishEffect_ID0000 and
        /// PublishEffect_ID0001 receive this same pool.
        /// </summary>
        private GameObjectCache gameObjectCacheEffect_ID0000;
        /// <summary>
        /// The effects currently alive. gameObjectManager moves them in Update and draws them in
        /// Draw.
        /// </summary>
        private List<GameObjectBase> listEffect;

        //インターフェース
        private List<UserInterfaceBase> userinterfaceList = new List<UserInterfaceBase>();

        /// <summary>
        /// The status panels are cleared and refilled at the end of every Update, so they always
        /// show the values left by that frame's state handling.
        /// </summary>
        private UserInterfaceText uiStatusPlayer;
        private UserInterfaceText uiStatusEnemy;

        //テキストメッセージ
        private TextMessage textMessage;
        /// <summary>
        /// These message fragments are joined with names and numbers when put into the text window,
        /// for example the enemy name followed by the battle-start fragment.
        /// </summary>
        private string stringBattleMessage_BattleStart1 = "が現れた！";
        private string stringBattleMessage_MagicListCheck1 = "しかしフィーネの魔法が尽きてしまっている！";
        private string stringBattleMessage_PlayerAttack1 = "の効果が発動！";
        private string stringBattleMessage_PlayerAttack2 = "フィーネの攻撃";
        private string stringBattleMessage_PlayerAttack3 = "のダメージ";
        private string stringBattleMessage_PlayerAttack4 = "■各エレメントのステータス";
        private string stringBattleMessage_PlayerAttack5 = "　春のエレメント：";
        private string stringBattleMessage_PlayerAttack6 = "　夏のエレメント：";
        private string stringBattleMessage_PlayerAttack7 = "　秋のエレメント：";
        private string stringBattleMessage_PlayerAttack8 = "　冬のエレメント：";
        private string stringBattleMessage_PlayerDeadCheck1 = "フィーネはやられてしまった！";
        private string stringBattleMessage_EnemyAttack1 = "の攻撃";
        private string stringBattleMessage_EnemyAttack2 = "のダメージ";
        private string stringBattleMessage_EnemyDeadCheck1 = "を倒した！";
        private string stringBattleMessage_TurnEnd1 = "■フィーネのステータス";
        private string stringBattleMessage_TurnEnd2 = "　ヒットポイント：";
        private string stringBattleMessage_TurnEnd3 = "　春のエレメント：";
        private string stringBattleMessage_TurnEnd4 = "　夏のエレメント：";
        private string stringBattleMessage_TurnEnd5 = "　秋のエレメント：";
        private string stringBattleMessage_TurnEnd6 = "　冬のエレメント：";
        private string stringBattleMessage_TurnEnd7 = "■";
        private string stringBattleMessage_TurnEnd8 = "のステータス";
        /// <summary>
        /// Name shown in front of the player's hit points in the left status panel.
        /// </summary>
        private string stringBattleStatus = "フィーネ";
        private string stringBattleMessage_TurnEnd9 = "　ヒットポイント：";

        //--------------------------------------------------------------------------------
        //ステージ用のデータ
        //--------------------------------------------------------------------------------
        private StageData stageData;

        /// <summary>
        /// The picture of this stage's enemy, picked by stage number in Start. Every enemy cut-in
        /// uses it, and so does the static enemy sprite in Draw.
        /// </summary>
        private Texture2D textureEnemy;
        /// <summary>
        /// Six slots, so only stage numbers 0 to 5 can index it; any other stage number throws
        /// IndexOutOfRangeException in Start.
        /// </summary>
        private Texture2D[] textureEnemyAll = new Texture2D[6];

        /*-----------------------------------------------------------------------------
            コンストラクタ
        -----------------------------------------------------------------------------*/
        public TaskBattle()
        {
            // The player keeps four attack values, one per element, matching the four-pass loops
            // in GetEnemyDamage. The player's damage array stays null because the shown code reads
            // damage only from the enemy.
            player.hitPoint = 0;
            player.attack = new int[4];
            player.damage = null;
            player.display = true;
            // The list is created once here. CharacterInitialize clears it rather than replacing
            // it, so the same list object lives for the whole lifetime of the task.
            player.listMagic = new List<int>();

            enemy.hitPoint = 0;
            // Eight slots, although only attack[0] and attack[1] are filled by SetEnemy and read
            // by GetPlayerDamage.
            enemy.attack = new int[8];
            // Eight slots holding the four elements as pairs: element i keeps its low rate at 2i
            // and its high rate at 2i+1.
            enemy.damage = new int[8];
            enemy.display = true;
            enemy.listMagic = null;
        }

        /*-----------------------------------------------------------------------------
            タスク初期化
        -----------------------------------------------------------------------------*/
        public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Cleared so Update runs again when the task is restarted after a finished battle.
            isExit = false;

            //入力管理初期化
            inputManager.Initialize(gameCore.currentPlayerIndex);

            audioManager.Initialize();

            // Resets both character motions so no cut-in left over from a previous battle is still
            // playing when this one starts.
            imageMotionPlayer.Initialize();
            imageMotionEnemy.Initialize();

            //ユーザーインターフェース初期化
            uiStatusPlayer = new UserInterfaceText();
            // The player panel is left-aligned. The enemy panel set up below mirrors it with right
            // alignment; both are redrawn from fresh text every frame.
            uiStatusPlayer.SetOwner(null);
            uiStatusPlayer.SetStatus(UserInterfaceStatus.Show);
            uiStatusPlayer.SetRect(64, 576, 640, 688);
            uiStatusPlayer.SetTextMode(UserInterfaceText.TextMode.FontDictionary);
            uiStatusPlayer.SetTextAlign(UserInterfaceText.TextAlign.Left);
            userinterfaceList.Add(uiStatusPlayer);

            uiStatusEnemy = new UserInterfaceText();
            uiStatusEnemy.SetOwner(null);
            uiStatusEnemy.SetStatus(UserInterfaceStatus.Show);
            uiStatusEnemy.SetRect(640, 576, 1216, 688);
            uiStatusEnemy.SetTextMode(UserInterfaceText.TextMode.FontDictionary);
            uiStatusEnemy.SetTextAlign(UserInterfaceText.TextAlign.Right);
            userinterfaceList.Add(uiStatusEnemy);

            //動作に関するステータス
            status = BattleStatus.BattleStart;
            // No key wait is pending at the start; EnterKeyWait sets statusNext later.
            statusNext = BattleStatus.None;
            // Start leaves the window uncleared until the first KeyWait chooses otherwise.
            textClear = false;

            // Starting at 0 makes the first turn use player.listMagic[0]. Start does not reset the
            // characters themselves, so CharacterInitialize, SetMagic and SetEnemy must already
            // have run.
            turn = 0;
            step = 0;

            //テキストメッセージ初期化
            textMessage = new TextMessage();

            //カメラ初期化
            cameraManager.SetPosition(new Vector3(0.0f, 0.0f, 250.0f));
            // The camera sits 250 units in front of the origin and looks at it, which is where the
            // hit effects are spawned with small random offsets.
            cameraManager.SetLookAt(new Vector3(0.0f, 0.0f, 0.0f));

            //ゲームオブジェクトマネージャ
            gameObjectManager = new GameObjectManager();

            //ゲームオブジェクトキャッシュ
            gameObjectCacheEffect_ID0000 = new GameObjectCache();

            //ゲームオブジェクトリスト初期化
            listEffect = new List<GameObjectBase>();

            //エフェクト集
            effectLibrary = new EffectLibrary();

            //ゲームオブジェクトキャッシュに対してゲームオブジェクトを登録
            //effectLibraryに呼び出し順があるのでその関係で後に回している
            for (int i = 0; i < 128; i++)
            {
                // Pre-builds 128 effect objects into the pool so the publish calls can take them
                // from the cache during the battle.
                gameObjectCacheEffect_ID0000.Cache(new GameObjectEffect_ID0000());
            }

            //ステージ設定
            int stageNo = gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0);
            // Each battle counts its own turns, hit points and damage for the battle result.
            gameCore.stageManager.OnEvent(StageEvent.ResetStageData, 0);

            // The six textures are gathered into an array so the stage number can select the enemy
            // picture directly.
            textureEnemyAll[0] = gameCore.textureVisualEnemy00;
            textureEnemyAll[1] = gameCore.textureVisualEnemy01;
            textureEnemyAll[2] = gameCore.textureVisualEnemy02;
            textureEnemyAll[3] = gameCore.textureVisualEnemy03;
            textureEnemyAll[4] = gameCore.textureVisualEnemy04;
            textureEnemyAll[5] = gameCore.textureVisualEnemy05;

            // stageNo also indexes gameCore.listStageData, so the enemy picture and the enemy name
            // always come from the same stage.
            textureEnemy = textureEnemyAll[stageNo];
            stageData = gameCore.listStageData[stageNo];

            // This check runs after status was set to BattleStart, so skip mode overrides it.
            // EnterStatus also sets step back to 0.
            if (battleSkip)
            {
                EnterStatus(BattleStatus.BattleSkip);
            }

            //放浪と盗賊はバトル１、それ以外はバトル２
            if (gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0) < 3)
            {
                // Stages 0, 1 and 2 play the first battle track and every later stage plays the
                // second. The stage number is asked from the stage manager again here.
                audioManager.RequestPlay("bgm_battle1");
            }
            else
            {
                audioManager.RequestPlay("bgm_battle2");
            }
        }

        /*-----------------------------------------------------------------------------
            タスク終了処理
        -----------------------------------------------------------------------------*/
        public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Stops this battle's sounds before the next task takes over.
            audioManager.Stop(soundBank);

            userinterfaceList.Clear();
            // The object manager, the pool and the effect list are dropped here and are only
            // recreated by Start, so Update and Draw must not run between End and the next Start.
            gameObjectManager = null;
            gameObjectCacheEffect_ID0000 = null;
            listEffect = null;
            // Forces a collection so the dropped pool and effects are reclaimed right away rather
            // than at some later moment.
            System.GC.Collect();
        }

        /*-----------------------------------------------------------------------------
            タスク更新処理
        -----------------------------------------------------------------------------*/
        public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            //--------------------------------------------------------------------------------
            //入力管理
            //--------------------------------------------------------------------------------
            inputManager.Update();

            //--------------------------------------------------------------------------------
            //シェア画面を処理する場合に戻る
            //--------------------------------------------------------------------------------
            if (Guide.IsVisible)
            {                                         //画面上でガイドが表示されているかどうかテスト
                //None以外を返すとタスクが強制終了する
                return TaskReturnVal.None;
            }

            //--------------------------------------------------------------------------------
            //終了して戻る
            //--------------------------------------------------------------------------------
            if (isExit)
            {
                // Once BattleFinish has run, every later Update returns here before touching any
                // state, so the finish logic and its stage events happen only once.
                return TaskReturnVal.None;
            }

            //--------------------------------------------------------------------------------
            //汎用処理
            //--------------------------------------------------------------------------------
            //テキストメッセージ処理
            textMessage.Update(gameCore);
            //キャラクターイメージ制御
            imageMotionPlayer.Update(gameCore);
            // Motions, camera and effects are updated before the state switch, so the IsMotion()
            // checks below see this frame's progress.
            imageMotionEnemy.Update(gameCore);
            //カメラ
            cameraManager.Update(gameCore);
            //ゲームオブジェクト処理
            gameObjectManager.Move(gameCore, listEffect);

            //--------------------------------------------------------------------------------
            //状態制御
            //--------------------------------------------------------------------------------
            switch (status)
            {
                //戦闘開始
                case BattleStatus.BattleStart:
                    // Step pattern used by the staged states: an odd step waits for a motion, and
                    // an even step starts the next action and then advances. Here step 0 starts
                    // the enemy fade-in and the greeting, step 1 waits for the fade-in to finish,
                    // and step 2 hands over to a key wait.
                    if (step == 0)
                    {
                        RequestEnemyFadein(gameCore);
                        textMessage.Put(stageData.enemyName + stringBattleMessage_BattleStart1);
                        step++;
                    }
                    else if (step == 1)
                    {
                        if (imageMotionEnemy.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 2)
                    {
                        // Clearing is requested, so the greeting is removed before the first
                        // turn's messages appear.
                        EnterKeyWait(BattleStatus.MagicListCheck, true);
                    }
                    break;

                //戦闘終了チェック
                case BattleStatus.BattleFinish:
                    // In skip mode the battle has no real result, so it goes to the battle-end
                    // scenario without any stage events.
                    if (battleSkip)
                    {
                        gameCore.taskManager.SetNextTask(gameCore.taskScenarioBattleEnd);
                    }
                    //プレイヤーのヒットポイントが0の場合、魔法をやり尽くした場合、ゲームオーバーに遷移する
                    else if (player.hitPoint == 0 || player.listMagic.Count == turn)
                    {
                        gameCore.taskManager.SetNextTask(gameCore.taskGameover);
                    }
                    else if (enemy.hitPoint == 0)
                    {
                        // turn is zero-based, so an enemy defeated during the first turn is
                        // reported as turn 1.
                        gameCore.stageManager.OnEvent(StageEvent.SetTurn, turn + 1);
                        gameCore.stageManager.OnEvent(StageEvent.SetHitPoint, player.hitPoint);
                        gameCore.stageManager.OnEvent(StageEvent.StageEnd, 0);
                        gameCore.taskManager.SetNextTask(gameCore.taskScenarioBattleEnd);
                    }
                    // The exit flag is set whichever branch ran, so the early return at the top of
                    // Update stops any further state changes.
                    isExit = true;
                    return TaskReturnVal.ExitTask;

                //ターン終了処理
                case BattleStatus.TurnEnd:
                    // TurnEnd lasts a single frame: it prints both sides' status, advances the
                    // turn and waits for a key press.
                    textMessage.Put(stringBattleMessage_TurnEnd1);
                    textMessage.Put(stringBattleMessage_TurnEnd2 + player.hitPoint);
                    textMessage.Put(stringBattleMessage_TurnEnd3 + player.attack[0]);
                    textMessage.Put(stringBattleMessage_TurnEnd4 + player.attack[1]);
                    textMessage.Put(stringBattleMessage_TurnEnd5 + player.attack[2]);
                    textMessage.Put(stringBattleMessage_TurnEnd6 + player.attack[3]);
                    textMessage.Put(stringBattleMessage_TurnEnd7 + stageData.enemyName + stringBattleMessage_TurnEnd8);
                    textMessage.Put(stringBattleMessage_TurnEnd9 + enemy.hitPoint);
                    // Incremented after printing and before MagicListCheck, so the check compares
                    // the next magic index against the list count.
                    turn++;
                    EnterKeyWait(BattleStatus.MagicListCheck, true);
                    break;

                //魔法リストチェック
                case BattleStatus.MagicListCheck:
                    // turn never passes the count, because TurnEnd only follows a PlayerAttack,
                    // which runs only while turn is below the count; equality therefore means
                    // every magic has been used.
                    if (turn == player.listMagic.Count)
                    {
                        textMessage.Put(stringBattleMessage_MagicListCheck1);
                        EnterKeyWait(BattleStatus.BattleFinish, true);
                    }
                    else
                    {
                        // EnterStatus resets step, so PlayerAttack always begins at its step 0.
                        EnterStatus(BattleStatus.PlayerAttack);
                    }
                    break;

                //プレイヤー攻撃
                case BattleStatus.PlayerAttack:
                    // Step 0 starts the player cut-in, step 1 waits for it, step 2 starts the
                    // enemy damage cut-in, step 3 plays hit effects until that cut-in finishes,
                    // and step 4 applies the damage and prints the result.
                    if (step == 0)
                    {
                        RequestPlayerAttackCutin(gameCore);
                        audioManager.RequestPlay("se_attack1");
                        step++;
                    }
                    else if (step == 1)
                    {
                        if (imageMotionPlayer.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 2)
                    {
                        RequestEnemyDamageCutin(gameCore);
                        // Reset so the first frame of step 3 runs the critical check and spawns
                        // the first hit effect.
                        effectTiming = 0;
                        step++;
                    }
                    else if (step == 3)
                    {
                        //クリティカルの場合だけヒットエフェクトが設定される
                        if ((effectTiming == 0) && (IsCriticalEnemyDamage(gameCore) == true))
                        {
                            effectPosition.X = 0.0f;
                            effectPosition.Y = 0.0f;
                            // The critical effect is placed at the origin, the point the camera
                            // looks at.
                            effectLibrary.PublishEffect_ID0001(gameCore, listEffect, effectPosition, gameObjectCacheEffect_ID0000, gameCore.textureRadioactiveraysR);
                            audioManager.RequestPlay("se_damage2");
                        }

                        //エネミーダメージエフェクト
                        if ((effectTiming % 10) == 0)
                        {
                            // Random.Next(-20, 20) returns -20 to 19, scattering each hit effect
                            // slightly around the origin.
                            effectPosition.X = gameCore.random.Next(-20, 20);
                            effectPosition.Y = gameCore.random.Next(-20, 20);
                            effectLibrary.PublishEffect_ID0000(gameCore, listEffect, effectPosition, gameObjectCacheEffect_ID0000, gameCore.textureEnergyballY);
                            audioManager.RequestPlay("se_damage3");
                        }

                        // Counting up frame by frame spawns a hit effect on frames 0, 10, 20 and
                        // so on, until the enemy damage motion ends.
                        effectTiming++;

                        // Step 4, where the damage is actually applied, only begins after the
                        // damage cut-in has finished.
                        if (imageMotionEnemy.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 4)
                    {
                        // Each level step lowers the damage multiplier by 25 points from 150:
                        // level 0 gives 150% damage, level 2 gives 100%, level 4 gives 50%, and
                        // level 6 or higher gives no damage.
                        int magicLevel = Math.Max(0, 150 - (gameCore.stageManager.OnEvent(StageEvent.GetLevel, 0) * 25));
                        // Integer math, with the division done last. Worked example: a raw damage
                        // of 96 at level 1 gives a multiplier of 125, so 96 * 125 / 100 = 120.
                        int damage = (GetEnemyDamage(gameCore) * magicLevel) / 100;
                        enemy.hitPoint -= damage;
                        // Clamping to 0 matters because the dead checks and BattleFinish test for
                        // exactly 0; a negative value would never count as a defeat.
                        if (enemy.hitPoint < 0)
                        {
                            enemy.hitPoint = 0;
                        }

                        //メッセージ
                        MagicData magicData = gameCore.listMagicData[player.listMagic[turn]];
                        textMessage.Put(magicData.name + stringBattleMessage_PlayerAttack1);
                        textMessage.Put(stringBattleMessage_PlayerAttack2);
                        textMessage.Put(damage.ToString() + stringBattleMessage_PlayerAttack3);
                        textMessage.Put(stringBattleMessage_PlayerAttack4);
                        // These element values are the ones GetEnemyDamage has just rewritten for
                        // this turn.
                        textMessage.Put(stringBattleMessage_PlayerAttack5 + player.attack[0].ToString());
                        textMessage.Put(stringBattleMessage_PlayerAttack6 + player.attack[1].ToString());
                        textMessage.Put(stringBattleMessage_PlayerAttack7 + player.attack[2].ToString());
                        textMessage.Put(stringBattleMessage_PlayerAttack8 + player.attack[3].ToString());

                        // The enemy's death is checked before it gets to counterattack.
                        EnterStatus(BattleStatus.EnemyDeadCheck);

                        // Passes the damage that was actually dealt, after the level multiplier,
                        // to the stage manager.
                        gameCore.stageManager.OnEvent(StageEvent.SetDamage, damage);
                    }
                    break;

                //プレイヤー死亡チェック
                case BattleStatus.PlayerDeadCheck:
                    // Relies on the clamp in EnemyAttack step 4 to turn any overkill into exactly
                    // 0.
                    if (player.hitPoint == 0)
                    {
                        textMessage.Put(stringBattleMessage_PlayerDeadCheck1);
                        // No clear is requested because BattleFinish ends the task anyway.
                        EnterKeyWait(BattleStatus.BattleFinish, false);
                    }
                    else
                    {
                        // Clearing is requested, so TurnEnd prints its status summary into an
                        // empty window.
                        EnterKeyWait(BattleStatus.TurnEnd, true);
                    }
                    break;

                //エネミー攻撃
                case BattleStatus.EnemyAttack:
                    // Same pattern as PlayerAttack: the enemy attack cut-in, a wait, the player
                    // damage cut-in, a wait, then damage and messages in step 4.
                    if (step == 0)
                    {
                        RequestEnemyAttackCutin(gameCore);
                        audioManager.RequestPlay("se_attack2");
                        step++;
                    }
                    else if (step == 1)
                    {
                        if (imageMotionEnemy.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 2)
                    {
                        RequestPlayerDamageCutin(gameCore);
                        audioManager.RequestPlay("se_damage1", 30);
                        step++;
                    }
                    else if (step == 3)
                    {
                        if (imageMotionPlayer.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 4)
                    {
                        // A random value from the enemy's attack range set in SetEnemy.
                        int damage = GetPlayerDamage(gameCore);
                        player.hitPoint -= damage;
                        if (player.hitPoint < 0)
                        {
                            player.hitPoint = 0;
                        }
                        textMessage.Put(stageData.enemyName + stringBattleMessage_EnemyAttack1);
                        textMessage.Put(damage + stringBattleMessage_EnemyAttack2);

                        // EnterStatus resets step, so PlayerDeadCheck starts at step 0; it only
                        // uses step 0.
                        EnterStatus(BattleStatus.PlayerDeadCheck);
                    }
                    break;

                //エネミー死亡チェック
                case BattleStatus.EnemyDeadCheck:
                    // Step 0 either starts the defeat fade-out or hands over to the enemy attack.
                    // Step 1 waits for the fade-out, and step 2 waits for a key press before
                    // BattleFinish.
                    if (step == 0)
                    {
                        if (enemy.hitPoint == 0)
                        {
                            textMessage.Put(stageData.enemyName + stringBattleMessage_EnemyDeadCheck1);
                            RequestEnemyFadeout(gameCore);
                            audioManager.RequestPlay("se_kill");
                            step++;
                        }
                        else
                        {
                            // No clear is requested, so the player's attack report stays on screen
                            // together with the enemy attack lines.
                            EnterKeyWait(BattleStatus.EnemyAttack, false);
                        }
                    }
                    else if (step == 1)
                    {
                        if (imageMotionEnemy.IsMotion() == false)
                        {
                            // Hiding the enemy stops Draw from falling back to the static sprite
                            // once the fade-out motion has ended.
                            enemy.display = false;
                            step++;
                        }
                    }
                    else if (step == 2)
                    {
                        EnterKeyWait(BattleStatus.BattleFinish, false);
                    }
                    break;

                //戦闘スキップ
                case BattleStatus.BattleSkip:
                    // A scripted version of one full exchange: fade-in, enemy attack, player
                    // damage, player attack, enemy hit effects and defeat. No damage is
                    // calculated, no hit points change, and no critical check is made.
                    if (step == 0)
                    {
                        RequestEnemyFadein(gameCore);
                        textMessage.Put(stageData.enemyName + stringBattleMessage_BattleStart1);
                        step++;
                    }
                    else if (step == 1)
                    {
                        if (imageMotionEnemy.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 2)
                    {
                        RequestEnemyAttackCutin(gameCore);
                        audioManager.RequestPlay("se_attack2");
                        textMessage.Put(stageData.enemyName + stringBattleMessage_EnemyAttack1);
                        step++;
                    }
                    else if (step == 3)
                    {
                        if (imageMotionEnemy.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 4)
                    {
                        RequestPlayerDamageCutin(gameCore);
                        audioManager.RequestPlay("se_damage1", 30);
                        step++;
                    }
                    else if (step == 5)
                    {
                        if (imageMotionPlayer.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 6)
                    {
                        RequestPlayerAttackCutin(gameCore);
                        textMessage.Put(stringBattleMessage_PlayerAttack2);
                        audioManager.RequestPlay("se_attack1");
                        step++;
                    }
                    else if (step == 7)
                    {
                        if (imageMotionPlayer.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 8)
                    {
                        RequestEnemyDamageCutin(gameCore);
                        // Reset so hit effects spawn from the first frame of step 9, the same way
                        // as in PlayerAttack.
                        effectTiming = 0;
                        step++;
                    }
                    else if (step == 9)
                    {
                        //エネミーダメージエフェクト
                        if ((effectTiming % 10) == 0)
                        {
                            effectPosition.X = gameCore.random.Next(-20, 20);
                            effectPosition.Y = gameCore.random.Next(-20, 20);
                            effectLibrary.PublishEffect_ID0000(gameCore, listEffect, effectPosition, gameObjectCacheEffect_ID0000, gameCore.textureEnergyballY);
                            audioManager.RequestPlay("se_damage3");
                        }

                        effectTiming++;

                        if (imageMotionEnemy.IsMotion() == false)
                        {
                            step++;
                        }
                    }
                    else if (step == 10)
                    {
                        // In skip mode the enemy is always shown as defeated.
                        textMessage.Put(stageData.enemyName + stringBattleMessage_EnemyDeadCheck1);
                        RequestEnemyFadeout(gameCore);
                        audioManager.RequestPlay("se_kill");
                        step++;
                    }
                    else if (step == 11)
                    {
                        if (imageMotionEnemy.IsMotion() == false)
                        {
                            // Same reason as in EnemyDeadCheck: after the fade-out the enemy
                            // sprite must not be drawn again.
                            enemy.display = false;
                            step++;
                        }
                    }
                    else if (step == 12)
                    {
                        EnterKeyWait(BattleStatus.BattleFinish, false);
                    }
                    break;

                //キーウェイト
                //テキストの表示がすべて完了し、
                //テキストに対してキー入力が行われた場合にスリープ解除する
                case BattleStatus.KeyWait:
                    // While text is still being revealed, A presses are ignored and the wait
                    // continues.
                    if (textMessage.IsDisplayAll() == true)
                    {
                        // A moves to the next state only once every queued message has been shown.
                        if ((inputManager.GetStateDown() & (int)InputButton.A) != 0)
                        {
                            // The flag chosen by the EnterKeyWait that started this wait.
                            if (textClear)
                            {
                                textMessage.Clear();
                            }

                            // step needs no reset here because EnterKeyWait already set it to 0
                            // and KeyWait never changes it.
                            status = statusNext;
                            statusNext = BattleStatus.None;
                        }
                    }
                    break;

                //省略した処理
                default:
                    // None and any state not handled above do nothing until something else changes
                    // status.
                    break;
            }

            //--------------------------------------------------------------------------------
            //その他の設定
            //--------------------------------------------------------------------------------
            uiStatusPlayer.Clear();
            // Rebuilt after the state switch, so hit point changes made this frame show up at
            // once.
            uiStatusPlayer.Put(stringBattleStatus + "　" + player.hitPoint);
            // The four element attack values, separated by slashes, in element order 0 to 3.
            uiStatusPlayer.Put(player.attack[0] + "/" + player.attack[1] + "/" + player.attack[2] + "/" + player.attack[3]);
            uiStatusEnemy.Clear();
            // The enemy's name and its remaining hit points, shown in the right-hand panel.
            uiStatusEnemy.Put(stageData.enemyName + "　" + enemy.hitPoint);

            //--------------------------------------------------------------------------------
            //UI
            //--------------------------------------------------------------------------------
            UserInterfaceManager.Update(gameTime, graphics, content, soundBank, gameCore, inputManager, userinterfaceList);

            //--------------------------------------------------------------------------------
            //オーディオリクエスト処理
            //--------------------------------------------------------------------------------
            audioManager.RequestExecute(soundBank);

            //--------------------------------------------------------------------------------
            //カメラ行列設定
            //--------------------------------------------------------------------------------
            CreateMatrix(gameCore, graphics);

            // Returning None keeps the task running; only BattleFinish returns ExitTask.
            return TaskReturnVal.None;
        }

        /*-----------------------------------------------------------------------------
            タスク描画処理
        -----------------------------------------------------------------------------*/
        public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            // Origin of the message window; the text itself is drawn 32 pixels further right and
            // down.
            int x = 64;
            int y = 36;

            //バトルの背景描画
            gameCore.drawManager.DrawSprite2D
            (
                graphics,
                content,
                gameCore.effectSprite2D,
                gameCore.textureBattleBackground,
                0, 0, 1280, 720,
                0, 0, 1024, 1024,
                Color.White,
                SpriteAttribute.None
            );

            //エネミー描画
            if (enemy.display == true)
            {
                // When no motion is playing, the enemy is drawn as a fixed 512-pixel square at
                // 384,104, the same square the fade-in motion ends on, so the handoff from motion
                // to sprite does not jump.
                if (imageMotionEnemy.IsMotion() == false)
                {
                    gameCore.drawManager.DrawSprite2D
                    (
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        textureEnemy,
                        384, 104, 512, 512,
                        0, 0, 512, 512,
                        Color.White,
                        SpriteAttribute.None
                    );
                }
                else
                {
                    // During a motion, the motion draws the enemy instead of the static sprite.
                    imageMotionEnemy.Draw(gameTime, graphics, content, soundBank, gameCore);
                }
            }

            //ゲームオブジェクト描画
            gameObjectManager.Draw(graphics, content, gameCore, listEffect);

            //テキスト描画
            textMessage.Draw(gameTime, graphics, content, soundBank, gameCore, x + 32, y + 32);

            //プレイヤー描画
            imageMotionPlayer.Draw(gameTime, graphics, content, soundBank, gameCore);

            //UI
            if (battleSkip == false)
            {
                // The status panels stay hidden in skip mode, where hit points and attack values
                // are not meant to matter.
                UserInterfaceManager.Draw(gameTime, graphics, content, soundBank, gameCore, userinterfaceList);
            }

            //フェード
            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                // GetFadeParam is scaled to a byte alpha; for example a value of 0.5 gives
                // (byte)127.5 = 127, a half-transparent black overlay.
                byte alpha = (byte)(gameCore.taskManager.GetFadeParam() * 255.0f);
                gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color(0, 0, 0, alpha));
            }
        }

        /*-----------------------------------------------------------------------------
            タスク終了時の処理
        -----------------------------------------------------------------------------*/
        public void OnExiting()
        {
        }

        /*-----------------------------------------------------------------------------
            キャラクター初期化
        -----------------------------------------------------------------------------*/
        public void CharacterInitialize()
        {
            // Base hit points before SetMagic adds each magic's bonus.
            player.hitPoint = 2500;

            // Emptying the list, rather than replacing it, keeps the single list object created in
            // the constructor.
            player.listMagic.Clear();

            for (int i = 0; i < player.attack.Length; i++)
            {
                player.attack[i] = 0;
            }

            // The enemy stays at 0 hit points until SetEnemy loads the stage values.
            enemy.hitPoint = 0;

            for (int i = 0; i < enemy.attack.Length; i++)
            {
                enemy.attack[i] = 0;
            }

            for (int i = 0; i < enemy.damage.Length; i++)
            {
                enemy.damage[i] = 0;
            }
        }

        /*-----------------------------------------------------------------------------
            魔法設定
        -----------------------------------------------------------------------------*/
        public void SetMagic(int hitPoint, int magicId)
        {
            // Each magic adds to the player's hit points. For example, three calls with 100 each
            // after CharacterInitialize give 2500 + 300 = 2800.
            player.hitPoint += hitPoint;
            player.listMagic.Add(magicId);
        }

        /*-----------------------------------------------------------------------------
            エネミー設定
        -----------------------------------------------------------------------------*/
        public void SetEnemy(GameCore gameCore)
        {
            //ステージ設定
            int stageNo = gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0);

            // Shown again because the previous battle's defeat set display to false.
            enemy.display = true;
            // The stage number read from the stage manager selects the row of listStageData used
            // for every value below.
            enemy.hitPoint = gameCore.listStageData[stageNo].enemyHitPoint;
            // Lower and upper bound for GetPlayerDamage.
            enemy.attack[0] = gameCore.listStageData[stageNo].enemyAttackLow;
            enemy.attack[1] = gameCore.listStageData[stageNo].enemyAttackHigh;
            // The stage's separate low and high arrays are interleaved, so enemy.damage[2i] and
            // enemy.damage[2i+1] bound element i.
            enemy.damage[0] = gameCore.listStageData[stageNo].enemyDamageLow[0];
            enemy.damage[1] = gameCore.listStageData[stageNo].enemyDamageHigh[0];
            enemy.damage[2] = gameCore.listStageData[stageNo].enemyDamageLow[1];
            enemy.damage[3] = gameCore.listStageData[stageNo].enemyDamageHigh[1];
            enemy.damage[4] = gameCore.listStageData[stageNo].enemyDamageLow[2];
            enemy.damage[5] = gameCore.listStageData[stageNo].enemyDamageHigh[2];
            enemy.damage[6] = gameCore.listStageData[stageNo].enemyDamageLow[3];
            enemy.damage[7] = gameCore.listStageData[stageNo].enemyDamageHigh[3];
        }

        /*-----------------------------------------------------------------------------
            戦闘スキップ設定
        -----------------------------------------------------------------------------*/
        public void SetBattleSkip(bool battleSkip)
        {
            // Only read in Start, Draw and the BattleFinish case, so it must be set before Start
            // to take effect.
            this.battleSkip = battleSkip;
        }

        /*-----------------------------------------------------------------------------
            状態を切り替え
        -----------------------------------------------------------------------------*/
        private void EnterStatus(BattleStatus status)
        {
            // Every state change made through here restarts that state's step sequence at 0.
            this.status = status;
            step = 0;
        }

        /*-----------------------------------------------------------------------------
            キーウェイト
        -----------------------------------------------------------------------------*/
        private void EnterKeyWait(BattleStatus statusNext, bool textClear)
        {
            // The KeyWait case reads textClear and statusNext when A is pressed; step is reset so
            // the next state starts at its step 0.
            this.textClear = textClear;
            status = BattleStatus.KeyWait;
            this.statusNext = statusNext;
            step = 0;
        }

        /*-----------------------------------------------------------------------------
            プレイヤーが受けるダメージの計算
        -----------------------------------------------------------------------------*/
        private int GetPlayerDamage(GameCore gameCore)
        {
            // Random.Next(min, max) excludes max, so a range of 100 to 200 yields 100 to 199.
            // Equal bounds always return that value, and a lower bound above the upper one throws
            // ArgumentOutOfRangeException.
            return gameCore.random.Next(enemy.attack[0], enemy.attack[1]);
        }

        /*-----------------------------------------------------------------------------
            エネミーが受けるダメージの計算
        -----------------------------------------------------------------------------*/
        private int GetEnemyDamage(GameCore gameCore)
        {
            // Keeps the listMagic index in range; PlayerAttack is only entered while turn is below
            // the count.
            if (turn >= player.listMagic.Count)
            {
                return 0;
            }

            int damage = 0;
            int damageRate = 0;

            // The element lookup uses the magic id stored at the current turn.
            MagicData magicData = gameCore.listMagicData[player.listMagic[turn]];

            //適宜が妨害率を反映
            for (int i = 0; i < 4; i++)
            {
                // The element values carry over from turn to turn: the old value is scaled by the
                // magic's interfere percentage, then the magic's own attack is added. Example: 100
                // * 50 / 100 = 50, plus 30 gives 80.
                player.attack[i] = (player.attack[i] * magicData.interfere[i]) / 100;
                player.attack[i] += magicData.attack[i];
            }

            //ダメージ計算
            for (int i = 0; i < 4; i++)
            {
                // Each element draws a random percentage from its own low/high pair, upper bound
                // excluded. Example: an element value of 80 at rate 120 adds 80 * 120 / 100 = 96.
                damageRate = gameCore.random.Next(enemy.damage[i * 2], enemy.damage[i * 2 + 1]);
                damage += (player.attack[i] * damageRate) / 100;
            }

            return damage;
        }

        /*-----------------------------------------------------------------------------
            エネミークリティカル計算
        -----------------------------------------------------------------------------*/
        private bool IsCriticalEnemyDamage(GameCore gameCore)
        {
            // Same guard as GetEnemyDamage, so the listMagic index stays in range.
            if (turn >= player.listMagic.Count)
            {
                return false;
            }

            int i;

            int damageType = 0;
            int damageTypeVal = 0;

            MagicData magicData = gameCore.listMagicData[player.listMagic[turn]];

            //攻撃力が全て同じならクリティカルはなし
            if (magicData.attack[0] == magicData.attack[1] &&
                magicData.attack[0] == magicData.attack[2] &&
                magicData.attack[0] == magicData.attack[3])
            {
                // A magic whose four attack values are all equal has no leading element, so it
                // never counts as critical.
                return false;
            }

            //最大の攻撃力を取得
            for (i = 0; i < 4; i++)
            {
                // The strict comparison keeps the first of several equal maxima. For attack values
                // {10, 40, 40, 5} the leading element is 1, and if no value is above 0 it stays at
                // element 0.
                if (damageTypeVal < magicData.attack[i])
                {
                    damageTypeVal = magicData.attack[i];
                    damageType = i;
                }
            }

            // Critical means the enemy's lowest damage rate for that leading element is at least
            // 150, so that element always hits for 150% or more. The check reads the magic's own
            // attack values, not the running player values.
            if (enemy.damage[damageType * 2] >= 150)
            {
                return true;
            }

            return false;
        }

        /*-----------------------------------------------------------------------------
            カメラ行列生成
        -----------------------------------------------------------------------------*/
        private void CreateMatrix(GameCore gameCore, GraphicsDeviceManager graphics)
        {
            //カメラのステータスをゲーム全体のグローバルデータに保存する
            gameCore.matrixView = cameraManager.CreateMatrix();
            // The inverse of the view matrix is stored for other code that reads
            // gameCore.matrixViewInverse.
            gameCore.matrixViewInverse = Matrix.Invert(gameCore.matrixView);
            // In XNA's row layout M41 to M43 hold the translation, so zeroing them leaves only the
            // rotation part of the inverse.
            gameCore.matrixViewInverse.M41 = gameCore.matrixViewInverse.M42 = gameCore.matrixViewInverse.M43 = 0.0f;
            gameCore.matrixViewInverse.M44 = 1.0f;
            // A 45-degree field of view with a 16:9 aspect ratio, which matches the 1280 by 720
            // screen, and a depth range from 1 to 10000.
            gameCore.matrixProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), 16.0f / 9.0f, 1.0f, 10000.0f);
        }

        /*-----------------------------------------------------------------------------
            プレイヤー攻撃カットイン
        -----------------------------------------------------------------------------*/
        private void RequestPlayerAttackCutin(GameCore gameCore)
        {
            // Two tracks are queued; the second begins with the rectangle the first ends on, so
            // the player image moves on without a jump.
            imageMotionPlayer.SetTrack(-2220.0f, -300.0f, -340.0f, 1580.0f, 0.0f, -150.0f, 1280.0f, 1130.0f, 0.0f, 0.0f, 1024.0f, 1024.0f, 0.0f, 0.0f, 1024.0f, 1024.0f, ImageMotionCurve.Sin, 0, 45, false, false, gameCore.textureVisualFine02);
            imageMotionPlayer.SetTrack(0.0f, -150.0f, 1280.0f, 1130.0f, 0.0f, -150.0f, 1280.0f, 1130.0f, 0.0f, 0.0f, 1024.0f, 1024.0f, 386.0f, 57.0f, 698.0f, 369.0f, ImageMotionCurve.Sin, 45, 45, true, false, gameCore.textureVisualFine02);
        }

        /*-----------------------------------------------------------------------------
            プレイヤーダメージカットイン
        -----------------------------------------------------------------------------*/
        private void RequestPlayerDamageCutin(GameCore gameCore)
        {
            // Same two-track pattern with the damage picture; the second track starts with the
            // first track's ending rectangle.
            imageMotionPlayer.SetTrack(-120.0f, -400.0f, 1400.0f, 1120.0f, 280.0f, 0.0f, 1000.0f, 720.0f, 0.0f, 0.0f, 1024.0f, 1024.0f, 0.0f, 0.0f, 1024.0f, 1024.0f, ImageMotionCurve.Sin, 0, 30, false, false, gameCore.textureVisualFine03);
            imageMotionPlayer.SetTrack(280.0f, 0.0f, 1000.0f, 720.0f, 280.0f, 0.0f, 1000.0f, 720.0f, 0.0f, 0.0f, 1024.0f, 1024.0f, 0.0f, 0.0f, 1024.0f, 1024.0f, ImageMotionCurve.Sin, 30, 60, true, true, gameCore.textureVisualFine03);
        }

        /*-----------------------------------------------------------------------------
            エネミー起動時カットイン
        -----------------------------------------------------------------------------*/
        private void RequestEnemyFadein(GameCore gameCore)
        {
            int speedIn = 45;
            // Starts as a zero-size rectangle at 640,360, the center of the 384,104 to 896,616
            // square it ends on, so the enemy grows out of that point.
            imageMotionEnemy.SetTrack(640.0f, 360.0f, 640.0f, 360.0f, 384.0f, 104.0f, 896.0f, 616.0f, 0.0f, 0.0f, 512.0f, 512.0f, 0.0f, 0.0f, 512.0f, 512.0f, ImageMotionCurve.Sin, 0, speedIn, false, false, textureEnemy);
        }

        /*-----------------------------------------------------------------------------
            エネミー終了時カットイン
        -----------------------------------------------------------------------------*/
        private void RequestEnemyFadeout(GameCore gameCore)
        {
            int speedOut = 45;
            // Keeps the enemy in its resting square. Compared with RequestEnemyFadein, it starts
            // from that square rather than the center and passes true as the first flag after the
            // speed.
            imageMotionEnemy.SetTrack(384.0f, 104.0f, 896.0f, 616.0f, 384.0f, 104.0f, 896.0f, 616.0f, 0.0f, 0.0f, 512.0f, 512.0f, 0.0f, 0.0f, 512.0f, 512.0f, ImageMotionCurve.Sin, 0, speedOut, true, false, textureEnemy);
        }

        /*-----------------------------------------------------------------------------
            エネミー攻撃カットイン
        -----------------------------------------------------------------------------*/
        private void RequestEnemyAttackCutin(GameCore gameCore)
        {
            int speedIn = 45;
            int speedOut = 45;
            // The first track holds the resting square. The second grows it to 128,-152 to
            // 1152,872, which is 256 larger on every side around the same center, 640,360.
            imageMotionEnemy.SetTrack(384.0f, 104.0f, 896.0f, 616.0f, 384.0f, 104.0f, 896.0f, 616.0f, 0.0f, 0.0f, 512.0f, 512.0f, 0.0f, 0.0f, 512.0f, 512.0f, ImageMotionCurve.Sin, 0, speedIn, false, false, textureEnemy);
            imageMotionEnemy.SetTrack(384.0f, 104.0f, 896.0f, 616.0f, 128.0f, -152.0f, 1152.0f, 872.0f, 0.0f, 0.0f, 512.0f, 512.0f, 0.0f, 0.0f, 512.0f, 512.0f, ImageMotionCurve.Sin, 0, speedOut, true, false, textureEnemy);
        }

        /*-----------------------------------------------------------------------------
            エネミーダメージカットイン
        -----------------------------------------------------------------------------*/
        private void RequestEnemyDamageCutin(GameCore gameCore)
        {
            int speedIn = 60;
            // Holds the enemy in its resting square for the whole motion and differs from the
            // fade-in tracks by passing true as the last flag.
            imageMotionEnemy.SetTrack(384.0f, 104.0f, 896.0f, 616.0f, 384.0f, 104.0f, 896.0f, 616.0f, 0.0f, 0.0f, 512.0f, 512.0f, 0.0f, 0.0f, 512.0f, 512.0f, ImageMotionCurve.Sin, 0, speedIn, false, true, textureEnemy);
        }
    }
}
