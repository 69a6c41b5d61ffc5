/*
 * Holds one falling powerup as public fields. Each new instance starts with fallSpeed 1 and
 * powerupType 1, and its position, origin, rotation and scale stay zero until set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TheCollector
{
    class Powerup
    {
        public int fallSpeed = 1;
        public int powerupType = 1;

        public Vector2 Origin;
        public Vector2 Position;
        public float Rotation;
        public float Scale;
    }
}
