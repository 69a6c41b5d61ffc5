/*
 * Shows one leaderboard table as a popup over a darkened screen, with a header entry naming the
 * game mode whose scores are loaded. The constructor turns the global mode settings in
 * TheCollector into an index from 0 to 4 and labels the header to match. Draw then lists every row
 * of the given HighScoreData and paints red the rows that match the highlighted names and scores.
 * When mode changing is allowed, left and right step the index with wraparound, write the new mode
 * back to TheCollector, ask for a score load and close the screen. A confirmed reset sets a flag
 * on TheCollector and closes the screen as well.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TheCollector
{
    class HiScoreMenuScreen : MenuScreen
    {
        /// <summary>
        /// Created on the first LoadContent and kept after that, so UnloadContent releases exactly
        /// the assets that were loaded through it.
        /// </summary>
        ContentManager content;

        Texture2D backgroundTexture;

        /// <summary>
        /// ArialFont draws only the mode header, while SmallArialFont draws every name and score
        /// row.
        /// </summary>
        SpriteFont ArialFont;
        SpriteFont SmallArialFont;

        /// <summary>
        /// Draw reads Count, PlayerName and Score from this object, with PlayerName and Score
        /// indexed in parallel by row.
        /// </summary>
        TheCollector.HighScoreData data;

        /// <summary>
        /// The constructor replaces both lists with its arguments. Either argument may be null, and
        /// in that case Draw highlights nothing.
        /// </summary>
        List<int> highlightedScores = new List<int>();
        List<string> highlightedNames = new List<string>();

        /// <summary>
        /// When false, left and right input is ignored, so the shown mode cannot change.
        /// </summary>
        private bool _canChangeMode;

        /// <summary>
        /// Index of the shown mode: 0 is single player, 1 is battle everyone for themself, 2 is
        /// battle teams, 3 is co-op all open and 4 is co-op choose colours, matching the header
        /// texts.
        /// </summary>
        int currentScoreMode = 0;

        /// <summary>
        /// The only menu entry, always found at MenuEntries[0]. Its text is the header that names
        /// the current mode.
        /// </summary>
        MenuEntry modeEntry = new MenuEntry("Single player");
        
        /// <summary>
        /// Takes the table to show and the two highlight lists, which are stored as given rather
        /// than copied.
        /// </summary>
        public HiScoreMenuScreen(TheCollector.HighScoreData HighScoreData, bool canChangeMode, List<int> scoresToHighlight, List<string> namesToHighlight)
            :base("")
        {
            _canChangeMode = canChangeMode;

            highlightedScores = scoresToHighlight;
            highlightedNames = namesToHighlight;

            TheCollector.SetPresence(GamerPresenceMode.InOnlineScoreboards);

            // Selecting the header closes the screen through OnCancel.
            modeEntry.Selected += OnCancel;
            
            MenuEntries.Add(modeEntry);

            // Flagged as a popup for the screen manager. Draw darkens whatever is already in the
            // back buffer instead of clearing it.
            IsPopup = true;

            data = HighScoreData;

            // Any combination not matched below, such as an unknown subtype, leaves the index at
            // 0, which is single player.
            if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_None)
                currentScoreMode = 0;
            else if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Battle)
            {
                if (TheCollector.CurrentBattleType == TheCollector.multiplayermode_EveryoneForThemself)
                {
                    currentScoreMode = 1;
                }
                else if (TheCollector.CurrentBattleType == TheCollector.multiplayermode_Teams)
                {
                    currentScoreMode = 2;
                }
            }
            else if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
            {
                if (TheCollector.CurrentCoopType == TheCollector.multiplayermode_AllOpen)
                {
                    currentScoreMode = 3;
                }
                else if (TheCollector.CurrentCoopType == TheCollector.multiplayermode_ChooseColors)
                {
                    currentScoreMode = 4;
                }
            }

            // Labels the header for the index found above. The left and right handlers use the
            // same texts.
            switch (currentScoreMode)
            {
                case 0: MenuEntries[0].Text = "Single player"; break;
                case 1: MenuEntries[0].Text = "Battle - Everyone for themself"; break;
                case 2: MenuEntries[0].Text = "Battle - Teams"; break;
                case 3: MenuEntries[0].Text = "Co-Op - All open"; break;
                case 4: MenuEntries[0].Text = "Co-Op - Choose Colors"; break;
            }
        }

        public override void LoadContent()
        {
            // Reuses the existing manager if LoadContent runs again, so assets are not loaded into
            // a second manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("Leaderboard");

            ArialFont = content.Load<SpriteFont>("MenuGraphics/gamefont_small");
            SmallArialFont = content.Load<SpriteFont>("MenuGraphics/LeaderboardFont");

        }

        public override void UnloadContent()
        {
            // Releases every asset loaded through content, including the background and both
            // fonts.
            content.Unload();
        }

        public override void HandleInput(InputState input)
        {
            // Left wins over right when both report in the same frame, and either one closes the
            // screen.
            if (_canChangeMode)
            {
                if (input.MenuLeft)
                {
                    modeEntryLeftSelected();
                }
                else if (input.MenuRight)
                {
                    modeEntryRightSelected();
                }
            }
            else
            {
                // Removed first, so the header keeps the one handler the constructor added.
                modeEntry.Selected -= OnCancel;
                modeEntry.Selected += OnCancel;
            }

            // Reset is offered through the X button on a gamepad or the Y key on a keyboard,
            // whether or not mode changing is allowed. It always goes through a confirmation box
            // first.
            if (input.IsNewButtonPress(Buttons.X) || 
                input.IsNewKeyPress(Keys.Y))
            {
                MessageBoxScreen confirmResetScreen = new MessageBoxScreen("Reset the highscores?");

                confirmResetScreen.Accepted += resetMessageBoxAccepted;

                // The confirmation box belongs to the first controlling player.
                ScreenManager.AddScreen(confirmResetScreen, TheCollector.controllingPlayer[0]);
            }

            // Base menu handling still runs after the checks above, even in frames where a mode
            // change has already asked this screen to exit.
            base.HandleInput(input);
        }

        void resetMessageBoxAccepted(object sender, EventArgs e)
        {
            // This only raises a request flag on TheCollector; the scores themselves are not
            // changed here.
            TheCollector.ScoreInitRequested = true;
            ExitScreen();
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {


            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            double time = gameTime.TotalGameTime.TotalSeconds;

            float pulsate = (float)Math.Sin(time * 6) + 1;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darkens the screens below by two thirds of the current transition alpha, so the fade
            // follows this screen's own fade in and out.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // A white tint that uses TransitionAlpha as its alpha, so the background fades along
            // with the screen.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            SpriteFont font = ScreenManager.Font;

            // Roughly centres the header by assuming 12 pixels per character, with integer halving
            // of the length. For a 1280-wide screen and "Single player" (13 characters), 13 / 2 =
            // 6, so X = 640 - 72 = 568.
            Vector2 position = new Vector2((TheCollector.fullScreen.Width / 2) - ((MenuEntries[0].Text.Length / 2) * 12), 40);

            // TransitionPosition squared shifts the header to the left, by up to 256 pixels while
            // transitioning on and up to 512 otherwise. A position of 0.5 gives 0.25, which is 64
            // pixels on the way in.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X -= transitionOffset * 512;

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, TheCollector.fullScreen, color);

            // Swaps the shared screen font to ArialFont only for the header and restores it right
            // after, so later drawing that uses ScreenManager.Font is unaffected.
            SpriteFont temp = ScreenManager.Font;
            ScreenManager.Font = ArialFont;
            MenuEntries[0].DropShadow = true;
            MenuEntries[0].Draw(this, position, true, gameTime);
            ScreenManager.Font = temp;

            Color scoreColor = Color.Yellow;

            // Names already matched to a row during this draw. It lets each highlighted name
            // colour only the first row that qualifies, counting from the top.
            List<string> usedHighScoreNames = new List<string>();

            for (int i = 0; i < data.Count; i++)
            {
                bool bSetColor = false;

                #region Highlight handling

                // Scores and names are matched independently, not as pairs. A row turns red when
                // its score appears in highlightedScores, its name appears in highlightedNames, and
                // that name has not yet claimed a row. For names [Ann] and scores [500], rows Ann
                // 500 and Ann 500 colour only the first one red.
                if (highlightedScores != null && highlightedNames != null)
                {
                    foreach (int score in highlightedScores)
                    {
                        if (score == data.Score[i])
                        {
                            foreach (string name in highlightedNames)
                            {
                                // With no names used yet, the name only has to equal the row's
                                // name. The else branch adds the check against names that are
                                // already used.
                                if (usedHighScoreNames.Count == 0)
                                {
                                    if (name == data.PlayerName[i])
                                    {
                                        usedHighScoreNames.Add(data.PlayerName[i]);
                                        
                                        bSetColor = true;

                                        // This leaves the name loop only. The score loop goes on,
                                        // but the name just added now counts as used, so it cannot
                                        // match this row again.
                                        break;
                                    }
                                }
                                else
                                {
                                    bool bUsed = false;

                                    foreach (string usedName in usedHighScoreNames)
                                    {
                                        if (name == usedName)
                                            bUsed = true;
                                    }

                                    if (!bUsed)
                                    {
                                        if (name == data.PlayerName[i])
                                        {
                                            usedHighScoreNames.Add(data.PlayerName[i]);

                                            bSetColor = true;

                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (bSetColor)
                    scoreColor = Color.Red;
                else
                    scoreColor = Color.Yellow;

                #endregion
                
                #region Set the name
                
                // Each row steps down by 93% of the font's line spacing, starting from y = 134. A
                // black copy placed one pixel up and left of the coloured text gives a drop
                // shadow.
                spriteBatch.DrawString(SmallArialFont, data.PlayerName[i],
                                           new Vector2(151, 134 + (i * (SmallArialFont.LineSpacing * 0.93f))),
                                           Color.Black);

                spriteBatch.DrawString(SmallArialFont, data.PlayerName[i],
                                           new Vector2(152, 134 + (i * (SmallArialFont.LineSpacing * 0.93f)) + 1),
                                           scoreColor);
                
                #endregion

                #region Set the score

                // Scores use the same row spacing and shadow offset, at fixed columns 518 and 519.
                spriteBatch.DrawString(SmallArialFont, data.Score[i].ToString(),
                                           new Vector2(518, 134 + (i * (SmallArialFont.LineSpacing * 0.93f))),
                                           Color.Black);

                spriteBatch.DrawString(SmallArialFont, data.Score[i].ToString(),
                                           new Vector2(519, 134 + (i * (SmallArialFont.LineSpacing * 0.93f)) + 1),
                                           scoreColor);
                #endregion
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Cancel only closes the screen and requests neither a load nor a reset.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// Steps forward through modes 0 to 4 and wraps from 4 back to 0.
        /// </summary>
        void modeEntryRightSelected()
        {
            if (currentScoreMode < 4)
                currentScoreMode++;
            else
                currentScoreMode = 0;

            switch (currentScoreMode)
            {
                case 0:
                    MenuEntries[0].Text = "Single player";
                    // Each case writes the mode back to TheCollector, with its subtype. The subtype
                    // field of the other family is left as it was.
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_None;
                    break;
                case 1:
                    MenuEntries[0].Text = "Battle - Everyone for themself";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Battle;
                    TheCollector.CurrentBattleType = TheCollector.multiplayermode_EveryoneForThemself;
                    break;
                case 2:
                    MenuEntries[0].Text = "Battle - Teams";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Battle;
                    TheCollector.CurrentBattleType = TheCollector.multiplayermode_Teams;
                    break;
                case 3:
                    MenuEntries[0].Text = "Co-Op - All open";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Coop;
                    TheCollector.CurrentCoopType = TheCollector.multiplayermode_AllOpen;
                    break;
                case 4:
                    MenuEntries[0].Text = "Co-Op - Choose Colors";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Coop;
                    TheCollector.CurrentCoopType = TheCollector.multiplayermode_ChooseColors;
                    break;
            }

            // A score load is requested only when the first controlling player can save. The
            // screen closes either way and does not redraw the table itself.
            if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                TheCollector.ScoreLoadRequested = true;

            ExitScreen();
        }

        void modeEntryLeftSelected()
        {
            // Steps backward through the modes and wraps from 0 to 4.
            if (currentScoreMode > 0)
                currentScoreMode--;
            else
                currentScoreMode = 4;

            // These cases match those in modeEntryRightSelected, so both directions write the same
            // mode for the same index.
            switch (currentScoreMode)
            {
                case 0:
                    MenuEntries[0].Text = "Single player";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_None;
                    break;
                case 1:
                    MenuEntries[0].Text = "Battle - Everyone for themself";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Battle;
                    TheCollector.CurrentBattleType = TheCollector.multiplayermode_EveryoneForThemself;
                    break;
                case 2:
                    MenuEntries[0].Text = "Battle - Teams";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Battle;
                    TheCollector.CurrentBattleType = TheCollector.multiplayermode_Teams;
                    break;
                case 3:
                    MenuEntries[0].Text = "Co-Op - All open";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Coop;
                    TheCollector.CurrentCoopType = TheCollector.multiplayermode_AllOpen;
                    break;
                case 4:
                    MenuEntries[0].Text = "Co-Op - Choose Colors";
                    TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_Coop;
                    TheCollector.CurrentCoopType = TheCollector.multiplayermode_ChooseColors;
                    break;
            }

            // The same load request and exit as the forward step.
            if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                TheCollector.ScoreLoadRequested = true;

            ExitScreen();
        }
    }
}
