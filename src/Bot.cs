/*
 * Drives one computer-controlled player one frame at a time: Update reads the player's state and
 * the lists of items, chargers and debris, picks a Bot_Decision and then acts on it. It first sets
 * movement tuning from the speed timers, then finds the owned colour whose charger has the lowest
 * charge. An empty-handed bot walks toward the nearest item of that colour, while a loaded one
 * walks toward a charger for the colour it carries. Debris within 250 units overrides that goal
 * with a dodge. A move adds to the player's horizontal velocity, and a deposit scores points,
 * changes the charger's value and empties the player's hands.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TheCollector
{
    /// <summary>
    /// One instance per AI player. It holds only the choice state between frames, and every game
    /// object is passed into Update.
    /// </summary>
    class Bot
    {
        /// <summary>
        /// Player index fixed at construction and exposed read-only through playerRef.
        /// </summary>
        private int _playerRef;

        public int playerRef
        {
            get { return _playerRef; }
        }

        public enum Bot_Decision { Move_Left, Move_Right, Wait_Here, Deposit_Powerup };

        /// <summary>
        /// Not reset at the start of Update, so when no target and no debris set a new choice, the
        /// previous frame's choice repeats.
        /// </summary>
        private Bot.Bot_Decision _BotCurrentChoice = Bot_Decision.Wait_Here;
        public Bot_Decision CurrentChoice
        {
            get { return _BotCurrentChoice; }
        }

        /// <summary>
        /// Copied from the current choice at the start of each Update, so it holds the choice made
        /// one frame earlier.
        /// </summary>
        private Bot.Bot_Decision _BotLastChoice = Bot_Decision.Wait_Here;
        public Bot_Decision LastChoice
        {
            get { return _BotLastChoice; }
        }

        public bool Active = true;

        public Bot(int player)
        {
            _playerRef = player;
        }


        /// <summary>
        /// Later steps overwrite the choice: the item chase or charger approach comes first, then
        /// the debris dodge, then the action for whatever choice is left.
        /// </summary>
        public void Update(ScreenManager ScreenManager, Player player, List<Powerup> powerups, List<PowerCel> powerCels, List<Debris> debris)
        {
            _BotLastChoice = _BotCurrentChoice;
            PowerCel selectedCel = null;

            Powerup selectedPowerup = null;
            float curDist = 10000;
            bool valueBonus = false;

            // Normal tuning is set every frame and replaced only while a speed timer runs.
            player.accel = GameplayScreen.normalMode_accel;
            player.decel = GameplayScreen.normalMode_decel;

            // Both timers running cancel each other out: both are zeroed and the player keeps
            // normal tuning.
            if (player.pSpeedUpTimer > 0 && player.pSpeedDownTimer > 0)
            {
                player.pSpeedUpTimer = 0;
                player.pSpeedDownTimer = 0;
            }
            
            if (player.pSpeedUpTimer > 0)
            {
                player.accel = GameplayScreen.fastMode_accel;
                player.decel = GameplayScreen.fastMode_decel;
            }
            if (player.pSpeedDownTimer > 0)
            {
                player.accel = GameplayScreen.slowMode_accel;
                player.decel = GameplayScreen.slowMode_decel;
            }


            // Finds the charger with the lowest CurrentValue among those whose colour the player
            // owns. Ties keep the first in the list, and values of 1000 or more are never picked.
            // For owned colours 1 and 3, with a blue charger at 4 and a green one at 2,
            // PTypeNeeded becomes 3. It stays -1 when no charger qualifies.
            int PTypeNeeded = -1;
            float curCharge = 1000;
            foreach (PowerCel pc in powerCels)
            {
                foreach (int ownedColor in player.ownedColors)
                {
                    if (CurColor2Int(pc.CurrentColor) == ownedColor)
                    {
                        if (pc.CurrentValue < curCharge)
                        {
                            PTypeNeeded = ownedColor;
                            curCharge = pc.CurrentValue;
                        }
                    }
                }
            }

            // Empty-handed: head for the nearest item of the needed colour within 10000 units.
            if (player.CurrentType == 0)
            {
                foreach (Powerup p in powerups)
                {
                    #region Powerups
                    int type = -1;
                    // Colours 1 to 4 pass through unchanged, and any other value leaves type at
                    // -1.
                    switch (PTypeNeeded)
                    {
                        case 1: type = 1; break;
                        case 4: type = 4; break;
                        case 2: type = 2; break;
                        case 3: type = 3; break;
                    }

                    if (p.powerupType == type)
                    {
                        float checkdist = Vector2.Distance(p.Position, player.Position);

                        if (checkdist < curDist)
                        {
                            selectedPowerup = p;
                            curDist = checkdist;
                        }
                    }
                    #endregion
                }

                if (selectedPowerup != null)
                {
                    // The ±8 window overrides the left and right moves, so the bot stops within 8
                    // units horizontally of the item. When no item is found, the choice stays as
                    // it was.
                    if (player.Position.X < selectedPowerup.Position.X)
                        _BotCurrentChoice = Bot_Decision.Move_Right;
                    if (player.Position.X > selectedPowerup.Position.X)
                        _BotCurrentChoice = Bot_Decision.Move_Left;
                    if (player.Position.X >= selectedPowerup.Position.X - 8 &&
                        player.Position.X <= selectedPowerup.Position.X + 8)
                        _BotCurrentChoice = Bot_Decision.Wait_Here;
                }
            }

            // Carrying something: values 1 to 4 map to a charger colour, and 12 matches every
            // charger through the check below. Other values stay on the Blue default.
            if (player.CurrentType > 0)
            {
                PowerCel.collector_colors type = PowerCel.collector_colors.Blue;
                switch (player.CurrentType)
                {
                    case 1: type = PowerCel.collector_colors.Blue; break;
                    case 2: type = PowerCel.collector_colors.Red; break;
                    case 3: type = PowerCel.collector_colors.Green; break;
                    case 4: type = PowerCel.collector_colors.Yellow; break;
                    case 12: break;
                }


                #region Collectors

                foreach (PowerCel pc in powerCels)
                {
                    // Only the first qualifying charger in list order is used, not the nearest
                    // one.
                    if (pc.CurrentColor == type || player.CurrentType == 12)
                    {
                        bool cont = true;
                        // For type 12, a charger qualifies when at least one owned colour differs
                        // from its colour. A null ownedColors keeps every charger.
                        if (player.CurrentType == 12 && player.ownedColors != null)
                        {
                            cont = false;
                            for (int i = 0; i < player.ownedColors.Length; i++)
                            {
                                if (player.ownedColors[i] != CurColor2Int(pc.CurrentColor))
                                    cont = true;
                            }
                        }
                        if (cont)
                        {
                            selectedCel = pc;

                            if (player.Position.X < pc.Position.X)
                                _BotCurrentChoice = Bot_Decision.Move_Right;
                            if (player.Position.X > pc.Position.X)
                                _BotCurrentChoice = Bot_Decision.Move_Left;

                            // Being within 80 units to the right of the charger's position,
                            // exclusive at both ends, turns the move into a deposit.
                            if (player.Position.X > pc.Position.X &&
                                player.Position.X < pc.Position.X + 80)
                                _BotCurrentChoice = Bot_Decision.Deposit_Powerup;
                            break;
                        }
                    }
                }
                #endregion
            }


            #region Debris

            // Only debris closer than 250 units counts. curDebris tracks each item's list index so
            // that the nearest one can be read back by index.
            int closestDebris = -1;
            float closest = 250;

            int curDebris = -1;

            foreach (Debris deb in debris)
            {
                curDebris++;
                float dist = Vector2.Distance(player.Position, deb.Position);

                if (dist < closest)
                {
                    closest = dist;
                    closestDebris = curDebris;
                }
            }

            if (closestDebris != -1)
            {
                // Compares the distances to points 50 units left and right of the debris and moves
                // toward the nearer point. If that would bring the player within 64 units of the
                // screen edge, it moves the other way instead. The dodge also overrides any
                // deposit for this frame.
                float lDist = Vector2.Distance(player.Position, new Vector2(debris[closestDebris].Position.X - 50, debris[closestDebris].Position.Y));
                float rDist = Vector2.Distance(player.Position, new Vector2(debris[closestDebris].Position.X + 50, debris[closestDebris].Position.Y));
                if (lDist < rDist)
                {
                    if (player.Position.X - 64 < TheCollector.fullScreen.Left)
                        _BotCurrentChoice = Bot_Decision.Move_Right;
                    else
                        _BotCurrentChoice = Bot_Decision.Move_Left;
                }
                else
                {
                    if (player.Position.X + 64 > TheCollector.fullScreen.Right)
                        _BotCurrentChoice = Bot_Decision.Move_Left;
                    else
                        _BotCurrentChoice = Bot_Decision.Move_Right;
                }
            }
            #endregion

            switch(_BotCurrentChoice)
            {
                case Bot_Decision.Move_Left:
                    // Acceleration, scaled by the frame's elapsed time, is applied only while
                    // horizontal speed is under 5, which limits how far the bot speeds itself up.
                    if (Math.Abs(player.VelocityX) < 5)
                        player.VelocityX -= player.accel * GameplayScreen.elapsedTime;
                    break;
                case Bot_Decision.Move_Right:
                    if (Math.Abs(player.VelocityX) < 5)
                        player.VelocityX += player.accel * GameplayScreen.elapsedTime;
                    break;

                case Bot_Decision.Deposit_Powerup:
                    #region Collectors

                    // A deposit needs a charger chosen in this frame; a deposit choice carried
                    // over from an earlier frame without one does nothing.
                    if (selectedCel != null)
                    {
                        // A charger already past its FilledValue earns only 5 points and never
                        // counts toward the bonus chain. Otherwise the deposit earns
                        // DepositCharge_Value and extends the chain when the last delivered type
                        // was the same.
                        if (selectedCel.CurrentValue > selectedCel.FilledValue)
                        {
                            player.PointsRemaining += 5;

                            GameplayScreen.pointNotifications.Add(new PointNotification(player.Position,
                                                                                string.Format("+{0}", 5), 64f,
                                                                                Color.LimeGreen));
                        }
                        else
                        {
                            player.PointsRemaining += GameplayScreen.DepositCharge_Value;

                            GameplayScreen.pointNotifications.Add(new PointNotification(player.Position,
                                                                                string.Format("+{0}", GameplayScreen.DepositCharge_Value), 64f,
                                                                                Color.LimeGreen));


                            if (player.lastType == player.CurrentType)
                                valueBonus = true;
                        }

                        // Type 12 adds ScrewYou_Value on top of the points above and lowers the
                        // charger by 10, while every other type raises it by 1.
                        if (player.CurrentType == 12)
                        {
                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("powerDown");
                            GameplayScreen.pointNotifications.Add(new PointNotification(player.Position,
                                 string.Format("+{0}", GameplayScreen.ScrewYou_Value), 64f,
                                 Color.LimeGreen));


                            player.PointsRemaining += GameplayScreen.ScrewYou_Value;

                            selectedCel.CurrentValue -= 10;
                        }

                        if (player.CurrentType != 12)
                        {
                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("ChargeCollector");

                            selectedCel.CurrentValue += 1;
                        }

                        // The chain sound rises with bonusCount: a count of 3 becomes 4 and plays
                        // ballHit_5, and from a count of 9 upward ballHit_10 is used. A deposit
                        // that breaks a chain of at least one calls AwardPlayerBonus.
                        if (valueBonus)
                        {
                            player.bonusCount++;

                            if (player.bonusCount < 10)
                            {
                                if (TheCollector.SoundON)
                                    TheCollector.Sounds.PlaySound("ballHit_" + (player.bonusCount + 1));
                            }
                            else
                            {
                                if (TheCollector.SoundON)
                                    TheCollector.Sounds.PlaySound("ballHit_10");
                            }
                        }
                        else if (player.bonusCount > 0)
                            GameplayScreen.AwardPlayerBonus(player);


                        // Records the delivered type for the next chain check and empties the
                        // player's hands, so the next Update goes back to chasing items.
                        player.lastType = player.CurrentType;
                        player.CurrentType = 0;
                    }

                    #endregion
                    break;

                case Bot_Decision.Wait_Here:
                    break;
            }


        }

        /// <summary>
        /// Maps charger colours to the numbering compared against ownedColors and CurrentType: Blue
        /// is 1, Red 2, Green 3, Yellow 4, and anything else is -1.
        /// </summary>
        private int CurColor2Int(PowerCel.collector_colors curColor)
        {
            int toReturn = -1;

            switch (curColor)
            {
                case PowerCel.collector_colors.Blue: toReturn = 1; break;
                case PowerCel.collector_colors.Red: toReturn = 2; break;
                case PowerCel.collector_colors.Green: toReturn = 3; break;
                case PowerCel.collector_colors.Yellow: toReturn = 4; break;
            }

            return toReturn;
        }

    }
}
