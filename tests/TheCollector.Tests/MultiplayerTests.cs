using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TheCollector.Tests
{
    /// <summary>
    /// Multiplayer setup, colour selection and the co-op and battle games with computer players.
    /// </summary>
    [Collection("Game")]
    public class MultiplayerTests
    {
        readonly GameFixture game;

        public MultiplayerTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Main menu, Multiplayer, the game type and variant by Right presses, then Play Now.
        /// </summary>
        void Setup(int type, int variant)
        {
            game.MainMenu();
            game.Choose(1);
            Assert.IsType<MultiplayerMenuScreen>(game.Focus);
            game.Press(Keys.Down);
            for (int i = 0; i < type; i++)
                game.Press(Keys.Right);
            game.Press(Keys.Down);
            for (int i = 0; i < variant; i++)
                game.Press(Keys.Right);
            game.Press(Keys.Up);
            game.Press(Keys.Up);
            game.Press(Keys.Enter);
        }

        /// <summary>
        /// Player one joins and takes blue, a computer player joins seat two, then Play Now.
        /// </summary>
        void SelectColorsWithOneComputerPlayer()
        {
            game.Until(() => game.Focus is ColorSelectorScreen);
            game.Press(Keys.A);
            game.Press(Keys.X);
            game.Press(Keys.Right);
            game.Press(Keys.A);
            game.Press(Keys.Right);
            game.Press(Keys.A);
            game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
        }

        /// <summary>
        /// The colour selector gets input with pads plugged in on seats three and four, seat three
        /// holding the buttons, and the keys pressed; then a frame runs. An input with the pads
        /// alone comes first, as the selector reads which pads are in after the buttons.
        /// </summary>
        void Pads(ColorSelectorScreen selector, Buttons buttons, params Keys[] keys)
        {
            game.Do(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    InputState input = new InputState();
                    input.CurrentKeyboardStates[0] = new KeyboardState(i == 0 ? new Keys[0] : keys);
                    input.CurrentGamePadStates[2] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, i == 0 ? 0 : buttons);
                    input.CurrentGamePadStates[3] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, (Buttons)0);
                    selector.HandleInput(input);
                }
            });
            game.Frames(1);
        }

        string WinAndReadTitle()
        {
            game.WinRound();
            return game.Get(() => GameFixture.Field<IList<MenuEntry>>(game.Focus, "menuEntries")[0].Text);
        }

        [Fact]
        public void SetupPicksTypeAndVariantAndBackReturnsToSinglePlay()
        {
            game.MainMenu();
            game.Choose(1);
            game.Press(Keys.Down);
            game.Press(Keys.Right);
            Assert.Equal(TheCollector.multiplayertype_Battle, TheCollector.CurrentMultiplayerType);
            game.Press(Keys.Down);
            game.Press(Keys.Right);
            Assert.Equal(TheCollector.multiplayermode_Teams, TheCollector.CurrentBattleType);
            game.Frames(1);
            Assert.Equal("Battle Type: < Teams >", game.Get(() => GameFixture.Field<IList<MenuEntry>>(game.Focus, "menuEntries")[2].Text));
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            Assert.Equal(TheCollector.multiplayertype_None, TheCollector.CurrentMultiplayerType);
            game.Until(() => game.Focus is MainMenuScreen);

            // Escape leaves for single play too.
            game.Press(Keys.Enter);
            game.Until(() => game.Focus is MultiplayerMenuScreen);
            game.Press(Keys.Down);
            game.Press(Keys.Right);
            game.Press(Keys.Escape);
            Assert.Equal(TheCollector.multiplayertype_None, TheCollector.CurrentMultiplayerType);
            game.Until(() => game.Focus is MainMenuScreen);
        }

        [Fact]
        public void ColorSelectionNeedsPlayersAndColorsAndEscapeGoesBack()
        {
            Setup(0, 0);
            game.Until(() => game.Focus is ColorSelectorScreen);
            ColorSelectorScreen selector = (ColorSelectorScreen)game.Focus;
            game.Press(Keys.A);
            game.Press(Keys.Right);
            game.Press(Keys.A);
            game.Frames(1);
            // Player one has no colour yet: Play Now can't be reached.
            Assert.False(game.Get(() => GameFixture.Field<bool>(selector, "gameReady")));
            game.Press(Keys.Right);
            Assert.Equal(1, game.Get(() => GameFixture.Field<int>(selector, "curPlayer")));

            // Two players: player one may hold two colours, and a taken colour is refused.
            game.Press(Keys.X);
            game.Press(Keys.Y);
            Assert.Equal(2, TheCollector.p1Colors.Length);
            Assert.False(game.Get(() => GameFixture.Field<bool>(selector, "blueAvailable")));
            Assert.True(game.Get(() => GameFixture.Field<bool>(selector, "gameReady")));

            // B on the computer's seat takes it off again.
            game.Press(Keys.B);
            Assert.False(game.Get(() => GameFixture.Field<bool>(selector, "p2Joined")));
            game.Frames(1);
            Assert.False(game.Get(() => GameFixture.Field<bool>(selector, "gameReady")));

            game.Press(Keys.Escape);
            game.Until(() => game.Focus is MainMenuScreen);
        }

        [Fact]
        public void PadsJoinTheirOwnSeatsAndAThirdSeatLeavesEachOneColour()
        {
            Setup(0, 0);
            game.Until(() => game.Focus is ColorSelectorScreen);
            ColorSelectorScreen selector = (ColorSelectorScreen)game.Focus;
            game.Press(Keys.A);
            game.Press(Keys.A);
            Assert.Equal(new[] { 3 }, TheCollector.p1Colors);

            // Seat three's pad joins and takes blue and yellow; seat four's pad is in but never
            // joins, and two seats with colours are ready.
            Pads(selector, Buttons.A);
            Pads(selector, Buttons.X);
            Pads(selector, Buttons.Y);
            Assert.Equal(new[] { 1, 4 }, TheCollector.p3Colors);
            Assert.True(game.Get(() => GameFixture.Field<bool>(selector, "gameReady")));

            // A computer on seat two makes three seats: seat three gives yellow back.
            game.Press(Keys.Right);
            game.Press(Keys.A);
            Assert.Equal(new[] { 1 }, TheCollector.p3Colors);
            Assert.True(game.Get(() => GameFixture.Field<bool>(selector, "yellowAvailable")));

            game.Press(Keys.Right);
            Pads(selector, 0, Keys.A);
            game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
            Assert.Equal(3, GameplayScreen.players.Count);
            Assert.Equal(3, GameplayScreen.players.SelectMany(p => p.ownedColors).Distinct().Count());
        }

        [Fact]
        public void AComputerOnAnySeatGetsTheTwoColoursPlayerOneLeft()
        {
            Setup(0, 0);
            game.Until(() => game.Focus is ColorSelectorScreen);
            game.Press(Keys.A);
            game.Press(Keys.X);
            game.Press(Keys.Y);
            game.Press(Keys.Down);
            game.Press(Keys.A);
            game.Press(Keys.Right);
            game.Press(Keys.Right);
            game.Press(Keys.A);
            game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
            Assert.Equal(2, GameplayScreen.players.Count);
            Assert.Equal(4, GameplayScreen.players.SelectMany(p => p.ownedColors).Distinct().Count());
        }

        [Fact]
        public void CoopChooseColorsPlaysToTheSharedWin()
        {
            Setup(0, 0);
            SelectColorsWithOneComputerPlayer();
            Assert.Equal(2, GameplayScreen.players.Count);

            // The computer plays seat two: it moves after the charges.
            float start = GameplayScreen.players[1].Position.X;
            game.Until(() => System.Math.Abs(GameplayScreen.players[1].Position.X - start) > 10);
            Assert.Equal("You Win!!!", WinAndReadTitle());
            Assert.All(GameplayScreen.players, p => Assert.True(p.Win_In_A_Row_Count > 0));
        }

        [Fact]
        public void CoopAllOpenPlaysToTheSharedWin()
        {
            Setup(0, 1);
            SelectColorsWithOneComputerPlayer();
            Assert.All(GameplayScreen.players, p => Assert.Equal(4, p.ownedColors.Length));
            Assert.Equal("You win!!!", WinAndReadTitle());
        }

        [Fact]
        public void BattleEveryoneForThemselfEndsWithOneWinner()
        {
            Setup(1, 0);
            SelectColorsWithOneComputerPlayer();
            Assert.Equal(2, GameplayScreen.players.Count);
            string title = WinAndReadTitle();
            Assert.EndsWith(" - Wins!!!", title);
            Assert.Contains(TheCollector.playerName.Take(2), name => title.StartsWith(name));
        }

        [Fact]
        public void BattleTeamsStartsAtOnceAndATeamWins()
        {
            Setup(1, 1);
            game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
            Assert.Equal(4, GameplayScreen.players.Count);
            Assert.EndsWith(" - WIN!!!", WinAndReadTitle());
        }
    }
}
