using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TheCollector.Tests
{
    /// <summary>
    /// One game for the whole run, as Program starts it, on a thread of its own (the window's
    /// graphics context belongs to the thread that made it). Tests step it frame by frame and feed
    /// the screen that has the focus a built InputState. Saves go to a temporary folder.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;

        public TheCollector Game { get; private set; }
        public ScreenManager Screens { get; private set; }
        public string SaveFolder { get; private set; }

        public GameFixture()
        {
            string home = Path.Combine(Path.GetTempPath(), "collector-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            SaveFolder = Path.Combine(home, "SavedGames", "TheCollector");

            thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            Do(() =>
            {
                Game = new TheCollector();
                Screens = Game.Components.OfType<ScreenManager>().Single();
            });
        }

        /// <summary>
        /// Runs the action on the game's thread and waits for it.
        /// </summary>
        public void Do(Action action)
        {
            if (Thread.CurrentThread == thread)
            {
                action();
                return;
            }
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                if (!done.Wait(TimeSpan.FromMinutes(2)))
                    throw new TimeoutException("the game thread did not answer");
            }
            if (error != null)
                throw new Exception("on the game thread", error);
        }

        public T Get<T>(Func<T> func)
        {
            T result = default(T);
            Do(() => result = func());
            return result;
        }

        /// <summary>
        /// Runs whole frames, one update and one draw each, a sixtieth of a second apart.
        /// </summary>
        public void Frames(int count)
        {
            Do(() =>
            {
                for (int i = 0; i < count; i++)
                {
                    Game.ResetElapsedTime();
                    Game.RunOneFrame();
                }
            });
        }

        /// <summary>
        /// Runs frames until the condition holds; fails after the limit.
        /// </summary>
        public void Until(Func<bool> condition, int limit = 600)
        {
            for (int i = 0; i < limit; i++)
            {
                if (Get(condition))
                    return;
                Frames(1);
            }
            Assert.Fail("the game never reached the expected state; screens: " + Get(() => string.Join(", ",
                Screens.GetScreens().Select(s => s.GetType().Name + " " + s.ScreenState + (s.IsExiting ? " exiting" : "")))));
        }

        /// <summary>
        /// The screen that gets the input: the top one that is coming on or active.
        /// </summary>
        public GameScreen Focus
        {
            get
            {
                return Get(() => Screens.GetScreens().Reverse().FirstOrDefault(s =>
                    !s.IsExiting && (s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active)));
            }
        }

        /// <summary>
        /// The screen with the focus sees the keys pressed on the controlling keyboard this
        /// frame; then a frame runs.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Do(() =>
            {
                InputState input = new InputState();
                input.CurrentKeyboardStates[(int)TheCollector.controllingPlayer[0]] = new KeyboardState(keys);
                Focus.HandleInput(input);
            });
            Frames(1);
        }

        /// <summary>
        /// Brings the game to the main menu: through the startup the first time, afterwards as
        /// the pause menu's Quit does.
        /// </summary>
        public void MainMenu()
        {
            if (!Get(() => TheCollector.mainMenuShown))
            {
                Until(() => Focus is StartupScreen);
                Press(Keys.Enter);
            }
            else
            {
                // A frame first, so that every screen knows which one has the focus.
                Frames(1);
                Do(() => LoadingScreen.Load(Screens, false, new BackgroundScreen(), new MainMenuScreen()));
            }
            Until(() => Focus is MainMenuScreen && Focus.ScreenState == ScreenState.Active);
        }

        /// <summary>
        /// Moves down the menu on top to the entry and selects it.
        /// </summary>
        public void Choose(int entry)
        {
            for (int i = 0; i < entry; i++)
                Press(Keys.Down);
            Press(Keys.Enter);
        }

        /// <summary>
        /// The purchase stand-in answers paid until the result is disposed.
        /// </summary>
        public IDisposable Paid()
        {
            Guide.SimulateTrialMode = false;
            return new Trial();
        }

        sealed class Trial : IDisposable
        {
            public void Dispose()
            {
                Guide.SimulateTrialMode = true;
            }
        }

        /// <summary>
        /// Fills every cell of the round in play; the win menu (and on hard the info window)
        /// follows.
        /// </summary>
        public void WinRound()
        {
            Do(() =>
            {
                foreach (PowerCel cell in Field<List<PowerCel>>(Top<GameplayScreen>(), "powerCels"))
                    cell.CurrentValue = cell.FilledValue;
            });
            Until(() => Focus is WinMenuScreen || Focus is InfoMenuScreen, 900);
            Frames(1);
        }

        public T Top<T>() where T : GameScreen
        {
            return Get(() => Screens.GetScreens().OfType<T>().Last());
        }

        /// <summary>
        /// Reads a private field of the game's own code.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
        }

        public void Dispose()
        {
            Do(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
