/*
 * Shows a popup over the dimmed screen behind it, made of a window image, five fixed text lines
 * that cannot be selected, and a Continue entry. Choosing Continue or cancelling may request a
 * score save, sets WinMenuScreen.returnToMenu, and then closes the popup through the base cancel.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace TheCollector
{
    class InfoMenuScreen : MenuScreen
    {
        public InfoMenuScreen(string line1, string line2, string line3, string line4,
            string line5, ref ContentManager content)
            : base("CONGRATULATIONS!!!")
        {
            IsPopup = true;

            // Text lines start at y=140 and step down by linespacing, so line5 lands at 140 + 40*4
            // = 300.
            float posabs = 140;
            int linespacing = 40;

            MenuEntry textNumberA = new MenuEntry(line1,new Vector2(100, posabs + 0));
           
            textNumberA.Selectable = false;
            textNumberA.DropShadow = true;
            
            MenuEntry textNumberB = new MenuEntry(line2,new Vector2(100, posabs + linespacing));
            textNumberB.Selectable = false;
            textNumberB.DropShadow = true;
          
            
            MenuEntry textNumberC = new MenuEntry(line3, new Vector2(100, posabs + linespacing*2));
            textNumberC.Selectable = false;
            textNumberC.DropShadow = true;

            MenuEntry textNumberD = new MenuEntry(line4, new Vector2(100, posabs + linespacing*3));
            textNumberD.Selectable = false;
            textNumberD.DropShadow = true;
        
            
            MenuEntry textNumberE = new MenuEntry(line5, new Vector2(100, posabs +linespacing*4));
            textNumberE.Selectable = false;
            textNumberE.DropShadow = true;
            
            MenuEntry infoWin = new MenuEntry(new Vector2(0,0),content.Load<Texture2D>("InfoWindow"));
            infoWin.Selectable = false;

            MenuEntry continueButton = new MenuEntry("Continue...", new Vector2(610, 350));
            continueButton.DropShadow = true;
            // Continue is wired to the cancel path, so selecting it and cancelling end the popup
            // the same way.
            continueButton.Selected += OnCancel;

            MenuEntries.Add(infoWin);
            MenuEntries.Add(textNumberA);
            MenuEntries.Add(textNumberB);
            MenuEntries.Add(textNumberC);
            MenuEntries.Add(textNumberD);
            MenuEntries.Add(textNumberE);
            MenuEntries.Add(continueButton);
        }

        public override void Draw(GameTime gameTime)
        {
            // The backdrop is darkened to two-thirds of the transition alpha, for example 255
            // becomes 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            base.Draw(gameTime);

        }

        protected override void OnCancel()
        {
            // A score save is requested only when the first controlling player can save, while the
            // return-to-menu flag is set either way before the base cancel runs.
            if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                {
                TheCollector.ScoreSaveRequested = true;
                }
            WinMenuScreen.returnToMenu = true;
            base.OnCancel();
        }
    }
}
