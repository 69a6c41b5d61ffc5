/*
 * Tests of single play run against the one game shared by the fixture. Each test first returns to
 * the main menu through MainMenu and starts a round with Play Now. It then drives the round in one
 * of three ways: built keyboard input handed straight to the gameplay screen's HandleInput,
 * charges and rocks added to the screen's private lists, or cells filled by WinRound. Results are
 * read from the game's static state and from private fields fetched by reflection. The particle
 * test is the exception: it builds particle systems directly and uses no screen.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TheCollector.Tests
{
    /// <summary>
    /// Single play: moving, catching, depositing and scoring, winning a level, and the pause menu.
    /// </summary>
    [Collection("Game")]
    public class PlayTests
    {
        readonly GameFixture game;

        public PlayTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Main menu entry 0 starts a single round. The wait also requires ResetGame to be false,
        /// so a reset the menu asked for has been handled before the test looks at players and
        /// cells.
        /// </summary>
        GameplayScreen PlayNow()
        {
            game.MainMenu();
            game.Choose(0);
            game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
            // The topmost GameplayScreen is returned because the screen list may also hold older
            // screens below it.
            return game.Top<GameplayScreen>();
        }

        /// <summary>
        /// Keys go to keyboard slot 0 only, unlike GameFixture.Press, which uses the controlling
        /// player's slot. Handing the result to HandleInput runs no frame, so its effect can be
        /// checked on the same line.
        /// </summary>
        static InputState Keyboard(params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            return input;
        }

        /// <summary>
        /// The private list is read again on every call, so after an advance or retry it reflects
        /// what the screen holds at that moment.
        /// </summary>
        static List<PowerCel> Cells(GameplayScreen play)
        {
            return GameFixture.Field<List<PowerCel>>(play, "powerCels");
        }

        [Fact]
        public void PlayNowMovesCatchesAndDepositsForPoints()
        {
            GameplayScreen play = PlayNow();
            Assert.Equal(TheCollector.game_difficulty.easy, TheCollector.CurrentDifficulty);
            Assert.Single(GameplayScreen.players);
            Assert.Equal(4, game.Get(() => Cells(play).Count));
            Player player = GameplayScreen.players[0];

            // Both inputs run in a single Do with no frame between them. D must raise VelocityX
            // and A must then lower it, each compared with the value just before that key.
            game.Do(() =>
            {
                float velocity = player.VelocityX;
                play.HandleInput(Keyboard(Keys.D));
                Assert.True(player.VelocityX > velocity);
                velocity = player.VelocityX;
                play.HandleInput(Keyboard(Keys.A));
                Assert.True(player.VelocityX < velocity);
            });

            // A red charge falls onto the empty cart.
            game.Do(() =>
            {
                // An empty cart (type 0) and a red charge (type 2) are placed at the player's
                // position, so the next frame's update finds them together and the cart takes type
                // 2.
                player.CurrentType = 0;
                Powerup charge = new Powerup();
                charge.powerupType = 2;
                charge.Scale = 1;
                charge.Origin = new Vector2(16, 16);
                charge.Position = player.Position;
                GameFixture.Field<List<Powerup>>(play, "powerups").Add(charge);
            });
            game.Frames(1);
            Assert.Equal(2, player.CurrentType);

            // Dropped at the red cell it lowers the counter and pays 25.
            game.Do(() =>
            {
                // Standing 40 to the right of the red cell's position counts as being at it. H is
                // the red key, so the cell's value rises by one, PointsRemaining rises by
                // DepositCharge_Value and the cart is emptied, all inside HandleInput.
                PowerCel red = Cells(play).Single(c => c.CurrentColor == PowerCel.collector_colors.Red);
                player.Position.X = red.Position.X + 40;
                player.CurrentType = 2;
                int filled = red.CurrentValue, points = player.PointsRemaining;
                play.HandleInput(Keyboard(Keys.H));
                Assert.Equal(filled + 1, red.CurrentValue);
                Assert.Equal(points + GameplayScreen.DepositCharge_Value, player.PointsRemaining);
                Assert.Equal(0, player.CurrentType);
            });
            // The payment sits in PointsRemaining and moves into Score over later frames until
            // PointsRemaining reaches 0. The bound subtracts CollideWithDebris_Value so that one
            // rock hitting the cart meanwhile still passes.
            int score = player.Score;
            game.Until(() => player.PointsRemaining == 0);
            Assert.True(player.Score >= score + GameplayScreen.DepositCharge_Value - GameplayScreen.CollideWithDebris_Value);
        }

        [Fact]
        public void DepositChainWrongDropAndRockScoreAsTheRulesSay()
        {
            GameplayScreen play = PlayNow();
            Player player = GameplayScreen.players[0];
            game.Do(() =>
            {
                PowerCel blue = Cells(play).Single(c => c.CurrentColor == PowerCel.collector_colors.Blue);

                // Two blue deposits in a row start a chain.
                player.lastType = -1;
                player.bonusCount = 0;
                player.Position.X = blue.Position.X + 40;
                player.CurrentType = 1;
                play.HandleInput(Keyboard(Keys.K));
                Assert.Equal(0, player.bonusCount);
                player.CurrentType = 1;
                play.HandleInput(Keyboard(Keys.K));
                Assert.Equal(1, player.bonusCount);

                // The wrong colour's key at the cell takes nothing.
                player.CurrentType = 1;
                // The cart still holds blue, so H at the blue cell must leave both the cell value
                // and the cart type unchanged.
                int value = blue.CurrentValue;
                play.HandleInput(Keyboard(Keys.H));
                Assert.Equal(value, blue.CurrentValue);
                Assert.Equal(1, player.CurrentType);

                // Dropping the charge away from the cells ends the chain, paid out instead of the
                // -15; without a chain it costs 15.
                player.Position.X = 1;
                play.HandleInput(Keyboard(Keys.K));
                Assert.Equal(0, player.CurrentType);
                Assert.Equal(0, player.bonusCount);
                int deduct = player.PointsToDeduct;
                player.CurrentType = 1;
                play.HandleInput(Keyboard(Keys.K));
                Assert.Equal(deduct + GameplayScreen.ReleaseCharge_Value, player.PointsToDeduct);
            });

            // A rock on the cart costs 250 and empties it.
            game.Do(() =>
            {
                // The cart is loaded with type 3 and PointsToDeduct is zeroed, so the later check
                // measures only this hit. The rock takes the screen's own first rock texture and
                // its colour data.
                player.CurrentType = 3;
                player.PointsToDeduct = 0;
                Debris rock = new Debris();
                rock.texture = GameFixture.Field<Texture2D>(play, "debrisTexture1");
                rock.textureData = GameFixture.Field<Color[]>(play, "debrisTextureData1");
                rock.Origin = new Vector2(64, 64);
                rock.Scale = 0.5f;
                rock.myType = 0;
                rock.Position = player.Position;
                GameFixture.Field<List<Debris>>(play, "debris").Add(rock);
            });
            game.Frames(1);
            Assert.Equal(0, player.CurrentType);
            Assert.True(player.PointsToDeduct >= GameplayScreen.CollideWithDebris_Value - 20);
        }

        /// <summary>
        /// Moving off the win menu's title saves the scores and shows the table; it is closed.
        /// </summary>
        void CloseSavedScores()
        {
            // After Down, Enter closes the score table and focus returns to the WinMenuScreen, so
            // the next Choose counts entries from there.
            game.Press(Keys.Down);
            game.Until(() => game.Focus is HiScoreMenuScreen);
            game.Press(Keys.Enter);
            game.Until(() => game.Focus is WinMenuScreen);
        }

        [Fact]
        public void WinningPaysTheBonusAndAdvanceRetryAndQuitWork()
        {
            using (game.Paid())
            {
                GameplayScreen play = PlayNow();
                Player player = GameplayScreen.players[0];
                // before totals everything the player holds or is owed. After the win, Score must
                // be at least that plus WinLevel_Value, less one rock hit.
                int before = player.Score + player.PointsRemaining - player.PointsToDeduct;
                game.WinRound();
                Assert.Equal("You Win!!!", game.Get(() => GameFixture.Field<IList<MenuEntry>>(game.Focus, "menuEntries")[0].Text));
                Assert.True(player.Score >= before + GameplayScreen.WinLevel_Value - GameplayScreen.CollideWithDebris_Value);

                // This score, taken after the first win, is both what Advance keeps and what Retry
                // later restores, since the advanced round began with it.
                int score = player.Score;
                CloseSavedScores();

                // Advance: the next difficulty, its background, the score kept.
                game.Press(Keys.Enter);
                game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
                Assert.Equal(TheCollector.game_difficulty.normal, TheCollector.CurrentDifficulty);
                Assert.Equal(score, GameplayScreen.players[0].Score);
                Assert.Equal(4, game.Get(() => Cells(play).Count(c => c.CurrentValue == 0)));
                Assert.Equal("BackgroundBack3", game.Get(() => GameFixture.Field<Texture2D>(play, "backgroundBackTexture").Name));
                Assert.Contains("GuitarBeat", TheCollector.BackgroundMusic.Name);

                // Retry: the score goes back to what it was when the round began.
                game.WinRound();
                CloseSavedScores();
                // Entry 1 is Retry. The difficulty stays normal and the score returns to its value
                // at the start of the retried round.
                game.Choose(1);
                game.Until(() => game.Focus is GameplayScreen && !TheCollector.ResetGame);
                Assert.Equal(TheCollector.game_difficulty.normal, TheCollector.CurrentDifficulty);
                Assert.Equal(score, GameplayScreen.players[0].Score);

                // Quit asks; No keeps the round as it was, Yes goes to the main menu.
                game.WinRound();
                CloseSavedScores();
                // Entry 2 is Quit and asks first. After Escape the menu still answers Enter with
                // the box, and confirming that returns to the main menu with the difficulty back
                // at easy.
                game.Choose(2);
                Assert.IsType<MessageBoxScreen>(game.Focus);
                game.Press(Keys.Escape);
                game.Until(() => game.Focus is WinMenuScreen);
                Assert.Equal(TheCollector.game_difficulty.normal, TheCollector.CurrentDifficulty);
                Assert.False(TheCollector.ResetGame);
                game.Press(Keys.Enter);
                Assert.IsType<MessageBoxScreen>(game.Focus);
                game.Press(Keys.Enter);
                game.Until(() => game.Focus is MainMenuScreen);
                Assert.Equal(TheCollector.game_difficulty.easy, TheCollector.CurrentDifficulty);
            }
        }

        [Fact]
        public void ParticlesFadeAndShrinkAsTheyAge()
        {
            // The particle systems are built off the game thread and updated directly.
            // OrderByDescending is a stable sort, so the equality holds only if the first
            // particle's alpha never rises across the 30 updates; it must also end below 128.
            ParticleSystem poof = new ParticleSystem(Vector2.Zero, ParticleSystem.particleSystemType.poof);
            List<byte> alphas = new List<byte>();
            for (int i = 0; i < 30; i++)
            {
                poof.Update();
                alphas.Add(poof.particles[0].color.A);
            }
            Assert.Equal(alphas.OrderByDescending(a => a), alphas);
            Assert.True(alphas[29] < 128);

            ParticleSystem impact = new ParticleSystem(Vector2.Zero, ParticleSystem.particleSystemType.impact_small);
            for (int i = 0; i < 20; i++)
                impact.Update();
            // After 20 updates the first small impact particle's scale must lie between 0.5 and 1.
            Assert.InRange(impact.particles[0].scale, 0.5f, 1f);
        }

        [Fact]
        public void WinningOnHardShowsTheInfoWindowWhoseContinueSavesAndGoesToTheMenu()
        {
            using (game.Paid())
            {
                PlayNow();
                // Setting hard and ResetGame together restarts the round on hard, and the Until
                // waits for that reset to finish.
                game.Do(() =>
                {
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.hard;
                    TheCollector.ResetGame = true;
                });
                game.Until(() => !TheCollector.ResetGame);
                string scores = System.IO.Path.Combine(game.SaveFolder, "SP.score");
                // If SP.score does not exist yet, File.GetLastWriteTimeUtc returns a fixed early
                // time, so any write made by Continue still compares as later.
                System.DateTime written = System.IO.File.GetLastWriteTimeUtc(scores);
                game.WinRound();
                Assert.IsType<InfoMenuScreen>(game.Focus);
                Assert.True(GameplayScreen.players[0].beat_Solo);
                game.Press(Keys.Enter);
                game.Until(() => game.Focus is MainMenuScreen);
                Assert.True(System.IO.File.GetLastWriteTimeUtc(scores) > written);
            }
        }

        [Fact]
        public void TrialAdvanceAboveEasyOpensTheSellScreen()
        {
            // Without Paid, after the easy win, entry 1 of the win menu must lead to the
            // SellScreen and leave ResetGame set.
            PlayNow();
            game.WinRound();
            game.Choose(1);
            game.Until(() => game.Focus is SellScreen);
            Assert.True(TheCollector.ResetGame);
        }

        [Fact]
        public void PauseFreezesPlayAndOffersResumeOptionsQuitAndBuy()
        {
            GameplayScreen play = PlayNow();
            // Escape opens a pause menu with four entries. The 30 frames let its transition
            // finish; after that the gameplay screen is inactive and the player does not move over
            // 10 more frames.
            game.Press(Keys.Escape);
            PauseMenuScreen pause = Assert.IsType<PauseMenuScreen>(game.Focus);
            Assert.Equal(4, game.Get(() => GameFixture.Field<IList<MenuEntry>>(pause, "menuEntries").Count));
            game.Frames(30);
            Assert.False(game.Get(() => play.IsActive));
            Vector2 position = GameplayScreen.players[0].Position;
            game.Frames(10);
            Assert.Equal(position, GameplayScreen.players[0].Position);

            // Entry 0 resumes play and clears GamePaused. Entry 1 opens options, and Escape
            // returns to the pause menu.
            game.Choose(0);
            game.Until(() => game.Focus is GameplayScreen);
            Assert.False(TheCollector.GamePaused);

            game.Press(Keys.Escape);
            game.Choose(1);
            Assert.IsType<OptionsMenuScreen>(game.Focus);
            game.Press(Keys.Escape);
            game.Until(() => game.Focus is PauseMenuScreen);

            game.Choose(2);
            Assert.IsType<SellScreen>(game.Focus);
            game.Press(Keys.Escape);

            // Leaving the SellScreen can end on either screen, so the pause menu is reopened when
            // play has the focus. Entry 2 must then ask to quit, and confirming it removes every
            // GameplayScreen.
            game.Until(() => game.Focus is GameplayScreen || game.Focus is PauseMenuScreen);
            if (game.Focus is GameplayScreen)
                game.Press(Keys.Escape);
            game.Choose(2);
            Assert.IsType<MessageBoxScreen>(game.Focus);
            game.Press(Keys.Enter);
            game.Until(() => game.Focus is MainMenuScreen);
            Assert.DoesNotContain(game.Screens.GetScreens(), s => s is GameplayScreen);
        }
    }
}
