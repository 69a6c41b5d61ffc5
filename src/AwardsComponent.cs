/*
 * Game component that holds the game's awards and shows each one as it is unlocked: the medal
 * and the award's name appear at the bottom of the screen for a few seconds, one award after
 * another, and AwardUnlocked announces the award. An award is unlocked and announced only once.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace TheCollector
{
    public class AwardsComponent : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// Seconds an unlocked award stays on screen.
        /// </summary>
        const float showTime = 4f;

        List<Award> awards = new List<Award>();
        List<Award> unlockedAwards = new List<Award>();
        /// <summary>
        /// Unlocked awards waiting to be shown; the first one is on screen.
        /// </summary>
        Queue<Award> shownAwards = new Queue<Award>();
        float shownTime = 0;

        SpriteBatch spriteBatch;
        SpriteFont font;

        #endregion

        #region Properties and Events

        public List<Award> Awards
        {
            get { return awards; }
        }

        public event EventHandler<AwardUnlockedEventArgs> AwardUnlocked;

        #endregion

        public AwardsComponent(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("MenuGraphics/gamefont_small");
        }

        /// <summary>
        /// Unlocks the award, shows it and announces it; an award already unlocked is left alone.
        /// </summary>
        public void UnlockAward(Award award)
        {
            if (unlockedAwards.Contains(award))
                return;

            unlockedAwards.Add(award);
            award.LoadTexture(Game.Content);
            shownAwards.Enqueue(award);

            if (AwardUnlocked != null)
            {
                AwardUnlocked(this, new AwardUnlockedEventArgs(award));
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (shownAwards.Count > 0)
            {
                shownTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (shownTime >= showTime)
                {
                    shownAwards.Dequeue();
                    shownTime = 0;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (shownAwards.Count == 0)
                return;

            Award award = shownAwards.Peek();
            Rectangle area = TheCollector.fullScreen;
            string text = "Award unlocked: " + award.Name;
            Vector2 textSize = font.MeasureString(text);
            int width = award.Texture.Width + 10 + (int)textSize.X;
            Vector2 position = new Vector2(area.Center.X - width / 2, area.Bottom - award.Texture.Height - 20);

            spriteBatch.Begin();
            spriteBatch.Draw(award.Texture, position, Color.White);
            position.X += award.Texture.Width + 10;
            position.Y += (award.Texture.Height - textSize.Y) / 2;
            spriteBatch.DrawString(font, text, position + Vector2.One, Color.Black);
            spriteBatch.DrawString(font, text, position, Color.Yellow);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
