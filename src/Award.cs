/*
 * Describes one achievement: a unique name, the content asset name of its medal image, and the
 * loaded medal texture. Texture stays null until LoadTexture is called with a ContentManager, so
 * TextureAssetName must be set first.
 */
#region Using Statements
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System.Xml.Serialization;
#endregion

namespace TheCollector
{
    /// <summary>
    /// Holds information for a single achievement.
    /// </summary>
    public class Award
    {
        #region Properties

        /// <summary>
        /// The (truly unique) name of the award.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The texture for the achievement medal.
        /// </summary>
        public string TextureAssetName
        {
            get;
            set;
        }

        public Texture2D Texture
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the medal texture.
        /// </summary>
        public void LoadTexture(ContentManager content)
        {
            // This is the only place Texture is assigned, since its setter is private; calling it
            // again replaces the texture with whatever the given content manager returns.
            this.Texture = content.Load<Texture2D>(TextureAssetName);
        }

        #endregion
    }
}
