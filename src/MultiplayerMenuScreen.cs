/*
 * Shows a small menu for setting up a multiplayer game before it starts: entry 1 picks cooperative
 * or battle play, and entry 2 picks the variant of the current mode. Choices are kept as indices
 * into the three label arrays and copied to TheCollector's CurrentMultiplayerType, CurrentCoopType
 * and CurrentBattleType. Left and right cycle them in HandleInput, selecting an entry cycles it
 * forward, and Update rewrites both labels and reasserts the shared values every frame. Play
 * either opens color selection or loads gameplay directly, and Back restores solo play
 * before closing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheCollector
{
    class MultiplayerMenuScreen : MenuScreen
    {
        /// <summary>
        /// The lengths of these label arrays bound the index cycling below, and each label is shown
        /// between the arrows on its entry.
        /// </summary>
        static string[] GameType = new[] { "Cooperative Play", "Battle" };
        static string[] CoopType = new[] { "Choose colors", "All open"};
        static string[] BattleType = new[] { "Everyone for themselfs", "Teams"};
        
        /// <summary>
        /// Indices into the arrays above. All start at 0, so a fresh screen shows cooperative play
        /// with its first variant.
        /// </summary>
        int currentGameType = 0;
        int currentCoopType = 0;
        int currentBattleType = 0;
        
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MultiplayerMenuScreen() : base("Multiplayer")
        {
            // Sets presence to Multiplayer as soon as the screen is built.
            TheCollector.SetPresence(GamerPresenceMode.Multiplayer);
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Play Now!");
            playGameMenuEntry.DropShadow = true;
            // Both option entries start with empty text; Update fills in their labels each frame.
            MenuEntry typeMenuEntry = new MenuEntry("");
            typeMenuEntry.DropShadow = true;
            MenuEntry optionsMenuEntry = new MenuEntry("");
            optionsMenuEntry.DropShadow = true;
            
            MenuEntry backMenuEntry = new MenuEntry("Back");
            backMenuEntry.DropShadow = true;

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += playEntrySelected;
            typeMenuEntry.Selected += typeEntrySelected;
            optionsMenuEntry.Selected += optionsEntrySelected;
            backMenuEntry.Selected += backEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(typeMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(backMenuEntry);
            
        }


        #region input
        /// <summary>
        /// Responds to user input, changing the selected entry and accepting or
        /// cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Left and right act only on the two option entries. They are handled here before
            // base.HandleInput, which then processes up, down, select and cancel in the same
            // frame.
            if (SelectedEntry == 1)
            {
                if (input.MenuRight == true)
                {
                    if (TheCollector.SoundON)
                        TheCollector.Sounds.PlaySound("navigate");
                    // Cycles forward and wraps: with two game types, 1 becomes 2, which exceeds
                    // Length - 1, so it resets to 0.
                    currentGameType++;
                    if (currentGameType > GameType.Length - 1)
                    {
                        currentGameType = 0;
                    }
                    switch (currentGameType)
                    {
                        case 0:
                            TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Coop;
                            break;
                        case 1:
                            TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Battle;
                            break;
                    }
                    // Every change of setting raises ResetGame so the next game is set up from the
                    // new choices.
                    TheCollector.ResetGame = true;
                }
                if (input.MenuLeft == true)
                {
                    if (TheCollector.SoundON)
                        TheCollector.Sounds.PlaySound("navigate");
                    // Cycles backward, wrapping from 0 to the last type.
                    currentGameType--;
                    if (currentGameType < 0)
                    {
                        currentGameType = GameType.Length - 1;
                    }
                    switch (currentGameType)
                    {
                        case 0:
                            TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Coop;
                            break;
                        case 1:
                            TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Battle;
                            break;
                    }
                    TheCollector.ResetGame = true;
                }
            }
            if (SelectedEntry == 2)
            {
                if (input.MenuRight == true)
                {
                    if (TheCollector.SoundON)
                        TheCollector.Sounds.PlaySound("navigate");
                    // Entry 2 edits the cooperative variant when CurrentMultiplayerType is co-op and
                    // the battle variant otherwise, so its meaning follows the game type chosen on
                    // entry 1.
                    if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
                    {
                        currentCoopType++;
                        if (currentCoopType > CoopType.Length - 1)
                        {
                            currentCoopType = 0;
                        }
                        switch (currentCoopType)
                        {
                            case 0:
                                TheCollector.CurrentCoopType = TheCollector.multiplayermode_ChooseColors;
                                break;
                            case 1:
                                TheCollector.CurrentCoopType = TheCollector.multiplayermode_AllOpen;
                                break;
                        }
                    }
                    else
                    {
                        currentBattleType++;
                        if (currentBattleType > BattleType.Length - 1)
                        {
                            currentBattleType = 0;
                        }
                        switch (currentBattleType)
                        {
                            case 0:
                                TheCollector.CurrentBattleType = TheCollector.multiplayermode_EveryoneForThemself;
                                break;
                            case 1:
                                TheCollector.CurrentBattleType = TheCollector.multiplayermode_Teams;
                                break;
                        }
                    }
                    TheCollector.ResetGame = true;
                }
                if (input.MenuLeft == true)
                {
                    if (TheCollector.SoundON)
                        TheCollector.Sounds.PlaySound("navigate");
                    if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
                    {
                        currentCoopType--;
                        if (currentCoopType < 0)
                        {
                            currentCoopType = CoopType.Length - 1;
                        }
                        switch (currentCoopType)
                        {
                            case 0:
                                TheCollector.CurrentCoopType = TheCollector.multiplayermode_ChooseColors;
                                break;
                            case 1:
                                TheCollector.CurrentCoopType = TheCollector.multiplayermode_AllOpen;
                                break;
                        }
                    }
                    else
                    {
                        currentBattleType--;
                        if (currentBattleType < 0)
                        {
                            currentBattleType = BattleType.Length - 1;
                        }
                        switch (currentBattleType)
                        {
                            case 0:
                                TheCollector.CurrentBattleType = TheCollector.multiplayermode_EveryoneForThemself;
                                break;
                            case 1:
                                TheCollector.CurrentBattleType = TheCollector.multiplayermode_Teams;
                                break;
                        }
                    }
                    TheCollector.ResetGame = true;
                }
            }

            base.HandleInput(input);
        }
        #endregion

        #region update
        /// <summary>
        /// Updates the menu entry texts and the chosen game types.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first, so any move of the selection to a selectable entry
            // happens before the labels are rewritten.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Once Back or Play has closed the screen, the choice made there stands.
            if (IsExiting)
                return;

            // Labels are rebuilt each frame from the indices so they always match the current
            // choice, for example "Game Type: < Battle >" when currentGameType is 1.
            MenuEntries[1].Text = "Game Type: < " + GameType[currentGameType] + " >";
            
            // Also writes this screen's indices back into TheCollector every frame. Only the
            // variant belonging to the current game type is written.
            switch (currentGameType)
            {
                case 0:
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Coop;
                    TheCollector.CurrentCoopType = currentCoopType;
                    MenuEntries[2].Text = "Cooperative Type: < " + CoopType[currentCoopType] + " >";
                    break;
                case 1:
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Battle;
                    TheCollector.CurrentBattleType = currentBattleType;
                    MenuEntries[2].Text = "Battle Type: < " + BattleType[currentBattleType] + " >";
                    break;
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        protected override void OnCancel()
        {
            // Leaves for solo play, as the Back entry does.
            TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_None;
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the PlayGame menu entry is selected.
        /// </summary>
        void playEntrySelected(object sender, EventArgs e)
        {
            // Every combination except battle with the Teams variant opens
            // the color selector first. Teams battle, or any CurrentMultiplayerType other than
            // co-op or battle, loads gameplay at once. Example: battle with "Everyone for themselfs" has
            // multiplayermode_EveryoneForThemself, which matches the first test.
            if ((TheCollector.CurrentBattleType == TheCollector.multiplayermode_EveryoneForThemself && TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Battle)
                || (TheCollector.CurrentCoopType == TheCollector.multiplayermode_ChooseColors && TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
                || (TheCollector.CurrentCoopType == TheCollector.multiplayermode_AllOpen && TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop))
            {
                // On both paths this screen closes and ResetGame is raised before the next screen
                // is added.
                ExitScreen();
                TheCollector.ResetGame = true;
                ScreenManager.AddScreen(new ColorSelectorScreen(), TheCollector.controllingPlayer[0]);
            }
            else
            {
                ExitScreen();
                TheCollector.ResetGame = true;
                //then we should be able to just load the game.
                LoadingScreen.Load(ScreenManager, true, new GameplayScreen());
            }
        }
        /// <summary>
        /// Event handler for when the selectTypeMenuEntry entry is selected.
        /// </summary>
        void typeEntrySelected(object sender, EventArgs e)
        {
            // Selecting the game type entry steps it forward with a modulo wrap, like a right
            // press: (1 + 1) % 2 gives 0.
            currentGameType = (currentGameType + 1) % GameType.Length;
            switch (currentGameType)
            {
                case 0:
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Coop;
                    break;
                case 1:
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Battle;
                    break;
            }
            TheCollector.ResetGame = true;
        }

        /// <summary>
        /// Event handler for when the selectOptionMenuEntry entry is selected.
        /// </summary>
        void optionsEntrySelected(object sender, EventArgs e)
        {
            // Selecting the variant entry steps the variant of the current game type forward,
            // wrapping the same way.
            if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
            {
                currentCoopType = (currentCoopType + 1) % CoopType.Length;
                switch (currentCoopType)
                {
                    case 0:
                        TheCollector.CurrentCoopType = TheCollector.multiplayermode_ChooseColors;
                        break;
                    case 1:
                        TheCollector.CurrentCoopType = TheCollector.multiplayermode_AllOpen;
                        break;
                }
            }
            else
            {
                currentBattleType = (currentBattleType + 1) % BattleType.Length;
                switch (currentBattleType)
                {
                    case 0:
                        TheCollector.CurrentBattleType = TheCollector.multiplayermode_EveryoneForThemself;
                        break;
                    case 1:
                        TheCollector.CurrentBattleType = TheCollector.multiplayermode_Teams;
                        break;
                }
            }
            TheCollector.ResetGame = true;
        }

        /// <summary>
        /// Event handler for when back menu entry is selected.
        /// </summary>
        void backEntrySelected(object sender, System.EventArgs e)
        {
            // multiplayertype_None is the value the main menu's Play uses for solo play, so leaving this screen
            // returns the shared state to that mode before closing.
            TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_None;
            ExitScreen();
        }
        #endregion
    }
}
