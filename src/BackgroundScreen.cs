/*
 * Draws the menu backdrop: a still image stretched over the whole screen, on top of a scrolling
 * image drawn as three tiled copies, all darkened by the screen's transition alpha. LoadContent
 * loads both textures from the names set by the constructor or the two name properties, then
 * caches origins and tile offsets from the scrolling texture's size. Each Update calls UpdateY
 * with a fixed step, which marks the scroll as vertical and wraps the position within the texture
 * height. Draw then places copies one texture length on either side of that position so no gap
 * shows. UpdateX is the horizontal counterpart and switches which origin and offset Draw uses.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion
namespace TheCollector
{
    /// <summary>
    /// Background for the main menu
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields

        // positions
        Vector2 screenpos;
        /// <summary>
        /// Used while vScroll is true: vOrigin centres the texture horizontally on its top edge,
        /// and vTexturesize is a step of one texture height down.
        /// </summary>
        Vector2 vOrigin, vTexturesize;
        Vector2 hOrigin, hTexturesize;
        /// <summary>
        /// Set by whichever of UpdateX or UpdateY ran last, and read by Draw to choose the origin
        /// and tile step.
        /// </summary>
        bool vScroll;


        /// <summary>
        /// Created on the first LoadContent and reused afterwards, so a reload after a name change
        /// loads into the same manager.
        /// </summary>
        ContentManager content;
        Texture2D backgroundTexture;
        Texture2D scrollingTexture;
        string _scrollingContentName = "MenuGraphics/scrollingbackground";
        string _contentName = "MenuGraphics/background";

        /// <summary>
        /// The filename to load the texture name from
        /// </summary>
        public string contentName
        {
            get
            {
                return _contentName;
            }
            set
            {
                _contentName = value;
                // Setting a name reloads both textures at once, so ScreenManager must already be
                // set, because the first load builds the content manager from its Game services.
                LoadContent();
            }
        }
        /// <summary>
        /// The filename to load the scrolling texture name from
        /// </summary>
        public string scrollingContentName
        {
            get
            {
                return _scrollingContentName;
            }
            set
            {
                _scrollingContentName = value;
                LoadContent();
            }
        }
        #endregion


        #region Constructor

        /// <summary>
        /// Creates an instance of this background
        /// </summary>
        public BackgroundScreen()
        {
            // fading transitions
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Creates an instance of this background
        /// </summary>
        /// <param name="textureName">The filename to load the texture name from</param>
        public BackgroundScreen(string textureName)
        {
            // fading transitions
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            _contentName = textureName;
        }
        #endregion

        #region Content Management

        /// <summary>
        /// Loads the textures
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            backgroundTexture = content.Load<Texture2D>(_contentName);
            scrollingTexture = content.Load<Texture2D>(_scrollingContentName);

            // centers
            vOrigin = new Vector2(scrollingTexture.Width / 2, 0);
            // Integer division, so a texture 513 pixels tall gets an origin Y of 256.
            hOrigin = new Vector2(0, scrollingTexture.Height / 2);

            // Scrolling starts from the screen centre; the first UpdateY call wraps Y into the
            // texture height.
            screenpos = new Vector2(TheCollector.fullScreen.Width / 2, TheCollector.fullScreen.Height / 2);

            // Draw adds and subtracts exactly one texture length along the scroll axis, so the
            // three copies cover a span three lengths long.
            vTexturesize = new Vector2(0, scrollingTexture.Height );
            hTexturesize = new Vector2(scrollingTexture.Width, 0);
        }

        /// <summary>
        /// Unloads the textures
        /// </summary>
        public override void UnloadContent()
        {
            // Releases every asset loaded through this manager, which means both textures.
            content.Unload();
        }
        /// <summary>
        /// Updates the textures
        /// </summary>
        /// <param name="deltaX">the scroll value in the x</param>
        public void UpdateX(float deltaX)
        {
            vScroll = false;
            // The % keeps X within one texture width: with a width of 800, an X of 799.5 plus a
            // step of 1 becomes 0.5. A negative step leaves a negative remainder, because C# %
            // takes the sign of the dividend.
            screenpos.X += deltaX;

            
            // reset at the end of the texture
            screenpos.X = screenpos.X % scrollingTexture.Width;
        }
        /// <summary>
        /// Updates the textures
        /// </summary>
        /// <param name="deltaY">the scroll value in the y</param>
        public void UpdateY(float deltaY)
        {
            vScroll = true;
            // With a texture height of 512, a Y of 511.8 plus 0.5 becomes 0.3 after the wrap
            // below, and the copy one height above takes its place on screen.
            screenpos.Y += deltaY;

            // reset at the end of the texture
            screenpos.Y = screenpos.Y % scrollingTexture.Height;
        }
        #endregion
        #region Update and Draw

        /// <summary>
        /// Updates the state of this these textures
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The step is a fixed half pixel per update, so the scroll speed follows the update
            // rate, not the elapsed time.
            UpdateY(.5f);//Your scrolling motion should go here.

            // Passes false instead of coveredByOtherScreen, so the base update never sees this
            // backdrop as covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Redraws the textures
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // The alpha stays opaque and only the RGB values drop, so the transition fades the
            // image to black rather than to transparent.
            Color color = new Color(fade, fade, fade);

            // The copy one texture length ahead along the scroll axis.
            spriteBatch.Draw(scrollingTexture, screenpos + (vScroll ? vTexturesize : hTexturesize), null, color, 0,
                vScroll ? vOrigin : hOrigin, 1, SpriteEffects.None, 0);

            // The centre copy is drawn only while X is left of the screen's right edge.
            if (screenpos.X < TheCollector.fullScreen.Width)
            {
                spriteBatch.Draw(scrollingTexture, screenpos, null, color, 0, 
                    vScroll ? vOrigin : hOrigin, 1, SpriteEffects.None, 0);
            }

            spriteBatch.Draw(scrollingTexture, screenpos - (vScroll ? vTexturesize : hTexturesize), null, color, 0,
                 vScroll ? vOrigin : hOrigin, 1, SpriteEffects.None, 0);

            // This is drawn last, so it covers the scrolling copies wherever it is opaque. The
            // batch keeps submission order.
            spriteBatch.Draw(backgroundTexture, TheCollector.fullScreen, new Color(fade, fade, fade));

            spriteBatch.End();
        }
        #endregion
    }
}
