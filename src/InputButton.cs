using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
    /// <summary>
    /// Each button is a single bit so several can be held at once in one flags value. Values run up
    /// to 0x8000, so 16 bits hold every button.
    /// </summary>
    public enum InputButton
    {
        Up = 0x00000001,		// 上
        Down = 0x00000002,		// 下
        Left = 0x00000004,		// 左
        Right = 0x00000008,		// 右
        A = 0x00000010,		// A
        B = 0x00000020,		// B
        X = 0x00000040,		// X
        Y = 0x00000080,		// Y
        LeftTrigger = 0x00000100,		// 左トリガー
        RightTrigger = 0x00000200,		// 右トリガー
        LeftShoulder = 0x00000400,		// 左ショルダー
        RightShoulder = 0x00000800,		// 右ショルダー
        LeftStick = 0x00001000,		// 左スティック
        RightStick = 0x00002000,		// 右スティック
        Start = 0x00004000,		// メニュー
        Back = 0x00008000,		// バック
    };
}
