/*
 * Short-lived effect object taken from a cache. Initialize copies the start and end scale and
 * colour, resets the frame counter and builds the world matrix. On each frame, Move eases the
 * scale along a sine curve and the colour along a 1 − cos curve toward their end values. Once the
 * counter reaches dispFrame, Move returns the object to its cache and reports true. Draw passes
 * the world matrix, the camera matrices from gameCore, the texture and the current colour to the
 * "Lightning" technique, then draws gameCore.modelPillar. Both collision hooks return false, so
 * the object never takes part in hits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// オブジェクトクラス
	//-----------------------------------------------------------------------------
	public class GameObjectEffect_ID0001 : GameObjectBase
	{
		/// <summary>
		/// Cache the object gives itself back to when its lifetime ends.
		/// </summary>
		GameObjectCache gameObjectCache;
		/// <summary>
		/// Lifetime in frames; dispFrameCnt counts up from 0 to this value.
		/// </summary>
		int dispFrame;
		int dispFrameCnt;
		Texture2D texture;
		Vector4 renderColor = new Vector4( 1.0f, 1.0f, 1.0f, 1.0f );
		Vector3 scaleFrom = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 scaleTo = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector4 renderColorFrom = new Vector4( 0.0f, 0.0f, 0.0f, 0.0f );
		Vector4 renderColorTo = new Vector4( 0.0f, 0.0f, 0.0f, 0.0f );

		//-----------------------------------------------------------------------------
		// 生成
		//-----------------------------------------------------------------------------
		public GameObjectEffect_ID0001()
		{
		}

		//-----------------------------------------------------------------------------
		// 初期化
		//-----------------------------------------------------------------------------
		public void Initialize( GameCore gameCore, GameObjectCache gameObjectCache, Vector3 position, Vector3 rotation, Vector3 scaleFrom, Vector3 scaleTo, Vector4 renderColorFrom, Vector4 renderColorTo, int dispFrame, Texture2D texture )
		{
			//オブジェクトキャッシュ
			this.gameObjectCache = gameObjectCache;

			//位置
			this.position.X = position.X;
			this.position.Y = position.Y;
			this.position.Z = position.Z;

			//回転
			this.rotation.X = rotation.X;
			this.rotation.Y = rotation.Y;
			this.rotation.Z = rotation.Z;

			//拡縮
			scale.X = scaleFrom.X;
			scale.Y = scaleFrom.Y;
			scale.Z = scaleFrom.Z;

			//拡縮(From)
			this.scaleFrom.X = scaleFrom.X;
			this.scaleFrom.Y = scaleFrom.Y;
			this.scaleFrom.Z = scaleFrom.Z;

			//拡縮(To)
			this.scaleTo.X = scaleTo.X;
			this.scaleTo.Y = scaleTo.Y;
			this.scaleTo.Z = scaleTo.Z;

			//描画色(From)
			this.renderColorFrom.X = renderColorFrom.X;
			this.renderColorFrom.Y = renderColorFrom.Y;
			this.renderColorFrom.Z = renderColorFrom.Z;
			this.renderColorFrom.W = renderColorFrom.W;
			// Assigns the parameter as a whole, so a Draw before the first Move already uses the
			// start colour.
			renderColor = renderColorFrom;

			//描画色(To)
			this.renderColorTo.X = renderColorTo.X;
			this.renderColorTo.Y = renderColorTo.Y;
			this.renderColorTo.Z = renderColorTo.Z;
			this.renderColorTo.W = renderColorTo.W;

			//寿命
			this.dispFrame = dispFrame;
			// The reset matters because cached objects are reused and would otherwise keep the
			// count from their previous life.
			dispFrameCnt = 0;

			//テクスチャ
			this.texture = texture;

			//行列計算
			CalculateMatrix( gameCore );
		}

		//-----------------------------------------------------------------------------
		// 移動
		//-----------------------------------------------------------------------------
		public override bool Move( GameCore gameCore )
		{
			// Tested before any division, so a dispFrame of 0 ends the effect on the first Move
			// without dividing by zero. Because the test is exact equality, a negative dispFrame
			// is never matched.
			if( dispFrameCnt == dispFrame )
			{
				// Once cached, the object is expected to be re-initialized before reuse; the true
				// result reports that its lifetime is over.
				gameObjectCache.Cache( this );
				return true;
			}

			float t;

			t = (float)dispFrameCnt / (float)dispFrame;
			// Sine easing grows fast at first and slows near the end. With dispFrame 45 and count
			// 15, t is 1/3 and sin 30° gives 0.5, so the pillar's Y scale is 250. The last update,
			// at count 44, gives about 499.7; exactly 500 is never shown, because the end frame
			// returns before interpolating.
			t = (float)Math.Sin( MathHelper.ToRadians( t * 90.0f ) );
			scale.X = ( scaleTo.X - scaleFrom.X ) * t + scaleFrom.X;
			scale.Y = ( scaleTo.Y - scaleFrom.Y ) * t + scaleFrom.Y;
			scale.Z = ( scaleTo.Z - scaleFrom.Z ) * t + scaleFrom.Z;

			t = (float)dispFrameCnt / (float)dispFrame;
			// 1 − cos easing starts slowly and speeds up. At count 15 of 45 it gives 1 − cos 30° ≈
			// 0.134, so a W fading from 1 to 0 is about 0.866.
			t = 1.0f - (float)Math.Cos( MathHelper.ToRadians( t * 90.0f ) );
			renderColor.X = ( renderColorTo.X - renderColorFrom.X ) * t + renderColorFrom.X;
			renderColor.Y = ( renderColorTo.Y - renderColorFrom.Y ) * t + renderColorFrom.Y;
			renderColor.Z = ( renderColorTo.Z - renderColorFrom.Z ) * t + renderColorFrom.Z;
			renderColor.W = ( renderColorTo.W - renderColorFrom.W ) * t + renderColorFrom.W;

			// Incremented after interpolating, so the first Move draws with t = 0, the exact start
			// values.
			dispFrameCnt++;

			CalculateMatrix( gameCore );

			return false;
		}

		//-----------------------------------------------------------------------------
		// 出力
		//-----------------------------------------------------------------------------
		public override void Draw( GraphicsDeviceManager graphics, ContentManager content, GameCore gameCore )
		{
			Effect effect;
			effect = gameCore.effectLightning;
			// Parameter and technique names must match those declared in gameCore.effectLightning;
			// an unknown name is a null lookup in XNA's collections.
			effect.Parameters[ "matWorld" ].SetValue( matrixWorld );
			effect.Parameters[ "matView" ].SetValue( gameCore.matrixView );
			effect.Parameters[ "matProjection" ].SetValue( gameCore.matrixProjection );
			effect.Parameters[ "tex0_Tex" ].SetValue( texture );
			effect.Parameters[ "renderColor" ].SetValue( renderColor );
			effect.CurrentTechnique = effect.Techniques[ "Lightning" ];
			// The model is always gameCore.modelPillar; only the texture and colour vary per
			// instance.
			gameCore.drawManager.DrawModel( graphics, content, effect, gameCore.modelPillar );
		}

		//-----------------------------------------------------------------------------
		// [衝突]あたり判定
		//-----------------------------------------------------------------------------
		public override bool CollisionCheck( GameCore gameCore, GameObjectBase gameObject )
		{
			// Always false, so this effect never registers a hit.
			return false;
		}

		//-----------------------------------------------------------------------------
		// [衝突]移動
		//-----------------------------------------------------------------------------
		public override bool Collision( GameCore gameCore, GameObjectBase gameObject )
		{
			return false;
		}

		//-----------------------------------------------------------------------------
		// 行列計算
		//-----------------------------------------------------------------------------
		private void CalculateMatrix( GameCore gameCore )
		{
			// XNA multiplies row vectors left to right, so vertices are scaled first, then rotated
			// about Y, X and Z in that order (angles stored in degrees), and finally moved to
			// position.
			matrixWorld =
			Matrix.CreateScale( scale ) *
			Matrix.CreateRotationY( MathHelper.ToRadians( rotation.Y ) ) * Matrix.CreateRotationX( MathHelper.ToRadians( rotation.X ) ) * Matrix.CreateRotationZ( MathHelper.ToRadians( rotation.Z ) ) *
			Matrix.CreateTranslation( position );
		}
	}
}
