/*
 * Shows one logo texture for a set number of seconds, then closes itself and sets
 * TheCollector.splashDone. It is a menu screen with a single blank entry and AllowInput turned
 * off. The first Update plays the "Logo" sound when sound is enabled. Each Update, after the base
 * update, subtracts the elapsed time until the duration runs out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using GameStateManagement;

namespace TheCollector
{
    class SplashScreen : MenuScreen
    {

        #region Fields

        ContentManager content;
        Texture2D backgroundTexture;
        /// <summary>
        /// Seconds left to show the logo; -1 is treated as no limit, so a screen built with -1
        /// never closes by itself.
        /// </summary>
        float _menuDuration = -1;
        String _contentName = "";
        bool soundPlayed = false;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SplashScreen(float duration, String textureName)
            : base("")
        {
            _contentName = textureName;
            _menuDuration = duration;
            // Create our menu entries.
            MenuEntry blankEntry = new MenuEntry("");
            MenuEntries.Add(blankEntry);

            this.AllowInput = false;
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>(_contentName);

        }
        public override void UnloadContent()
        {
            // Releases the logo texture and everything else this screen's own content manager
            // loaded.
            content.Unload();
        }

        /// <summary>
        /// Plays the logo sound once, counts down the display time and
        /// closes the screen when the time has run out.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            double timeElapsed = gameTime.ElapsedGameTime.TotalMilliseconds;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!soundPlayed)
            {
                soundPlayed = true;
                if (TheCollector.SoundON)
                {
                    TheCollector.Sounds.PlaySound("Logo");
                }

            }
            if (_menuDuration > 0)
            {
                // Milliseconds are scaled to seconds: a 3 second splash at about 16.7 ms per frame
                // loses about 0.0167 each frame and runs out after about 180 frames.
                _menuDuration -= (float)((0.001f) * timeElapsed);
            }

            // IsExiting keeps OnCancel from running again during the exit transition. A duration
            // that starts at 0 or below, other than -1, closes the screen on the first Update.
            if ((_menuDuration != -1) && (_menuDuration <= 0) && (!IsExiting))
            {
                // Remove screen  
                OnCancel();
            }
        }

        /// <summary>
        /// Draws the splash screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);
            spriteBatch.Begin();
            spriteBatch.Draw(backgroundTexture, TheCollector.fullScreen, color);
            spriteBatch.End();
        }

        protected override void OnCancel()
        {
            TheCollector.splashDone = true;
            base.OnCancel();
        }


    }
}
