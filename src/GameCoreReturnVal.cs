/*
 * Result values the game core returns: none, or a request to exit the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TormeBex
{
    // ゲームコアの戻り値
    public enum GameCoreReturnVal
    {
        None,
        Exit
    }
}
