/*
 * Provides shared helpers for game objects: building a world matrix, finding squared distance and
 * heading, and per-frame move, draw and collision passes over object lists. In Move and the
 * collision passes, each object's own Move or Collision result decides whether it leaves its list.
 * Removals are collected so that lists change only after their enumeration ends. The listRemove
 * field is shared scratch space between Move and the list-against-list collision pass, and each
 * clears it first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace TormeBex
{
	public class GameObjectManager
	{
		private System.Collections.Generic.List<GameObjectBase> listRemove;
		public GameObjectManager()
		{
			listRemove = new System.Collections.Generic.List<GameObjectBase>();
		}
		public Matrix Transform(GameObjectBase gameObject)
		{
			// Scales first, then rotates about Y, X and Z using angles converted from degrees,
			// then translates; with XNA's row-vector matrices the product applies left to right.
			Matrix transform =
				Matrix.CreateScale(gameObject.scale) *
				Matrix.CreateRotationY(MathHelper.ToRadians(gameObject.rotation.Y)) *
				Matrix.CreateRotationX(MathHelper.ToRadians(gameObject.rotation.X)) *
				Matrix.CreateRotationZ(MathHelper.ToRadians(gameObject.rotation.Z)) *
				Matrix.CreateTranslation(gameObject.position);
			return transform;
		}
		public float Distance(GameObjectBase gameObject1, GameObjectBase gameObject2)
		{
			float distanceX = gameObject1.position.X - gameObject2.position.X;
			float distanceY = gameObject1.position.Y - gameObject2.position.Y;
			float distanceZ = gameObject1.position.Z - gameObject2.position.Z;
			// Returns the squared distance with no square root, so any threshold compared to it
			// must be squared too; objects 3 apart in X and 4 apart in Y give 25.
			return (distanceX * distanceX + distanceY * distanceY + distanceZ * distanceZ);
		}
		public float Direction(Vector3 positionFrom, Vector3 positionTo)
		{
			// Only X and Y take part; Z is ignored.
			float distanceX = positionTo.X - positionFrom.X;
			float distanceY = positionTo.Y - positionFrom.Y;
			return GameMath.GetDirection(distanceX, distanceY);
		}
		public float Direction(GameObjectBase gameObjectFrom, GameObjectBase gameObjectTo)
		{
			return Direction(gameObjectFrom.position, gameObjectTo.position);
		}
		public void Move(GameCore gameCore, System.Collections.Generic.List<GameObjectBase> listGameObject)
		{
			bool isRemove = false;
			listRemove.Clear();
			foreach (GameObjectBase gameObject in listGameObject)
			{
				isRemove = gameObject.Move(gameCore);
				if (isRemove == true)
				{
					listRemove.Add(gameObject);
				}
			}
			// Removal waits until the loop ends, because changing listGameObject while enumerating
			// it would throw.
			foreach (GameObjectBase gameObject in listRemove)
			{
				listGameObject.Remove(gameObject);
			}
		}
		public void Draw(GraphicsDeviceManager graphics, ContentManager content, GameCore gameCore, System.Collections.Generic.List<GameObjectBase> listGameObject)
		{
			foreach (GameObjectBase gameObject in listGameObject)
			{
				gameObject.Draw(graphics, content, gameCore);
			}
		}
		public bool CollisionCheck(GameCore gameCore, GameObjectBase gameObject1, GameObjectBase gameObject2)
		{
			bool ret = false;
			bool isCollision1 = false;
			bool isCollision2 = false;
			isCollision1 = gameObject1.CollisionCheck(gameCore, gameObject2);
			isCollision2 = gameObject2.CollisionCheck(gameCore, gameObject1);
			// A collision counts only when both objects agree, and then both are notified.
			if ((isCollision1 == true) && (isCollision2 == true))
			{
				gameObject1.Collision(gameCore, gameObject2);
				gameObject2.Collision(gameCore, gameObject1);
				ret = true;
			}
			return ret;
		}
		public bool CollisionCheck(GameCore gameCore, GameObjectBase gameObject, System.Collections.Generic.List<GameObjectBase> listGameObject)
		{
			bool ret = false;
			bool isCollision1 = false;
			bool isCollision2 = false;
			bool isRemove = false;
			GameObjectBase gameObjectRemove = null;
			// Stops at the first mutual hit, so at most one list object is handled. Only that
			// object's Collision result decides its removal; gameObject's own result is ignored.
			foreach (GameObjectBase gameObjectCollide in listGameObject)
			{
				isCollision1 = gameObject.CollisionCheck(gameCore, gameObjectCollide);
				isCollision2 = gameObjectCollide.CollisionCheck(gameCore, gameObject);
				if ((isCollision1 == true) && (isCollision2 == true))
				{
					gameObject.Collision(gameCore, gameObjectCollide);
					isRemove = gameObjectCollide.Collision(gameCore, gameObject);
					if (isRemove)
					{
						gameObjectRemove = gameObjectCollide;
					}
					ret = true;
					break;
				}
			}
			if (gameObjectRemove != null)
			{
				listGameObject.Remove(gameObjectRemove);
			}
			return ret;
		}
		public void CollisionCheck(GameCore gameCore, System.Collections.Generic.List<GameObjectBase> listGameObject1, System.Collections.Generic.List<GameObjectBase> listGameObject2)
		{
			bool isCollision1 = false;
			bool isCollision2 = false;
			bool isRemove = false;
			listRemove.Clear();
			GameObjectBase gameObjectRemove = null;
			// For each object in the first list, only the first mutual hit in the second list is
			// handled. First-list objects whose Collision returns true are removed after the outer
			// loop. The hit second-list object is removed once the inner loop ends, so neither
			// list changes during its own enumeration.
			foreach (GameObjectBase gameObject in listGameObject1)
			{
				foreach (GameObjectBase gameObjectCollide in listGameObject2)
				{
					isCollision1 = gameObject.CollisionCheck(gameCore, gameObjectCollide);
					isCollision2 = gameObjectCollide.CollisionCheck(gameCore, gameObject);
					if ((isCollision1 == true) && (isCollision2 == true))
					{
						isRemove = gameObject.Collision(gameCore, gameObjectCollide);
						if (isRemove == true)
						{
							listRemove.Add(gameObject);
						}
						isRemove = gameObjectCollide.Collision(gameCore, gameObject);
						if (isRemove == false)
						{
							break;
						}
						gameObjectRemove = gameObjectCollide;
						break;
					}
				}
				if (gameObjectRemove != null)
				{
					listGameObject2.Remove(gameObjectRemove);
				}
			}
			foreach (GameObjectBase gameObject in listRemove)
			{
				listGameObject1.Remove(gameObject);
			}
		}
	}
}
