/*
 * Shows a full-screen help image as a menu screen that closes when its single blank entry is
 * selected, on cancel, or when an optional countdown in seconds runs out. LoadContent must run
 * before Draw, because it loads the texture whose name was passed to the constructor.
 * PointNotification is floating text that rises from its start point until it has moved its travel
 * distance, then stops updating and drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TheCollector{
    class HelpScreen : MenuScreen
    {
        ContentManager content;
        float _menuDuration = -1;
        Texture2D backgroundTexture;
        string _contentName = "";
       

        public HelpScreen(float duration, string textureName)
            : base(""){

            TheCollector.SetPresence(Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.MenusGeneral);
    
            _contentName = textureName;
            _menuDuration = duration;

         
            // The one empty entry gives the menu something to select, so the select input closes
            // the screen through blankEntrySelected.
            MenuEntry bg = new MenuEntry("");
            bg.Selected += blankEntrySelected;
            MenuEntries.Add(bg);

        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent(){
            // The manager is created only once; UnloadContent releases every asset loaded through
            // it, including the background texture.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
            backgroundTexture = content.Load<Texture2D>(_contentName);
          
        }

        /// <summary>
        /// Unload graphics content used by the screen.
        /// </summary>
        public override void UnloadContent(){
            content.Unload();
        }

        /// <summary>
        /// Updates the screen and exits it once its duration has run out.
        /// </summary>

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                               bool coveredByOtherScreen)
        {
            double elapsedTotalMilli = gameTime.ElapsedGameTime.TotalMilliseconds;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            // Milliseconds are turned into seconds, so a 16 ms frame takes 0.016 off the duration
            // and a 5-second screen lasts about 312 such frames.
            if (_menuDuration > 0)
            {
                _menuDuration -= (float)(1f / 1000 * elapsedTotalMilli);
            }
            // A duration of -1 means no timer, so the screen stays until input closes it. Any
            // other value at or below zero, including 0 passed to the constructor, exits on the
            // first update.
            if (_menuDuration != -1 && _menuDuration <= 0)
            {
                ExitScreen();
            }

        }


        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // The screens beneath are darkened to two thirds of the current transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            
            // The white tint leaves the image's colours unchanged, while its alpha follows the
            // transition so the image fades in and out.
            Color c = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
            
            spriteBatch.Begin();
            spriteBatch.Draw(this.backgroundTexture, TheCollector.fullScreen, c);
            spriteBatch.End();
            
        }

        #region Handle Input

        protected override void OnCancel()
        {
            ExitScreen();
        }

        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {

            ScreenManager.Game.Exit();

        }
        void blankEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
        }
        #endregion
    }
    public class PointNotification
    {
        public Vector2 startPosition = new Vector2();
        public Vector2 Position = new Vector2();
        public string text = "";
        public float travelDistance = 64f;
        public float speed = 0.1f;
        public bool active = true;
        public Color color = Color.LimeGreen;

        public PointNotification(Vector2 startLocation, string Text, float distance,Color drawColor)
        {
            startPosition = startLocation;
            Position = startLocation;
            text = Text;
            travelDistance = distance;
            color = drawColor;
        }
        
        public void Update(float elapsedTime){
            if (!active)
                return;
            
            // The distance is measured from the start point, and only Y decreases. With speed 0.1
            // and an elapsedTime of 16, the text rises 1.6 pixels per update, so it covers 64 in
            // 40 updates.
            if (Vector2.Distance(startPosition, Position) < travelDistance)
                Position.Y -= speed * elapsedTime;
            else
                active = false;
        }

        public void Draw(SpriteBatch spriteBatch){
            
            if(!active)
                return;
            
            // The black copy is drawn first, 2 pixels down and right, so it acts as a drop shadow
            // under the coloured text.
            spriteBatch.DrawString(GameplayScreen.gameFont_small, text, Position+new Vector2(2,2),Color.Black);
            spriteBatch.DrawString(GameplayScreen.gameFont_small, text, Position,color);
        }

    }
}
