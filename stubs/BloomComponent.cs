/*
 * Stand-in for the bloom post-process. The real glow needs compiled shaders, which can't be
 * built here, so this component keeps the preset the game sets and draws nothing.
 */
using Microsoft.Xna.Framework;

namespace TheCollector
{
    public class BloomComponent : DrawableGameComponent
    {
        public BloomComponent(Game game)
            : base(game)
        {
            Settings = BloomSettings.PresetSettings[0];
        }

        public BloomSettings Settings { get; set; }
    }

    public class BloomSettings
    {
        public BloomSettings(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The six presets the game picks from by index.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings("Default"),
            new BloomSettings("Soft"),
            new BloomSettings("Desaturated"),
            new BloomSettings("Saturated"),
            new BloomSettings("Blurry"),
            new BloomSettings("Subtle"),
        };
    }
}
