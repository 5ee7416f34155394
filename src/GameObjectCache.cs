using System.Collections.Generic;

namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// ゲームオブジェクトキャッシュクラス
	//-----------------------------------------------------------------------------
	/// <summary>
	/// Pool of reusable game objects: Cache puts an object back, Get takes one out (null when the
	/// pool is empty).
	/// </summary>
	public class GameObjectCache
	{
		private List<GameObjectBase> listCache = new List<GameObjectBase>();

		public void Cache( GameObjectBase gameObject )
		{
			listCache.Add( gameObject );
		}

		public GameObjectBase Get()
		{
			if( listCache.Count == 0 )
			{
				return null;
			}
			GameObjectBase gameObject = listCache[ listCache.Count - 1 ];
			listCache.RemoveAt( listCache.Count - 1 );
			return gameObject;
		}
	}
}
