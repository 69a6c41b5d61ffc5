/*
 * Award gallery: a grid of award icons three columns wide and four rows deep, each drawn as its
 * own texture or a locked image, with a selector over the current cell. To the left it shows the
 * owner name plus the selected award's lock state, name, three description lines and point value.
 * HandleInput moves the selection with its own grid logic, plays a sound when the selection
 * changes, opens a reset confirmation on Y and exits on cancel. Accepting the reset sets
 * TheCollector.AwardsInitRequested and closes the screen. Icons load in the same order as the
 * award entries, so their indices line up.
 */
#region Using Statements
using System;
using System.Collections.Generic;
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
    /// Event data carrying the one Award that was unlocked; the Award can be set only by the
    /// constructor.
    /// </summary>
    public class AwardUnlockedEventArgs : EventArgs
    {
        public Award Award { get; private set; }

        public AwardUnlockedEventArgs(Award award)
        {
            this.Award = award;
        }
    }

    class AwardsScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// ContentManager owned by this screen; UnloadContent releases every texture and the font
        /// loaded here.
        /// </summary>
        ContentManager content;

        Texture2D backgroundTexture;
        Texture2D awardSelector;
        Texture2D awardLockedTexture;
        /// <summary>
        /// Icons in the same order as myAwards.entries, so the icon at index n is drawn for entry
        /// n.
        /// </summary>
        List<Texture2D> awardTextures = new List<Texture2D>();
        SpriteFont ArialFont;

        /// <summary>
        /// Selected grid cell, 0 to 11 in row-major order with three per row; only HandleInput
        /// changes it, and it starts at 0.
        /// </summary>
        int curAward;
        /// <summary>
        /// Value of curAward at the start of HandleInput, used to play the navigation sound only
        /// when the selection moved.
        /// </summary>
        int lastAward;

        /// <summary>
        /// The constructor assigns the passed award set over this initial one.
        /// </summary>
        TheCollector.AwardSet myAwards = new TheCollector.AwardSet();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public AwardsScreen(TheCollector.AwardSet awardSet)
            : base("")
        {
            TheCollector.SetPresence((GamerPresenceMode)46);
            // Create our menu entries.
            MenuEntry blankEntry = new MenuEntry("");
            MenuEntry backToMainMenuEntry = new MenuEntry("Back");
            
            // Hook up menu event handlers.
            blankEntry.Selected += blankEntrySelected;
            backToMainMenuEntry.Selected += backEntrySelected;
            
            // Add entries to the menu.
            MenuEntries.Add(blankEntry);
            // Index 0 is a blank entry whose handler does nothing, and index 1 is Back.
            MenuEntries.Add(backToMainMenuEntry);

            myAwards = awardSet;                                    
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            backgroundTexture = content.Load<Texture2D>("Awards/AwardsScreen");
            awardSelector = content.Load<Texture2D>("Awards/awardSelector");
            awardLockedTexture = content.Load<Texture2D>("Awards/award-locked");
            ArialFont = content.Load<SpriteFont>("MenuGraphics/gamefont_small");

            Texture2D texture;
            // One texture per entry, loaded by the asset name stored in that entry; a repeated
            // name comes from the manager's cache.
            foreach (TheCollector.AwardEntry award in myAwards.entries)
            {
                texture = content.Load<Texture2D>(award.texture);
                awardTextures.Add(texture);
            }
        }


        /// <summary>
        /// Unload graphics content used by the game screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);  
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin();

            int xOffset = 94;
            int yOffset = 74;
            int xStart = 512; //512 = 2 times 256 with 1280*720 resolution!;
            int yStart = 96;
            spriteBatch.Draw(backgroundTexture, TheCollector.fullScreen, color);
            int x = 0;
            int y = 0;
            // counter starts at -1 and is incremented first, so the first icon uses entries[0].
            int counter = -1;

            foreach (Texture2D texture in awardTextures)
            {
                counter++;
                // Each icon is drawn from its top-left 64x64 region with origin (17, 17), which
                // shifts it 17 pixels up and left of the cell position.
                spriteBatch.Draw(myAwards.entries[counter].unLocked ? texture : awardLockedTexture, new Vector2(xStart + (x * xOffset), yStart + (y * yOffset)), new Rectangle(0, 0, 64, 64),
                    color, 0f, new Vector2(17, 17), 1f, SpriteEffects.None, 0);
                // Moves through columns 0, 1, 2 and then wraps to the next row; e.g. the fourth
                // icon lands at x 0, y 1, position (512, 170).
                if (x < 2)
                {
                    x++;
                }                
                else
                {
                    x = 0;
                    y++;
                }                
            }
            // Converts the selected index to a cell the same way; e.g. curAward 7 gives x 1, y 2,
            // so the selector is drawn at (606, 244).
            if (curAward < 3)
            {
                x = curAward;
                y = 0;
            }
            else if (curAward >= 3 && curAward < 6)
            {
                x = curAward - 3;
                y = 1;
            }
            else if (curAward >= 6 && curAward < 9)
            {
                x = curAward - 6;
                y = 2;
            }
            else if (curAward >= 9 && curAward < 12)
            {
                x = curAward - 9;
                y = 3;
            }
            spriteBatch.Draw(awardSelector, new Vector2(xStart + (x * xOffset), yStart + (y * yOffset)), new Rectangle(0, 0, 64, 64),
                    color, 0f, new Vector2(17, 17), 1f, SpriteEffects.None, 0);

            // Each text is drawn twice, black first and then the colored copy a pixel lower, which
            // makes a shadow.
            spriteBatch.DrawString(ArialFont, myAwards.owner, new Vector2(50, 200), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.owner, new Vector2(51, 201), Color.White);

            // Both labels are ten characters long, so the name starts at the same x either way: 50
            // + 10 * 12 = 170.
            string locked = "[LOCKED]  ";
            Color lockColor = Color.Red;
            if (myAwards.entries[curAward].unLocked)
            {
               locked = "[unlocked]";
               lockColor = Color.Green;
            }
            spriteBatch.DrawString(ArialFont, locked, new Vector2(50, 250), Color.Black);
            spriteBatch.DrawString(ArialFont, locked, new Vector2(50, 251), lockColor);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].name, new Vector2(50 + locked.Length * 12, 250), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].name, new Vector2(51 + locked.Length * 12, 251), Color.Yellow);
            // The description lines and the value stack below the name, one font LineSpacing
            // apart.
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine1, new Vector2(50, 250 + ArialFont.LineSpacing), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine1, new Vector2(51, 251 + ArialFont.LineSpacing), Color.White);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine2, new Vector2(50, 250 + ArialFont.LineSpacing * 2), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine2, new Vector2(51, 251 + ArialFont.LineSpacing * 2), Color.White);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine3, new Vector2(50, 250 + ArialFont.LineSpacing * 3), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine3, new Vector2(51, 251 + ArialFont.LineSpacing * 3), Color.White);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].value + "p", new Vector2(50, 250 + ArialFont.LineSpacing * 4), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].value + "p", new Vector2(51, 251 + ArialFont.LineSpacing * 4), Color.White);
        
            spriteBatch.End();                
        }
        #endregion

        /// <summary>
        /// Handles all input itself and does not call base.HandleInput.
        /// </summary>
        public override void HandleInput(InputState input)
        {   
            lastAward = curAward;
            // Each column has its own chain (0-3-6-9, 1-4-7-10, 2-5-8-11); the chains share no
            // values, so one press moves at most one row, and the bottom row stays where it is.
            if (input.MenuDown)
            {
                if (curAward == 0)
                {
                    curAward = 3;
                }
                else if (curAward == 3)
                {
                    curAward = 6;
                }
                else if (curAward == 6)
                {
                    curAward = 9;
                }
                if (curAward == 1)
                {
                    curAward = 4;
                }
                else if (curAward == 4)
                {
                    curAward = 7;
                }
                else if (curAward == 7)
                {
                    curAward = 10;
                }
                
                if (curAward == 2)
                {
                    curAward = 5;
                }
                else if (curAward == 5)
                {
                    curAward = 8;
                }
                else if (curAward == 8)
                {
                    curAward = 11;
                }
            }
            // Mirrors the down chains, so the top row 0-2 stays where it is.
            if (input.MenuUp)
            {
                if (curAward == 9)
                {
                    curAward = 6;
                }
                else if (curAward == 6)
                {
                    curAward = 3;
                }
                else if (curAward == 3)
                {
                    curAward = 0;
                }
                if (curAward == 10)
                {
                    curAward = 7;
                }
                else if (curAward == 7)
                {
                    curAward = 4;
                }
                else if (curAward == 4)
                {
                    curAward = 1;
                }
                
                if (curAward == 11)
                {
                    curAward = 8;
                }
                else if (curAward == 8)
                {
                    curAward = 5;
                }
                else if (curAward == 5)
                {
                    curAward = 2;
                }
            }
            // The row chains 0-1-2, 3-4-5, 6-7-8 and 9-10-11 move one cell right; the right column
            // does not wrap.
            if (input.MenuRight)
            {
                if (curAward == 0)
                {
                    curAward = 1;
                }
                else if (curAward == 1)
                {
                    curAward = 2;
                }
                if (curAward == 3)
                {
                    curAward = 4;
                }
                else if (curAward == 4)
                {
                    curAward = 5;
                }
                if (curAward == 6)
                {
                    curAward = 7;
                }
                else if (curAward == 7)
                {
                    curAward = 8;
                }
                if (curAward == 9)
                {
                    curAward = 10;
                }
                else if (curAward == 10)
                {
                    curAward = 11;
                }
            }
            // The same row chains in reverse; the left column does not wrap.
            if (input.MenuLeft)
            {
                if (curAward == 2)
                {
                    curAward = 1;
                }
                else if (curAward == 1)
                {
                    curAward = 0;
                }
                if (curAward == 5)
                {
                    curAward = 4;
                }
                else if (curAward == 4)
                {
                    curAward = 3;
                }
                if (curAward == 8)
                {
                    curAward = 7;
                }
                else if (curAward == 7)
                {
                    curAward = 6;
                }
                if (curAward == 11)
                {
                    curAward = 10;
                }
                else if (curAward == 10)
                {
                    curAward = 9;
                }
            }

            // A new Y press on the pad or keyboard asks for confirmation first; nothing changes if
            // the box is cancelled.
            if (input.IsNewButtonPress(Buttons.Y) || input.IsNewKeyPress(Keys.Y))
            {
                MessageBoxScreen confirmResetMessageBox = new MessageBoxScreen("Reset the awards?");
                confirmResetMessageBox.Accepted += resetMessageBoxAccepted;
                ScreenManager.AddScreen(confirmResetMessageBox, TheCollector.controllingPlayer[0]);                
            }

            // Plays only when a direction actually moved the selection, so presses at a grid edge
            // are silent.
            if (lastAward != curAward)
            {
                if (TheCollector.SoundON)
                {
                    TheCollector.Sounds.PlaySound("navigate");
                }
            }
            if (input.MenuCancel)
            {
                OnCancel();
            }


        }

        /// <summary>
        /// Only this accepted path requests the award reset, through the static flag, and then it
        /// leaves the awards screen.
        /// </summary>
        void resetMessageBoxAccepted(object sender, EventArgs e)
        {
            TheCollector.AwardsInitRequested = true;
            ExitScreen();
        }

        /// <summary>
        /// Cancel exits directly, with no confirmation.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        void blankEntrySelected(object sender, EventArgs e)
        {

        }
        void backEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
        }
    }
}
