/*
 * Sets up and holds the game-wide state of an XNA game: the graphics device settings, the audio
 * engine and its banks, one instance of each task class, the task, stage and draw managers, and
 * every loaded asset as a public field. The calls must come in order: the constructor configures
 * the GraphicsDeviceManager, Initialize builds audio, tasks and managers, and LoadGraphicsContent
 * fills the asset fields and derives the font set, material sets and magic and stage lists from
 * them. After that, each Update and Draw hands the frame to TaskManager together with this
 * instance, so these public fields are the shared state it works from. UnloadGraphicsContent
 * releases the content manager and the audio objects.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace TormeBex
{
/// <summary>
/// Central holder of game resources and state; a single instance is passed into every TaskManager
/// call, so all public fields below are read and written from outside this class.
/// </summary>
public class GameCore {

	/// <summary>
	/// Kept from the constructor and handed to TaskManager and DrawManager; it owns the device
	/// whose settings are shaped in the constructor and PreparingDeviceSettings.
	/// </summary>
	GraphicsDeviceManager  graphics;	//GraphicsDeviceManager
	ContentManager         content;		//ContentManager
	AudioEngine            audioEngine;	//AudioEngine
	WaveBank               waveBank;	//WaveBank
	/// <summary>
	/// Opened in Initialize with the four-argument WaveBank constructor, which makes it a streaming
	/// bank, unlike waveBank above, which is loaded whole.
	/// </summary>
	WaveBank               audioBank = null;							//WaveBank
	/// <summary>
	/// The only audio object given to TaskManager, both at construction and on every Update and
	/// Draw call, so cue playback goes through it.
	/// </summary>
	SoundBank              soundBank;	//SoundBank
	
	/// <summary>
	/// Starts as player one; nothing in this class changes it.
	/// </summary>
	public PlayerIndex currentPlayerIndex = PlayerIndex.One;		//デフォルトでProfileを利用してるPlayerIndex

	//task
	public TaskStartup taskStartup;
	/// <summary>
	/// Each task object, together with taskStartup above, is created once in Initialize and then
	/// reused; only taskStartup is handed to TaskManager there, as the task it starts from.
	/// </summary>
	public TaskTitle taskTitle;
	public TaskInstruction taskInstruction;
	public TaskScenario taskScenario;
	public TaskComposition taskComposition;
	public TaskScenarioBattleBegin taskScenarioBattleBegin;
	public TaskScenarioBattleEnd taskScenarioBattleEnd;
	public TaskBattle taskBattle;
	public TaskBattleResult taskBattleResult;
	public TaskSavePoint taskSavePoint;
	public TaskGameover taskGameover;
	public TaskEnding taskEnding;
	public TaskNetworkConnect taskNetworkConnect;
	//manager
	public TaskManager taskManager;
	/// <summary>
	/// Built in Initialize from the GraphicsDeviceManager alone; it is not called from Update or
	/// Draw here.
	/// </summary>
	public DrawManager drawManager;
	//tool
	public Random random;
	//data
	public List<MagicData> listMagicData = null;
	/// <summary>
	/// Stays null until LoadGraphicsContent runs with loadAllContent true and builds it from
	/// xmlStage, just as listMagicData is built from xmlMagic.
	/// </summary>
	public List<StageData> listStageData = null;
	//stage
	public StageManager stageManager = null;

	
	//Graphic 
	public Model               modelSprite3D					= null;					//Model
	/// <summary>
	/// Every asset field from here down starts as null and is assigned only in LoadGraphicsContent,
	/// so reading one before that call returns null.
	/// </summary>
	public Model               modelPillar					= null;					//Model
	public Model               modelVolumeRendering			= null;					//Model
	/// <summary>
	/// Most texture families come in five variants with the letter suffixes R, G, B, P and Y; the
	/// magic circle family adds O and D, giving seven.
	/// </summary>
	public Texture2D           textureEnergyballR			= null;					//Texture2D
	public Texture2D           textureEnergyballG			= null;					//Texture2D
	public Texture2D           textureEnergyballB			= null;					//Texture2D
	public Texture2D           textureEnergyballP			= null;					//Texture2D
	public Texture2D           textureEnergyballY			= null;					//Texture2D
	public Texture2D           textureMagiccircleR			= null;					//Texture2D
	public Texture2D           textureMagiccircleG			= null;					//Texture2D
	public Texture2D           textureMagiccircleB			= null;					//Texture2D
	public Texture2D           textureMagiccircleP			= null;					//Texture2D
	public Texture2D           textureMagiccircleY			= null;					//Texture2D
	public Texture2D           textureMagiccircleO			= null;					//Texture2D
	public Texture2D           textureMagiccircleD			= null;					//Texture2D
	public Texture2D           textureMagicspellR			= null;					//Texture2D
	public Texture2D           textureMagicspellG			= null;					//Texture2D
	public Texture2D           textureMagicspellB			= null;					//Texture2D
	public Texture2D           textureMagicspellP			= null;					//Texture2D
	public Texture2D           textureMagicspellY			= null;					//Texture2D
	public Texture2D           texturePillarR				= null;					//Texture2D
	public Texture2D           texturePillarG				= null;					//Texture2D
	public Texture2D           texturePillarB				= null;					//Texture2D
	public Texture2D           texturePillarP				= null;					//Texture2D
	public Texture2D           texturePillarY				= null;					//Texture2D
	public Texture2D           textureRadioactiveraysR		= null;					//Texture2D
	public Texture2D           textureRadioactiveraysG		= null;					//Texture2D
	public Texture2D           textureRadioactiveraysB		= null;					//Texture2D
	public Texture2D           textureRadioactiveraysP		= null;					//Texture2D
	public Texture2D           textureRadioactiveraysY		= null;					//Texture2D
	public Texture2D           textureVolumeRenderingFlameR	= null;					//Texture2D
	public Texture2D           textureVolumeRenderingFlameG	= null;					//Texture2D
	public Texture2D           textureVolumeRenderingFlameB	= null;					//Texture2D
	public Texture2D           textureVolumeRenderingFlameP	= null;					//Texture2D
	public Texture2D           textureVolumeRenderingFlameY	= null;					//Texture2D
	/// <summary>
	/// The one three-dimensional texture, loaded with Load&lt;Texture3D&gt; rather than
	/// Load&lt;Texture2D&gt;.
	/// </summary>
	public Texture3D           textureVolumeRenderingNoise	= null;					//Texture3D
	public Texture2D           textureExplosionMask			= null;					//Texture2D
	public Texture2D           textureUserinterfaceFrame	= null;					//Texture2D
	public Texture2D           textureUserinterfaceCursor	= null;					//Texture2D
	public Texture2D           textureUserinterfaceListScroll	= null;					//Texture2D
	public Texture2D           textureFont					= null;					//Texture2D
	public Texture2D           textureFontJp0				= null;					//Texture2D
	public Texture2D           textureFontJp1				= null;					//Texture2D
	public Texture2D           textureFontJp2				= null;					//Texture2D
	public Texture2D           textureFontJp3				= null;					//Texture2D
	public Texture2D           textureFontJp4				= null;					//Texture2D
	/// <summary>
	/// Built in LoadGraphicsContent as a five-element array in which index i holds
	/// textureFontJp{i}, so a page number selects its texture.
	/// </summary>
	public Texture2D[]         textureFontJpSet				= null;					//Texture2D
	public Effect              effectColor					= null;					//Effect
	public Effect              effectExplosion				= null;					//Effect
	public Effect              effectLava					= null;					//Effect
	public Effect              effectLightning				= null;					//Effect
	public Effect              effectNormalMap				= null;					//Effect
	public Effect              effectPhong					= null;					//Effect
	public Effect              effectPhongTexture			= null;					//Effect
	public Effect              effectSprite2D				= null;					//Effect
	public Effect              effectSprite3D				= null;					//Effect
	public Effect              effectTextureMap				= null;					//Effect
    public Effect              effectSkinned                = null;	                 //Effect
	/// <summary>
	/// Key-to-string table read from the xml_xnafont_jp asset; it is passed to the FontDictionary
	/// constructor and not used directly anywhere else here.
	/// </summary>
	public Dictionary<string, string> xmlFontJp				= null;					//Dictionary
	public FontDictionary      fontDictionary				= null;					//FontDictionary

    public Model modelRoom = null;
    public Model modelPlaneXZ = null;
    public Model modelMike = null;
    /// <summary>
    /// Sized and filled in LoadGraphicsContent: materialRoom holds one entry and materialMike five,
    /// one entry per material slot that is set up there.
    /// </summary>
    public MaterialSet[] materialRoom = null;
    public MaterialSet[] materialMike = null;

    public Texture2D textureScreenTitle = null;
    public Texture2D textureScreenInstruction = null;
    public Texture2D textureScreenEnding = null;
    public Texture2D textureScreenGuide1 = null;
    public Texture2D textureClearstep1 = null;
    public Texture2D textureClearstep2 = null;
    public Texture2D textureClearstep3 = null;
    public Texture2D textureClearstep4 = null;
    public Texture2D textureClearstep5 = null;
    public Texture2D textureClearstep6 = null;
    public Texture2D textureClearstep7 = null;
    public Texture2D textureRoom1 = null;
    public Texture2D textureRoom2 = null;
    public Texture2D textureRoomNormal = null;
    public Texture2D textureMikeFace = null;
    public Texture2D textureElementfieldNormal = null;
    public Texture2D textureElementfieldSpring = null;
    public Texture2D textureElementfieldSummer = null;
    public Texture2D textureElementfieldAuthmn = null;
    public Texture2D textureElementfieldWinter = null;
    /// <summary>
    /// Loaded from its own asset, separate from the four seasonal and normal field textures above,
    /// not assigned from one of them.
    /// </summary>
    public Texture2D textureElementfieldCurrent = null;
    public Texture2D textureElementChange = null;
    public Texture2D textureBattleBackground = null;
    public Texture2D textureBattleResult = null;
    public Texture2D textureVisualTextback = null;
    public Texture2D textureVisualMike00 = null;
    public Texture2D textureVisualMike01 = null;
    public Texture2D textureVisualMike02 = null;
    public Texture2D textureVisualMike03 = null;
    public Texture2D textureVisualFine00 = null;
    public Texture2D textureVisualFine01 = null;
    public Texture2D textureVisualFine02 = null;
    public Texture2D textureVisualFine03 = null;
    public Texture2D textureVisualEnemy00 = null;
    public Texture2D textureVisualEnemy01 = null;
    public Texture2D textureVisualEnemy02 = null;
    public Texture2D textureVisualEnemy03 = null;
    public Texture2D textureVisualEnemy04 = null;
    public Texture2D textureVisualEnemy05 = null;
    
	
    /// <summary>
    /// Each script is a list of strings loaded through the content pipeline; chapters 1 to 6 each
    /// have a base list plus A and B variants.
    /// </summary>
    public List<string> xmlInstruction = null;
    public List<string> xmlChapter1 = null;
    public List<string> xmlChapter2 = null;
    public List<string> xmlChapter3 = null;
    public List<string> xmlChapter4 = null;
    public List<string> xmlChapter5 = null;
    public List<string> xmlChapter6 = null;
    public List<string> xmlChapter1A = null;
    public List<string> xmlChapter2A = null;
    public List<string> xmlChapter3A = null;
    public List<string> xmlChapter4A = null;
    public List<string> xmlChapter5A = null;
    public List<string> xmlChapter6A = null;
    public List<string> xmlChapter1B = null;
    public List<string> xmlChapter2B = null;
    public List<string> xmlChapter3B = null;
    public List<string> xmlChapter4B = null;
    public List<string> xmlChapter5B = null;
    public List<string> xmlChapter6B = null;
    public List<string> xmlMagic = null;
    public List<string> xmlStage = null;

    /// <summary>
    /// All three matrices start as Identity, and no method in this class writes them afterwards.
    /// </summary>
    public Matrix matrixView = Matrix.Identity;
    public Matrix matrixViewInverse = Matrix.Identity;
    public Matrix matrixProjection = Matrix.Identity;
	
	/// <summary>
	/// Must run before the graphics device is created, since it sets the preferred device
	/// parameters and attaches the handler that adjusts them.
	/// </summary>
	public GameCore(GraphicsDeviceManager graphics, ContentManager content, Game game)
	{	// コンストラクタ

		//変数　設定
		this.graphics = graphics;			//GraphicsDeviceManager
		this.content = content;				//ContentManager
		// Fixed time step plus vertical sync makes Update run at a steady rate while presents wait
		// for the display refresh.
		game.IsFixedTimeStep = true;
		graphics.SynchronizeWithVerticalRetrace = true;
		
		// Device creation is refused on hardware that lacks at least vertex and pixel shader model
		// 2.0.
		graphics.MinimumVertexShaderProfile = ShaderProfile.VS_2_0;					//最低限のシェーダプロファイル
		graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;					//最低限のピクセルシェーダプロファイル
		// Requested back buffer of 1280 by 720; the GraphicsDeviceManager applies these values
		// when it creates the device.
		graphics.PreferredBackBufferWidth = 1280;									//画面の幅
		graphics.PreferredBackBufferHeight = 720;									//画面の高さ
		
		// PreparingDeviceSettings is raised when the manager builds device parameters, so
		// attaching it here, before the device exists, lets the handler switch on multisampling
		// for the first device as well.
		graphics.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>( this.PreparingDeviceSettings );	//GraphicsDeviceを初期化するためのパラメータ設定前に呼び出すイベント
		
		//必要なコンポーネント登録
		game.Components.Add(new GamerServicesComponent(game));						//GamerServicesComponentの追加
	}
	
	// ゲーム初期化
	public void Initialize()
	{
		//Sound
		audioEngine = new AudioEngine("Content/res/Audio Engine_xbox360.xgs");
		// The audio engine settings file is loaded first because each bank constructor takes the
		// engine as its first argument.
		waveBank = new WaveBank(audioEngine, "Content/res/Wave Bank_xbox360.xwb");
		// Streaming bank opened at offset 0 with a packet size of 16.
		audioBank = new WaveBank(audioEngine, "Content/res/Audio Bank_xbox360.xwb", 0, (short)16);
		soundBank = new SoundBank(audioEngine, "Content/res/Sound Bank_xbox360.xsb");
		// One engine update right after the banks are opened lets the engine process them before
		// the first frame; Update repeats this call every frame afterwards.
		audioEngine.Update();
		
		//task
		taskStartup = new TaskStartup();
		// Creating every task object up front means all task fields are non-null once Initialize
		// returns, so they can be reached through this instance at any time.
		taskTitle = new TaskTitle();
		taskInstruction = new TaskInstruction();
		taskScenario = new TaskScenario();
		taskComposition = new TaskComposition();
		taskScenarioBattleBegin = new TaskScenarioBattleBegin();
		taskScenarioBattleEnd = new TaskScenarioBattleEnd();
		taskBattle = new TaskBattle();
		taskBattleResult = new TaskBattleResult();
		taskSavePoint = new TaskSavePoint();
		taskGameover = new TaskGameover();
		taskEnding = new TaskEnding();
		taskNetworkConnect = new TaskNetworkConnect();

		// Receives graphics, content, the sound bank, this instance, taskStartup as the task it
		// begins with, and the value 60 as given.
		taskManager = new TaskManager(graphics, content, soundBank, this, taskStartup, 60);
		// Created with no arguments and left for other code to fill; listStageData is built
		// separately in LoadGraphicsContent.
		stageManager = new StageManager();	// StageManagerの作成

		// Random is seeded from the system clock by its parameterless constructor, so sequences
		// differ from run to run.
		drawManager = new DrawManager(graphics);

		// 乱数 創出
		random = new Random();
	}

	// グラフィックコンテンツの読み込み
	public void LoadGraphicsContent(bool loadAllContent)
	{
		// With loadAllContent false nothing is loaded or rebuilt, and every field keeps its
		// current value, null included.
		if(loadAllContent){

			// Model 読込
			modelSprite3D						= content.Load<Model>("Content/res/model_sprite3D");
			// Asset names are paths relative to the working directory, since each begins with
			// Content/res.
			modelPillar							= content.Load<Model>("Content/res/model_pillar");
			modelVolumeRendering				= content.Load<Model>("Content/res/model_volumerendering");
			

			// Texture2D 読込
			textureEnergyballR					= content.Load<Texture2D>("Content/res/texture_EnergyballR");
			// Texture loads follow the same order as the field list above; reordering them has no
			// effect on the result because each load stands alone.
			textureEnergyballG					= content.Load<Texture2D>("Content/res/texture_EnergyballG");
			textureEnergyballB					= content.Load<Texture2D>("Content/res/texture_EnergyballB");
			textureEnergyballP					= content.Load<Texture2D>("Content/res/texture_EnergyballP");
			textureEnergyballY					= content.Load<Texture2D>("Content/res/texture_EnergyballY");
			textureMagiccircleR					= content.Load<Texture2D>("Content/res/texture_magiccircleR");
			textureMagiccircleG					= content.Load<Texture2D>("Content/res/texture_magiccircleG");
			textureMagiccircleB					= content.Load<Texture2D>("Content/res/texture_magiccircleB");
			textureMagiccircleP					= content.Load<Texture2D>("Content/res/texture_magiccircleP");
			textureMagiccircleY					= content.Load<Texture2D>("Content/res/texture_magiccircleY");
			textureMagiccircleO					= content.Load<Texture2D>("Content/res/texture_magiccircleO");
			textureMagiccircleD					= content.Load<Texture2D>("Content/res/texture_magiccircleD");
			textureMagicspellR					= content.Load<Texture2D>("Content/res/texture_magicspellR");
			textureMagicspellG					= content.Load<Texture2D>("Content/res/texture_magicspellG");
			textureMagicspellB					= content.Load<Texture2D>("Content/res/texture_magicspellB");
			textureMagicspellP					= content.Load<Texture2D>("Content/res/texture_magicspellP");
			textureMagicspellY					= content.Load<Texture2D>("Content/res/texture_magicspellY");
			texturePillarR						= content.Load<Texture2D>("Content/res/texture_pillarR");
			texturePillarG						= content.Load<Texture2D>("Content/res/texture_pillarG");
			texturePillarB						= content.Load<Texture2D>("Content/res/texture_pillarB");
			texturePillarP						= content.Load<Texture2D>("Content/res/texture_pillarP");
			texturePillarY						= content.Load<Texture2D>("Content/res/texture_pillarY");
			textureRadioactiveraysR				= content.Load<Texture2D>("Content/res/texture_radioactiveraysR");
			textureRadioactiveraysG				= content.Load<Texture2D>("Content/res/texture_radioactiveraysG");
			textureRadioactiveraysB				= content.Load<Texture2D>("Content/res/texture_radioactiveraysB");
			textureRadioactiveraysP				= content.Load<Texture2D>("Content/res/texture_radioactiveraysP");
			textureRadioactiveraysY				= content.Load<Texture2D>("Content/res/texture_radioactiveraysY");
			textureVolumeRenderingFlameR		= content.Load<Texture2D>("Content/res/texture_VolumeRenderingFlameR");
			textureVolumeRenderingFlameG		= content.Load<Texture2D>("Content/res/texture_VolumeRenderingFlameG");
			textureVolumeRenderingFlameB		= content.Load<Texture2D>("Content/res/texture_VolumeRenderingFlameB");
			textureVolumeRenderingFlameP		= content.Load<Texture2D>("Content/res/texture_VolumeRenderingFlameP");
			textureVolumeRenderingFlameY		= content.Load<Texture2D>("Content/res/texture_VolumeRenderingFlameY");
			textureExplosionMask				= content.Load<Texture2D>("Content/res/texture_ExplosionMask");
			textureUserinterfaceFrame			= content.Load<Texture2D>("Content/res/texture_userinterface_frame");
			textureUserinterfaceCursor			= content.Load<Texture2D>("Content/res/texture_userinterface_cursor");
			textureUserinterfaceListScroll		= content.Load<Texture2D>("Content/res/texture_userinterface_listscroll");
			// Single font texture separate from the five Japanese font pages loaded below.
			textureFont							= content.Load<Texture2D>("Content/res/texture_xnafont");
			textureFontJp0						= content.Load<Texture2D>("Content/res/texture_xnafont_jp_0");
			textureFontJp1						= content.Load<Texture2D>("Content/res/texture_xnafont_jp_1");
			textureFontJp2						= content.Load<Texture2D>("Content/res/texture_xnafont_jp_2");
			textureFontJp3						= content.Load<Texture2D>("Content/res/texture_xnafont_jp_3");
			textureFontJp4						= content.Load<Texture2D>("Content/res/texture_xnafont_jp_4");
			// Noise volume consumed together with the VolumeRenderingFlame textures and
			// modelVolumeRendering.
			textureVolumeRenderingNoise			= content.Load<Texture3D>("Content/res/texture_VolumeRenderingNoise");
			

			// Effect 読込
			effectColor							= content.Load<Effect>("Content/res/effect_color");
			// Effects must be loaded before the material sets below, since those copy these
			// references.
			effectExplosion						= content.Load<Effect>("Content/res/effect_explosion");
			effectLava							= content.Load<Effect>("Content/res/effect_lava");
			effectLightning						= content.Load<Effect>("Content/res/effect_lightning");
			effectNormalMap						= content.Load<Effect>("Content/res/effect_normalMap");
			effectPhong							= content.Load<Effect>("Content/res/effect_phong");
			effectPhongTexture					= content.Load<Effect>("Content/res/effect_phongTexture");
			effectSprite2D						= content.Load<Effect>("Content/res/effect_sprite2D");
			effectSprite3D						= content.Load<Effect>("Content/res/effect_sprite3D");
			effectTextureMap					= content.Load<Effect>("Content/res/effect_textureMap");
            // Skinned effect loaded here but not placed in any material set below.
            effectSkinned                       = content.Load<Effect>("Content/res/effect_skinned");

			// 文字データ 読込
			xmlFontJp							= content.Load<Dictionary<string, string>>("Content/res/xml_xnafont_jp");


            //模型
			modelRoom						= content.Load<Model>("Content/res/model_room");
			// Room and character models are loaded after the effects; their material sets are
			// assembled at the end of this method.
			modelPlaneXZ					= content.Load<Model>("Content/res/model_planeXZ");
			modelMike						= content.Load<Model>("Content/res/model_mike");

            //テクスチャ
			textureScreenTitle					= content.Load<Texture2D>("Content/res/texture_screen_title");
			// Screen, clear-step, room, field and portrait textures; textureRoom1,
			// textureRoomNormal and textureMikeFace are reused below in the material sets.
			textureScreenInstruction			= content.Load<Texture2D>("Content/res/texture_screen_instruction");
			textureScreenEnding					= content.Load<Texture2D>("Content/res/texture_screen_ending");
			textureScreenGuide1					= content.Load<Texture2D>("Content/res/texture_screen_guide1");
			textureClearstep1					= content.Load<Texture2D>("Content/res/texture_clearstep1");
			textureClearstep2					= content.Load<Texture2D>("Content/res/texture_clearstep2");
			textureClearstep3					= content.Load<Texture2D>("Content/res/texture_clearstep3");
			textureClearstep4					= content.Load<Texture2D>("Content/res/texture_clearstep4");
			textureClearstep5					= content.Load<Texture2D>("Content/res/texture_clearstep5");
			textureClearstep6					= content.Load<Texture2D>("Content/res/texture_clearstep6");
			textureClearstep7					= content.Load<Texture2D>("Content/res/texture_clearstep7");
			textureRoom1						= content.Load<Texture2D>("Content/res/texture_room_1");
			textureRoom2						= content.Load<Texture2D>("Content/res/texture_room_2");
			textureRoomNormal					= content.Load<Texture2D>("Content/res/texture_room_normal");
			textureMikeFace						= content.Load<Texture2D>("Content/res/texture_mike_face");
			textureElementfieldNormal			= content.Load<Texture2D>("Content/res/texture_elementfield_normal");
			textureElementfieldSpring			= content.Load<Texture2D>("Content/res/texture_elementfield_spring");
			textureElementfieldSummer			= content.Load<Texture2D>("Content/res/texture_elementfield_summer");
			textureElementfieldAuthmn			= content.Load<Texture2D>("Content/res/texture_elementfield_authmn");
			textureElementfieldWinter			= content.Load<Texture2D>("Content/res/texture_elementfield_winter");
			textureElementfieldCurrent			= content.Load<Texture2D>("Content/res/texture_elementfield_current");
			textureElementChange				= content.Load<Texture2D>("Content/res/texture_elementchange");
			textureBattleBackground				= content.Load<Texture2D>("Content/res/texture_battle_background");
			textureBattleResult				= content.Load<Texture2D>("Content/res/texture_battle_result");
			textureVisualTextback				= content.Load<Texture2D>("Content/res/texture_visual_textback");
			textureVisualMike00				= content.Load<Texture2D>("Content/res/texture_visual_mike_00");
			textureVisualMike01				= content.Load<Texture2D>("Content/res/texture_visual_mike_01");
			textureVisualMike02				= content.Load<Texture2D>("Content/res/texture_visual_mike_02");
			textureVisualMike03				= content.Load<Texture2D>("Content/res/texture_visual_mike_03");
			textureVisualFine00				= content.Load<Texture2D>("Content/res/texture_visual_fine_00");
			textureVisualFine01				= content.Load<Texture2D>("Content/res/texture_visual_fine_01");
			textureVisualFine02				= content.Load<Texture2D>("Content/res/texture_visual_fine_02");
			textureVisualFine03				= content.Load<Texture2D>("Content/res/texture_visual_fine_03");
			textureVisualEnemy00				= content.Load<Texture2D>("Content/res/texture_visual_enemy_00");
			textureVisualEnemy01				= content.Load<Texture2D>("Content/res/texture_visual_enemy_01");
			textureVisualEnemy02				= content.Load<Texture2D>("Content/res/texture_visual_enemy_02");
			textureVisualEnemy03				= content.Load<Texture2D>("Content/res/texture_visual_enemy_03");
			textureVisualEnemy04				= content.Load<Texture2D>("Content/res/texture_visual_enemy_04");
			textureVisualEnemy05				= content.Load<Texture2D>("Content/res/texture_visual_enemy_05");

			// スクリプト 読込
			xmlInstruction = content.Load<List<string>>("Content/res/xml_instruction");
			// Each script asset is loaded as a List<string>, so its lines arrive already split
			// into list entries in file order.
			xmlChapter1= content.Load<List<string>>("Content/res/xml_chapter1");
			xmlChapter2= content.Load<List<string>>("Content/res/xml_chapter2");
			xmlChapter3= content.Load<List<string>>("Content/res/xml_chapter3");
			xmlChapter4= content.Load<List<string>>("Content/res/xml_chapter4");
			xmlChapter5= content.Load<List<string>>("Content/res/xml_chapter5");
			xmlChapter6= content.Load<List<string>>("Content/res/xml_chapter6");
			xmlChapter1A= content.Load<List<string>>("Content/res/xml_chapter1a");
			xmlChapter2A= content.Load<List<string>>("Content/res/xml_chapter2a");
			xmlChapter3A= content.Load<List<string>>("Content/res/xml_chapter3a");
			xmlChapter4A= content.Load<List<string>>("Content/res/xml_chapter4a");
			xmlChapter5A= content.Load<List<string>>("Content/res/xml_chapter5a");
			xmlChapter6A= content.Load<List<string>>("Content/res/xml_chapter6a");
			xmlChapter1B= content.Load<List<string>>("Content/res/xml_chapter1b");
			xmlChapter2B= content.Load<List<string>>("Content/res/xml_chapter2b");
			xmlChapter3B= content.Load<List<string>>("Content/res/xml_chapter3b");
			xmlChapter4B= content.Load<List<string>>("Content/res/xml_chapter4b");
			xmlChapter5B= content.Load<List<string>>("Content/res/xml_chapter5b");
			xmlChapter6B= content.Load<List<string>>("Content/res/xml_chapter6b");
			xmlMagic = content.Load<List<string>>("Content/res/xml_magic");
			xmlStage = content.Load<List<string>>("Content/res/xml_stage");

			/////////////////////////////
			// 以下グローバル初期化
			/////////////////////////////
			textureFontJpSet = new Texture2D[5];				// テクスチャset 作成

			// Must run after xmlFontJp is loaded, since the table is passed to the FontDictionary
			// constructor.
			fontDictionary = new FontDictionary(xmlFontJp);	// 文字データ登録

			// Font pages are copied by index so that page 0 maps to texture_xnafont_jp_0 and so on
			// up to page 4.
			textureFontJpSet[0] = textureFontJp0;			// 文字テクスチャ
			textureFontJpSet[1] = textureFontJp1;
			textureFontJpSet[2] = textureFontJp2;
			textureFontJpSet[3] = textureFontJp3;
			textureFontJpSet[4] = textureFontJp4;
			
            // マテリアルセット作成
            materialRoom = new MaterialSet[1];
            // Each element is set up with Initialize before its fields are assigned; the room uses
            // the normal-map effect with the colour texture in tex0 and the normal texture in
            // tex1.
            materialRoom[0].Initialize();
            materialRoom[0].effect = effectNormalMap;
            materialRoom[0].tex0 = textureRoom1;
            materialRoom[0].tex1 = textureRoomNormal;

            // Five material slots for the character model; only slot 0 uses a texture, while slots
            // 1 to 4 share the untextured Phong effect.
            materialMike = new MaterialSet[5];
            // Slot 0 pairs the textured Phong effect with the face texture.
            materialMike[0].Initialize();
            materialMike[0].effect = effectPhongTexture;
            materialMike[0].tex0 = textureMikeFace;
            // Slots 1 to 4 call Initialize and set only the effect, so every other field keeps
            // whatever Initialize gives it.
            materialMike[1].Initialize();
            materialMike[1].effect = effectPhong;
            materialMike[2].Initialize();
            materialMike[2].effect = effectPhong;
            materialMike[3].Initialize();
            materialMike[3].effect = effectPhong;
            materialMike[4].Initialize();
            materialMike[4].effect = effectPhong;
			
			
			//リストデーター作成
			listMagicData = MagicData.CreateData(xmlMagic);			// ここでリストをつくる
			// Both lists depend on the script lists loaded above, so this must stay after those
			// loads; each call replaces any previous list.
			listStageData = StageData.CreateData(xmlStage);				// ここでリストをつくる

		}
	}

	// グラフィックコンテンツの開放
	public void UnloadGraphicsContent(bool unloadAllContent)
	{
		// With unloadAllContent false nothing is released; with true the ContentManager itself is
		// disposed, which unloads its assets and leaves it unable to load again.
		if(unloadAllContent){
			content.Dispose();
			audioEngine.Dispose();
			waveBank.Dispose();
			audioBank.Dispose();
			soundBank.Dispose();
		}
	}

	// ゲーム更新
	public GameCoreReturnVal Update( GameTime  gameTime )
	{
		//taskManager Run
		TaskManagerReturnVal taskManagerReturnVal = taskManager.Update(gameTime, graphics, content, soundBank, this);
		// On Exit the method returns at once, so the audio engine is not updated for that final
		// frame.
		if(taskManagerReturnVal==TaskManagerReturnVal.Exit){
			return GameCoreReturnVal.Exit;
		}

		//サウンド 更新
		audioEngine.Update();

		// Any task manager result other than Exit maps to None after the audio engine update.
		return GameCoreReturnVal.None;
	}
	
	// ゲーム描画（Drawのときどきよばれてる）
	public void Draw( GameTime  gameTime )
	{
		// All rendering is delegated; the same graphics, content, sound bank and this instance are
		// passed as in Update.
		taskManager.Draw( gameTime, graphics, content, soundBank, this );
	}

	//終了
	public void OnExiting(Object sender, EventArgs args)
	{
		// Its sender and EventArgs parameters fit the EventHandler signature, so it can be
		// attached to an exiting event; all work goes to TaskManager.
		taskManager.OnExiting();
	}

	//GraphicsDeviceを初期化するためのパラメータ設定前に呼び出す
	private void PreparingDeviceSettings( Object  sender,  PreparingDeviceSettingsEventArgs  e )
	{
		// The parameters object belongs to the device being prepared, so assigning its properties
		// changes the device that is about to be created.
		PresentationParameters presentationParameters = e.GraphicsDeviceInformation.PresentationParameters;	//プレゼンテーションパラメータ
		GraphicsAdapter  graphicsAdapter = e.GraphicsDeviceInformation.Adapter; //GraphicsAdapter
		// The multisample check uses the format of the current display mode, the same format the
		// back buffer is checked against.
		SurfaceFormat displayFormat = graphicsAdapter.CurrentDisplayMode.Format;
		// Filled by the check below with the number of quality levels the adapter offers for
		// four-sample multisampling.
		int   qualityLevels = 0;

		//マルチサンプリングタイプ 取得
		// An adapter without four-sample support keeps the default parameters (no multisampling).
		if( graphicsAdapter.CheckDeviceMultiSampleType( DeviceType.Hardware, displayFormat, false, MultiSampleType.FourSamples,  out qualityLevels ) )	//マルチサンプリングタイプ チェック
		{
			//プレゼンテーションパラメータ 設定
			presentationParameters.MultiSampleType = MultiSampleType.FourSamples;	//マルチサンプリングタイプ
			// Valid quality values run from zero to one less than the reported count, so with 4
			// levels this selects 3, the highest quality.
			presentationParameters.MultiSampleQuality = qualityLevels-1;			//マルチサンプリングクオリティ
		}
	}

}//class

}//namespace TormeBex
