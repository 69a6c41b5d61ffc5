/*
 * Drives the running game through a shared fixture to check how high scores and awards reach the
 * save folder and come back from it. Every test starts at the main menu, sets static game state
 * inside game.Do, lets frames pass or waits with game.Until, then reads the XML files in
 * game.SaveFolder with XmlSerializer and compares them with private screen fields read through
 * GameFixture.Field. All tests share one game through the "Game" collection, so several put back
 * what they changed (multiplayer type, player name, storage device) before they end, and the tests
 * after them rely on that.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TheCollector.Tests
{
    /// <summary>
    /// High scores, awards and the storage device, with the files in the device's container.
    /// </summary>
    [Collection("Game")]
    public class SaveTests
    {
        readonly GameFixture game;

        /// <summary>
        /// xUnit hands in the one GameFixture of the "Game" collection, so each test in this class
        /// drives the same game instance.
        /// </summary>
        public SaveTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Deserializes a whole T from the file; a missing file or XML that does not match T throws
        /// and fails the calling test. The using block closes the stream when the return leaves it.
        /// </summary>
        static T Read<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        /// <summary>
        /// Reads one mode's high-score table, such as "SP.score" or "MPcc.score", from the
        /// fixture's save folder.
        /// </summary>
        TheCollector.HighScoreData Scores(string file)
        {
            return Read<TheCollector.HighScoreData>(Path.Combine(game.SaveFolder, file));
        }

        /// <summary>
        /// Asks for a score save as the win menu does, for the players' current scores.
        /// </summary>
        void SaveScores(int multiplayerType, int variant, params int[] scores)
        {
            // The focused screen is recorded first, so the wait below ends only on a newly pushed
            // HiScoreMenuScreen and not on one that was already showing.
            GameScreen before = game.Focus;
            game.Do(() =>
            {
                TheCollector.CurrentMultiplayerType = multiplayerType;
                // The same variant goes to both the coop and the battle field, so one argument
                // serves either multiplayer type.
                TheCollector.CurrentCoopType = variant;
                TheCollector.CurrentBattleType = variant;
                GameplayScreen.players.Clear();
                // One player per score, in order, so the first score belongs to player one and its
                // name is playerName[0].
                foreach (int score in scores)
                    GameplayScreen.players.Add(new Player() { Score = score, ownedColors = new int[0] });
                TheCollector.ScoreSaveRequested = true;
            });
            game.Until(() => game.Focus is HiScoreMenuScreen && game.Focus != before);
        }

        void ResetScores()
        {
            // Two frames give the game time to act on the flag; the next saves then start from the
            // default table.
            game.Do(() => TheCollector.ScoreInitRequested = true);
            game.Frames(2);
        }

        [Fact]
        public void HighScoresAreSavedPerModeShownAndResetToTheDefaultTable()
        {
            game.MainMenu();
            // The default table runs 45 down to 0 in steps of 5. A single-player 33 lands between
            // 35 and 30 at index 3 and pushes the last 0 out, which gives
            // 45,40,35,33,30,25,20,15,10,5.
            SaveScores(TheCollector.multiplayertype_None, 0, 33);
            HiScoreMenuScreen table = (HiScoreMenuScreen)game.Focus;
            TheCollector.HighScoreData saved = Scores("SP.score");
            Assert.Equal(new[] { 45, 40, 35, 33, 30, 25, 20, 15, 10, 5 }, saved.Score);
            Assert.Equal(TheCollector.playerName[0], saved.PlayerName[3]);
            // highlightedScores on the table just shown marks the new entry.
            Assert.Contains(33, game.Get(() => GameFixture.Field<System.Collections.Generic.List<int>>(table, "highlightedScores")));
            game.Press(Keys.Enter);

            // The main menu's table for each mode; Right steps to the next mode's file.
            game.Until(() => game.Focus is MainMenuScreen);
            // Single player is set first so that the table opened from main menu entry 4 starts on
            // that mode.
            game.Do(() => TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_None);
            game.Choose(4);
            game.Until(() => game.Focus is HiScoreMenuScreen);
            Assert.Equal("Single player", game.Get(() => GameFixture.Field<MenuEntry>(game.Focus, "modeEntry").Text));
            // Index 3 holds the 33 saved above.
            Assert.Equal(33, game.Get(() => GameFixture.Field<TheCollector.HighScoreData>(game.Focus, "data")).Score[3]);
            game.Press(Keys.Right);
            // The new table is still in transition after the key press, so the wait also asks for
            // Active before reading its entry.
            game.Until(() => game.Focus is HiScoreMenuScreen && game.Focus.ScreenState == ScreenState.Active);
            Assert.Equal("Battle - Everyone for themself", game.Get(() => GameFixture.Field<MenuEntry>(game.Focus, "modeEntry").Text));
            // Showing the battle table leaves that mode's file, MPeft.score, on disk.
            Assert.True(File.Exists(Path.Combine(game.SaveFolder, "MPeft.score")));

            // A confirmed reset writes the default table again.
            game.Press(Keys.Left);
            game.Until(() => game.Focus is HiScoreMenuScreen && game.Focus.ScreenState == ScreenState.Active);
            // Y asks for the reset and a message box has to confirm it; Enter accepts.
            game.Press(Keys.Y);
            Assert.IsType<MessageBoxScreen>(game.Focus);
            game.Press(Keys.Enter);
            game.Frames(2);
            Assert.Equal(new[] { 45, 40, 35, 30, 25, 20, 15, 10, 5, 0 }, Scores("SP.score").Score);
            // The reset table is the default one: ten scores from 45 down to 0, every name "N/A".
            Assert.All(Scores("SP.score").PlayerName, name => Assert.Equal("N/A", name));
            game.Until(() => game.Focus is MainMenuScreen);
        }

        [Fact]
        public void EachModeKeepsItsOwnTableAndOnlyHigherScoresGoIn()
        {
            game.MainMenu();
            // Starting from the defaults fixes where each new score must land.
            ResetScores();
            // Coop choose-colors with 50 and 0: 50 beats the default 45 and goes to index 0.
            // Player two's 0 is no higher than the last entry, 0, so it is dropped, which is
            // checked below.
            SaveScores(TheCollector.multiplayertype_Coop, TheCollector.multiplayermode_ChooseColors, 50, 0);
            // Coop all-open with 40 ties the default 40 at index 1 and goes below it to index 2,
            // so index 0 stays 45.
            SaveScores(TheCollector.multiplayertype_Coop, TheCollector.multiplayermode_AllOpen, 40);
            // Battle teams with 5 ties the default 5 at index 8, goes to index 9 and pushes the 0
            // out. The "N/A" still at index 8 shows that the old entry kept its place.
            SaveScores(TheCollector.multiplayertype_Battle, TheCollector.multiplayermode_Teams, 5);
            Assert.Equal(50, Scores("MPcc.score").Score[0]);
            Assert.Equal(45, Scores("MPao.score").Score[0]);
            Assert.Equal(40, Scores("MPao.score").Score[2]);
            // A score equal to an entry goes below it.
            Assert.Equal(new[] { 45, 40, 35, 30, 25, 20, 15, 10, 5, 5 }, Scores("MPt.score").Score);
            Assert.Equal("N/A", Scores("MPt.score").PlayerName[8]);
            // A score no higher than the last entry is not stored.
            Assert.DoesNotContain(TheCollector.playerName[1], Scores("MPcc.score").PlayerName);
            // Back to single player, so the tests that follow start in the same mode.
            game.Do(() => TheCollector.CurrentMultiplayerType = TheCollector.multiplayertype_None);
            game.MainMenu();
        }

        [Fact]
        public void TrialWinsSaveNoScores()
        {
            game.MainMenu();
            // Entry 0 starts single-player play while the game is still in trial mode.
            game.Choose(0);
            game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
            // The file's write time is taken before the win and compared after it.
            DateTime written = File.GetLastWriteTimeUtc(Path.Combine(game.SaveFolder, "SP.score"));
            game.WinRound();
            game.Press(Keys.Down);
            game.Frames(3);
            Assert.IsType<WinMenuScreen>(game.Focus);
            Assert.False(TheCollector.ScoreSaveRequested);
            // Both checks are needed: the flag could also have been cleared by a save that did
            // run, and the unchanged write time shows that none did.
            Assert.Equal(written, File.GetLastWriteTimeUtc(Path.Combine(game.SaveFolder, "SP.score")));
        }

        [Fact]
        public void AwardsUnlockInPlayShowAreSavedAndReadBack()
        {
            game.MainMenu();
            game.Choose(0);
            game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
            Player player = GameplayScreen.players[0];
            // The award file name carries player one's name.
            string file = Path.Combine(game.SaveFolder, "awards_" + TheCollector.playerName[0] + ".lst");

            // In the trial nothing unlocks.
            game.Do(() => { player.Achievement_HighRoller = false; player.Score = 20000; });
            // In trial mode the 20000 score leaves the award locked even after two frames.
            game.Frames(2);
            Assert.False(player.Achievement_HighRoller);

            // Within the Paid scope the same score unlocks the award two frames later.
            using (game.Paid())
            {
                game.Frames(2);
                Assert.True(player.Achievement_HighRoller);
                // Award 11 is taken to be the high-roller award; it must have a texture and be
                // queued in shownAwards for display.
                Award award = TheCollector.awards.Awards[11];
                Assert.NotNull(award.Texture);
                Assert.Contains(award, game.Get(() => GameFixture.Field<System.Collections.Generic.Queue<Award>>(TheCollector.awards, "shownAwards")));
                // The file is read only after the save flag has cleared.
                game.Until(() => !TheCollector.AwardsSaveRequested);
                TheCollector.AwardSet saved = Read<TheCollector.AwardSet>(file);
                Assert.Equal(TheCollector.playerName[0], saved.owner);
                Assert.True(saved.entries[11].unLocked);
                Assert.True(saved.tried_SinglePlayer);
            }

            // The gallery reads them back from the file.
            game.MainMenu();
            // Entry 3 opens the award gallery, which loads its own AwardSet from the file.
            game.Choose(3);
            game.Until(() => game.Focus is AwardsScreen);
            AwardsScreen gallery = (AwardsScreen)game.Focus;
            TheCollector.AwardSet shown = game.Get(() => GameFixture.Field<TheCollector.AwardSet>(gallery, "myAwards"));
            Assert.True(shown.entries[11].unLocked);
            Assert.Equal(12, game.Get(() => GameFixture.Field<System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Texture2D>>(gallery, "awardTextures").Count));

            // Arrows move over the grid; a confirmed reset clears the awards.
            game.Press(Keys.Right);
            game.Press(Keys.Down);
            // Right then Down moves from award 0 to 1 to 4, so a row of the grid holds three
            // awards.
            Assert.Equal(4, game.Get(() => GameFixture.Field<int>(gallery, "curAward")));
            game.Press(Keys.Y);
            // Y asks for the reset and Enter confirms it; the frames after the return to the main
            // menu let the write finish.
            game.Press(Keys.Enter);
            game.Until(() => game.Focus is MainMenuScreen);
            game.Frames(2);
            Assert.False(Read<TheCollector.AwardSet>(file).entries[11].unLocked);
        }

        [Fact]
        public void ASignedOutPlayerGoesBackToTheSharedAwardFile()
        {
            game.MainMenu();
            game.Do(() =>
            {
                // The sign-out handler is private, so it is found by reflection and called with a
                // sign-out of player one.
                MethodInfo signedOut = typeof(TheCollector).GetMethod("SignedInGamer_SignedOut", BindingFlags.Instance | BindingFlags.NonPublic);
                signedOut.Invoke(game.Game, new object[] { null, new SignedOutEventArgs(Gamer.SignedInGamers[Microsoft.Xna.Framework.PlayerIndex.One]) });
            });
            try
            {
                // Once signed out, player one's name falls back to "Player1".
                Assert.Equal("Player1", TheCollector.playerName[0]);
                game.Do(() => TheCollector.AwardsLoadRequested = true);
                game.Frames(2);
                // A load without a signed-in name uses the shared awards.lst, which it creates.
                Assert.True(File.Exists(Path.Combine(game.SaveFolder, "awards.lst")));
                Assert.Equal("awards.lst", TheCollector.AwardsFilename);
            }
            finally
            {
                // The user name is put back, since the other tests expect it as player one's name.
                game.Do(() => TheCollector.playerName[0] = Environment.UserName);
            }
        }

        [Fact]
        public void ALostOrCancelledDeviceTurnsSavingOff()
        {
            game.MainMenu();
            // root is the folder above the save folder.
            string root = Path.GetDirectoryName(game.SaveFolder);
            try
            {
                // Deleting the whole folder tree takes the device away, and one frame later the
                // game has closed its storage.
                Directory.Delete(root, true);
                game.Frames(1);
                Assert.False(TheCollector.storageOpen);
                game.Do(() => TheCollector.ScoreSaveRequested = true);
                game.Frames(1);
                // A save request while storage is closed is cleared without writing, and nothing
                // creates the folder again.
                Assert.False(TheCollector.ScoreSaveRequested);
                Assert.False(Directory.Exists(root));

                // No device can be had: the choice counts as cancelled.
                game.Do(() => TheCollector.storageOpen = true);
                // A file at the root path means no folder can be made there, so the prompt gets no
                // device.
                File.WriteAllText(root, "");
                game.Do(() => TheCollector.deviceManager.PromptForDevice());
                game.Frames(1);
                Assert.False(TheCollector.storageOpen);
            }
            finally
            {
                // Removing the file and prompting again brings back a connected device for the
                // tests that follow.
                File.Delete(root);
                game.Do(() =>
                {
                    TheCollector.storageOpen = true;
                    TheCollector.deviceManager.PromptForDevice();
                });
                game.Frames(1);
            }
            Assert.True(game.Get(() => TheCollector.deviceManager.Device.IsConnected));
        }
    }
}
