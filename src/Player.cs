/*
 * Holds one player's state as public fields that other code reads and writes. The fields cover
 * motion and drawing (position, velocity, rotation, transform, bounds), score and effect timers
 * for a round, and per-profile counts, modes tried and achievement flags. The only logic is the
 * Performance property, which clamps whatever is stored.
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
    class Player
    {
        public int bonusCount = 0;
        public float PointDTimer = 0;
        public float PointATimer = 0;
        public int PointsRemaining = 0;
        public int PointsToDeduct = 0;
        public bool WINNER = false;

        public float accl;
        /// <summary>
        /// Both values are copied from GameplayScreen's static fields when each Player is
        /// constructed, so later changes to those statics do not reach existing players.
        /// </summary>
        public float accel = GameplayScreen.normalMode_accel;
        public float decel = GameplayScreen.normalMode_decel;

        public Vector2 Origin;
        public Vector2 Position;
        public float Rotation;
        public float Scale;

        public float VelocityX;
        public float VelocityY;

        public int CurrentType;
        /// <summary>
        /// Starts at -1, so it differs from CurrentType, which starts at 0, until other code sets
        /// it.
        /// </summary>
        public int lastType = -1;
        public int MoveSpeed = 1;
        public float TotalTime;

        private float _Performance;
        public float Performance { get { return _Performance; } 
            // Every value set is clamped into 0 to 360: setting 400 stores 360, and setting -5
            // stores 0.
            set { _Performance = MathHelper.Clamp(value, 0, 360); } }
        public Matrix Transform;
        public Rectangle Rectangle;
        /// <summary>
        /// Stays null until other code assigns an array.
        /// </summary>
        public int[] ownedColors;

        public float pSpeedUpTimer;
        public float pSpeedDownTimer;
        public float pReverseTimer;
        public float pScoreDeductionTimer;
        public int Score;
        public int lastScore;

        // SIGNED IN user_options
        public bool SignedIN;
        /// <summary>
        /// These counters and flags start at zero or false, and nothing in this class changes them.
        /// </summary>
        public int Win_In_A_Row_Count;
        public int Yellow_Count;
        public int Blue_Count;
        public int Red_Count;
        public int Green_Count;
        public int Gem_Count;
        public bool tried_SinglePlayer;
        public bool tried_MultiplayerCoopChooseColors;
        public bool tried_MultiplayerCoopAllOpen;
        public bool tried_MultiplayerBattleEFT;
        public bool tried_MultiplayerBattleTeams;
        public bool beat_Solo;
        public bool beat_Coop;
        public bool beat_Battle;
        public bool Achievement_ScrewYou;
        public bool Achievement_SwitchARoo;
        public bool Achievement_Solo;
        public bool Achievement_Expert;
        public bool Achievement_TriAthelete;
        public bool Achievement_GemCollector;
        public bool Achievement_Gold;
        public bool Achievement_Saphire;
        public bool Achievement_Ruby;
        public bool Achievement_Jade;
        public bool Achievement_Explorer;
        public bool Achievement_HighRoller;

        public bool isHit = false;
    }
}
