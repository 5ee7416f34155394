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
	/// ビジュアルノベルシナリオの画像用構造体.
	/// </summary>
	public struct ScenarioImage
	{
		/// <summary>
		/// status starts at ScenarioImageStatus.None after Initialize.
		/// </summary>
		public ScenarioImageStatus		status;														// 画像の状態
		public string					name;														// 名称
		public int						x, y;														// x座標、y座標
		public int						width, height;												// 幅、高さ

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			status = ScenarioImageStatus.None;
			// The text "null" is used as the empty marker, not a null reference, so comparisons
			// must use the string.
			name = "null";
			x = 0;
			y = 0;
			width = 0;
			height = 0;
		}
	}

	/// <summary>
	/// ビジュアルノベルシナリオのテキスト用構造体.
	/// </summary>
	public struct ScenarioText
	{
		/// <summary>
		/// Initialize gives each value a new list. Copies of the struct share the same list.
		/// </summary>
		public List<string>				text;														// 文章
		public int						x, y;														// x座標、y座標
		public int						length;														// 文字数

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			text = new List<string>();
			x = 0;
			y = 0;
			length = 0;
		}
	}

	/// <summary>
	/// ビジュアルノベルシナリオのサウンド用構造体.
	/// </summary>
	public struct ScenarioSound
	{
		public string					bgm;					// BGM
		public string					voice;					// ボイス

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			// The text "null" marks no BGM or voice.
			bgm = "null";
			voice = "null";
		}
	}

	/// <summary>
	/// ビジュアルノベルシナリオの連続ボイス用構造体.
	/// </summary>
	public struct ScenarioConsecutiveVoice
	{
		public string					header;					// ヘッダー
		public int						number;					// 番号

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			// An empty header with number 0 is the reset state.
			header = "";
			number = 0;
		}
	}

	/// <summary>
	/// ビジュアルノベルシナリオの拡張コマンド用構造体.
	/// </summary>
	public struct ScenarioExpansionCommandData
	{
		public string					command;				// コマンド
		public string					param;					// パラメータ

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			// Empty strings mark an unset command.
			command = "";
			param = "";
		}
	}
}
