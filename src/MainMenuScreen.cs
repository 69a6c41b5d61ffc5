/*
 * Builds the first menu shown at start-up, with nine entries whose list positions are fixed by the
 * order they are added. Each entry is wired to a handler that does one of three things: opens
 * another screen over this one, sets a request flag on TheCollector, or exits. Menu music is
 * loaded on the first Update that has a ScreenManager. After that, each Update decides from trial
 * mode and storage state whether the purchase entry is shown and whether multiplayer, awards and
 * highscores can be picked. Play and Multiplayer clear player scores in GameplayScreen.players
 * before a new game, and Exit and the cancel button both go through a confirmation box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;

namespace TheCollector
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Set once the menu song has been loaded and its playback decided, so Update does that
        /// work only one time for each instance of this screen.
        /// </summary>
        private bool songLoaded = false;
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base(new Vector2(100,60))
        {
            // Marks the game as being in the main menu. Together with the last two lines of the
            // constructor, it sets presence to Menus and pauses gameplay as soon as the screen is
            // built.
            TheCollector.inMainMenu = true;
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Play Now!");
            playGameMenuEntry.DropShadow = true;
            MenuEntry multiplayerMenuEntry = new MenuEntry("Multiplayer");
            multiplayerMenuEntry.DropShadow = true;
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            optionsMenuEntry.DropShadow = true;
            MenuEntry awardsMenuEntry = new MenuEntry("Awards");
            awardsMenuEntry.DropShadow = true;
            MenuEntry leaderboardMenuEntry = new MenuEntry("Highscores");
            leaderboardMenuEntry.DropShadow = true;
            MenuEntry helpMenuEntry = new MenuEntry("How do I play?");
            helpMenuEntry.DropShadow = true;
            MenuEntry tellAFriendMenuEntry = new MenuEntry("Tell a friend");
            tellAFriendMenuEntry.DropShadow = true;
            MenuEntry exitMenuEntry = new MenuEntry("Exit");
            exitMenuEntry.DropShadow = true;
            MenuEntry purchaseMenuEntry = new MenuEntry("Buy this game!");
            purchaseMenuEntry.DropShadow = true;

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += playEntrySelected;
            multiplayerMenuEntry.Selected += multiplayerEntrySelected;
            optionsMenuEntry.Selected += optionsEntrySelected;
            awardsMenuEntry.Selected += awardsEntrySelected;
            leaderboardMenuEntry.Selected += leaderboardEntrySelected;
            helpMenuEntry.Selected += helpEntrySelected;
            tellAFriendMenuEntry.Selected += tellAFriendMenuEntrySelected;
            // Exit reuses the cancel path, so picking Exit and pressing back both open the same
            // confirmation box.
            exitMenuEntry.Selected += OnCancel;
            purchaseMenuEntry.Selected += purchaseGame;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(multiplayerMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(awardsMenuEntry);
            MenuEntries.Add(leaderboardMenuEntry);
            MenuEntries.Add(helpMenuEntry);
            MenuEntries.Add(tellAFriendMenuEntry);
            MenuEntries.Add(exitMenuEntry);
            MenuEntries.Add(purchaseMenuEntry);
            TheCollector.SetPresence(GamerPresenceMode.Menus);
            TheCollector.GamePaused = true;
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // ScreenManager is checked because it may not be set yet. The song is loaded on the
            // first Update where it is set, and songLoaded stops it being reloaded every frame.
            if (ScreenManager != null && !songLoaded)
            {
                TheCollector.BackgroundMusic = ScreenManager.Game.Content.Load<Song>("Music\\MenuSong");
                MediaPlayer.Volume = TheCollector.MusicVolume;
                MediaPlayer.IsRepeating = true;

                // MusicPlaying starts false and becomes true only if playback is actually started
                // here. MusicReady is set true whether or not the song was played.
                TheCollector.MusicPlaying = false;
                if (TheCollector.MusicON)
                {
                    MediaPlayer.Play(TheCollector.BackgroundMusic);
                    TheCollector.MusicPlaying = true;
                }
                TheCollector.MusicReady = true;
                songLoaded = true;
            }

            // If the trial is not active and the player can save, enable the multiplayer,
            // awards and highscores options and hide the purchase option; otherwise
            // show the purchase option only in trial mode.
            if (Guide.IsTrialMode || !(TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                || !TheCollector.storageOpen)
            {
                if (Guide.IsTrialMode)
                {
                    MenuEntries[8].Selectable = true;
                    MenuEntries[8].Visible = true;
                }
                else
                {
                    MenuEntries[8].Selectable = false;
                    MenuEntries[8].Visible = false;
                }
            }
            else
            {
                MenuEntries[1].Selectable = true;
                MenuEntries[3].Selectable = true;
                MenuEntries[4].Selectable = true;
                MenuEntries[8].Selectable = false;
                MenuEntries[8].Visible = false;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #region Event handlers


        /// <summary>
        /// Opens the system message composer for the controlling player with a fixed recommendation
        /// text. It does nothing if that player slot has no signed-in gamer, or if the gamer's
        /// communication privilege is Blocked. The null check must come first because the second
        /// test reads Privileges from the same entry.
        /// </summary>
        private void tellAFriendMenuEntrySelected(object sender, EventArgs e)
        {
            if(Gamer.SignedInGamers[TheCollector.controllingPlayer[0]] == null)
                return;
            if (Gamer.SignedInGamers[TheCollector.controllingPlayer[0]].Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
            {
                Guide.ShowComposeMessage(TheCollector.controllingPlayer[0],
                    "Hey, check out this new game! \nIt's a community game called 'The Collector'"
                    + "\nIt's only 200 points!!!" + "\nYou can download it from the community games channel or direct to your xbox here:" +
                    "\nhttp://xblcg.info/link/the-collector",
                    null);
            }
        }

        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        protected override void OnCancel()
        {
            // The box is added as a new screen over the menu. Only its Accepted event is handled,
            // so declining just closes the box and leaves the menu as it was.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to quit?");

            confirmExitMessageBox.Accepted += ExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, TheCollector.controllingPlayer[0]);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you
        /// sure you want to exit" message box.
        /// </summary>
        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Ends the whole game rather than just this screen.
            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void playEntrySelected(object sender, EventArgs e)
        {
            // Closes the menu before loading. multiplayertype_None marks solo play, and
            // difficulty is reset to easy each time.
            ExitScreen();
            TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_None;
            TheCollector.CurrentDifficulty = TheCollector.game_difficulty.easy;
            // Scores and win streaks of any players left from an earlier game are cleared, so the
            // new game starts from zero.
            if (GameplayScreen.players.Count > 0)
            {
                foreach (Player p in GameplayScreen.players)
                {
                    p.Score = 0;
                    p.Win_In_A_Row_Count = 0;
                }
            }
            // ResetGame is raised before the gameplay screen is loaded, asking for a fresh game
            // state.
            TheCollector.ResetGame = true;
            LoadingScreen.Load(ScreenManager, true, new GameplayScreen());
        }

        /// <summary>
        /// Event handler for when the Multiplayer menu entry is selected
        /// </summary>
        void multiplayerEntrySelected(object sender, EventArgs e)
        {
            // Unlike Play, this keeps the main menu open and clears only scores, not win streaks.
            // The multiplayer screen is added on top of this one.
            TheCollector.CurrentDifficulty = TheCollector.game_difficulty.easy;
            if (GameplayScreen.players.Count > 0)
            {
                foreach (Player p in GameplayScreen.players)
                {
                    p.Score = 0;
                }
            }
            ScreenManager.AddScreen(new MultiplayerMenuScreen(), TheCollector.controllingPlayer[0]);
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void optionsEntrySelected(object sender, EventArgs e)
        {
            // Both constructor flags are passed as true; what they mean is set by
            // OptionsMenuScreen.
            ScreenManager.AddScreen(new OptionsMenuScreen(true, true), TheCollector.controllingPlayer[0]);
        }
        /// <summary>
        /// Event handler for when the LeaderBoard menu entry is selected.
        /// </summary>
        void leaderboardEntrySelected(object sender, EventArgs e)
        {
            // Does nothing when the controlling player cannot save. Otherwise it only raises
            // ScoreLoadRequested; no screen is added from this handler.
            if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
            {
                TheCollector.ScoreLoadRequested = true;
            }
        }
        /// <summary>
        /// Event handler for when the Awards menu entry is selected.
        /// </summary>
        void awardsEntrySelected(object sender, EventArgs e)
        {
            // Uses the same save check as highscores. It sets two flags, one asking for awards to
            // be loaded and one asking for the awards screen to be shown, and adds no screen
            // itself.
            if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
            {
                TheCollector.AwardsLoadRequested = true;
                TheCollector.ShowAwardsScreen = true;
            }
        }
        /// <summary>
        /// Event handler for when the Help menu entry is selected.
        /// </summary>
        void helpEntrySelected(object sender, EventArgs e)
        {
            // Adds both help pages in one step, "Controls" first and then "Controls2", each with
            // its own number argument.
            ScreenManager.AddScreen(new HelpScreen(125, "Controls"), TheCollector.controllingPlayer[0]);
            ScreenManager.AddScreen(new HelpScreen(45, "Controls2"), TheCollector.controllingPlayer[0]);
        }

        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        void exitEntrySelected(object sender, EventArgs e)
        {
            // Clears inMainMenu before running the same confirmation as OnCancel, so inMainMenu
            // stays false even if the player then declines.
            TheCollector.inMainMenu = false;
            OnCancel();
        }

        /// <summary>
        /// Event handler for when the Purchase game menu entry is selected.
        /// </summary>
        private void purchaseGame(object sender, EventArgs e)
        {
            // Opens the purchase screen on top of the menu. The entry can only be reached while
            // Update keeps it selectable, which happens only in trial mode.
            this.ScreenManager.AddScreen(new SellScreen(), TheCollector.controllingPlayer[0]);
        }

        #endregion
    }
}
