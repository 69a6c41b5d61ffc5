/*
 * Checks the start sequence and the main menu's entries by driving the shared game through the
 * fixture: key presses push and pop screens, and the results are read from static game state,
 * MediaPlayer, Gamer and Guide, or from private screen fields through GameFixture.Field. Menu
 * entries are picked by index with game.Choose, so the indices used here follow the main menu's
 * order: 2 options, 5 help, 6 tell a friend, 7 exit, 8 buy. Tests that change shared state, such
 * as the Exiting handler, the controlling players or the player name, undo it in finally blocks,
 * because the same game instance serves the other tests of the collection.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace TheCollector.Tests
{
    /// <summary>
    /// The start and the main menu's own entries: exit, options, help, sign-in, tell a friend and
    /// buy.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartShowsSplashNoteThenMainMenuWithMusic()
        {
            // Whatever ran before, the game starts over as it does when it is launched.
            game.Do(() =>
            {
                // Removing every screen and clearing the shown and done flags makes the game run
                // its start sequence again over the next frames.
                foreach (GameScreen screen in game.Screens.GetScreens())
                    game.Screens.RemoveScreen(screen);
                TheCollector.splashShown = TheCollector.splashDone = false;
                TheCollector.saveNoteShown = TheCollector.saveNoteDone = false;
                TheCollector.mainMenuShown = false;
            });
            game.Frames(2);
            Assert.IsType<SplashScreen>(game.Focus);
            game.Press(Keys.Enter);
            // Enter does not skip the splash: focus stays on it, and the wait below passes only
            // once the startup note appears.
            Assert.IsType<SplashScreen>(game.Focus);
            game.Until(() => game.Focus is StartupScreen);
            // The main menu stays unshown until the note is dismissed.
            Assert.False(TheCollector.mainMenuShown);
            game.Press(Keys.Enter);
            game.Until(() => game.Focus is MainMenuScreen);
            Assert.Contains(game.Screens.GetScreens(), s => s is BackgroundScreen);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(TheCollector.storageOpen);
            Assert.True(game.Get(() => TheCollector.deviceManager.Device.IsConnected));
        }

        [Fact]
        public void ExitAsksFirstAndClosesOnlyOnYes()
        {
            game.MainMenu();
            int exits = 0;
            // The handler counts exit attempts and cancels each one, so the shared game keeps
            // running.
            EventHandler<ExitingEventArgs> exiting = (s, e) => { exits++; e.Cancel = true; };
            game.Do(() => game.Game.Exiting += exiting);
            try
            {
                game.Press(Keys.Escape);
                MessageBoxScreen box = Assert.IsType<MessageBoxScreen>(game.Focus);
                Assert.Equal("Are you sure you want to quit?\nA button = ok\nB button = cancel", GameFixture.Field<string>(box, "message"));
                // Escape on the box cancels the quit, and after two more frames no exit has been
                // attempted.
                game.Press(Keys.Escape);
                game.Until(() => game.Focus is MainMenuScreen);
                game.Frames(2);
                Assert.Equal(0, exits);

                // Entry 7 is Exit; Enter on its box is the yes that raises Exiting once.
                game.Choose(7);
                Assert.IsType<MessageBoxScreen>(game.Focus);
                game.Press(Keys.Enter);
                game.Frames(1);
                Assert.Equal(1, exits);
            }
            finally
            {
                // The handler is removed so later exits in the run are not cancelled.
                game.Do(() => game.Game.Exiting -= exiting);
            }
        }

        [Fact]
        public void OptionsSwitchSoundMusicVolumeScreenModeAndRumble()
        {
            game.MainMenu();
            game.Choose(2);
            OptionsMenuScreen options = Assert.IsType<OptionsMenuScreen>(game.Focus);
            bool sound = TheCollector.SoundON;
            game.Press(Keys.Enter);
            Assert.Equal(!sound, TheCollector.SoundON);
            // Each option is toggled twice so the shared settings end as they began.
            game.Press(Keys.Enter);

            game.Press(Keys.Down);
            // Music off also stops MediaPlayer, and switching it back on plays again.
            game.Press(Keys.Enter);
            Assert.False(TheCollector.MusicON);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            game.Press(Keys.Enter);
            Assert.True(TheCollector.MusicON);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            game.Press(Keys.Down);
            float volume = TheCollector.MusicVolume;
            game.Press(Keys.Right);
            // One Right adds 0.1, capped at 1; at volume 1 it stays 1 and the label reads "< 10
            // >", the volume times ten cast to int.
            Assert.Equal(Math.Min(1f, volume + 0.1f), TheCollector.MusicVolume, 3);
            Assert.Equal("Music volume: < " + (int)(TheCollector.MusicVolume * 10f) + " >", game.Get(() => GameFixture.Field<System.Collections.Generic.IList<MenuEntry>>(options, "menuEntries")[2].Text));
            // Left takes the volume back down.
            game.Press(Keys.Left);

            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            Assert.False(TheCollector.HD);
            game.Press(Keys.Enter);
            Assert.True(TheCollector.HD);

            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            Assert.False(TheCollector.rumbleON);
            game.Press(Keys.Enter);

            game.Press(Keys.Down);
            // The last option entry goes back to the main menu.
            game.Press(Keys.Enter);
            game.Until(() => game.Focus is MainMenuScreen);
        }

        [Fact]
        public void HelpShowsBothPagesEachClosedBySelectOrBack()
        {
            game.MainMenu();
            // Entry 5 opens the "Controls2" page first; Enter moves on to the "Controls" page and
            // Escape leaves help.
            game.Choose(5);
            HelpScreen second = Assert.IsType<HelpScreen>(game.Focus);
            Assert.Equal("Controls2", GameFixture.Field<string>(second, "_contentName"));
            game.Press(Keys.Enter);
            game.Until(() => game.Focus is HelpScreen && game.Focus != second);
            HelpScreen first = (HelpScreen)game.Focus;
            Assert.Equal("Controls", GameFixture.Field<string>(first, "_contentName"));
            game.Press(Keys.Escape);
            game.Until(() => game.Focus is MainMenuScreen);

            // Left alone, a page closes when its time is up.
            game.Press(Keys.Enter);
            // Setting _menuDuration to 0.1 on the page in focus makes its time run out almost at
            // once, so the wait covers the timed close to the next page.
            game.Do(() => typeof(HelpScreen).GetField("_menuDuration", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(game.Focus, 0.1f));
            game.Until(() => game.Focus is HelpScreen && GameFixture.Field<string>(game.Focus, "_contentName") == "Controls");
            game.Press(Keys.Escape);
            game.Until(() => game.Focus is MainMenuScreen);
        }

        [Fact]
        public void SignInFromTheStartupNoteGivesTheNextPlayerAName()
        {
            game.MainMenu();
            // Player one carries the user name and nobody is signed in on player two.
            Assert.Equal(Environment.UserName, TheCollector.playerName[0]);
            Assert.Null(Gamer.SignedInGamers[PlayerIndex.Two]);

            // A pad on player two takes the seat at the note; nobody is signed in there, so the
            // note offers the sign-in.
            game.Do(() =>
            {
                StartupScreen note = new StartupScreen();
                game.Screens.AddScreen(note, PlayerIndex.One);
                InputState input = new InputState();
                // Index 1 of the pad states is player two, holding A.
                input.CurrentGamePadStates[1] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A);
                // Held over two frames, the pad keeps its seat.
                note.HandleInput(input);
                note.HandleInput(input);
            });
            game.Frames(1);
            try
            {
                // Player two becomes the first controlling player and player one moves to second,
                // and the note signs player two in and takes its gamertag as the first name.
                Assert.Equal(new[] { PlayerIndex.Two, PlayerIndex.One }, TheCollector.controllingPlayer.Take(2));
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.Two]);
                Assert.Equal(Gamer.SignedInGamers[PlayerIndex.Two].Gamertag, TheCollector.playerName[0]);
            }
            finally
            {
                game.Do(() =>
                {
                    // The seats and the name are put back for the tests that follow.
                    TheCollector.controllingPlayer[0] = PlayerIndex.One;
                    TheCollector.controllingPlayer[1] = PlayerIndex.Two;
                    TheCollector.playerName[0] = Environment.UserName;
                });
                game.MainMenu();
            }
        }

        [Fact]
        public void MenusWrapAroundAndSkipEntriesThatCantBeSelected()
        {
            game.MainMenu();
            // In the trial the last entry is Buy; up from the first entry wraps to it.
            game.Press(Keys.Up);
            // Index 8 is Buy, the last entry; Down from it wraps to 0.
            Assert.Equal(8, game.Get(() => GameFixture.Field<int>(game.Focus, "selectedEntry")));
            game.Press(Keys.Down);
            Assert.Equal(0, game.Get(() => GameFixture.Field<int>(game.Focus, "selectedEntry")));

            // Paid, Buy can't be selected and is passed over both ways.
            using (game.Paid())
            {
                game.Frames(1);
                game.Press(Keys.Up);
                // With Buy passed over, up from 0 wraps to 7, and down from 7 wraps back to 0.
                Assert.Equal(7, game.Get(() => GameFixture.Field<int>(game.Focus, "selectedEntry")));
                game.Press(Keys.Down);
                Assert.Equal(0, game.Get(() => GameFixture.Field<int>(game.Focus, "selectedEntry")));
            }
        }

        [Fact]
        public void TellAFriendSendsTheRecommendation()
        {
            game.MainMenu();
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured only around the choice, so the recommendation text can be
            // searched and the old writer is always put back.
            Console.SetOut(output);
            try
            {
                game.Choose(6);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Hey, check out this new game!", output.ToString());
            // The output also has to include "One".
            Assert.Contains("One", output.ToString());
        }

        [Fact]
        public void BuyOpensTheSellScreenWhichBuysNothing()
        {
            game.MainMenu();
            // The game starts in trial mode; Enter on the sell screen leaves it in trial mode and
            // on that screen.
            Assert.True(Guide.IsTrialMode);
            game.Choose(8);
            Assert.IsType<SellScreen>(game.Focus);
            game.Press(Keys.Enter);
            game.Frames(2);
            Assert.True(Guide.IsTrialMode);
            Assert.IsType<SellScreen>(game.Focus);
            game.Press(Keys.Escape);
            game.Until(() => game.Focus is MainMenuScreen);
        }
    }
}
