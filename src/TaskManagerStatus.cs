/*
 * Return values for the task manager and its tasks, and the manager's fade state. Tasks draw a
 * fade overlay whenever that status is not None.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace TormeBex
{
    public enum TaskManagerReturnVal
    {
        None,
        Exit
    }

    public enum TaskManagerStatus
    {
        None,
        FadeIn,
        FadeOut
    }

    public enum TaskReturnVal
    {
        None,
        ExitApp,
        ExitTask
    }
}
