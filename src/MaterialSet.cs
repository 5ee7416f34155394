using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	/// <summary>
	/// The effect and up to two textures that one model part is drawn with.
	/// </summary>
	public struct MaterialSet
	{
		public Effect effect;
		public Texture2D tex0;
		public Texture2D tex1;

		public void Initialize()
		{
			effect = null;
			tex0 = null;
			tex1 = null;
		}
	}
}
