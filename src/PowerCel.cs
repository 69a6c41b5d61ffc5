/*
 * Data for one power cell: position, home position, draw origin, a color from collector_colors, a
 * moveLeft flag, and current and filled values that the setters clamp to 0 through 999.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace TheCollector
{
    class PowerCel
    {
        #region Enums
        public enum collector_colors { Blue, Yellow, Red, Green };

        #endregion

        private int _currentValue;
        /// <summary>
        /// Starts at 10 until it is assigned.
        /// </summary>
        private int _filledValue = 10;
        private collector_colors _currentColor;        

        public int CurrentValue
        {
            get { return _currentValue; }

            // Clamps through a float; e.g. setting 1200 stores 999 and setting -5 stores 0.
            set { _currentValue = (int)MathHelper.Clamp(value, 0, 999); }
        }
        public collector_colors CurrentColor
        {
            get { return _currentColor; }
            set { _currentColor = value; }
        }

        public int FilledValue
        {
            get { return _filledValue; }

            set { _filledValue = (int)MathHelper.Clamp(value, 0, 999); }
        }

        public Vector2 Origin;
        public Vector2 Position;

        public Vector2 homePosition;

        public bool moveLeft = false;
    }
}
