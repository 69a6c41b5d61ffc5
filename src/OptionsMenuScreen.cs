using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



namespace TheCollector
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        //List of available difficulties for easy selection
        static string[] difficulty = { "Easy", "Normal", "Hard" };

        //index = 0,1,2 for the difficulties above
        static int currentDifficulty = 0;

        //We can change the difficulty from within the game, but not from the menu
        bool                    canChangeDifficulty = true;

        //Display in HD or not
        static bool HD = true;

        //Play Music in this screen if true
        bool _menuMusic = true;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen(bool showDifficulty, bool menuMusic)
            : base("Options")
        {
            //Game presence
            TheCollector.SetPresence(GamerPresenceMode.ReadyToPlay);
           
            // The caller decides whether the menu music may be restarted when music is switched
            // back on; see musicEntrySelected.
            _menuMusic = menuMusic;

            // This always overrides the field default, so the menu is always built without a
            // difficulty entry. Update and HandleInput then use the shorter index layout.
            canChangeDifficulty = false;

            //create our menu entries
            
            MenuEntry soundsEntry = new MenuEntry("");
            MenuEntry musicEntry = new MenuEntry("");
            MenuEntry musicVolumeEntry = new MenuEntry("");
            MenuEntry hdEntry = new MenuEntry("");
            MenuEntry rumbleEntry = new MenuEntry("");
            soundsEntry.DropShadow = true;
            musicEntry.DropShadow = true;
            musicVolumeEntry.DropShadow = true;

            hdEntry.DropShadow = true;
            rumbleEntry.DropShadow = true;

            // Both branches add entries in the same order, with difficulty first when present. The
            // fixed indices in Update and HandleInput depend on this order.
            if (canChangeDifficulty)
            {
                MenuEntry difficultyMenuEntry = new MenuEntry("");
                difficultyMenuEntry.DropShadow = true;
                MenuEntry backMenuEntry = new MenuEntry("Back");
                backMenuEntry.DropShadow = true;

                //hook up event handlers
                difficultyMenuEntry.Selected += difficultyEntrySelected;
                soundsEntry.Selected += soundEntrySelected;
                musicEntry.Selected += musicEntrySelected;
                musicVolumeEntry.Selected += musicVolumeEntrySelected;
                hdEntry.Selected += HDEntrySelected;
                backMenuEntry.Selected += backEntrySelected;
                rumbleEntry.Selected += rumbleEntrySelected;

                //add entries to menu
                
               
                MenuEntries.Add(difficultyMenuEntry);
               

                MenuEntries.Add(soundsEntry);
                MenuEntries.Add(musicEntry);
                MenuEntries.Add(musicVolumeEntry);
                MenuEntries.Add(hdEntry);
                MenuEntries.Add(rumbleEntry);
                MenuEntries.Add(backMenuEntry);
            }
            else
            {
                MenuEntry backMenuEntry = new MenuEntry("Back");
                backMenuEntry.DropShadow = true;
               

                //hook up the event handlers
                soundsEntry.Selected += soundEntrySelected;
                musicEntry.Selected += musicEntrySelected;
                musicVolumeEntry.Selected += musicVolumeEntrySelected;
                hdEntry.Selected += HDEntrySelected;
                backMenuEntry.Selected += backEntrySelected;
                rumbleEntry.Selected += rumbleEntrySelected;

                //add entries
               
                MenuEntries.Add(soundsEntry);
                MenuEntries.Add(musicEntry);
                MenuEntries.Add(musicVolumeEntry);
                MenuEntries.Add(hdEntry);
                MenuEntries.Add(rumbleEntry);
                MenuEntries.Add(backMenuEntry);
            }

        }

        #endregion

        #region Draw

        /// <summary>
        /// Fades the screen and draws the additional text
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Dims whatever lies underneath by two thirds of the current transition alpha, so the
            // fade follows the screen's transition in and out.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            base.Draw(gameTime);
        }

        public override void HandleInput(InputState input)
        {
            
            // This is the index of the music volume entry. It is 3 when a difficulty entry comes
            // first and 2 otherwise, and it must stay in step with the order of MenuEntries.Add.
            if (SelectedEntry == (canChangeDifficulty ? 3 : 2))
            {   // music volume up/down
                if (input.MenuRight)
                {
                    // The navigation click plays only while sound effects are enabled.
                    if (TheCollector.SoundON) { TheCollector.Sounds.PlaySound("navigate"); }
                    // Left and right change the volume in steps of 0.1 and clamp it to the range 0
                    // to 1. Selecting the entry wraps the volume instead; see
                    // musicVolumeEntrySelected.
                    TheCollector.MusicVolume += 0.1f;
                    if (TheCollector.MusicVolume > 1.0f) { TheCollector.MusicVolume = 1.0f; }
                    // MediaPlayer is updated at once, so the change is audible while the menu is
                    // open.
                    MediaPlayer.Volume = TheCollector.MusicVolume;
                }

                if (input.MenuLeft)
                {
                    if (TheCollector.SoundON) { TheCollector.Sounds.PlaySound("navigate"); }
                    TheCollector.MusicVolume -= 0.1f;
                    if (TheCollector.MusicVolume < 0.0f) { TheCollector.MusicVolume = 0.0f; }
                    MediaPlayer.Volume = TheCollector.MusicVolume;
                }
            }
            base.HandleInput(input);
        }

        /// <summary>
        /// Updates the options menu
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // Entry text is rebuilt every frame from the global settings, so changes made
            // elsewhere show up without extra wiring.
            if (canChangeDifficulty)
            {
                //update the entries:
                switch (TheCollector.CurrentDifficulty)
                {
                    case TheCollector.game_difficulty.easy:
                        currentDifficulty = 0;
                        break;
                    case TheCollector.game_difficulty.normal:
                        currentDifficulty = 1;
                        break;
                    case TheCollector.game_difficulty.hard:
                        currentDifficulty = 2;
                        break;
                }

                // These indices follow the add order of the difficulty layout: difficulty, sound,
                // music, volume, screen mode, rumble, back.
                MenuEntries[0].Text = "Difficulty: " + difficulty[currentDifficulty];
                MenuEntries[1].Text = "Sound: " + (TheCollector.SoundON ? "on" : "off");
                MenuEntries[2].Text = "Music: " + (TheCollector.MusicON ? "on" : "off");
                // The volume is shown as a whole number from 0 to 10. The cast truncates, so a
                // stored 0.69 shows as 6.
                MenuEntries[3].Text = "Music volume: < " + (int)(TheCollector.MusicVolume * 10.0f) + " >";
                MenuEntries[4].Text = "ScreenMode: " + (TheCollector.HD ? "HD" : "SD");
                MenuEntries[5].Text = "Rumble: " + (TheCollector.rumbleON ? "on" : "off");

               
         

                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
            else
            {
                //update the entries:
                MenuEntries[0].Text = "Sound: " + (TheCollector.SoundON ? "on" : "off");
                MenuEntries[1].Text = "Music: " + (TheCollector.MusicON ? "on" : "off");
                MenuEntries[2].Text = "Music volume: < " + (int)(TheCollector.MusicVolume * 10.0f) + " >";
                MenuEntries[3].Text = "ScreenMode: " + (TheCollector.HD ? "HD" : "SD");
                MenuEntries[4].Text = "Rumble: " + (TheCollector.rumbleON ? "on" : "off");

              

                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Closes the options screen when the user cancels.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Difficulty menu entry is selected.
        /// </summary>
        void difficultyEntrySelected(object sender, EventArgs e)
        {
            // Cycles through the difficulties: 0 goes to 1, 1 to 2, and 2 back to 0. The switch
            // then maps the index onto the game's enum.
            currentDifficulty = (currentDifficulty + 1) % difficulty.Length;
            switch (currentDifficulty)
            {
                case 0:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.easy;
                    break;
                case 1:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.normal;
                    break;
                case 2:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.hard;
                    break;
            }
        }


        /// <summary>
        /// Event handler for when the Sound menu entry is selected.
        /// </summary>
        void soundEntrySelected(object sender, EventArgs e)
        {
            TheCollector.SoundON = !TheCollector.SoundON;
        }


        /// <summary>
        /// Event handler for when the Music menu entry is selected.
        /// </summary>
        void musicEntrySelected(object sender, EventArgs e)
        {
            // The flag is toggled first, so the branch below acts on the new state.
            TheCollector.MusicON = !TheCollector.MusicON;

            //We have music - yeah!
            if ((TheCollector.MusicON))
            {
                //Set everything up
                if (TheCollector.BackgroundMusic == null)
                {
                    // The song is loaded only the first time music is turned on. After that the
                    // loaded song is reused.
                    TheCollector.BackgroundMusic = ScreenManager.Game.Content.Load<Song>("Music\\MenuSong");
                    
                    MediaPlayer.Volume = TheCollector.MusicVolume;
                    MediaPlayer.Play(TheCollector.BackgroundMusic);
                    TheCollector.MusicReady = true;
                    TheCollector.MusicPlaying = true;
                    // Returning here means the first start plays the song even when this screen
                    // was opened with menu music disabled.
                    return;
                }

                // Later restarts happen only when this screen was opened with menu music allowed.
                if(_menuMusic)
                {
                    MediaPlayer.Play(TheCollector.BackgroundMusic);
                    TheCollector.MusicReady = true;
                    TheCollector.MusicPlaying = true;
                }
            }
            else
            {
                //They say no music... so no music we shall have.
                MediaPlayer.Stop();
                // Both flags are cleared together with the stop, so the rest of the game sees
                // music as off.
                TheCollector.MusicReady = false;
                TheCollector.MusicPlaying = false;
            }
        }

        /// <summary>
        /// Event handler for when the Music volume menu entry is selected.
        /// </summary>
        void musicVolumeEntrySelected(object sender, EventArgs e)
        {
            TheCollector.MusicVolume += 0.1f;
            // Selecting the entry wraps past the maximum back to silence, so repeated presses
            // cycle through the volume steps.
            if (TheCollector.MusicVolume > 1.0f) { TheCollector.MusicVolume = 0.0f; }
            MediaPlayer.Volume = TheCollector.MusicVolume;
        }

        /// <summary>
        /// Event handler for when the Screen mode menu entry is selected.
        /// </summary>
        void HDEntrySelected(object sender, EventArgs e)
        {
            TheCollector.HD = !TheCollector.HD;

        }

        /// <summary>
        /// Event handler for when the Back menu entry is selected.
        /// </summary>
        void backEntrySelected(object sender, EventArgs e)
        {
            //Back to main menu
            ExitScreen();

        }

        void rumbleEntrySelected(object sender, EventArgs e)
        {
            // Only the flag changes here. Whatever reads rumbleON acts on it.
            TheCollector.rumbleON = !TheCollector.rumbleON;
        }

        #endregion

    }
}
