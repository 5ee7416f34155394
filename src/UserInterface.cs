using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace TormeBex
{
    /// <summary>
    /// Message kinds sent to user interface elements.
    /// </summary>
    public enum UserInterfaceMessage
    {
        None,
        Command,
        Active,
        Input,
        Sound,
        Size,
        Status
    }

    public enum UserInterfaceStatus
    {
        None,
        Active,
        Show
    }
}
