/*
 * Provides the shared behaviour of list menus: derived screens fill MenuEntries in their
 * constructors, and HandleInput moves a selection index over them. HandleInput skips entries that
 * are not selectable and fires either the chosen entry or the cancel action. Update and Draw tell
 * each entry whether it is the highlighted one, so the selection index is the state shared between
 * input, update and drawing. Derived screens change behaviour by overriding OnCancel,
 * OnSelectEntry, HandleInput or Update, and can switch off all input or just cancelling through
 * AllowInput and AllowCancel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TheCollector
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        IList<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        /// <summary>
        /// Top-left of the first entry; the title constructor keeps this default of (100, 150).
        /// </summary>
        private Vector2 _startPosition = new Vector2(100, 150);
        private bool _AllowInput = true;
        private bool _AllowCancel = true;
        
        /// <summary>
        /// When false, HandleInput returns at once, ignoring movement, selection and cancel.
        /// </summary>
        protected bool AllowInput
        {
            get { return _AllowInput; }
            set { _AllowInput = value; }
        }

        /// <summary>
        /// When false, the cancel button is ignored while up, down and select still work.
        /// </summary>
        protected bool AllowCancel
        {
            get { return _AllowCancel; }
            set { _AllowCancel = value; }
        }
        
    // protected members
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }
        protected int SelectedEntry
        {
            get { return selectedEntry; }
            set { selectedEntry = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public MenuScreen(Vector2 startPosition)
        {
            this.menuTitle = "";
            _startPosition = startPosition;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting or
        /// cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (!_AllowInput)
                return;

            if (menuEntries.Count > 0)
            {
                if (input.MenuUp)
                {
                    // Steps upward, wrapping from the first entry to the last, until it lands on a
                    // selectable entry. Example with four entries where entry 3 is not selectable:
                    // from 0 it goes to 3, skips it, and stops at 2. With none selectable it
                    // stops after one full turn, back where it began.
                    bool foundone = false;
                    for (int steps = 0; !foundone && steps < menuEntries.Count; steps++)
                    {
                        selectedEntry--;

                        if (selectedEntry < 0)
                            selectedEntry = menuEntries.Count - 1;
                        foundone = menuEntries[selectedEntry].Selectable;
                    }
                    if (TheCollector.SoundON)
                    {
                        TheCollector.Sounds.PlaySound("navigate");

                    }
                }

                if (input.MenuDown)
                {
                    bool foundone = false;
                    for (int steps = 0; !foundone && steps < menuEntries.Count; steps++)
                    {
                        // Runs the same search downward, wrapping past the last entry back to 0.
                        selectedEntry++;

                        if (selectedEntry >= menuEntries.Count)
                            selectedEntry = 0;

                        foundone = menuEntries[selectedEntry].Selectable;
                    }
                    if (TheCollector.SoundON)
                    {
                        TheCollector.Sounds.PlaySound("navigate");
                    }
                }

                // Up, down and select are all checked in the same call, so the entry that fires is
                // the one reached after any movement in this frame.
                if (input.MenuSelect)
                {
                    if (TheCollector.SoundON)
                    {
                        TheCollector.Sounds.PlaySound("click_1");
                    }
                    OnSelectEntry(selectedEntry);
                }
            }

            // Cancel is handled even when the menu has no entries, so an empty menu can still be
            // backed out of.
            if (input.MenuCancel && _AllowCancel == true)
            {
                if (TheCollector.SoundON)
                {
                    TheCollector.Sounds.PlaySound("CancelPurchase");
                }
                OnCancel();
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex)
        {
            // Fires the entry at selectedEntry, which HandleInput also passes in as entryIndex.
            if (menuEntries.Count == 0)
                return;
            menuEntries[selectedEntry].OnSelectEntry();

        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Update each nested MenuEntry object.
            if (menuEntries.Count > 0)
            {
                // If the current selection is not selectable, the loop moves it to the first
                // selectable entry from index 0. Example: the selection is on 8, entry 8 has been
                // turned off, and entries 0 and 1 are selectable. The flag starts false, i = 0 is
                // selectable, so the selection becomes 0 and the flag blocks further changes.
                bool foundSelectable = menuEntries[selectedEntry].Selectable;
                
                
                for (int i = 0; i < menuEntries.Count; i++)
                {
                    if (foundSelectable == false)
                    {
                        foundSelectable = menuEntries[i].Selectable;
                        if (foundSelectable == true)
                        {
                            selectedEntry = i;
                        }
                    }

                    // Only the entry at the selection is highlighted, and only while this screen
                    // is active.
                    bool isSelected = IsActive && (i == selectedEntry);

                    menuEntries[i].Update(this, isSelected, gameTime);
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // make sure our entries are in the right place, Var startPosition
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            


            Vector2 position = _startPosition;

            // Squaring TransitionPosition eases the slide. At a position of 0.5 the offset is
            // 0.25, which moves entries 64 pixels left while coming on and 128 pixels while going
            // off.
            float transitionOffset =
                (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.X -= transitionOffset * 256;
            }
            else
            {
                position.X -= transitionOffset * 512;
            }

            
            // Draw each menu entry in turn.
            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                // Each entry is placed below the previous one by its own height, so entries of
                // different heights still stack without overlapping.
                position.Y += menuEntry.GetHeight(this);
            }


            // Draw the menu title.
            Vector2 titlePosition = new Vector2(426, 80);
            // The origin is half the text size, so (426, 80) is the centre of the title. The title
            // rises by up to 100 pixels during a transition.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(255, 255, 255, (int)TransitionAlpha);
            float titleScale = 1.25f;

            titlePosition.Y -= transitionOffset * 100;
            // The black copy, 2 pixels lower, is drawn first as a shadow behind the white title;
            // both fade with TransitionAlpha.
            spriteBatch.DrawString(font, menuTitle, new Vector2(titlePosition.X, titlePosition.Y + 2), new Color(0, 0, 0, (int)TransitionAlpha),
                0, titleOrigin, titleScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
                       
        }
    }
}
