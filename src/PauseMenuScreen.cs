/*
 * Builds the pause popup with Resume, Options and Quit entries, plus a purchase entry only while
 * the game runs as a trial. Opening it sets TheCollector.inPauseMenu and sets the gamer presence
 * to AtMenu. Resuming clears the flag, resumes the media player when music is on, and clears
 * GamePaused. Quit asks for confirmation, then loads the background and main menu through the
 * loading screen. The purchase entry swaps this screen for SellScreen when the player is allowed
 * to buy.
 */
#region Using Statements
using System;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
#endregion

namespace TheCollector
{
    /// <summary>
    /// The pause menu comes up over the top of the game, giving the player
    /// options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            TheCollector.inPauseMenu = true;
            TheCollector.SetPresence(GamerPresenceMode.AtMenu);

            IsPopup = true;
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry optionsGameMenuEntry = new MenuEntry("Options");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");
            MenuEntry PurchaseKey = new MenuEntry("Buy this game!");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            optionsGameMenuEntry.Selected += optionsEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            // Both checks read IsTrialMode once, at construction, so a menu opened as a trial
            // keeps its purchase entry even if the game is bought while the menu is open.
            if (Guide.IsTrialMode)
                PurchaseKey.Selected += purchaseGame;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(optionsGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
            if (Guide.IsTrialMode)
                MenuEntries.Add(PurchaseKey);
        }

        #endregion

        #region Handle Input

        protected override void OnCancel()
        {
            // The flag is cleared here and on a confirmed quit, so other screens such as
            // SellScreen.OnCancel see the pause menu as gone.
            TheCollector.inPauseMenu = false;
            if (TheCollector.MusicON)
                MediaPlayer.Resume();
            TheCollector.GamePaused = false;
            ExitScreen();
        }
        void optionsEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(false, false), TheCollector.controllingPlayer[0]);
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(
                                "Return to the main menu?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, TheCollector.controllingPlayer[0]);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, EventArgs e)
        {
            // This path does not run OnCancel, so the pause flag must be cleared here before the
            // background and main menu load.
            TheCollector.inPauseMenu = false;
            LoadingScreen.Load(ScreenManager, false, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen() });
        }

        void purchaseGame(object sender, EventArgs e)
        {
            // If the player cannot buy, the selection does nothing and the pause menu stays open.
            // The pause flag is left set when SellScreen takes over, so SellScreen.OnCancel
            // resumes the game instead of pushing the main menu.
            if (TheCollector.CanPlayerBuyGame(TheCollector.controllingPlayer[0]))
            {
                this.ScreenManager.AddScreen(new SellScreen(), TheCollector.controllingPlayer[0]);
                ExitScreen();
            }
        }


        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);
        }
        #endregion
    }
}
