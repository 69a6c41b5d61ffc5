/*
 * Shows a full-screen purchase prompt as a popup over the screen below it. A select press from the
 * controlling player opens the marketplace, or, when TheCollector.CanPlayerBuyGame refuses that
 * profile, raises one message box offering a sign-in. PopupShown keeps that box from being stacked
 * again until it is accepted or cancelled. Each Update checks Guide.IsTrialMode and closes the
 * screen once the game is no longer a trial, resuming music and clearing GamePaused the same way
 * OnCancel does.
 */
#region Using Statements
using System;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace TheCollector
{
    /// <summary>
    /// The sell menu screen only appears when a player buys a game.
    /// </summary>
    class SellScreen : MenuScreen
    {

        #region Initialization

        ContentManager content;
        Texture2D bgTexture;
        /// <summary>
        /// True while the refusal message box is on screen; both of its handlers clear it.
        /// </summary>
        bool PopupShown = false;

        #region fixed Content Loading

        public override void LoadContent()
        {
            base.LoadContent();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services);

            content.RootDirectory = "Content";
            bgTexture = content.Load<Texture2D>("SellScreen");
        }

        #endregion
        /// <summary>
        /// Constructor.
        /// </summary>
        public SellScreen()
            : base("")
        {
            IsPopup = true;
        }

        protected override void OnCancel()
        {
            // When the prompt was not opened from the main menu or the pause menu, a background
            // and the main menu are pushed first, so closing the prompt lands the player there.
            if (!TheCollector.inMainMenu && !TheCollector.inPauseMenu)
            {
                ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), TheCollector.controllingPlayer[0]);
                ScreenManager.AddScreen(new MainMenuScreen(), TheCollector.controllingPlayer[0]);
            }

            if (TheCollector.MusicON)
                MediaPlayer.Resume();
            TheCollector.GamePaused = false;
            ExitScreen();
        }

        public override void HandleInput(InputState input)
        {
            // Input from any other player is ignored here, but base.HandleInput below still runs
            // on every call.
            if (ControllingPlayer == TheCollector.controllingPlayer[0])
            {
                if (input.MenuSelect)
                {
                    // First make sure player is not banned from purchases
                    if (!TheCollector.CanPlayerBuyGame(TheCollector.controllingPlayer[0]))
                    {
                        if (!PopupShown)
                        {
                            PopupShown = true;
                            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("You cannot purchase content\n with this account, please\n signIn with a different profile.\n Or purchases will be disabled.");
                            confirmQuitMessageBox.Accepted += new EventHandler<EventArgs>(QuitMessageBoxAccepted);
                            confirmQuitMessageBox.Cancelled += new EventHandler<EventArgs>(MessageBoxCanceled);
                            ScreenManager.AddScreen(confirmQuitMessageBox, TheCollector.controllingPlayer[0]);
                        }
                    }
                    else
                    {
                        // Go to the marketplace
                        Guide.ShowMarketplace(TheCollector.controllingPlayer[0]);
                    }
                }
            }
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Check to see if they purchased the game
            if (!Guide.IsTrialMode)
            {
                if (TheCollector.MusicON)
                    MediaPlayer.Resume();
                TheCollector.GamePaused = false;
                ExitScreen();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        void QuitMessageBoxAccepted(object sender, EventArgs e)
        {
            // This asks for one sign-in pane that is not limited to online profiles. Clearing the
            // flag lets the next select press show the box again if purchasing is still refused.
            Guide.ShowSignIn(1, false);
            PopupShown = false;
        }

        void MessageBoxCanceled(object sender, EventArgs e)
        {
            PopupShown = false;
        }

        public override void Draw(GameTime gameTime)
        {
            // Two thirds of the transition alpha darkens what lies behind before the prompt
            // texture is stretched over TheCollector.fullScreen.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            SpriteBatch spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            spriteBatch.Begin();
            spriteBatch.Draw(bgTexture, TheCollector.fullScreen, Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }

        #endregion
    }
}
