/*
 * Data holder for one falling debris sprite: its texture with a per-pixel color array, draw
 * origin, position, rotation and scale, plus a fall speed and type that both start at 1.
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
    class Debris
    {
        public Color[] textureData;
        public Texture2D texture;        
        public Vector2 Origin;
        public Vector2 Position;
        public float Rotation;
        public float Scale;
        public int fallSpeed = 1;
        public int myType = 1;
    }

   
}
