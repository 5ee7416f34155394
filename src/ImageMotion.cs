/*
 * Animates up to eight textured quads at once, each moving its screen rectangle and its texture
 * source rectangle from a start pair of corners to an end pair over a set number of frames.
 * Initialize fills a pool of eight reusable Track objects. SetTrack takes one from the pool, fills
 * it and makes it active. Update advances each active track and returns finished ones to the pool,
 * and Draw renders the active ones. Initialize must run before SetTrack, since only Initialize
 * puts tracks in the pool.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
    public class ImageMotion
    {
        /// <summary>
        /// Pool of idle tracks; together with listTrack it holds the eight tracks made by
        /// Initialize, each in exactly one of the two lists.
        /// </summary>
        private List<Track> listCache = new List<Track>();
        private List<Track> listTrack = new List<Track>();
        /// <summary>
        /// Scratch list reused by Update each frame, so finished tracks are removed only after the
        /// loop over listTrack ends; changing a List inside its own foreach throws.
        /// </summary>
        private List<Track> listRemove = new List<Track>();

        private Color renderColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );

        public ImageMotion()
        {
        }
        public void Initialize()
        {
            // Active tracks are dropped and the pool is rebuilt with eight fresh tracks; that
            // count caps how many motions can run at the same time.
            listCache.Clear();
            listTrack.Clear();
            listRemove.Clear();
            for ( int i = 0; i < 8; i++ )
            {
                listCache.Add( new Track() );
            }
        }
        public void Update( GameCore gameCore )
        {
            listRemove.Clear();
            foreach ( Track track in listTrack )
            {
                if ( track.Update( gameCore ) == true )
                {
                    listRemove.Add( track );
                }
            }
            // Finished tracks go to the end of the pool, while SetTrack reuses the front.
            foreach ( Track track in listRemove )
            {
                listTrack.Remove( track );
                listCache.Add( track );
            }
        }
        public void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
        {
            foreach ( Track track in listTrack )
            {
                track.Draw( gameTime, graphics, content, soundBank, gameCore );
            }
        }
        /// <summary>
        /// True while any track is active, including one still in its start delay.
        /// </summary>
        public bool IsMotion()
        {
            if ( listTrack.Count == 0 )
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Index 0 of each pair is the top-left corner and index 1 the bottom-right, because Draw
        /// takes width and height as corner 1 minus corner 0. wait delays the start by that many
        /// Update calls and frame is the length of the motion. When all eight tracks are busy, the
        /// request is dropped without notice.
        /// </summary>
        public void SetTrack(
            float renderBegin1X, float renderBegin1Y, float renderBegin2X, float renderBegin2Y,
            float renderEnd1X, float renderEnd1Y, float renderEnd2X, float renderEnd2Y,
            float textureBegin1X, float textureBegin1Y, float textureBegin2X, float textureBegin2Y,
            float textureEnd1X, float textureEnd1Y, float textureEnd2X, float textureEnd2Y,
            ImageMotionCurve curve, int wait, int frame, bool fade, bool vibration, Texture2D texture
        )
        {
            if ( listCache.Count == 0 )
            {
                return;
            }
            Track track;
            track = listCache[ 0 ];
            track.renderBegin[ 0 ].X = renderBegin1X;
            track.renderBegin[ 0 ].Y = renderBegin1Y;
            track.renderBegin[ 1 ].X = renderBegin2X;
            track.renderBegin[ 1 ].Y = renderBegin2Y;
            track.renderEnd[ 0 ].X = renderEnd1X;
            track.renderEnd[ 0 ].Y = renderEnd1Y;
            track.renderEnd[ 1 ].X = renderEnd2X;
            track.renderEnd[ 1 ].Y = renderEnd2Y;
            track.textureBegin[ 0 ].X = textureBegin1X;
            track.textureBegin[ 0 ].Y = textureBegin1Y;
            track.textureBegin[ 1 ].X = textureBegin2X;
            track.textureBegin[ 1 ].Y = textureBegin2Y;
            track.textureEnd[ 0 ].X = textureEnd1X;
            track.textureEnd[ 0 ].Y = textureEnd1Y;
            track.textureEnd[ 1 ].X = textureEnd2X;
            track.textureEnd[ 1 ].Y = textureEnd2Y;
            track.curve = curve;
            track.wait = wait;
            track.frame = frame;
            // The reused track keeps its counter from its last run, so progress must restart here.
            track.frameCnt = 0;
            track.fade = fade;
            track.vibration = vibration;
            track.texture = texture;
            listCache.Remove( track );
            listTrack.Add( track );
        }

        /// <summary>
        /// One motion's settings and progress; each of the four corner arrays holds two points.
        /// </summary>
        private class Track
        {
            public Color renderColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
            public Vector2[] renderBegin = new Vector2[ 2 ];
            public Vector2[] renderEnd = new Vector2[ 2 ];
            public Vector2[] textureBegin = new Vector2[ 2 ];
            public Vector2[] textureEnd = new Vector2[ 2 ];
            public ImageMotionCurve curve;
            public int wait;
            public int frame;
            public int frameCnt;
            public bool fade;
            public bool vibration;
            public Texture2D texture;
            public Track()
            {
                for ( int i = 0; i < 2; i++ )
                {
                    renderBegin[ i ] = new Vector2( 0.0f, 0.0f );
                    renderEnd[ i ] = new Vector2( 0.0f, 0.0f );
                    textureBegin[ i ] = new Vector2( 0.0f, 0.0f );
                    textureEnd[ i ] = new Vector2( 0.0f, 0.0f );
                }
            }
            /// <summary>
            /// During the delay only wait counts down and progress stays at zero. After that
            /// frameCnt rises by one per call, and the first call that finds it already equal to
            /// frame returns true so the owner removes the track; with frame 2 that is the third
            /// call after the delay.
            /// </summary>
            public bool Update( GameCore gameCore )
            {
                if ( wait > 0 )
                {
                    wait--;
                    return false;
                }
                if ( frameCnt == frame )
                {
                    return true;
                }
                frameCnt++;
                return false;
            }
            public void Draw( GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore )
            {
                // Nothing is drawn while the start is delayed.
                if ( wait > 0 )
                {
                    return;
                }

                int x1;
                int y1;
                int x2;
                int y2;
                int width;
                int height;
                // Screen rectangle at the current progress; both corners follow the track curve
                // and are truncated to whole pixels.
                x1 = SlerpRenderX( 0 );
                y1 = SlerpRenderY( 0 );
                x2 = SlerpRenderX( 1 );
                y2 = SlerpRenderY( 1 );
                width = x2 - x1;
                height = y2 - y1;
                int tx1;
                int ty1;
                int tx2;
                int ty2;
                int twidth;
                int theight;
                // Texture source rectangle, interpolated the same way, so the part of the texture
                // shown can pan or zoom during the motion.
                tx1 = SlerpTextureX( 0 );
                ty1 = SlerpTextureY( 0 );
                tx2 = SlerpTextureX( 1 );
                ty2 = SlerpTextureY( 1 );
                twidth = tx2 - tx1;
                theight = ty2 - ty1;
                // The fade always uses the Sin curve, whatever the track curve is: alpha is 255 at
                // the start and 0 at the end, falling fastest early; halfway it is (int)(255 - 255
                // * 0.707) = 74.
                if ( fade == true )
                {
                    renderColor.A = ( byte )Slerp( 255.0f, 0.0f, ImageMotionCurve.Sin );
                }
                else
                {
                    renderColor.A = 255;
                }

                int shake;
                if ( vibration == true )
                {
                    // Sideways shake whose amplitude falls linearly from 50 pixels to 0 and whose
                    // sine phase advances 30 degrees per frame, a 12-frame period. With frame 30
                    // at frameCnt 3, power is 0.9 * 50 = 45 and the phase gives sin 90° = 1, so
                    // the quad moves 45 pixels right.
                    float t;
                    float power;
                    t = 1.0f - ( float )( frameCnt ) / ( float )( frame );
                    power = t * 50.0f;
                    t = frameCnt / 3.0f;
                    t = ( float )Math.Sin( ( t * 90.0f ) * Math.PI / 180.0f );
                    shake = ( int )( t * power );
                }
                else
                {
                    shake = 0;
                }

                // Only the left edge gets the shake; y and both sizes are unchanged.
                gameCore.drawManager.DrawSprite2D(
                    graphics,
                    content,
                    gameCore.effectSprite2D,
                    texture,
                    x1 + shake,
                    y1,
                    width,
                    height,
                    tx1,
                    ty1,
                    twidth,
                    theight,
                    renderColor,
                    SpriteAttribute.None
                );
            }
            private int SlerpRenderX( int index )
            {
                return Slerp( renderBegin[ index ].X, renderEnd[ index ].X, curve );
            }
            private int SlerpRenderY( int index )
            {
                return Slerp( renderBegin[ index ].Y, renderEnd[ index ].Y, curve );
            }
            private int SlerpTextureX( int index )
            {
                return Slerp( textureBegin[ index ].X, textureEnd[ index ].X, curve );
            }
            private int SlerpTextureY( int index )
            {
                return Slerp( textureBegin[ index ].Y, textureEnd[ index ].Y, curve );
            }
            /// <summary>
            /// Turns the progress frameCnt / frame into a weight and blends begin toward end,
            /// truncating to an int. From 0 to 100 at frameCnt 5 of 10, Linear gives 50, Cos gives
            /// 1 - cos 45° ≈ 0.293 and so 29 (slow start), and Sin gives sin 45° ≈ 0.707 and so 70
            /// (slow finish). Each curve's weight reaches 1 when frameCnt equals frame.
            /// </summary>
            private int Slerp( float begin, float end, ImageMotionCurve curve )
            {
                float df;
                float deg;
                df = ( float )( frameCnt ) / ( float )( frame );
                switch ( curve )
                {
                    case ImageMotionCurve.Cos:
                        deg = df * 90.0f;
                        df = 1.0f - ( float )Math.Cos( MathHelper.ToRadians( deg ) );
                        break;
                    case ImageMotionCurve.Sin:
                        deg = df * 90.0f;
                        df = ( float )Math.Sin( MathHelper.ToRadians( deg ) );
                        break;
                    case ImageMotionCurve.Linear:
                    default:
                        break;
                }
                return ( int )( ( end - begin ) * df + begin );
            }
        }
    }
}
