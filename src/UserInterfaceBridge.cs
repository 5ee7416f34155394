/*
 * Lets a task act as owner of UI panels without being a panel itself: Message runs the base
 * handling, then forwards the same four arguments to the delegate given at construction, while
 * Update and Draw do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace TormeBex
{
    public class UserInterfaceBridge : UserInterfaceBase
    {
        public delegate void MessageBridge(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2);
        /// <summary>
        /// May be null; Message then does only the base handling.
        /// </summary>
        private MessageBridge messageBridge;

        public UserInterfaceBridge(MessageBridge messageBridge)
        {
            this.messageBridge = messageBridge;
        }

        public override void Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
        }

        public override void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
        }

        public override void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            // Base handling runs before the delegate, so the owner's callback sees its effects.
            base.Message(message, userinterface, param1, param2);

            if (messageBridge != null)
            {
                messageBridge(message, userinterface, param1, param2);
            }
        }
    }
}
