/*
 * A timed effect that interpolates scale and colour linearly from start to end values over a set
 * number of Move steps, then returns itself to the object cache. Initialize copies the placement,
 * the start and end values, the frame count and the texture. Each Move blends the values, advances
 * the counter and rebuilds the world matrix from scale, rotation, the core's inverse view matrix
 * and position. Draw gives that matrix, the camera matrices, the texture and the current colour to
 * the core's lightning effect and draws the shared 3D sprite model. Both collision methods return
 * false.
 */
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
	/// 光跡エフェクト.
	/// </summary>
	public class GameObjectEffect_ID0000 : GameObjectBase
	{
		/// <summary>
		/// Receives this object back in Move once the last step has been drawn.
		/// </summary>
		GameObjectCache				gameObjectCache;					// ゲームオブジェクトキャッシュ

		/// <summary>
		/// Number of Move steps the blend spans; zero makes the first Move return the object to the
		/// cache before any division is done.
		/// </summary>
		int							dispFrame;							// 表示フレーム数
		int							dispFrameCnt;						// 表示フレーム数カウンタ

		Texture2D					texture;							// テクスチャ

		Vector4						renderColor				= new Vector4(1.0f, 1.0f, 1.0f, 1.0f);		// 描画色

		Vector3						scaleFrom				= new Vector3(0.0f, 0.0f, 0.0f);			// スケール(開始)
		Vector3						scaleTo					= new Vector3(0.0f, 0.0f, 0.0f);			// スケール(終了)

		Vector4						renderColorFrom			= new Vector4(0.0f, 0.0f, 0.0f, 0.0f);		// 描画色(開始)
		Vector4						renderColorTo			= new Vector4(0.0f, 0.0f, 0.0f, 0.0f);		// 描画色(終了)

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GameObjectEffect_ID0000()
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize(GameCore gameCore, GameObjectCache gameObjectCache, Vector3 position, Vector3 rotation, Vector3 scaleFrom, Vector3 scaleTo, Vector4 renderColorFrom, Vector4 renderColorTo, int dispFrame, Texture2D texture)
		{
			// 引数を退避.
			this.gameObjectCache	= gameObjectCache;
			// The scale and colour start at scaleFrom and renderColorFrom so a draw before the
			// first Move already matches the start of the interpolation.
			this.position.X			= position.X;
			this.position.Y			= position.Y;
			this.position.Z			= position.Z;
			this.rotation.X			= rotation.X;
			this.rotation.Y			= rotation.Y;
			this.rotation.Z			= rotation.Z;
			this.scale.X			= scaleFrom.X;
			this.scale.Y			= scaleFrom.Y;
			this.scale.Z			= scaleFrom.Z;
			this.scaleFrom.X		= scaleFrom.X;
			this.scaleFrom.Y		= scaleFrom.Y;
			this.scaleFrom.Z		= scaleFrom.Z;
			this.scaleTo.X			= scaleTo.X;
			this.scaleTo.Y			= scaleTo.Y;
			this.scaleTo.Z			= scaleTo.Z;
			this.renderColorFrom.X	= renderColorFrom.X;
			this.renderColorFrom.Y	= renderColorFrom.Y;
			this.renderColorFrom.Z	= renderColorFrom.Z;
			this.renderColorFrom.W	= renderColorFrom.W;
			this.renderColor		= renderColorFrom;
			this.renderColorTo.X	= renderColorTo.X;
			this.renderColorTo.Y	= renderColorTo.Y;
			this.renderColorTo.Z	= renderColorTo.Z;
			this.renderColorTo.W	= renderColorTo.W;
			this.dispFrame			= dispFrame;
			this.dispFrameCnt		= 0;													// 表示フレーム数カウンタを初期化.
			this.texture			= texture;

			// パラメータ初期化.
			CalculateMatrix(gameCore);
		}

		/// <summary>
		/// 移動.
		/// </summary>
		/// <returns>true:移動終了。false:移動中。</returns>
		public override bool Move(GameCore gameCore)
		{
			// 開放指定が来たら開放.
			if (dispFrameCnt == dispFrame) {
				// The object is cached on the step where the counter equals dispFrame, so rate 1
				// is never applied: with dispFrame 4 the drawn rates are 0, 0.25, 0.5 and 0.75,
				// and the fifth call caches and returns true.
				gameObjectCache.Cache(this);
				return true;
			}

			// Counter over total, so rate runs from 0 up to just below 1.
			float rate = (float)dispFrameCnt / (float)dispFrame;

			// Linear blend per axis: scaleFrom.X 1, scaleTo.X 3 and rate 0.5 give 1 + 2 × 0.5 = 2.
			scale.X = (scaleTo.X - scaleFrom.X) * rate + scaleFrom.X;
			scale.Y = (scaleTo.Y - scaleFrom.Y) * rate + scaleFrom.Y;
			scale.Z = (scaleTo.Z - scaleFrom.Z) * rate + scaleFrom.Z;

			// The colour, alpha included, is blended in the same way as the scale.
			renderColor.X = (renderColorTo.X - renderColorFrom.X) * rate + renderColorFrom.X;
			renderColor.Y = (renderColorTo.Y - renderColorFrom.Y) * rate + renderColorFrom.Y;
			renderColor.Z = (renderColorTo.Z - renderColorFrom.Z) * rate + renderColorFrom.Z;
			renderColor.W = (renderColorTo.W - renderColorFrom.W) * rate + renderColorFrom.W;

			// Incremented after the blend so that the first Move uses rate 0 and matches the
			// values Initialize already set.
			dispFrameCnt++;

			// パラメータ初期化.
			CalculateMatrix(gameCore);

			return false;
		}

		/// <summary>
		/// 描画.
		/// </summary>
		public override void Draw(GraphicsDeviceManager graphics, ContentManager content, GameCore gameCore)
		{
			// One effect object is shared through the game core, so every parameter is set again
			// on each draw and overwrites whatever the last drawer left.
			Effect effectLightning = gameCore.effectLightning;

			effectLightning.Parameters["matWorld"].SetValue(matrixWorld);
			effectLightning.Parameters["matView"].SetValue(gameCore.matrixView);
			effectLightning.Parameters["matProjection"].SetValue(gameCore.matrixProjection);
			effectLightning.Parameters["tex0_Tex"].SetValue(texture);
			effectLightning.Parameters["renderColor"].SetValue(renderColor);

			effectLightning.CurrentTechnique = effectLightning.Techniques["Lightning"];
			gameCore.drawManager.DrawModel(graphics, content, effectLightning, gameCore.modelSprite3D);
		}

		/// <summary>
		/// 衝突チェック判定.
		/// </summary>
		public override bool CollisionCheck(GameCore gameCore, GameObjectBase gameObject)
		{
			return false;
		}

		/// <summary>
		/// 衝突処理.
		/// </summary>
		public override bool Collision(GameCore gameCore, GameObjectBase gameObject)
		{
			return false;
		}

		/// <summary>
		/// パラメータ初期化.
		/// </summary>
		private void CalculateMatrix(GameCore gameCore)
		{
			// Rotation is applied about Y, then X, then Z, from angles in degrees, between scale
			// and the inverse view matrix. The view matrix is read when this method runs, so it
			// reflects the camera at Initialize or at the latest Move, not at Draw.
			Matrix matrixScale = Matrix.CreateScale(scale);
			Matrix matrixRotation = Matrix.CreateRotationY(MathHelper.ToRadians(rotation.Y)) * Matrix.CreateRotationX(MathHelper.ToRadians(rotation.X)) * Matrix.CreateRotationZ(MathHelper.ToRadians(rotation.Z));
			Matrix matrixBase = matrixScale * matrixRotation * gameCore.matrixViewInverse;
			matrixWorld = matrixBase * Matrix.CreateTranslation(position);
		}
	}
}
