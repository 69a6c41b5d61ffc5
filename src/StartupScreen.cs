/*
 * Startup info popup that draws a full-screen info window over the darkened screen and waits for
 * any gamepad to hold Start or A. The first such pad is moved into slot 0 of
 * TheCollector.controllingPlayer. If no gamer is signed in on that pad, the sign-in guide opens.
 * The single blank entry is routed to OnCancel, which sets saveNoteDone before the normal cancel
 * handling, and AllowCancel is set to false.
 */
#region Using Statements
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
    /// Popup info screen shown at startup.
    /// </summary>
    class StartupScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// ContentManager owned by this screen, so UnloadContent releases only the InfoWindow
        /// texture loaded here.
        /// </summary>
        ContentManager content;        

        Texture2D backgroundTexture;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public StartupScreen(): base("")
        {
            IsPopup = true;
            
            // Create our menu entries.
            MenuEntry startGameMenuEntry = new MenuEntry("",new Vector2(610.0f,350f));

            startGameMenuEntry.DropShadow = true; 

            // Hook up menu event handlers.
            startGameMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(startGameMenuEntry);

            AllowCancel = false;

                        
        }
               
        public override void LoadContent()
        {
            // Reuses the existing manager if LoadContent runs again on the same instance.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            backgroundTexture = content.Load<Texture2D>("InfoWindow");
        }


        /// <summary>
        /// Unload graphics content used by the game screen.
        /// </summary>
        public override void UnloadContent()
        {
                content.Unload();        
        }

        #endregion

        public override void Draw(GameTime gameTime)
        {
            // base.Draw runs before the fade and the window texture, so whatever it draws ends up
            // beneath them.
            base.Draw(gameTime);

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(backgroundTexture, TheCollector.fullScreen, color);                       

            
            spriteBatch.End();
        }

        protected override void OnCancel()
        {
            // The flag is set before base.OnCancel runs, so it is already true when the popup
            // starts to close.
            TheCollector.saveNoteDone = true;
            base.OnCancel();
        }

        public override void HandleInput(InputState input)
        {

            PlayerIndex playerIndex = PlayerIndex.One;            
            
            bool foundValidInput = false;            
            // Reads the current held state, not a new press, on pads One through Four; the first
            // pad holding Start or A wins and the scan stops.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                GamePadButtons buttons = input.CurrentGamePadStates[(int)i].Buttons;

                if (buttons.Start == ButtonState.Pressed || input.CurrentGamePadStates[(int)i].Buttons.A == ButtonState.Pressed)
                {
                    foundValidInput = true;

                    playerIndex = i;
                    break;
                }
               

            }
            if (foundValidInput)
            { 
                // Swaps the pressed pad into slot 0 and puts the pad from slot 0 where that pad
                // was; e.g. [One, Two, Three, Four] with pad Three pressed becomes [Three, Two,
                // One, Four].
                for (int i = 0; i < 4; i++)
                {
                    if (TheCollector.controllingPlayer[i] == playerIndex)
                    {                                    
                        TheCollector.controllingPlayer[i] = TheCollector.controllingPlayer[0];
                        TheCollector.controllingPlayer[0] = playerIndex;
                        break;
                    }
					                   
                }
                // A null gamer means nobody is signed in on the controlling pad, so a one-pane
                // sign-in guide that is not online-only is opened.
                SignedInGamer myGamer = Gamer.SignedInGamers[TheCollector.controllingPlayer[0]]; //alert a signIn for this gamer.

                if (myGamer == null)
                    Guide.ShowSignIn(1, false);

            }

            // Base input handling runs on every call, whether or not a pad was found.
            base.HandleInput(input);
        }
    }
}
