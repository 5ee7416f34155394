/*
 * Runs the magic composition minigame as a task. Start builds the menus, the effect pool and the
 * texture tables and opens the skip prompt. Update advances a state machine once per frame, Draw
 * renders the room, the cat, the 5×5 field and the overlays, and End releases everything. The
 * states normally go SkipSelect, MagicSelect, MakeQuestion, Ready, Composition, then Cutin or a
 * failure, and loop back to MagicSelect until the stage's day count is used up; Finish then hands
 * off to the battle scenario. Menu choices reach the states through Message, which stores them in
 * uiCommand.
 */
#region
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace TormeBex
{
/// <summary>
/// A task driven by the task manager. Start must run before Update or Draw, because those use
/// gameObjectManager, listEffect and the menus that Start creates. End sets these to null again.
/// </summary>
public class TaskComposition : TaskBase
{
    //----------------------------------------
    // メンバ変数
    private bool isExit;

    /// <summary>
    /// Frames spent in the Ready state. ProcessReady moves to Composition once this reaches 60.
    /// </summary>
    private int cntReady;

    /// <summary>
    /// Camera zoom mode, always 0 or 1. The Start button toggles it, and SetCameraDistance maps it
    /// to a distance of 800 or 1600.
    /// </summary>
    private int cameraMode;

    /// <summary>
    /// Target facing, computed from the transformed stick vector while the cursor moves.
    /// </summary>
    private int cursorMoveDirection;

    /// <summary>
    /// Facing that is actually drawn. DirectionSlerp moves it toward cursorMoveDirection, and it is
    /// copied into cursorRotation.Y for the cat model.
    /// </summary>
    private int cursorDrawDirection;

    /// <summary>
    /// Countdown in frames until the next footstep sound. It is only touched while the stick is
    /// outside the dead zone.
    /// </summary>
    private int cursorMoveSeInterval;

    /// <summary>
    /// Frame counter that cycles from 0 to 239 and drives the pulsing highlight colour.
    /// </summary>
    private int cursorRenderColorFrequency;

    /// <summary>
    /// Rotation of the magic circle sprites in degrees. It grows by 0.05 each frame and wraps after
    /// 360.
    /// </summary>
    private float magiccircleRotate;

    /// <summary>
    /// Number of puzzles finished in this stage, whether cleared or failed. IsFinish compares it
    /// with the stage's days, and the HUD shows it plus one as the current day.
    /// </summary>
    private int days;

    /// <summary>
    /// Index into gameCore.listMagicData of the spell chosen in MagicSelect. It selects the answer
    /// pattern, the shuffle count, the HUD name and the argument to SetMagic.
    /// </summary>
    private int magicId;

    /// <summary>
    /// Moves the player has left in this puzzle. Every A or B press costs one, and reaching 0
    /// without a match counts as failure.
    /// </summary>
    private int changeTime;

    /// <summary>
    /// Frames left for the speed reward. It starts at 3600 per puzzle and drops by one per
    /// Composition frame, never below 0.
    /// </summary>
    private int clearTime;

    /// <summary>
    /// Moves and draws the entries of listEffect every frame.
    /// </summary>
    private GameObjectManager gameObjectManager;

    /// <summary>
    /// Pool of 128 pre-built effect objects, filled in Start and handed to PublishEffect_ID0002 on
    /// each move.
    /// </summary>
    private GameObjectCache gameObjectCacheEffect_ID0001;

    /// <summary>
    /// Effects currently alive. Both gameObjectManager.Move and gameObjectManager.Draw walk this
    /// list.
    /// </summary>
    private List<GameObjectBase> listEffect;

    /// <summary>
    /// Routes every message from the three menus into Message.
    /// </summary>
    private UserInterfaceBridge uiBridge;

    /// <summary>
    /// Two-line prompt shown with uiSkipSelect during SkipSelect.
    /// </summary>
    private UserInterfaceText uiSkipMessage;

    /// <summary>
    /// Two-item menu in SkipSelect. Item 0 continues to magic selection; any other item goes
    /// straight to Finish, and ProcessFinish later reads GetSelect() == 1 to request a battle skip.
    /// </summary>
    private UserInterfaceList uiSkipSelect;

    /// <summary>
    /// Spell list shown in MagicSelect. The item index chosen is used directly as magicId.
    /// </summary>
    private UserInterfaceList uiMagic;



    //----------------------------------------
    // メソッド
    public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
    {
        // Cleared so that Update runs the state machine again; once ProcessFinish sets it, Update
        // does nothing but poll input.
        isExit = false;

        // Binds input to the player who is currently in control of the game.
        inputManager.Initialize(gameCore.currentPlayerIndex);
        audioManager.Initialize();
        imageMotion.Initialize();

        //----------------------------------------
        // カメラパラメータ
        cameraManager.SetLookAt(new Vector3(0.0f, 0.0f, 0.0f));
        // Matches cameraMode 0, which is reset just below, so the first SetCameraDistance does not
        // jump.
        cameraManager.SetPositionDistance(800.0f);



        //----------
        // カーソル
        {
            // The origin lies in the centre cell (2,2). For example, (0 + 500) / 200 truncates to
            // 2 in both grid calculations.
            cursor.X = cursor.Y = cursor.Z = 0.0f;
            cursorMoveWay.X = cursorMoveWay.Y = cursorMoveWay.Z = 0.0f;

            cameraMode = 0;
            cursorMoveDirection = 0;
            cursorDrawDirection = 0;
            cursorRenderColorFrequency = 0;
        }
        //----------
        // 魔法陣
        {
            // Both boards are zeroed here; ProcessMagicSelect fills them again before they are
            // used in play.
            for (int n=0;n<magiccircle.Length;n++)
            {
                magiccircle[n] = 0;
            }
            for (int n=0;n<magiccircleAnswer.Length;n++)
            {
                magiccircleAnswer[n] = 0;
            }
        }
        //----------
        // その他
        {
            // Per-stage counters. days starts at 0, so the HUD shows "1/N" on the first puzzle.
            days = 0;
            magicId = 0;

            changeTime = 0;
            clearTime = 0;
        }
        //----------
        // 魔法合成エフェクト
        {
            gameObjectManager = new GameObjectManager();

            gameObjectCacheEffect_ID0001 = new GameObjectCache();

            listEffect = new List<GameObjectBase>();

            //----
            effectLibrary = new EffectLibrary();

            //----
            for (int i=0;i<128;i++)
            {
                // Fills the pool up front, so moves take objects from the cache rather than
                // allocating them during play.
                gameObjectCacheEffect_ID0001.Cache(new GameObjectEffect_ID0001());
            }
        }



        //----------------------------------------
        // ユーザインターフェイス
        //====================================================================================================
        //----------
        // ブリッジ
        {
            // Every menu below uses this bridge as its owner, so their sound and command messages
            // arrive at Message.
            uiBridge = new UserInterfaceBridge(new UserInterfaceBridge.MessageBridge(Message));
        }

        //----------
        // 魔法合成前メッセージ
        {
            uiSkipMessage = new UserInterfaceText();

            uiSkipMessage.SetOwner(uiBridge);
            uiSkipMessage.SetStatus(UserInterfaceStatus.None);
            // All three menus start with status None (hidden) and only appear when EnterSkipSelect
            // or EnterMagicSelect shows them.
            uiSkipMessage.SetRect(240, 248, 1040, 360);
            uiSkipMessage.SetTextAlign(UserInterfaceText.TextAlign.Center);
            uiSkipMessage.SetTextMode(UserInterfaceText.TextMode.FontDictionary);
            uiSkipMessage.Clear();
            // Two lines of the skip question, centred inside the rectangle.
            uiSkipMessage.Put(stringSkip_Message1);
            uiSkipMessage.Put(stringSkip_Message2);

            userinterfaceList.Add(uiSkipMessage);
        }

        //----------
        // 魔法合成前選択
        {
            uiSkipSelect = new UserInterfaceList();

            uiSkipSelect.SetOwner(uiBridge);
            uiSkipSelect.SetStatus(UserInterfaceStatus.None);
            uiSkipSelect.SetRect(240, 360, 1040, 472);
            uiSkipSelect.SetTextAlign(UserInterfaceList.TextAlign.Center);
            uiSkipSelect.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
            uiSkipSelect.Clear();
            // The order of these two items defines the command values 0 and 1 that
            // ProcessSkipSelect and ProcessFinish check.
            uiSkipSelect.Put(stringSkip_Select1);
            uiSkipSelect.Put(stringSkip_Select2);

            userinterfaceList.Add(uiSkipSelect);
        }

        //----------
        // 魔法選択
        {
            uiMagic = new UserInterfaceList();

            uiMagic.SetOwner(uiBridge);
            uiMagic.SetStatus(UserInterfaceStatus.None);
            uiMagic.SetRect(128, 128, 568, 600);
            uiMagic.SetTextMode(UserInterfaceList.TextMode.FontDictionary);
            uiMagic.Clear();
            // The number of spells offered grows with the stage: (stageNo / 2) * 5 + 5 uses
            // integer division. Stages 0–1 give 5 spells, 2–3 give 10, and 4 gives 15.
            // listMagicData needs at least that many entries.
            for (int i=0;i<((gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0) / 2) * 5) + 5;i++)
            {
                uiMagic.Put(gameCore.listMagicData[i].name);
            }

            userinterfaceList.Add(uiMagic);
        }

        //----------
        // その他
        {
            // このタスク中に発生したコマンドを保持
            uiCommand = -1;
        }



        //----------------------------------------
        // テクスチャ取得
        //====================================================================================================
        textureMagiccircle[0] = gameCore.textureMagiccircleD;
        // Slot n draws a magic circle cell whose value is n. Values stay within 0 to 4, so five
        // slots cover them.
        textureMagiccircle[1] = gameCore.textureMagiccircleP;
        textureMagiccircle[2] = gameCore.textureMagiccircleG;
        textureMagiccircle[3] = gameCore.textureMagiccircleO;
        textureMagiccircle[4] = gameCore.textureMagiccircleB;

        // Slot n is the floor texture for answer value n. Draw indexes it with magiccircleAnswer,
        // so the floor always shows the target.
        textureElementfield[0] = gameCore.textureElementfieldNormal;
        textureElementfield[1] = gameCore.textureElementfieldSpring;
        textureElementfield[2] = gameCore.textureElementfieldSummer;
        textureElementfield[3] = gameCore.textureElementfieldAuthmn;
        textureElementfield[4] = gameCore.textureElementfieldWinter;



        //----------------------------------------
        // 共通前設定
        //====================================================================================================
        gameCore.taskBattle.CharacterInitialize();



        //----------------------------------------
        // サウンド再生
        //====================================================================================================
		if (gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0) < 3)
		{
        	// Stages 0 to 2 play the first composition theme; later stages play the second.
        	audioManager.RequestPlay("bgm_composition1");
		}
		else
		{
        	audioManager.RequestPlay("bgm_composition2");
		}



        //----------------------------------------
        // ステート設定
        //====================================================================================================
        EnterSkipSelect();
    }

    /// <summary>
    /// Stops this task's audio and releases the menus and effect objects. Update and Draw must not
    /// run after this until Start runs again.
    /// </summary>
    public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
    {
        //----------------------------------------
        // 再生停止
        audioManager.Stop(soundBank);



        //----------------------------------------
        // 領域解放
        userinterfaceList.Clear();

        // Dropping these references leaves the pooled effects and live effects unreachable before
        // the forced collection below.
        gameObjectManager = null;
        gameObjectCacheEffect_ID0001 = null;
        listEffect = null;

        // Forces a garbage collection at the task boundary instead of during later play.
        System.GC.Collect();
    }

    /// <summary>
    /// Advances one frame and returns the result of the current state. Only ProcessFinish returns
    /// anything other than None, and it returns ExitTask.
    /// </summary>
    public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
    {
        // Input is polled even while paused, so button edges stay consistent when play resumes.
        inputManager.Update();

        // While the system guide overlay is open, the whole frame is skipped: animation, camera,
        // state and audio all freeze.
        if( Guide.IsVisible == true ) return TaskReturnVal.None;

        // After Finish has run, no further state processing or audio dispatch happens.
        if( isExit == true ) return TaskReturnVal.None;

        imageMotion.Update(gameCore);

        telop.Update(gameCore);

        cameraManager.Update(gameCore);

        // Moves live effects before the state logic, so effects published this frame start moving
        // on the next frame.
        gameObjectManager.Move(gameCore, listEffect);

        // The menus update before the switch. A command that Message stores in uiCommand here is
        // consumed by the state's Process method in the same frame.
        UserInterfaceManager.Update(gameTime, graphics, content, soundBank, gameCore, inputManager, userinterfaceList);

        TaskReturnVal result = TaskReturnVal.None;

        // Each Process method may call an Enter method. The new state's Process then first runs on
        // the next frame.
        switch (status)
        {
        case CompositionStatus.Ready: result = ProcessReady(gameCore); break;
        case CompositionStatus.SkipSelect: result = ProcessSkipSelect(gameCore); break;
        case CompositionStatus.MagicSelect: result = ProcessMagicSelect(gameCore); break;
        case CompositionStatus.MakeQuestion: result = ProcessMakeQuestion(gameCore); break;
        case CompositionStatus.Composition: result = ProcessComposition(gameCore); break;
        case CompositionStatus.Cutin: result = ProcessCutin(gameCore); break;
        case CompositionStatus.Finish: result = ProcessFinish(gameCore); break;
        }



        //----------------------------------------
        // カーソル常時色計算
        //====================================================================================================
        cursorRenderColorFrequency ++;
        // Wraps the counter at 240, so the pulse repeats every 240 frames.
        if( cursorRenderColorFrequency >= 240 )
        {
            cursorRenderColorFrequency = 0;
        }
        // The right side is integer arithmetic, so the angle moves in whole degrees. For example,
        // a count of 60 gives 21600 / 240 = 90, and 90 gives 135.
        float ang = cursorRenderColorFrequency * 360 / 240;
        // Taking the absolute value of the sine gives two bright peaks per 240-frame cycle. The
        // colour goes from 0 at count 0 to 1 at count 60 and back to 0 at count 120.
        cursorRenderColor.X = (float)(Math.Abs(Math.Sin(MathHelper.ToRadians(Math.Abs(ang)))));
        cursorRenderColor.Y = (float)(Math.Abs(Math.Sin(MathHelper.ToRadians(Math.Abs(ang)))));
        cursorRenderColor.Z = (float)(Math.Abs(Math.Sin(MathHelper.ToRadians(Math.Abs(ang)))));

        //----------------------------------------
        // 魔法陣描画角度計算
        //====================================================================================================
        magiccircleRotate += 0.05f;
        // Wraps the angle to keep it small. This takes 7200 frames at 0.05 degrees per frame.
        if(magiccircleRotate>360.0f)
        {
            magiccircleRotate -= 360.0f;
        }

        //----------------------------------------
        // 合成時に使う行列生成
        CreateMatrix(gameCore, graphics);



        //----------------------------------------
        // オーディオ確定処理
        //====================================================================================================
        audioManager.RequestExecute(soundBank);



        //----------------------------------------
        // 画面遷移要求の返却
        //====================================================================================================
        return result;
    }

    /// <summary>
    /// Renders one frame. It depends on the matrices that Update last wrote into gameCore through
    /// CreateMatrix, so the view lags Update by at most one frame.
    /// </summary>
    public void Draw
    (
      GameTime gameTime,
      GraphicsDeviceManager graphics,
      ContentManager content,
      SoundBank soundBank,
      GameCore gameCore
    )
    {
        //----------------------------------------
        // エフェクトをクリアしてカメラを設定
        //====================================================================================================
        {
            // Each block below loads the shared view and projection into one effect and selects
            // its technique. The world matrix is set per object later.
            Effect effect;

            //----------
            // NORMAL MAP
            {
                effect = gameCore.effectNormalMap;
                // Only the normal-map effect gets a fixed identity world matrix here; the room is
                // drawn with no transform.
                effect.Parameters["matWorld"].SetValue(Matrix.Identity);
                effect.Parameters["matView"].SetValue(gameCore.matrixView);
                effect.Parameters["matProjection"].SetValue(gameCore.matrixProjection);
                effect.CurrentTechnique = effect.Techniques["NormalMap"];
            }

            //----------
            // PHONG
            {
                effect = gameCore.effectPhong;
                effect.Parameters["matView"].SetValue(gameCore.matrixView);
                effect.Parameters["matProjection"].SetValue(gameCore.matrixProjection);
                effect.CurrentTechnique = effect.Techniques["Phong"];
            }

            //----------
            // PHONG TEXTURE
            {
                effect = gameCore.effectPhongTexture;
                effect.Parameters["matView"].SetValue(gameCore.matrixView);
                effect.Parameters["matProjection"].SetValue(gameCore.matrixProjection);
                effect.CurrentTechnique = effect.Techniques["Phong"];
            }

            //----------
            // TEXTURE MAP
            {
                effect = gameCore.effectTextureMap;
                effect.Parameters["matView"].SetValue(gameCore.matrixView);
                effect.Parameters["matProjection"].SetValue(gameCore.matrixProjection);
                effect.CurrentTechnique = effect.Techniques["TextureMap"];
            }

            //----------
            // LIGHTNING
            {
                effect = gameCore.effectLightning;
                effect.Parameters["matView"].SetValue(gameCore.matrixView);
                effect.Parameters["matProjection"].SetValue(gameCore.matrixProjection);
                effect.CurrentTechnique = effect.Techniques["Lightning"];
            }



            //----------------------------------------
            // モデル描画
            //====================================================================================================
            {
                //----------
                // 部屋
                gameCore.drawManager.DrawModel(graphics, content, gameCore.modelRoom, gameCore.materialRoom);
            }

            //----------
            // 三毛猫
            {
                // The cat is rotated about Y by its smoothed facing and then placed at the cursor.
                Matrix matrix = Matrix.CreateRotationY(MathHelper.ToRadians(cursorRotation.Y)) * Matrix.CreateTranslation(cursor);
               
                effect = gameCore.effectPhong;
                // The world matrix is written into both Phong effects, so whichever one the cat's
                // materials use sees the same transform.
                effect.Parameters["matWorld"].SetValue(matrix);

                effect = gameCore.effectPhongTexture;
                effect.Parameters["matWorld"].SetValue(matrix);

                gameCore.drawManager.DrawModel(graphics, content, gameCore.modelMike, gameCore.materialMike);
            }

            //----------
            // フィールド描画
            {
                //----------------------------------------
                // 下地描画
                //====================================================================================================
                vectorScale.X = 100.0f;
                // Every floor cell uses the same XZ plane model, scaled here and moved per cell.
                vectorScale.Y = 1.0f;
                vectorScale.Z = 100.0f;

                effect = gameCore.effectTextureMap;

                Matrix matrix;

                int column;
                int row;
                // Cell no maps to column no % 5 and row no / 5. For example, cell 13 is column 3,
                // row 2.
                for(int no=0;no<25;no++)
                {
                    column = no % 5;
                    row = no / 5;

                    // Cells are 200 units apart and centred on the origin. Column 0 sits at -400
                    // and column 4 at +400, matching the cursor clamp of ±400.
                    vectorTranslation.X = (column - 2) * 200;
                    vectorTranslation.Y = 0.5f;
                    vectorTranslation.Z = (row - 2) * 200;

                    matrix = Matrix.CreateScale(vectorScale) * Matrix.CreateTranslation(vectorTranslation);

                    effect.Parameters["matWorld"].SetValue(matrix);

                    // The floor shows the answer value of each cell, and the circles drawn above
                    // it show the current value.
                    effect.Parameters["tex0_Tex"].SetValue(textureElementfield[magiccircleAnswer[no]]);

                    gameCore.drawManager.DrawModel(graphics, content, effect, gameCore.modelPlaneXZ);
                }
            }

            //----------
            // カーソル描画
            {
                // Converts the cursor to a grid cell by shifting by 500 and dividing by the
                // 200-unit pitch. For example, X = -400 gives 0.5, which truncates to 0, and X =
                // 400 gives 4.5, which truncates to 4.
                int pointX = (int)((cursor.X + 500.0f) / 200.0f);
                int pointY = (int)((cursor.Z + 500.0f) / 200.0f);



                //----------------------------------------
                // 差分描画
                //====================================================================================================
                vectorScale.X = 100.0f;
                vectorScale.Y = 1.0f;
                vectorScale.Z = 100.0f;

                effect = gameCore.effectLightning;
                // The pulsing colour tints every highlight drawn in this loop.
                effect.Parameters["renderColor"].SetValue(cursorRenderColor);

                Matrix matrix;

                int column;
                int row;
                for(int no=0;no<25;no++)
                {
                    column = no % 5;
                    row = no / 5;
                    // Only the four orthogonal neighbours of the cursor cell are highlighted.
                    // These are the cells an A or B press will change; the cursor cell itself is
                    // not among them.
                    if(CheckMagiccircleChange(column, row, pointX, pointY) == true)
                    {
                        vectorTranslation.X = (column - 2) * 200;
                        // Y = 1.0 puts the highlight above the floor at 0.5, so it is not hidden
                        // by it.
                        vectorTranslation.Y = 1.0f;
                        vectorTranslation.Z = (row - 2) * 200;

                        matrix = Matrix.CreateScale(vectorScale) * Matrix.CreateTranslation(vectorTranslation);

                        effect.Parameters["matWorld"].SetValue(matrix);

                        effect.Parameters["tex0_Tex"].SetValue(gameCore.textureElementfieldCurrent);

                        gameCore.drawManager.DrawModel(graphics, content, effect, gameCore.modelPlaneXZ);
                    }
                }

                // Resets the tint so the magic circles drawn next with the same effect are not
                // pulsed.
                effect.Parameters["renderColor"].SetValue(Vector4.One);

                //----------------------------------------
                // 魔法陣描画
                //====================================================================================================
                vectorScale.X = 80.0f;
                vectorScale.Y = 1.0f;
                vectorScale.Z = 80.0f;

                effect = gameCore.effectLightning;

                for(int no=0;no<25;no++)
                {
                    column = no % 5;
                    row = no / 5;

                    vectorTranslation.X = (column - 2) * 200;
                    // The circles float at Y = 25, above the floor and the highlights.
                    vectorTranslation.Y = 25.0f;
                    vectorTranslation.Z = (row - 2) * 200;

                    // The order is scale, then spin around the cell's own centre, then move to the
                    // cell. All cells share one rotation angle.
                    matrix = Matrix.CreateScale(vectorScale) * Matrix.CreateRotationY(MathHelper.ToRadians(magiccircleRotate)) * Matrix.CreateTranslation(vectorTranslation);

                    effect.Parameters["matWorld"].SetValue(matrix);

                    // The current value of the cell (0 to 4) picks the circle texture. The puzzle
                    // is solved when each circle matches the floor beneath it.
                    effect.Parameters["tex0_Tex"].SetValue(textureMagiccircle[magiccircle[no]]);

                    gameCore.drawManager.DrawModel(graphics, content, effect, gameCore.modelPlaneXZ);
                }
            }
        }



        //----------------------------------------
        // エフェクトの描画
        //====================================================================================================
        gameObjectManager.Draw(graphics, content, gameCore, listEffect);



        //----------------------------------------
        // スプライト＆テキスト描画
        //====================================================================================================
        {
            //----------
            // クリップ幅
            int w = 64;

            //----------
            // クリップ高さ
            int h = 36;

            //----------
            // ステージ番号
            int stageNo = gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0);

            // The 2D overlays depend on the state. MagicSelect shows the cat art and the prompt;
            // Composition shows the HUD and the prompt. The other states show only the 3D scene.
            if(status == CompositionStatus.MagicSelect)
            {
                //----------
                // 三毛猫
                gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureVisualMike03, 560, 0, 720, 720, 0, 0, 512, 512, Color.White, SpriteAttribute.None);



                //----------
                // プロンプト
                telop.Draw(graphics, content, gameCore);
            }
            else if(status == CompositionStatus.Composition)
            {
                gameCore.drawManager.DrawSprite2D(graphics, content, gameCore.effectSprite2D, gameCore.textureElementChange, 960, 400, 256, 256, 0, 0, 256, 256, Color.White, SpriteAttribute.None);

                gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 16 + w, 96 + h, 32, 32, 0, Color.White, Color.White, stringComposition1);
                // Shows the current day over the stage total. For example, with days = 1 and a
                // stage of 5 days, it reads "2/5" followed by the suffix.
                gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 16 + w, 128 + h, 32, 32, 0, Color.White, Color.White, (days+1).ToString()+"/"+gameCore.listStageData[stageNo].days.ToString() + stringComposition2);

                gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 16 + w, 192 + h, 32, 32, 0, Color.White, Color.White, stringComposition3);
                // Shows the moves left before this puzzle counts as failed.
                gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 16 + w, 224 + h, 32, 32, 0, Color.White, Color.White, changeTime.ToString()+stringComposition4);

                gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 16 + w, 448 + h, 32, 32, 0, Color.White, Color.White, stringComposition5);
                gameCore.drawManager.DrawText(graphics, content, gameCore.effectSprite2D, gameCore.textureFontJpSet, gameCore.fontDictionary, 16 + w, 480 + h, 32, 32, 0, Color.White, Color.White, gameCore.listMagicData[magicId].name);

                //----------
                // プロンプト
                telop.Draw(graphics, content, gameCore);
            }
        }



        //----------------------------------------
        // イメージモーション
        imageMotion.Draw(gameTime, graphics, content, soundBank, gameCore);



        //----------------------------------------
        // ユーザインターフェイス
        UserInterfaceManager.Draw(gameTime, graphics, content, soundBank, gameCore, userinterfaceList);



        //----------------------------------------
        // フェード
        if( TaskManagerStatus.None != gameCore.taskManager.GetStatus() )
        {
            // Maps a fade parameter into the alpha of a black overlay. A value of 0.5, for
            // example, gives alpha 127. The overlay is drawn only while the task manager reports a
            // status other than None.
            byte param = (byte)((gameCore.taskManager.GetFadeParam())*255);
            gameCore.drawManager.DrawFade(graphics, content, gameCore.effectColor, new Color(0, 0, 0, param));
        }
    }

    /// <summary>
    /// No work is needed when the game exits during this task.
    /// </summary>
    public void OnExiting()
    {
    }



    //----------------------------------------
    // カメラに距離を設定する
    private void SetCameraDistance()
    {
        // Starts a move of the camera to the distance for the current cameraMode. The second
        // argument is 60 in both cases.
        if(cameraMode == 0)
        {
            cameraManager.MovePositionDistance(800.0f, 60);
        }
        else if(cameraMode == 1)
        {
            cameraManager.MovePositionDistance(1600.0f, 60);
        }
    }



    //----------------------------------------
    // 状態「準備」に入る
    private void EnterReady()
    {
        // Ready is a short pause after the board is scrambled. The camera returns to the player's
        // zoom choice, and after 60 frames play begins.
        status = CompositionStatus.Ready;

        SetCameraDistance();

        // Reset here because Ready can be entered once per puzzle.
        cntReady = 0;
    }

    //----------------------------------------
    // 状態「魔法合成スキップ」に入る
    private void EnterSkipSelect()
    {
        // The first state after Start. It clears the prompt and shows the skip question.
        status = CompositionStatus.SkipSelect;

        //----------
        // プロンプト
        telop.SetString("");

        //----------
        // ユーザインターフェイス
        uiSkipMessage.SetStatus(UserInterfaceStatus.Show);
        // Both skip widgets are shown, but input focus goes to the menu. Message hides both again
        // once a choice arrives.
        uiSkipSelect.SetStatus(UserInterfaceStatus.Show);
        UserInterfaceManager.Active(userinterfaceList, uiSkipSelect);
    }

    //----------------------------------------
    // 状態「魔法選択」に入る
    private void EnterMagicSelect()
    {
        // Entered at the start and after each puzzle that leaves stage days remaining. It zooms in
        // to 400 and gives the spell list focus.
        status = CompositionStatus.MagicSelect;

        //----------
        // カメラ
        cameraManager.MovePositionDistance(400.0f, 60);

        //----------
        // プロンプト
        telop.SetString(stringComposition9);

        //----------
        // ユーザインターフェイス
        uiMagic.SetStatus(UserInterfaceStatus.Show);
        // The list gets focus; Message hides it again when an item is chosen.
        UserInterfaceManager.Active(userinterfaceList, uiMagic);
    }

    //----------------------------------------
    // 状態「問題生成」に入る
    private void EnterMakeQuestion()
    {
        // MakeQuestion does all its work in a single frame, so no setup is needed here.
        status = CompositionStatus.MakeQuestion;
    }

    //----------------------------------------
    // 状態「合成」に入る
    private void EnterComposition()
    {
        // The prompt shows the control instructions for the whole time the player is solving.
        status = CompositionStatus.Composition;

        //----------
        // プロンプト
        telop.SetString(stringComposition10);
    }

    //----------------------------------------
    // 状態「カットイン」に入る
    private void EnterCutin()
    {
        // The cut-in animation is queued by RequestSuccessCutin before this runs. ProcessCutin
        // only waits for it to end.
        status = CompositionStatus.Cutin;
    }

    //----------------------------------------
    // 状態「終了」に入る
    private void EnterFinish()
    {
        // ProcessFinish runs on the next frame and ends the task.
        status = CompositionStatus.Finish;
    }

    //----------------------------------------
    // 状態「準備」
    private TaskReturnVal ProcessReady(GameCore gameCore)
    {
        // Counts 60 frames before switching. On frame 61, EnterComposition runs instead of the
        // increment.
        if (cntReady == 60)
        {
            EnterComposition();
        }
        else
        {
            cntReady ++;
        }
 
        return TaskReturnVal.None;
    }

    //----------------------------------------
    // 状態「魔法合成スキップ」
    private TaskReturnVal ProcessSkipSelect(GameCore gameCore)
    {
        // -1 means no choice is pending. Message sets a value during the UI update earlier in the
        // same frame.
        if (uiCommand != -1)
        {
            // Item 0 starts composing. Any other item skips straight to Finish, which then reads
            // the same selection to request a battle skip.
            if (uiCommand == 0)
            {
                //----------
                // 状態を遷移させる
                EnterMagicSelect();

            }
            else
            {
                //----------
                // 状態を遷移させる
                EnterFinish();
            }
            // Consumes the command so it does not trigger again.
            uiCommand = -1;
        }

        return TaskReturnVal.None;
    }

    //----------------------------------------
    // 状態「魔法選択」
    private TaskReturnVal ProcessMagicSelect(GameCore gameCore)
    {
        // A pending value is the index of the spell chosen in uiMagic.
        if (uiCommand != -1)
        {
            //----------
            // 魔法IDを設定する
            magicId = uiCommand;

            //----------
            // 合成可能回数の初期化
            changeTime = gameCore.listMagicData[magicId].shuffleTime;

            //----------
            // 主制限時間
            clearTime = 3600;

            //----------
            // レベルに応じて合成可能回数を補正する
            changeTime = changeTime * (20 - (gameCore.stageManager.OnEvent(StageEvent.GetLevel, 0) * 5)) / 10;

            //----------
            // 答え作成
            for (int n=0;n<gameCore.listMagicData[magicId].pattern.Length;n++)
            {
                // The answer and the working board start identical. MakeQuestion then scrambles
                // only magiccircle, so the answer can always be reached by undoing the scramble.
                magiccircle[n] = magiccircleAnswer[n] = gameCore.listMagicData[magicId].pattern[n];
            }

            //----------
            // ユーザインターフェイス
            uiMagic.SetStatus(UserInterfaceStatus.None);

            //----------
            // 状態を遷移させる
            EnterMakeQuestion();
            // Consumes the spell choice.
            uiCommand = -1;
        }

        return TaskReturnVal.None;
    }

    //----------------------------------------
    // 状態「問題生成」
    private TaskReturnVal ProcessMakeQuestion(GameCore gameCore)
    {
        // Rebuilds a solvable scramble by applying shuffleTime random "-1" moves. Each move can be
        // undone with an A press (+1) on the same cell. It uses the spell's raw shuffleTime, not
        // the level-adjusted changeTime.
        int pointX = 0;
        int pointY = 0;
        // Starting at -1 lets the first draw accept any value.
        int oldX = -1;
        int oldY = -1;

        //----------
        // 座標生成
        for(int n=0;n<gameCore.listMagicData[magicId].shuffleTime;n++)
        {
            // Redraws until the column differs from the previous move's column; the row is handled
            // the same way below. Consecutive moves never share a column or a row.
            do
            {
                // Random.Next's upper bound is exclusive, so the scramble centres cover columns
                // and rows 0..4.
                pointX = gameCore.random.Next(0, 5);
            }
            while(pointX == oldX);

            // Remembered so the next iteration picks a different column.
            oldX = pointX;

            do
            {
                pointY = gameCore.random.Next(0, 5);
            }
            while(pointY == oldY);

            // Remembered so the next iteration picks a different row.
            oldY = pointY;



            // 配置変更
            MagiccircleChange(ref magiccircle, pointX, pointY, -1);
        }

        //----------
        // 状態を遷移させる
        EnterReady();

        // EnterReady has already switched state, so the scramble runs exactly once per puzzle.
        return TaskReturnVal.None;
    }

    //----------------------------------------
    // 状態「合成」
    private TaskReturnVal ProcessComposition(GameCore gameCore)
    {
        //----------------------------------------
        // カーソル移動
        //====================================================================================================
        cursorMoveWay.X = -GamePad.GetState(gameCore.currentPlayerIndex).ThumbSticks.Left.X;
        // The horizontal stick axis is negated and the vertical axis drives Z, before the camera
        // transform below.
        cursorMoveWay.Z = GamePad.GetState(gameCore.currentPlayerIndex).ThumbSticks.Left.Y;

        // A dead zone of 0.1 on each axis. Inside it, the cursor, facing and footstep timer are
        // all left unchanged.
        if(Math.Abs(cursorMoveWay.X) > 0.1f || Math.Abs(cursorMoveWay.Z) > 0.1f)
        {
            // Rewrites the move vector in place through the camera manager, so the vector added to
            // the cursor is the transformed one.
            cameraManager.Transform(ref cursorMoveWay);

            float speed;

            // Holding the right shoulder doubles the speed from 3 to 6 units per frame.
            if(((inputManager.GetStatePressed() & (int)InputButton.RightShoulder) != 0))
            {
                speed = 6.0f;
            }
            else
            {
                speed = 3.0f;
            }

            cursor.X += cursorMoveWay.X * speed;
            cursor.Z += cursorMoveWay.Z * speed;

            // Clamps to ±400, the centres of the outer cells, so the grid cell computed below
            // always stays within 0 to 4.
            if( cursor.X > 400.0f ) cursor.X = 400.0f;
            if( cursor.X < -400.0f ) cursor.X = -400.0f;

            if( cursor.Z > 400.0f ) cursor.Z = 400.0f;
            if( cursor.Z < -400.0f ) cursor.Z = -400.0f;

            //----------
            // 向き設定
            cursorMoveDirection = GameMath.GetDirection(cursorMoveWay.Z, cursorMoveWay.X);

            //----------
            // 向き補間する
            GameMath.DirectionSlerp(ref cursorMoveDirection, ref cursorDrawDirection);

            //----------
            // Ｙ方向を向く
            cursorRotation.X = 0.0f;
            cursorRotation.Y = cursorDrawDirection;
            cursorRotation.Z = 0.0f;

            //----------
            // サウンド
            if( cursorMoveSeInterval == 0 )
            {
                //----------
                // サウンド再生
                audioManager.RequestPlay("se_step");

                //----------
                // インターバル設定
                if(((inputManager.GetStatePressed() & (int)InputButton.RightShoulder) != 0))
                {
                    // Footsteps repeat every 15 frames when running and every 30 when walking.
                    cursorMoveSeInterval = 15;
                }
                else
                {
                    cursorMoveSeInterval = 30;
                }
            }
            else
            {
                // Counts down to 0, which plays the next step sound.
                cursorMoveSeInterval--;
            }
        }



        //----------------------------------------
        // コマンド処理
        //====================================================================================================

        if((inputManager.GetStateDown() & (int)InputButton.Start) != 0)
        {
            cameraMode ++;
            // Increment and mask alternate the mode between 0 and 1.
            cameraMode &= 0x0001;

            SetCameraDistance();
        }

        //----------
        // パターンの変更位置を求める
        int pointX = (int)((cursor.X + 500.0f) / 200.0f);
        // Same cell mapping as in Draw. The cell found here is the one whose neighbours are
        // highlighted.
        int pointY = (int)((cursor.Z + 500.0f) / 200.0f);



        // A rotates the four neighbours forward (+1) and B rotates them back (-1). A checks first,
        // so if both go down in one frame only A acts.
        if (inputManager.GetStateDown(InputButton.A))
        {
            // Changes the four neighbours of the cursor cell and wraps their values to the range 0
            // to 4.
            MagiccircleChange(ref magiccircle, pointX, pointY, 1);

            // Every press costs a move, including one that solves the puzzle.
            changeTime--;

            // Spawns a visual effect at the cursor from the pooled objects.
            effectLibrary.PublishEffect_ID0002(gameCore, listEffect, cursor, gameObjectCacheEffect_ID0001, gameCore.texturePillarB);



            //----------------------------------------
            // 判定
            //====================================================================================================
            if (IsClear() == true)
            {
                // A solved puzzle uses up a day, just as a failure does.
                days++;

                //----------
                // サウンド
                audioManager.RequestPlay("se_complete");
                // The reward scales with time left. 1000 * clearTime / 3600 gives 1000 with all
                // 3600 frames left, 500 with 1800 left and 0 once time runs out.
                gameCore.taskBattle.SetMagic(1000 * clearTime / 3600, magicId);

                //----------
                // カットイン開始
                RequestSuccessCutin(gameCore);

                //----------
                // 状態を遷移させる
                EnterCutin();

                return TaskReturnVal.None;
            }
            else
            {
                // Out of moves without a match: the puzzle fails and a day still passes.
                if(changeTime == 0)
                {
                    //----------
                    // サウンド
                    audioManager.RequestPlay("se_failed");

                    days++;

                    //----------
                    // 状態を遷移させる
                    if (IsFinish(gameCore) == true)
                    {
                        EnterFinish();
                    }
                    else
                    {
                        EnterMagicSelect();
                    }

                    return TaskReturnVal.None;
                }
                else
                {
                    //----------
                    // サウンド
                    audioManager.RequestPlay("se_elementchange");
                }
            }
        }
        else if (inputManager.GetStateDown(InputButton.B))
        {
            // Mirror of the A branch, with a -1 change.
            MagiccircleChange(ref magiccircle, pointX, pointY, -1);

            changeTime--;

            effectLibrary.PublishEffect_ID0002(gameCore, listEffect, cursor, gameObjectCacheEffect_ID0001, gameCore.texturePillarB);



            //----------------------------------------
            // 判定
            //====================================================================================================
            if (IsClear() == true)
            {
                days++;

                //----------
                // サウンド
                audioManager.RequestPlay("se_complete");
                // Same time-scaled reward as the A branch.
                gameCore.taskBattle.SetMagic(1000 * clearTime / 3600, magicId);

                //----------
                // カットイン開始
                RequestSuccessCutin(gameCore);

                //----------
                // 状態を遷移させる
                EnterCutin();

                return TaskReturnVal.None;
            }
            else
            {
                if(changeTime == 0)
                {
                    //----------
                    // サウンド
                    audioManager.RequestPlay("se_failed");

                    days++;

                    //----------
                    // 状態を遷移させる
                    if (IsFinish(gameCore) == true)
                    {
                        EnterFinish();
                    }
                    else
                    {
                        EnterMagicSelect();
                    }

                    return TaskReturnVal.None;
                }
                else
                {
                    //----------
                    // サウンド
                    audioManager.RequestPlay("se_elementchange");
                }
            }
        }



        //----------------------------------------
        // カメラ設定
        //====================================================================================================
        vectorCamera.X = cursor.X;
        // The camera follows the cursor on the floor plane. This is skipped on the frame a puzzle
        // ends, because those branches return early.
        vectorCamera.Y = 0.0f;
        vectorCamera.Z = cursor.Z;
        cameraManager.SetLookAt(vectorCamera);



        //----------------------------------------
        // 制限時間更新
        //====================================================================================================
        if (clearTime > 0)
        {
            // The timer stops at 0 and does not go negative, so the reward bottoms out at 0.
            clearTime--;
        }

        return TaskReturnVal.None;
    }

    //----------------------------------------
    // 状態「カットイン」
    private TaskReturnVal ProcessCutin(GameCore gameCore)
    {
        // Waits until all queued cut-in motion has finished before choosing the next state.
        if (imageMotion.IsMotion() == false)
        {
            //----------
            // 状態を遷移させる
            if (IsFinish(gameCore) == true)
            {
                EnterFinish();
            }
            else
            {
                EnterMagicSelect();
            }
        }

        return TaskReturnVal.None;
    }

    //----------------------------------------
    // 状態「終了」
    private TaskReturnVal ProcessFinish(GameCore gameCore)
    {
        // Stops further state processing, so this body runs only once.
        isExit = true;

        // Only menu item 1 of the skip question requests a battle skip. A player who picked item 0
        // and finished the puzzles gets false.
        if (uiSkipSelect.GetSelect() == 1)
        {
            gameCore.taskBattle.SetBattleSkip(true);
        }
        else
        {
            gameCore.taskBattle.SetBattleSkip(false);
        }

        //----------
        // 遭遇した敵を設定する
        gameCore.taskBattle.SetEnemy(gameCore);

        //----------
        // 遷移リクエスト
        gameCore.taskManager.SetNextTask(gameCore.taskScenarioBattleBegin);

        // Tells the caller this task is done. The next task has already been set above.
        return TaskReturnVal.ExitTask;
    }



    //----------------------------------------
    // 魔法陣の変更
    private void MagiccircleChange(ref int[] magiccircle, int x, int y, int change)
    {
        // Applies change to the four orthogonal neighbours of cell (x, y); the centre cell is
        // untouched. Neighbours off the board are skipped, so corners change only two cells.
        // Values wrap: -1 becomes 4 and 5 becomes 0. The logic assumes change is +1 or -1 and that
        // values start within 0 to 4. The method writes to the array passed in.
        int no;

        int[] change1 = new int[] { -1, 1, 0, 0 };
        int[] change2 = new int[] { 0, 0, -1, 1 };

        for(int n=0;n<4;n++)
        {
            // Keeps only neighbours inside the 5×5 board. For example, at (0,0) only (1,0) and
            // (0,1) pass this check.
            if(0 <= x+change1[n] && x+change1[n] <= 4 && 0 <= y+change2[n] && y+change2[n] <= 4)
            {
                // Row-major index. For example, (3,1) becomes 3 + 1 * 5 = 8.
                no = (x+change1[n]) + ((y+change2[n]) * 5);

                magiccircle[no] += change;

                // Wraps a single step past either end, keeping values within 0 to 4.
                if(magiccircle[no] == -1)
                {
                    magiccircle[no] = 4;
                }
                else if(magiccircle[no] == 5)
                {
                    magiccircle[no] = 0;
                }
            }
        }
    }

    //----------------------------------------
    // 魔法陣の変更確認
    private bool CheckMagiccircleChange(int x, int y, int changeX, int changeY)
    {
        // Reports whether (x, y) is one of the four orthogonal neighbours of (changeX, changeY).
        // It uses the same offset tables as MagiccircleChange, so Draw highlights exactly the
        // cells a press will change.
        int[] change1 = new int[] { -1, 1, 0, 0 };
        int[] change2 = new int[] { 0, 0, -1, 1 };

        for(int n=0;n<4;n++)
        {
            // The cell counts when it equals the centre plus one of the four offsets.
            if(x == changeX+change1[n] && y == changeY+change2[n])
            {
                return true;
            }
        }

        return false;
    }

    //----------------------------------------
    // カットイン要求を出す（成功時）
    private void RequestSuccessCutin(GameCore gameCore)
    {
        // Queues three motion tracks on imageMotion that all use the same visual texture.
        // ProcessCutin stays in Cutin until imageMotion reports that no motion remains.
        imageMotion.SetTrack
        (
          80.0f, -200.0f, 1200.0f, 920.0f, 280.0f, 0.0f, 1000.0f, 720.0f, 0.0f, 0.0f, 512.0f, 512.0f, 0.0f, 0.0f, 512.0f, 512.0f, ImageMotionCurve.Sin, 0, 60, false, false, gameCore.textureVisualMike02
        );

        imageMotion.SetTrack
        (
          280.0f, 0.0f, 1000.0f, 720.0f, 280.0f, 0.0f, 1000.0f, 720.0f, 0.0f, 0.0f, 512.0f, 512.0f, 0.0f, 0.0f, 512.0f, 512.0f, ImageMotionCurve.Sin, 60, 60, true, false, gameCore.textureVisualMike02
        );

        imageMotion.SetTrack
        (
          280.0f, 0.0f, 1000.0f, 720.0f, -120.0f, -400.0f, 1400.0f, 1120.0f, 0.0f, 0.0f, 512.0f, 512.0f, 0.0f, 0.0f, 512.0f, 512.0f, ImageMotionCurve.Sin, 60, 60, true, false, gameCore.textureVisualMike02
);
    }

    //----------------------------------------
    // 正解判定
    private bool IsClear()
    {
        // The puzzle is solved only when every one of the 25 cells equals its answer value.
        for(int n=0;n<magiccircle.Length;n++)
        {
            if (magiccircle[n] != magiccircleAnswer[n])
            {
                return false;
            }
        }

        return true;
    }

    //----------------------------------------
    // 全日程終了確認
    private bool IsFinish(GameCore gameCore)
    {
        // True exactly when the number of finished puzzles equals the stage's configured day
        // count. Since days grows by one per puzzle, this is checked right after each increment.
        int stageNo = gameCore.stageManager.OnEvent(StageEvent.GetStageNo, 0);

        //----------
        // 判定
        if (gameCore.listStageData[stageNo].days == days)
        {
            return true;
        }

        return false;
    }



    //----------------------------------------
    // カメラパラメータ
    private void CreateMatrix(GameCore gameCore, GraphicsDeviceManager graphics)
    {
        //----------
        // ビュー行列を作成
        gameCore.matrixView = cameraManager.CreateMatrix();



        //----------
        // ビュー行列＞逆行列を作成
        gameCore.matrixViewInverse = Matrix.Invert(gameCore.matrixView);
        // Zeroing the translation row keeps only the rotation part of the inverse view.
        gameCore.matrixViewInverse.M41 = 0;
        gameCore.matrixViewInverse.M42 = 0;
        gameCore.matrixViewInverse.M43 = 0;
        // The perspective projection uses a 45° field of view, a 16:9 aspect ratio, and near and
        // far planes at 1 and 10000.
        gameCore.matrixViewInverse.M44 = 1;

        //----------
        // プロジェクション行列を作成
        gameCore.matrixProjection =
        Matrix.CreatePerspectiveFieldOfView
        (
          MathHelper.ToRadians(45.0f),
          16.0f / 9.0f,
          1.0f,
          10000.0f
        );
    }

    //----------------------------------------
    // ユーザインターフェイスメッセージブリッジ
    private void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
    {
        // Sound requests from any menu are handled first and return early. param1 selects the
        // group, and param2 maps to the OK or cancel effect.
        if( message == UserInterfaceMessage.Sound )
        {
            if( param1 == 0 )
            {
                if( param2 == 0 ) audioManager.RequestPlay( "se_system_ok" );
                else if( param2 == 1 ) audioManager.RequestPlay( "se_system_cancel" );
            }
            else if( param1 == 1 )
            {
                if( param2 == 0 ) audioManager.RequestPlay( "se_system_ok" );
                else if( param2 == 1 ) audioManager.RequestPlay( "se_system_cancel" );
                else if( param2 == 2 ) audioManager.RequestPlay( "se_system_cancel" );
            }
            return ;
        }
        // A command from the skip menu stores the chosen index and hides both skip widgets.
        if( userinterface == uiSkipSelect )
        {
            if( message == UserInterfaceMessage.Command )
            {
                if( param1 == 0 )
                {
                    // Picked up by ProcessSkipSelect in the same Update.
                    uiCommand = param2;
                    uiSkipMessage.SetStatus(UserInterfaceStatus.None);
                    uiSkipSelect.SetStatus(UserInterfaceStatus.None);
                }
            }
        }
        // A command from the spell list stores the chosen spell index for ProcessMagicSelect and
        // hides the list.
        if( userinterface == uiMagic )
        {
            if( message == UserInterfaceMessage.Command )
            {
                if( param1 == 0 )
                {
                    uiCommand = param2;
                    uiMagic.SetStatus(UserInterfaceStatus.None);
                }
            }
        }
    }



    //----------------------------------------
    // 変数

    //----------
    //
    public InputManager inputManager = new InputManager();

    /// <summary>
    /// Sounds requested with RequestPlay during a frame are issued when Update calls RequestExecute
    /// at the end.
    /// </summary>
    private AudioManager audioManager = new AudioManager();

    /// <summary>
    /// Holds the look-at point and distance. CreateMatrix turns its state into the view matrix each
    /// frame.
    /// </summary>
    private OverlookCameraManager cameraManager = new OverlookCameraManager();

    /// <summary>
    /// Plays the success cut-in. Draw renders it, and ProcessCutin polls IsMotion.
    /// </summary>
    private ImageMotion imageMotion = new ImageMotion();

    /// <summary>
    /// Prompt text, set by the Enter methods and drawn only in MagicSelect and Composition.
    /// </summary>
    private Telop telop = new Telop();

    /// <summary>
    /// Current state. Only the Enter methods assign it.
    /// </summary>
    private CompositionStatus status = CompositionStatus.Ready;

    //----------
    // 魔法合成
    private Vector3 cursor = new Vector3();

    private Vector3 cursorRotation = new Vector3();

    private Vector3 cursorMoveWay = new Vector3();

    /// <summary>
    /// Tint for the neighbour highlight. Update overwrites the first three components each frame,
    /// and the fourth stays 1.
    /// </summary>
    private Vector4 cursorRenderColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Current board of 25 cells in row-major order, each with a value from 0 to 4.
    /// </summary>
    private int[] magiccircle = new int[25];

    /// <summary>
    /// Target board, copied from the chosen spell's pattern and left unchanged during play.
    /// </summary>
    private int[] magiccircleAnswer = new int[25];

    private EffectLibrary effectLibrary = new EffectLibrary();

    /// <summary>
    /// Pending menu choice, or -1 for none. Message writes it and the Process methods reset it
    /// after use.
    /// </summary>
    private int uiCommand = -1;

    private List<UserInterfaceBase> userinterfaceList = new List<UserInterfaceBase>();

    /// <summary>
    /// Five-entry lookup tables indexed by cell value, filled in Start.
    /// </summary>
    private Texture2D[] textureMagiccircle = new Texture2D[5];
    private Texture2D[] textureElementfield = new Texture2D[5];

    private Vector3 vectorCamera = new Vector3();
    /// <summary>
    /// Scratch vectors reused by the draw loops and the camera code so no new vectors are created
    /// each frame.
    /// </summary>
    private Vector3 vectorTranslation = new Vector3();
    private Vector3 vectorScale = new Vector3();

    //----------
    // 文字列
    private string stringSkip_Message1 = "ミケに魔法合成を任せますか？";
    /// <summary>
    /// Text of the skip prompt and its two choices. The order of the choices sets the command
    /// values 0 and 1.
    /// </summary>
    private string stringSkip_Message2 = "任せる場合は魔法合成をスキップします";
    private string stringSkip_Select1 = "任せない";
    private string stringSkip_Select2 = "任せる";

    private string stringComposition1 = "残り日数";
    private string stringComposition2 = "日目";
    private string stringComposition3 = "残り合成回数";
    private string stringComposition4 = "回";
    private string stringComposition5 = "合成中";
    private string stringComposition6 = "の合成に成功した！";
    private string stringComposition7 = "の合成に失敗した";
    private string stringComposition8 = "のＨＰを獲得した";
    private string stringComposition9 = "合成する魔法を選択してください。";
    private string stringComposition10 = "アナログスティックでキャラクタを動かしてＡボタンかＢボタンを押すとキャラクタの周囲４マスの魔法陣の色が変化します。全ての魔法陣の色とプレートの色を同じにしましょう。";
}
}
