/*
 * Popup confirmation box that draws a message centered over a dimmed view of the screens beneath
 * it, optionally followed by A/B usage lines. Callers subscribe to Accepted or Cancelled before
 * adding it to the ScreenManager. A select press raises Accepted and a cancel press raises
 * Cancelled; either one then plays a sound if sound is on and exits the box. Draw depends on the
 * gradient texture that LoadContent loads through the game's shared content manager.
 */
#region Using Statements
using System;
using System.Linq;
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
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Final text to draw, including the usage lines when requested; its measured size sets the
        /// whole layout in Draw.
        /// </summary>
        string message;
        Texture2D gradientTexture;

        #endregion

        #region Events

        /// <summary>
        /// Either event may have no subscribers; HandleInput checks each one for null before
        /// raising it.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        #endregion

        #region Initialization
        /// <summary>
        /// Constructor fills in the new message box's message and event handler.
        /// </summary>
        public MessageBoxScreen(string message) : this(message, true)
        { }

        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                // The usage text goes on separate lines, so MeasureString in Draw includes them in
                // the box height.
                this.message = message + "\n" + "A button = ok" +
                                               "\n" + "B button = cancel";
            }
            else
            {
                this.message = message;
            }

            IsPopup = true;
            // Both transitions last 0.2 seconds, and during them TransitionAlpha fades the box and
            // the text in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen. The gradient texture is quite
        /// big, so by loading it in the background loading screen (rather than
        /// loading it from the main game thread inside our Draw method) we can
        /// avoid any slowdowns while it pops onto the screen.
        /// </summary>
        public override void LoadContent()
        {
            // Uses the game's shared ContentManager, which caches the texture; this screen has no
            // UnloadContent and leaves unloading to that manager.
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("MenuGraphics/gradient");
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Handlers run before ExitScreen, so an Accepted handler can add new screens, such as
            // the main menu, before this box starts to exit.
            if (input.MenuSelect)
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);

                if (TheCollector.SoundON)
                {
                    TheCollector.Sounds.PlaySound("click_1");
                }

                ExitScreen();
            }
            else if (input.MenuCancel)
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);

               
                if (TheCollector.SoundON)
                {
                    TheCollector.Sounds.PlaySound("CancelPurchase");
                }
                ExitScreen();
            }
        }


        #endregion

        #region Draw

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            
            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = ScreenManager.Font.MeasureString(message);
            // Centers the text: e.g. a 1280x720 viewport and 400x90 text give a position of (440,
            // 315).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            int hPad = 32;
            int vPad = 16;

            // Pads 32 pixels on the left and right and 16 on the top and bottom; with the example
            // above the rectangle is (408, 299, 464, 122).
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            // Fade the popup alpha during transitions.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // A single Begin/End pair draws the gradient first and the text over it, both in the
            // transition-faded color.
            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, color);
            spriteBatch.End();
        }


        #endregion

    }
}
