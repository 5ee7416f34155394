/*
 * Runs a visual-novel script held as a list of comma-separated lines whose first field selects a
 * command: show or swap images in four slots, gather text lines, play music, voices and sound
 * effects, wait, end a trial, or call a caller-supplied callback. Update is a state machine on
 * status. Command lines run back to back within one call until a line enters a state that ends the
 * frame's work: Image, Text, Waittime, Waitkeypress, or an expansion callback that is not yet
 * done. Draw fades the image slots using the shared frame counters and types out the gathered text
 * in proportion to elapsed frames. Initialize must run first, since it creates the text list and
 * resets state. Every image name must be registered with SetTexture before it is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TormeBex
{
    public class Scenario
    {
        /// <summary>
        /// Called for expansioncommand lines with the second and third fields; returning false
        /// keeps the scenario in that state and calls it again on the next Update.
        /// </summary>
        public delegate bool ScenarioExpansionCommand( string command, string param );

        /// <summary>
        /// Index of the line being run; when it equals script.Count, Update reports Terminate.
        /// </summary>
        private int scriptPtr;
        private List<string> script = new List<string>();
        /// <summary>
        /// frame is the length of the current timed state and frameCnt counts up to it; image
        /// fades, text typing and waittime all share this pair.
        /// </summary>
        private int frame;
        private int frameCnt;
        private ScenarioStatus status;
        private ScenarioImage[] image = new ScenarioImage[ 4 ];
        private ScenarioText text;
        private ScenarioSound sound;
        /// <summary>
        /// Eight independent numbered voice sequences, each a header string and a running counter.
        /// </summary>
        private ScenarioConsecutiveVoice[] consecutiveVoice = new ScenarioConsecutiveVoice[ 8 ];

        private ScenarioExpansionCommand expansionCommand;
        private ScenarioExpansionCommandData expansionCommandData;

        /*
         * 次の変数はインスタンスの呼出毎に呼ぶのは効率が悪いので
         * メモリ確保と開放の回数を減らす目的で使用する
         */
        private Hashtable imageTexture = new Hashtable();
        /// <summary>
        /// One reused colour whose alpha DrawImage overwrites for each slot it draws.
        /// </summary>
        private Color colorImage = new Color( 1.0f, 1.0f, 1.0f, 1.0f );

        public Scenario( )
        {
        }
        /// <summary>
        /// Clears the registered textures and the callback, so SetTexture and SetExpansionCommand
        /// have to be called after this.
        /// </summary>
        public void Initialize( List<string> script )
        {
            this.scriptPtr = 0;
            this.script = script;
            frame = 0;
            frameCnt = 0;
            status = ScenarioStatus.Command;
            expansionCommand = null;
            text.Initialize();
            sound.Initialize();
            expansionCommandData.Initialize();
            for ( int i = 0; i < image.Length; i++ )
            {
                image[i].Initialize();
            }
            for ( int i = 0; i < consecutiveVoice.Length; i++ )
            {
                consecutiveVoice[i].Initialize();
            }

            imageTexture.Clear();
            // The byte channels are set to 255, which is opaque white.
            colorImage.R = 255;
            colorImage.G = 255;
            colorImage.B = 255;
            colorImage.A = 255;
        }
        /// <summary>
        /// The end check runs before every handler, so a trial end that jumps the pointer to
        /// script.Count returns Terminate within the same call. Example: "bgm,x" then "waittime,60"
        /// plays x, enters Waittime and counts frameCnt from 0 to 1 in the first call. The wait
        /// finishes on the 61st call.
        /// </summary>
        public ScenarioReturnVal Update( InputManager inputManager, AudioManager audioManager )
        {
            bool processNext = true;
            do
            {
                if ( scriptPtr == script.Count )
                {
                    return ScenarioReturnVal.Terminate;
                }
                switch ( status )
                {
                    case ScenarioStatus.Command:
                        processNext = ProcessCommand( inputManager, audioManager );
                        break;
                    case ScenarioStatus.Image:
                        processNext = ProcessImage( inputManager, audioManager );
                        break;
                    case ScenarioStatus.Text:
                        processNext = ProcessText( inputManager, audioManager );
                        break;
                    case ScenarioStatus.Waittime:
                        processNext = ProcessWaittime( inputManager, audioManager );
                        break;
                    case ScenarioStatus.Waitkeypress:
                        processNext = ProcessWaitkeypress( inputManager, audioManager );
                        break;
                    case ScenarioStatus.TrialEnd:
                        processNext = ProcessTrialEnd( inputManager, audioManager );
                        break;
                    case ScenarioStatus.ExpansionCommand:
                        processNext = ProcessExpansionCommand( inputManager, audioManager );
                        break;
                }
            } while ( !processNext );
            return ScenarioReturnVal.None;
        }
        public void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
        {
            DrawImage( gameTime, graphics, content, soundBank, gameCore );
            DrawText( gameTime, graphics, content, soundBank, gameCore );
        }
        public void SetTexture( string name, Texture2D texture )
        {
            // Hashtable.Add throws when the same name is registered twice.
            imageTexture.Add( name, texture );
        }
        public void SetExpansionCommand( ScenarioExpansionCommand expansionCommand )
        {
            // A null callback makes every expansion command complete at once.
            this.expansionCommand = expansionCommand;
        }
        /// <summary>
        /// Always returns false so the Update loop runs the new state or next line in the same
        /// frame; a blank line or one with an unknown keyword is passed over.
        /// </summary>
        private bool ProcessCommand( InputManager inputManager, AudioManager audioManager )
        {
            string str = script[ scriptPtr ];
            string[] part = str.Split( new char[] { ',' } );
            // Fields are name, slot index, x, y, width and height; every command reads its fields
            // by position.
            if ( part[ 0 ] == "image" )
            {
                string name;
                int index;
                int x;
                int y;
                int width;
                int height;
                name = part[ 1 ];
                index = int.Parse( part[ 2 ] );
                x = int.Parse( part[ 3 ] );
                y = int.Parse( part[ 4 ] );
                width = int.Parse( part[ 5 ] );
                height = int.Parse( part[ 6 ] );
                // If the slot already holds this name, the line is skipped. If it shows another
                // image, that image fades out and the pointer stays put, so the line runs again
                // after the fade and fades the new image in. A slot showing "a" given "b"
                // therefore takes two 30-frame fades.
                if ( name == image[ index ].name )
                {
                    scriptPtr++;
                }
                else if ( image[ index ].status == ScenarioImageStatus.Show )
                {
                    image[ index ].status = ScenarioImageStatus.Fadeout;
                    EnterStatusImage();
                }
                else if ( image[ index ].status == ScenarioImageStatus.None )
                {
                    image[ index ].status = ScenarioImageStatus.Fadein;
                    image[ index ].name = name;
                    image[ index ].x = x;
                    image[ index ].y = y;
                    image[ index ].width = width;
                    image[ index ].height = height;
                    EnterStatusImage();
                    scriptPtr++;
                }
            }
            else if ( part[ 0 ] == "textdisplay" )
            {
                // Only sets where the text starts drawing; the gathered lines are kept.
                int x;
                int y;
                x = int.Parse( part[ 1 ] );
                y = int.Parse( part[ 2 ] );
                text.x = x;
                text.y = y;
                scriptPtr++;
            }
            else if ( part[ 0 ] == "textbegin" )
            {
                scriptPtr++;
            }
            else if ( part[ 0 ] == "textend" )
            {
                // Sets how many frames the typing of all gathered lines takes, then starts the
                // Text state.
                int frame;
                frame = int.Parse( part[ 1 ] );
                this.frame = frame;
                frameCnt = 0;
                EnterStatusText();
                scriptPtr++;
            }
            else if ( part[ 0 ] == "text" )
            {
                // Only the field before the next comma is kept, and length holds the total number
                // of characters used to pace the typing.
                text.text.Add( part[ 1 ] );
                text.length += part[ 1 ].Length;
                scriptPtr++;
            }
            else if ( part[ 0 ] == "bgm" )
            {
                string bgm;
                bgm = part[ 1 ];
                // Naming the track that is already recorded does nothing, so a track continues
                // across lines.
                if ( sound.bgm != bgm )
                {
                    if ( sound.bgm != "null" )
                    {
                        audioManager.RequestStop( sound.bgm );
                    }
                    // Naming "null" stops the music and records "null", so naming the same
                    // track again plays it.
                    if ( bgm != "null" )
                    {
                        audioManager.RequestPlay( bgm );
                    }
                    sound.bgm = bgm;
                }
                scriptPtr++;
            }
            else if ( part[ 0 ] == "voice" )
            {
                string voice;
                voice = part[ 1 ];
                // Same stop, play and record rule as bgm, applied to the single voice channel.
                if ( sound.voice != voice )
                {
                    if ( sound.voice != "null" )
                    {
                        audioManager.RequestStop( sound.voice );
                    }
                    if ( voice != "null" )
                    {
                        audioManager.RequestPlay( voice );
                    }
                    sound.voice = voice;
                }
                scriptPtr++;
            }
            else if ( part[ 0 ] == "setconsecutivevoice" )
            {
                int index;
                index = int.Parse( part[ 1 ] );
                consecutiveVoice[ index ].header = part[ 2 ];
                consecutiveVoice[ index ].number = int.Parse( part[ 3 ] );
                scriptPtr++;
            }
            else if ( part[ 0 ] == "consecutivevoice" )
            {
                int index;
                string name;
                index = int.Parse( part[ 1 ] );
                // The header is joined with the counter padded to four digits, so header "v_" with
                // number 7 plays "v_0007". Each use then bumps the counter, so repeated lines walk
                // through a numbered series.
                name = consecutiveVoice[ index ].header + ( consecutiveVoice[ index ].number ).ToString( "D4" );
                consecutiveVoice[ index ].number++;
                if ( sound.voice != name )
                {
                    if ( sound.voice != "null" )
                    {
                        audioManager.RequestStop( sound.voice );
                    }
                    if ( name != "null" )
                    {
                        audioManager.RequestPlay( name );
                        sound.voice = name;
                    }
                }
                scriptPtr++;
            }
            else if ( part[ 0 ] == "se" )
            {
                string se;
                se = part[ 1 ];
                // Sound effects are not recorded, so nothing here ever stops them.
                if ( se != "null" )
                {
                    audioManager.RequestPlay( se );
                }
                scriptPtr++;
            }
            else if ( part[ 0 ] == "waittime" )
            {
                int frame;
                frame = int.Parse( part[ 1 ] );
                this.frame = frame;
                frameCnt = 0;
                // The pointer is not advanced here; ProcessWaittime moves past this line and
                // clears the text once the count is reached.
                EnterStatusWaittime();
            }
            else if ( part[ 0 ] == "waitkeypress" )
            {
                // Stays on this line until A is pressed; the text is cleared then.
                EnterStatusWaitkeypress();
            }
            else if ( part[ 0 ] == "trialend" )
            {
                EnterStatusTrialEnd();
            }
            else if ( part[ 0 ] == "expansioncommand" )
            {
                // Both fields must be present, as part[2] is read without a length check.
                expansionCommandData.command = part[ 1 ];
                expansionCommandData.param = part[ 2 ];
                EnterExpansionCommand();
            }
            else
            {
                scriptPtr++;
            }
            return false;
        }
        /// <summary>
        /// While the fade runs, each call adds a frame and returns true. At the end, fading-in
        /// slots become Show and fading-out slots are reset to empty. It then returns false, so the
        /// next line runs in the same call.
        /// </summary>
        private bool ProcessImage( InputManager inputManager, AudioManager audioManager )
        {
            bool ret = false;
            if ( frameCnt == frame )
            {
                for ( int i = 0; i < image.Length; i++ )
                {
                    if ( image[ i ].status == ScenarioImageStatus.Fadein )
                    {
                        image[ i ].status = ScenarioImageStatus.Show;
                    }
                    if ( image[ i ].status == ScenarioImageStatus.Fadeout )
                    {
                        image[ i ].Initialize();
                    }
                }
                EnterStatusCommand();
                ret = false;
            }
            else
            {
                frameCnt++;
                ret = true;
            }
            return ret;
        }
        private bool ProcessText( InputManager inputManager, AudioManager audioManager )
        {
            // Pressing A jumps the typing to its end.
            if ( inputManager.GetStateDown() == (int)InputButton.A )
            {
                frameCnt = frame;
            }
            // Finishing returns to Command but still returns true, so the next line waits for the
            // next Update. The typed text is not cleared, so it stays visible during a following
            // wait.
            if ( frameCnt == frame )
            {
                EnterStatusCommand();
            }
            else
            {
                frameCnt++;
            }
            return true;
        }
        private bool ProcessWaittime( InputManager inputManager, AudioManager audioManager )
        {
            if ( frameCnt == frame )
            {
                // The text is cleared only here and when a key press ends a wait, so lines
                // gathered for a textend stay on screen until then.
                TextClear();
                EnterStatusCommand();
                scriptPtr++;
            }
            else
            {
                frameCnt++;
            }
            return true;
        }
        private bool ProcessWaitkeypress( InputManager inputManager, AudioManager audioManager )
        {
            // Advances when GetStateDown returns the value of InputButton.A.
            if ( inputManager.GetStateDown() == (int)InputButton.A )
            {
                TextClear();
                EnterStatusCommand();
                scriptPtr++;
            }
            return true;
        }
        private bool ProcessTrialEnd( InputManager inputManager, AudioManager audioManager )
        {
            // Guide.IsTrialMode is true while the game runs as a trial. It then skips to the end
            // of the script; otherwise the line is just passed over.
            if ( Guide.IsTrialMode == true )
            {
                scriptPtr = script.Count;
            }
            else
            {
                EnterStatusCommand();
                scriptPtr++;
            }
            return false;
        }
        private bool ProcessExpansionCommand( InputManager inputManager, AudioManager audioManager )
        {
            bool complete = true;
            // Without a callback the command counts as complete.
            if ( expansionCommand != null )
            {
                complete = expansionCommand( expansionCommandData.command, expansionCommandData.param );
            }
            if ( complete == true )
            {
                EnterStatusCommand();
                scriptPtr++;
            }
            else
            {
                // Returning true ends this Update; the callback is called again next time with the
                // same command and param.
                return true;
            }
            return false;
        }
        private void EnterStatusCommand()
        {
            status = ScenarioStatus.Command;
        }
        private void EnterStatusImage()
        {
            status = ScenarioStatus.Image;
            // Every image change fades over a fixed 30 frames.
            frame = 30;
            frameCnt = 0;
        }
        private void EnterStatusText()
        {
            status = ScenarioStatus.Text;
        }
        private void EnterStatusWaittime()
        {
            status = ScenarioStatus.Waittime;
        }
        private void EnterStatusWaitkeypress()
        {
            status = ScenarioStatus.Waitkeypress;
        }
        private void EnterStatusTrialEnd()
        {
            status = ScenarioStatus.TrialEnd;
        }
        private void EnterExpansionCommand()
        {
            status = ScenarioStatus.ExpansionCommand;
        }
        private void TextClear()
        {
            // The text start position set by textdisplay is kept.
            text.text.Clear();
            text.length = 0;
        }
        private void DrawImage( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
        {
            for ( int i = 0; i < image.Length; i++ )
            {
                if ( image[ i ].status != ScenarioImageStatus.None )
                {
                    Texture2D texture;
                    // An unregistered name gives null here, and the draw then fails at
                    // texture.Width.
                    texture = ( Texture2D )imageTexture[ image[ i ].name ];
                    if ( image[ i ].status == ScenarioImageStatus.Fadein )
                    {
                        // Alpha rises with the shared counter: frameCnt 15 of 30 gives 15 × 255 /
                        // 30 = 127, and a fading-out slot gets 255 − 127 = 128. Slots fading at
                        // the same time share one counter.
                        colorImage.A = ( byte )( frameCnt * 255 / frame );
                    }
                    else if ( image[ i ].status == ScenarioImageStatus.Fadeout )
                    {
                        colorImage.A = ( byte )( 255 - frameCnt * 255 / frame );
                    }
                    else
                    {
                        colorImage.A = 255;
                    }
                    // The whole texture is used as the source and stretched to the slot's width
                    // and height.
                    gameCore.drawManager.DrawSprite2D(
                        graphics, content, gameCore.effectSprite2D, texture,
                        image[ i ].x, image[ i ].y, image[ i ].width, image[ i ].height,
                        0, 0, texture.Width, texture.Height, colorImage, SpriteAttribute.None
                        );
                }
            }
        }
        private void DrawText( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
        {
            int displayLength;
            if ( status == ScenarioStatus.Text )
            {
                // While typing, the visible count scales with progress: length 40, frame 20 and
                // frameCnt 5 show 10 characters. Once typing ends, all characters show.
                displayLength = text.length * frameCnt / frame;
            }
            else
            {
                displayLength = text.length;
            }
            // Walks the lines until the count is used up; an empty text list draws nothing.
            for ( int i = 0; displayLength > 0; i++ )
            {
                // The line where the count runs out is cut to the remaining characters; each line
                // sits 36 pixels below the one before.
                if ( displayLength < text.text[ i ].Length )
                {
                    gameCore.drawManager.DrawText(
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        gameCore.textureFontJpSet,
                        gameCore.fontDictionary,
                        text.x,
                        text.y + 36 * i,
                        32,
                        32,
                        4,
                        Color.White,
                        Color.White,
                        text.text[ i ].Substring( 0, displayLength )
                    );
                }
                else
                {
                    gameCore.drawManager.DrawText(
                        graphics,
                        content,
                        gameCore.effectSprite2D,
                        gameCore.textureFontJpSet,
                        gameCore.fontDictionary,
                        text.x,
                        text.y + 36 * i,
                        32,
                        32,
                        4,
                        Color.White,
                        Color.White,
                        text.text[ i ]
                    );
                }
                // After a cut line the count becomes zero or negative, which ends the loop.
                displayLength = displayLength - text.text[ i ].Length;
            }
        }
    }
}
