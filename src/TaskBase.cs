/*
 * Contract for a game task: Start and End bracket its run, Update reports through TaskReturnVal
 * whether to continue, leave the task or quit, and Draw renders it. Both tasks shown leave
 * OnExiting empty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace TormeBex
{
    public interface TaskBase
    {
        void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore);
        void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore);
        TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore);
        void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore);
        void OnExiting();
    }
}
