/*
 * Common shape of every game object: public position, rotation and scale vectors, cached world and
 * world-view-projection matrices, and four abstract hooks. The hooks cover a per-frame step,
 * drawing, a hit test and a collision response. Subclasses decide what the boolean results mean;
 * in the effect class, a true result from Move means its lifetime has ended.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// オブジェクト基底クラス
	//-----------------------------------------------------------------------------
	public abstract class GameObjectBase
	{
		/// <summary>
		/// Public fields that subclasses update component by component instead of replacing them.
		/// </summary>
		public Vector3 position = new Vector3();
		public Vector3 rotation = new Vector3();
		public Vector3 scale = new Vector3();
		public float collision;
		/// <summary>
		/// Left for subclasses to fill; the effect class rebuilds it from scale, rotation and
		/// position after each change.
		/// </summary>
		protected Matrix matrixWorld;
		protected Matrix matrixWorldViewProjection;

		//-----------------------------------------------------------------------------
		// 移動
		//-----------------------------------------------------------------------------
		public abstract bool Move( GameCore gameCore );

		//-----------------------------------------------------------------------------
		// 出力
		//-----------------------------------------------------------------------------
		public abstract void Draw( GraphicsDeviceManager graphics, ContentManager content, GameCore gameCore );

		//-----------------------------------------------------------------------------
		// [衝突]あたり判定
		//-----------------------------------------------------------------------------
		public abstract bool CollisionCheck( GameCore gameCore, GameObjectBase gameObject );

		//-----------------------------------------------------------------------------
		// [衝突]移動
		//-----------------------------------------------------------------------------
		public abstract bool Collision( GameCore gameCore, GameObjectBase gameObject );
	}
}
