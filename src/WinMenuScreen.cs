/*
 * Popup shown when a level is won, with the supplied winner text above Advance, Retry and Quit
 * entries. Advance and Retry work by setting static flags on TheCollector (difficulty, ResetGame,
 * useLastPlayerScore) and then exiting. Quit opens a confirmation box, and accepting it replaces
 * this popup with the background and the main menu. Update watches the static returnToMenu flag
 * for the same return path. It also requests one high-score save the first time the menu selection
 * changes.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace TheCollector
{
    /// <summary>
    /// Popup menu shown when a level is won.
    /// </summary>
    class WinMenuScreen : MenuScreen
    {
        /// <summary>
        /// Static, so code outside this screen can set it; the next Update of an open WinMenuScreen
        /// clears it and returns to the main menu.
        /// </summary>
        public static bool returnToMenu = false;
       #region Initialization

        /// <summary>
        /// Entry index seen on the previous Update, starting at 0; compared with SelectedEntry to
        /// detect the first change of selection.
        /// </summary>
        int lastEntry = 0;

        /// <summary>
        /// True until the score-save check has run once; after that this screen never requests
        /// another save.
        /// </summary>
        bool saveHighscores = true;
        
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public WinMenuScreen(string Winner) : base("")
        {

            // Create our menu entries.
            MenuEntry winnerEntry = new MenuEntry(Winner);
            // Together with winnerEntry these are added in order, so the indices are 0 winner
            // text, 1 advance, 2 retry, 3 quit; winnerEntry's handler does nothing, so index 0
            // only shows the text.
            MenuEntry advanceEntry = new MenuEntry("Advance to the next level!");
            MenuEntry retryEntry = new MenuEntry("Retry");
            MenuEntry quitGameEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            winnerEntry.Selected += winnerEntrySelected;
            advanceEntry.Selected += advanceEntrySelected;
            retryEntry.Selected += retryEntrySelected;
            quitGameEntry.Selected += quitEntrySelected;
            

            // Add entries to the menu.
            MenuEntries.Add(winnerEntry);
            MenuEntries.Add(advanceEntry);
            MenuEntries.Add(retryEntry);            
            MenuEntries.Add(quitGameEntry);

            IsPopup = true;
        }


        #endregion

        #region Handle Input
        
        /// <summary>
        /// Empty override: a cancel press does not close this popup, so the player has to pick one
        /// of the entries.
        /// </summary>
        protected override void OnCancel()
        {
        }

        /// <summary>
        /// Runs when the quit confirmation is accepted: removes this popup and adds a new
        /// background and main menu for the player in controllingPlayer slot 0.
        /// </summary>
        void QuitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Only a confirmed quit sets the difficulty back to easy and requests a reset.
            TheCollector.CurrentDifficulty = TheCollector.game_difficulty.easy;
            TheCollector.ResetGame = true;
            ExitScreen();
            ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), TheCollector.controllingPlayer[0]);
            ScreenManager.AddScreen(new MainMenuScreen(), TheCollector.controllingPlayer[0]);

        }

        void winnerEntrySelected(object sender, EventArgs e)
        {

        }

        void advanceEntrySelected(object sender, EventArgs e)
        {   
            // Steps the difficulty up one level and wraps hard back to easy; e.g. normal becomes
            // hard, and hard becomes easy.
            switch (TheCollector.CurrentDifficulty){
                case TheCollector.game_difficulty.easy:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.normal;
                    break;

                case TheCollector.game_difficulty.normal:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.hard;
                    break;

                case TheCollector.game_difficulty.hard:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.easy;
                    break;
            }

            // Requests a game reset with the new difficulty, then closes the popup.
            TheCollector.ResetGame = true;
            
            this.ExitScreen();
        }

        void retryEntrySelected(object sender, EventArgs e)
        {
            // Retry keeps the difficulty as it is and asks for the last player score to be reused
            // on reset.
            TheCollector.useLastPlayerScore = true;
            TheCollector.ResetGame = true;
             this.ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void quitEntrySelected(object sender, EventArgs e)
        {
            MessageBoxScreen quitMessageBox = new MessageBoxScreen("Return to the main menu?");
            quitMessageBox.Accepted += QuitMessageBoxAccepted;
            ScreenManager.AddScreen(quitMessageBox, TheCollector.controllingPlayer[0]);
        }


        #endregion

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Same return path as QuitMessageBoxAccepted, triggered by the static flag; clearing
            // it first keeps it from firing again on the next frame.
            if (returnToMenu)
            {
                returnToMenu = false;
                ExitScreen();
                ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), TheCollector.controllingPlayer[0]);
                ScreenManager.AddScreen(new MainMenuScreen(), TheCollector.controllingPlayer[0]);
            }            

            if (saveHighscores)
            {
                // Fires on the first Update where the selection differs from the previous one (or
                // from 0 on the first frame); e.g. moving from entry 0 to 1 triggers it.
                if (this.SelectedEntry != lastEntry)
                {
                    saveHighscores = false;
                    // A save is requested only for a player who can save and only outside trial
                    // mode; either way saveHighscores is already false, so this check runs once.
                    if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]) && !Guide.IsTrialMode)
                    {                       
                        TheCollector.ScoreSaveRequested = true;                        
                    }
                }
            }

            lastEntry = this.SelectedEntry;
        }
        
        /// <summary>
        /// Draws the menu over a darkened background.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Draw the menu detail screen.
            base.Draw(gameTime);
        }
    }
}
