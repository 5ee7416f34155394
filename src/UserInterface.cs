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

    /// <summary>
    /// param1 of a Sound message: 0 from UserInterfaceText, 1 from UserInterfaceList.
    /// </summary>
    public enum UserInterfaceSoundParam
    {
        Decide,
        Cursor
    }

    /// <summary>
    /// param2 of a Sound message with param1 Decide.
    /// </summary>
    public enum UserInterfaceSoundDecideParam
    {
        Decide,
        Cancel
    }

    /// <summary>
    /// param2 of a Sound message with param1 Cursor, as UserInterfaceList sends it.
    /// </summary>
    public enum UserInterfaceSoundCursorParam
    {
        Decide,
        Cancel,
        Move
    }
}
