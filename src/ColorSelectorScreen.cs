/*
 * Runs the pre-match lobby where up to four seats join and claim collector colours before gameplay
 * starts. Four boolean flags hold the shared colour pool. The colours each seat has chosen live in
 * the static TheCollector.p1Colors to p4Colors arrays, as the integer codes returned by
 * CurColor2Int. HandleInput joins seats, moves player 1's cursor over the four seat panels and the
 * Play button, and takes colour picks; on Play it draws random colours for CPU seats and then
 * loads GameplayScreen. Update recounts joined seats, trims second colours once three or more
 * seats are in, and decides whether Play is offered; Draw renders all of that state. In all-open
 * co-op, every joined seat gets all four codes and the pool stays empty.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace TheCollector
{
    /// <summary>
    /// A MenuScreen with only two menu entries, a blank one and Back; nearly all behaviour lives in
    /// its own Update, Draw and HandleInput overrides. Lobby state is split between instance fields
    /// (pool, join flags, CPU flags, cursor) and TheCollector's static colour arrays. Because those
    /// arrays are static, they outlive this screen instance, and they are cleared only when
    /// LoadContent runs outside all-open mode.
    /// </summary>
    class ColorSelectorScreen : MenuScreen
    {
        /// <summary>
        /// Owned by this screen. It is created on the first LoadContent and emptied by
        /// UnloadContent, so every texture and the status font below share its lifetime.
        /// </summary>
        ContentManager content;
        Texture2D backgroundTexture;
        Texture2D pressAtoJoinTexture;
        /// <summary>
        /// The four face-button fields hold colour swatches, not button art. xButton is loaded from
        /// the Blue asset, yButton from Yellow, aButton from Green and bButton from Red. This
        /// matches the input mapping in HandleInput, where X picks blue, Y yellow, A green and B
        /// red, so each swatch shows the colour its button selects.
        /// </summary>
        Texture2D xButton;
        Texture2D yButton;
        Texture2D aButton;
        Texture2D bButton;
        Texture2D playNowButton;
        /// <summary>
        /// Grey overlay drawn across a whole 70×82 colour column once that colour has left the
        /// pool.
        /// </summary>
        Texture2D colorNotAvailableTexture;
        /// <summary>
        /// Overlay drawn over a joined seat's panel while that seat is flagged as CPU.
        /// </summary>
        Texture2D cpuControlled;
        /// <summary>
        /// Frame drawn around the panel under player 1's cursor, scaled about its centre so it can
        /// pulse.
        /// </summary>
        Texture2D playerSelector;

        /// <summary>
        /// Shared colour pool, where true means no seat currently holds that colour. Every pick and
        /// every CPU draw sets a flag false. In the code shown, only the trim in Update sets one
        /// back to true. In all-open mode LoadContent clears all four, so no pick branch can
        /// succeed.
        /// </summary>
        bool redAvailable = true;
        bool blueAvailable = true;

        bool greenAvailable = true;
        bool yellowAvailable = true;

        /// <summary>
        /// Seat join flags, matching the panel grid: p1 top-left, p2 top-right, p3 bottom-left, p4
        /// bottom-right. p1Joined is never cleared here. p2 to p4 can be unjoined with player 1's
        /// B, but only while they are flagged CPU.
        /// </summary>
        bool p1Joined;
        bool p2Joined;
        bool p3Joined;
        bool p4Joined;

        /// <summary>
        /// Overwritten at the end of every HandleInput from whether gamepads 2 to 4 are connected.
        /// A seat joined through player 1's cursor with no pad behind it therefore counts as CPU.
        /// Seat 1 has no flag and is never treated as CPU in this class.
        /// </summary>
        bool p2CPU;
        bool p3CPU;
        bool p4CPU;

        /// <summary>
        /// Set by Update. It is true once two or more seats have joined, seat 1 holds a colour, and
        /// every other non-CPU seat holds one too. It gates both the drawing of the Play button and
        /// the cursor's move onto it.
        /// </summary>
        bool gameReady;

        /// <summary>
        /// Joined-seat count, rebuilt from zero on every Update. HandleInput reads this last
        /// computed value to refuse a second colour once three or more seats are in. Joins made
        /// earlier in the same HandleInput call are not yet reflected in it.
        /// </summary>
        int numPlayers;
        /// <summary>
        /// Cursor driven by player 1: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right panel,
        /// 4 the Play button. Navigation only runs after player 1 has joined, so the cursor stays
        /// at 0 until then. That guarantees the first A press on controller 1 always joins seat 1.
        /// </summary>
        int curPlayer;

        /// <summary>
        /// True only when the coop type is all-open and the multiplayer type is co-op. It is
        /// decided in LoadContent. When set, each joiner receives all four colour codes, the pool
        /// is emptied, per-seat swatches are hidden and no CPU colours are drawn on Play.
        /// </summary>
        bool inAllOpen;

        /// <summary>
        /// Small font for the status text. It is loaded through this screen's own ContentManager
        /// rather than taken from ScreenManager.Font.
        /// </summary>
        SpriteFont ArialFont;

      
        /// <summary>
        /// Passes an empty title to MenuScreen and registers a blank entry plus a Back entry. The
        /// blank entry's handler does nothing, and Back exits the screen.
        /// </summary>
        public ColorSelectorScreen(): base("")
        {
            // Sets presence through TheCollector, using a mode cast directly from an integer.
            TheCollector.SetPresence((GamerPresenceMode)42);


            // The empty entry occupies the first slot of MenuEntries, so Back sits in second
            // place.
            MenuEntry blank = new MenuEntry("");

            MenuEntry back = new MenuEntry("Back");

            // Handlers are attached before the entries are added, so both entries are wired by the
            // time MenuEntries holds them.
            blank.Selected += blankEntrySelected;
            back.Selected += backEntrySelected;

            MenuEntries.Add(blank);
            MenuEntries.Add(back);
        }

        /// <summary>
        /// Loads the art, then decides the mode and resets the pool. The order inside matters:
        /// inAllOpen must be set before the availability branch reads it. Otherwise all-open would
        /// fall into the else branch and null every seat's colours.
        /// </summary>
        public override void LoadContent()
        {
            // Creates the manager only on the first load, rooted at the Content folder and built
            // from the game's service provider; later calls reuse it.
            if (content == null)
            {

                content = new ContentManager(ScreenManager.Game.Services, "Content");

            }

            
            // Asset paths are relative to the Content root given above; all art for this screen
            // sits under ColorSelectorMenu.
            backgroundTexture = content.Load<Texture2D>("ColorSelectorMenu/background");
            pressAtoJoinTexture = content.Load<Texture2D>("ColorSelectorMenu/PressToJoin");
            xButton = content.Load<Texture2D>("ColorSelectorMenu/Blue");
            yButton = content.Load<Texture2D>("ColorSelectorMenu/Yellow");
            aButton = content.Load<Texture2D>("ColorSelectorMenu/Green");
            bButton = content.Load<Texture2D>("ColorSelectorMenu/Red");
            playNowButton = content.Load<Texture2D>("ColorSelectorMenu/PlayNowButton");
            colorNotAvailableTexture = content.Load<Texture2D>("ColorSelectorMenu/ColorNotAvailable");
            cpuControlled = content.Load<Texture2D>("ColorSelectorMenu/CpuControlled");
            playerSelector = content.Load<Texture2D>("ColorSelectorMenu/PlayerSelector");

            //Check if All OPEN is on
            if (TheCollector.CurrentCoopType == TheCollector.multiplayermode_AllOpen && TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
            {
                // Both conditions must hold. An all-open coop type under any other multiplayer
                // type leaves this false, and the normal one-or-two-colour pick rules apply.
                inAllOpen = true;
            }

            //set availability
            if (inAllOpen)
            {
                // With every colour marked taken, the availability test at the top of each pick
                // branch in HandleInput fails, so colour presses do nothing. Seats get their
                // colours from the all-four array set on joining instead, and Draw greys out all
                // four columns.
                redAvailable = false;
                greenAvailable = false;
                blueAvailable = false;
                yellowAvailable = false;
            }
            else
            {
                // The static arrays may still hold values set earlier, so they are reset. Null is
                // what Update, Draw and HandleInput all read as "no colour chosen yet". In
                // all-open they are not cleared here, because each join overwrites its seat's
                // array with all four codes.
                TheCollector.p1Colors = null;
                TheCollector.p2Colors = null;
                TheCollector.p3Colors = null;
                TheCollector.p4Colors = null;
            }

            // The status font is loaded last, after the mode decision; nothing above depends on
            // it.
            ArialFont = content.Load<SpriteFont>("MenuGraphics/gamefont_small");

        }


        /// <summary>
        /// Releases everything loaded through the screen's manager, including the status font.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

            /// <summary>
            /// Allows the screen to run logic, such as updating the transition position.
            /// Unlike HandleInput, this method is called regardless of whether the screen
            /// is active, hidden, or in the middle of a transition.
            /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                           bool coveredByOtherScreen)
        {
            

           
            // Recounted from the four join flags on every call, so cancelling a CPU seat lowers
            // the count at once. For example, seats 1 and 3 joined gives 2. The trim below and the
            // readiness check both use this fresh value.
            numPlayers = 0;

            if (p1Joined)
            {
                numPlayers++;
            }

            if (p2Joined)
            {
                numPlayers++;
            }

            if (p3Joined)
            {
                numPlayers++;
            }

            if (p4Joined)
            {
                numPlayers++;
            }


            // Once three or more seats are joined each seat may keep only one colour. This trims
            // every player back to their first pick and returns the dropped colour to the pool. In
            // all-open mode it is skipped because there every seat holds all four codes.
            if (numPlayers >2 && !inAllOpen)
            {
                //Remove 2nd selection for player1
                if (TheCollector.p1Colors != null)
                {
                    // Only a two-colour array is touched; a null array or a single pick passes
                    // through unchanged.
                    if (TheCollector.p1Colors.Length == 2)
                    {
                        // Worked case: p1Colors is {2, 1} (red picked first, then blue). It
                        // becomes {2}, and because 1 is blue's code, blueAvailable turns true so
                        // another seat can take blue.
                        int curColor = TheCollector.p1Colors[1];
                        int firstColor = TheCollector.p1Colors[0];

                        // A new one-element array replaces the old one rather than resizing it.
                        // The saved first code is copied across, so the seat keeps its original
                        // colour.
                        TheCollector.p1Colors = new int[1];

                        TheCollector.p1Colors[0] = firstColor;

                        // The dropped code is compared against each colour's code to return that
                        // colour to the pool. A code matching none of the four is simply
                        // discarded.
                        if (curColor == CurColor2Int(PowerCel.collector_colors.Blue))
                        {
                            blueAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Red))
                        {
                            redAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Yellow))
                        {
                            yellowAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Green))
                        {
                            greenAvailable = true;
                        }
                    }
                }
                //Remove 2nd selection for player2
                if (TheCollector.p2Colors != null)
                {
                    // Same trim for seat 2. Its second pick goes back to the pool in the same way,
                    // so two seats trimmed in one call can free two colours.
                    if (TheCollector.p2Colors.Length == 2)
                    {
                        int curColor = TheCollector.p2Colors[1];
                        int firstColor = TheCollector.p2Colors[0];

                        TheCollector.p2Colors = new int[1];

                        TheCollector.p2Colors[0] = firstColor;

                        if (curColor == CurColor2Int(PowerCel.collector_colors.Blue))
                        {
                            blueAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Red))
                        {
                            redAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Yellow))
                        {
                            yellowAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Green))
                        {
                            greenAvailable = true;
                        }
                    }
                }
                //Remove 2nd selection for player3
                if (TheCollector.p3Colors != null)
                {
                    // Same trim for seat 3. A seat can only hold two colours if it picked them
                    // while fewer than three seats had joined.
                    if (TheCollector.p3Colors.Length == 2)
                    {
                        int curColor = TheCollector.p3Colors[1];
                        int firstColor = TheCollector.p3Colors[0];

                        TheCollector.p3Colors = new int[1];

                        TheCollector.p3Colors[0] = firstColor;

                        if (curColor == CurColor2Int(PowerCel.collector_colors.Blue))
                        {
                            blueAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Red))
                        {
                            redAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Yellow))
                        {
                            yellowAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Green))
                        {
                            greenAvailable = true;
                        }
                    }
                }
                //Remove 2nd selection for player4
                if (TheCollector.p4Colors != null)
                {
                    // Same trim for seat 4, completing the pass over every seat in a single
                    // Update.
                    if (TheCollector.p4Colors.Length == 2)
                    {
                        int curColor = TheCollector.p4Colors[1];
                        int firstColor = TheCollector.p4Colors[0];

                        TheCollector.p4Colors = new int[1];

                        TheCollector.p4Colors[0] = firstColor;

                        if (curColor == CurColor2Int(PowerCel.collector_colors.Blue))
                        {
                            blueAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Red))
                        {
                            redAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Yellow))
                        {
                            yellowAvailable = true;
                        }
                        else if (curColor == CurColor2Int(PowerCel.collector_colors.Green))
                        {
                            greenAvailable = true;
                        }
                    }
                }
            }

            // The game is ready only with at least two joined seats. Player 1 must hold a colour.
            // Every joined seat not flagged as CPU must also hold one. CPU seats are exempt because
            // their colours are drawn at random when Play is pressed.
            if (numPlayers > 1)
            {
                // Assumed ready, then each rule below can veto it. The checks are independent, so
                // their order does not matter. Example: seat 1 holds {2} and seat 2 has joined as
                // a CPU with a null array. numPlayers is 2 and no veto fires, so Play becomes
                // available.
                gameReady = true;
                if (TheCollector.p1Colors == null)
                {
                    gameReady = false;
                }
                // A human seat 2 with no colour blocks the start; the same seat flagged CPU does
                // not, because its colour is drawn on Play.
                if (p2Joined && !p2CPU && TheCollector.p2Colors == null)
                {
                    gameReady = false;
                }
                if (p3Joined && !p3CPU && TheCollector.p3Colors == null)
                {
                    gameReady = false;
                }
                if (p4Joined && !p4CPU && TheCollector.p4Colors == null)
                {
                    gameReady = false;
                }
                
                
            }
            else
            {
                // A single joined seat can never start, even after choosing colours.
                gameReady = false;
            }


            // The base update runs last and advances the screen transition, whatever the lobby
            // state.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            //Get the time.
            double time = gameTime.TotalGameTime.TotalSeconds;

            // Sine of six times elapsed seconds, shifted up by one. pulsate therefore runs from 0
            // to 2 with a period of 2π/6, about 1.05 seconds, and never goes negative. Every
            // pulsing scale below is derived from it.
            float pulsate = (float)Math.Sin(time * 6) + 1;


            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darkens what lies behind this screen by two thirds of the transition alpha before
            // the lobby is drawn on top.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Shared tint, white with the transition alpha, so most of the lobby fades in and out
            // with the screen. The static Play button is the one draw that uses opaque white
            // instead.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            // Draw the menu title.
            SpriteFont font = ScreenManager.Font;

            Vector2 titlePosition = new Vector2(100, 150);
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.X -= transitionOffset * 256;
            else
                titlePosition.X -= transitionOffset * 512;


            // One default batch covers the whole frame and is closed by the End at the bottom.
            spriteBatch.Begin();


            // The full-screen background goes first. The seat panels then sit on a two-by-two grid
            // of 260×234 rectangles at (4,4), (268,4), (4,242) and (268,242). Each unjoined seat
            // shows the press-to-join art in its cell.
            spriteBatch.Draw(backgroundTexture, TheCollector.fullScreen, color);

            //Player1
            if(!p1Joined)
            spriteBatch.Draw(pressAtoJoinTexture, new Rectangle(4, 4, 260, 234), color);

            //Player2
            if(!p2Joined)
            spriteBatch.Draw(pressAtoJoinTexture, new Rectangle(268, 4, 260, 234), color);

            //Player3
            if(!p3Joined)
            spriteBatch.Draw(pressAtoJoinTexture, new Rectangle(4, 242, 260, 234), color);

            //Player4
            if(!p4Joined)
            spriteBatch.Draw(pressAtoJoinTexture, new Rectangle(268, 242, 260, 234), color);

            // The CPU overlay covers a joined seat flagged CPU; seat 1 has no such case. An
            // unjoined seat shows the join art instead, whatever its CPU flag.
            if (p2Joined && p2CPU)
            {
                spriteBatch.Draw(cpuControlled, new Rectangle(268, 4, 260, 234), color);
            }
            if (p3Joined && p3CPU)
            {
                spriteBatch.Draw(cpuControlled, new Rectangle(4, 242, 260, 234), color);
            }
            if (p4Joined && p4CPU)
            {
                spriteBatch.Draw(cpuControlled, new Rectangle(268, 242, 260, 234), color);
            }


            // Inset of each 34×34 swatch inside its 70×82 column. The columns' left edges are 547,
            // 619, 692 and 766, all at y 73.
            int selXOffset = 18;
            int selYOffset = 23;

            // Swatches pulse only once somebody has joined, and then only the colours still in the
            // pool. Before anyone joins they are drawn static.
            if (p1Joined || p2Joined || p3Joined || p4Joined)
            {
                float curscale = 1;

                //colors
                if (redAvailable)
                {
                    // Red and green scale as 1 + 0.1·pulsate, growing from 1.0 up to 1.2.
                    curscale = 1 + pulsate * 0.1f;
                }
                else
                {
                    curscale = 1;
                }
                // The origin (17,17) is the swatch centre, so scaling grows it around its middle.
                // Adding 17 to the position keeps that centre where the static draw would place
                // it. For red: (547+18+17, 73+23+17) = (582, 113), which is the static corner
                // (565, 96) plus half the 34-pixel size.
                spriteBatch.Draw(bButton, new Vector2(547 + selXOffset + 17, 73 + selYOffset + 17), new Rectangle(0, 0, 34, 34), color, 0, new Vector2(17, 17), curscale, SpriteEffects.None, 0);

                if (blueAvailable)
                {
                    // Blue and yellow use cos(pulsate) instead. With pulsate between 0 and 2, that
                    // cosine falls from 1 to about −0.42, giving scales from 1.1 down to about
                    // 0.96. These two therefore shrink while red and green grow, and the other way
                    // round.
                    curscale = 1 + (float)Math.Cos(pulsate) * 0.1f;
                }
                else
                {
                    curscale = 1;
                }
                spriteBatch.Draw(xButton, new Vector2(619 + selXOffset + 17, 73 + selYOffset + 17), new Rectangle(0, 0, 34, 34), color, 0, new Vector2(17, 17), curscale, SpriteEffects.None, 0);



                // Green shares red's formula, so the two stay in step.
                if (greenAvailable)
                {
                    curscale = 1 + pulsate * 0.1f;
                }
                else
                {
                    curscale = 1;
                }
                spriteBatch.Draw(aButton, new Vector2(692 + selXOffset + 17, 73 + selYOffset + 17), new Rectangle(0, 0, 34, 34), color, 0, new Vector2(17, 17), curscale, SpriteEffects.None, 0);

                // Yellow shares blue's formula, opposite in phase to red and green.
                if (yellowAvailable)
                {
                    curscale = 1 + (float)Math.Cos(pulsate) * 0.1f;
                }
                else
                {
                    curscale = 1;
                }
                spriteBatch.Draw(yButton, new Vector2(766 + selXOffset + 17, 73 + selYOffset + 17), new Rectangle(0, 0, 34, 34), color, 0, new Vector2(17, 17), curscale, SpriteEffects.None, 0);

            }
            else
            {
                // Static draw at each column's inset corner, with the shared tint and no scaling.
                spriteBatch.Draw(bButton, new Rectangle(547 + selXOffset, 73 + selYOffset, 34, 34), color);
                spriteBatch.Draw(xButton, new Rectangle(619 + selXOffset, 73 + selYOffset, 34, 34), color);

                spriteBatch.Draw(aButton, new Rectangle(692 + selXOffset, 73 + selYOffset, 34, 34), color);
                spriteBatch.Draw(yButton, new Rectangle(766 + selXOffset, 73 + selYOffset, 34, 34), color);
            }

            //show greyed out colors
            if (!redAvailable)
            {
                // A taken colour gets the grey overlay across its whole column. It is drawn after
                // the swatch, so it sits on top.
                spriteBatch.Draw(colorNotAvailableTexture, new Rectangle(547, 73, 70, 82), color);
            }

            if (!blueAvailable)
            {
                spriteBatch.Draw(colorNotAvailableTexture, new Rectangle(619, 73, 70, 82), color);
            }

            if (!greenAvailable)
            {
                spriteBatch.Draw(colorNotAvailableTexture, new Rectangle(692, 73, 70, 82), color);
            }

            if (!yellowAvailable)
            {
                spriteBatch.Draw(colorNotAvailableTexture, new Rectangle(766, 73, 70, 82), color);
            }



            //ui colors
            int p1ColorX;
            // X positions of a seat's swatch for the colour index being drawn, reassigned on every
            // pass of each loop.
            int p2ColorX;

            int p3ColorX;
            int p4ColorX;

            // Per-seat swatches appear only in pick modes. In all-open every seat holds all four
            // codes, and no per-seat swatches are drawn.
            if (!inAllOpen)
            {
                if (TheCollector.p1Colors != null)
                {
                    // Loops over however many codes the seat holds. Outside all-open that is one
                    // or two, because picks and CPU draws create nothing longer.
                    for (int i = 0; i < TheCollector.p1Colors.Length; i++)
                    {
                        // Seat 1's first pick sits at x 169 and its second at 218, on row y 17.
                        // The starting 149 is kept only for an index of two or more, which these
                        // rules never produce.
                        p1ColorX = 149;
                        if (i == 0)
                        {
                            p1ColorX = 169;
                        }
                        if (i == 1)
                        {
                            p1ColorX = 218;
                        }
                        // Each code is tested against all four colours. Codes are distinct per
                        // colour, so at most one swatch is drawn for each index.
                        if (TheCollector.p1Colors[i] == CurColor2Int(PowerCel.collector_colors.Red))
                        {
                            spriteBatch.Draw(bButton, new Rectangle(p1ColorX, 17, 34, 34), color);
                        }
                        if (TheCollector.p1Colors[i] == CurColor2Int(PowerCel.collector_colors.Blue))
                        {
                            spriteBatch.Draw(xButton, new Rectangle(p1ColorX, 17, 34, 34), color);
                        }

                        if (TheCollector.p1Colors[i] == CurColor2Int(PowerCel.collector_colors.Green))
                        {
                            spriteBatch.Draw(aButton, new Rectangle(p1ColorX, 17, 34, 34), color);
                        }
                        if (TheCollector.p1Colors[i] == CurColor2Int(PowerCel.collector_colors.Yellow))
                        {
                            spriteBatch.Draw(yButton, new Rectangle(p1ColorX, 17, 34, 34), color);
                        }
                    }
                }

                // Seat 2's swatches use the top-right panel.
                if (TheCollector.p2Colors != null)
                {
                    for (int j = 0; j < TheCollector.p2Colors.Length; j++)
                    {
                        // Right-hand panels put the first pick at 422 and the second at 461, on
                        // the same y 17 row as seat 1.
                        p2ColorX = 422;
                        if (j == 0)
                        {
                            p2ColorX = 422;
                        }
                        if (j == 1)
                        {
                            p2ColorX = 461;
                        }
                        if (TheCollector.p2Colors[j] == CurColor2Int(PowerCel.collector_colors.Red))
                        {
                            spriteBatch.Draw(bButton, new Rectangle(p2ColorX, 17, 34, 34), color);
                        }
                        if (TheCollector.p2Colors[j] == CurColor2Int(PowerCel.collector_colors.Blue))
                        {
                            spriteBatch.Draw(xButton, new Rectangle(p2ColorX, 17, 34, 34), color);
                        }

                        if (TheCollector.p2Colors[j] == CurColor2Int(PowerCel.collector_colors.Green))
                        {
                            spriteBatch.Draw(aButton, new Rectangle(p2ColorX, 17, 34, 34), color);
                        }
                        if (TheCollector.p2Colors[j] == CurColor2Int(PowerCel.collector_colors.Yellow))
                        {
                            spriteBatch.Draw(yButton, new Rectangle(p2ColorX, 17, 34, 34), color);
                        }
                    }
                }

                // Seat 3 reuses seat 1's x positions, moved down to y 262 for the bottom-left
                // panel.
                if (TheCollector.p3Colors != null)
                {
                    for (int k = 0; k < TheCollector.p3Colors.Length; k++)
                    {
                        p3ColorX = 149;
                        if (k == 0)
                        {
                            p3ColorX = 169;
                        }
                        if (k == 1)
                        {
                            p3ColorX = 218;
                        }
                        if (TheCollector.p3Colors[k] == CurColor2Int(PowerCel.collector_colors.Red))
                        {
                            spriteBatch.Draw(bButton, new Rectangle(p3ColorX, 262, 34, 34), color);
                        }
                        if (TheCollector.p3Colors[k] == CurColor2Int(PowerCel.collector_colors.Blue))
                        {
                            spriteBatch.Draw(xButton, new Rectangle(p3ColorX, 262, 34, 34), color);
                        }

                        if (TheCollector.p3Colors[k] == CurColor2Int(PowerCel.collector_colors.Green))
                        {
                            spriteBatch.Draw(aButton, new Rectangle(p3ColorX, 262, 34, 34), color);
                        }
                        if (TheCollector.p3Colors[k] == CurColor2Int(PowerCel.collector_colors.Yellow))
                        {
                            spriteBatch.Draw(yButton, new Rectangle(p3ColorX, 262, 34, 34), color);
                        }
                    }
                }

                // Seat 4 reuses seat 2's x positions, moved down to y 262 for the bottom-right
                // panel.
                if (TheCollector.p4Colors != null)
                {
                    for (int l = 0; l < TheCollector.p4Colors.Length; l++)
                    {
                        p4ColorX = 422;
                        if (l == 0)
                        {
                            p4ColorX = 422;
                        }
                        if (l == 1)
                        {
                            p4ColorX = 461;
                        }
                        if (TheCollector.p4Colors[l] == CurColor2Int(PowerCel.collector_colors.Red))
                        {
                            spriteBatch.Draw(bButton, new Rectangle(p4ColorX, 262, 34, 34), color);
                        }
                        if (TheCollector.p4Colors[l] == CurColor2Int(PowerCel.collector_colors.Blue))
                        {
                            spriteBatch.Draw(xButton, new Rectangle(p4ColorX, 262, 34, 34), color);
                        }

                        if (TheCollector.p4Colors[l] == CurColor2Int(PowerCel.collector_colors.Green))
                        {
                            spriteBatch.Draw(aButton, new Rectangle(p4ColorX, 262, 34, 34), color);
                        }
                        if (TheCollector.p4Colors[l] == CurColor2Int(PowerCel.collector_colors.Yellow))
                        {
                            spriteBatch.Draw(yButton, new Rectangle(p4ColorX, 262, 34, 34), color);
                        }
                    }
                }




            }


            //Player selection
            if (p1Joined)
            {
                // The frame is drawn only around the panel under player 1's cursor. A cursor value
                // of 4 matches no case, because the Play button shows the focus instead.
                switch (curPlayer)
                {
                    case (0):

                        // The origin (129.5,116.5) lies near the middle of the 259×233 frame, so
                        // the position given is the panel centre. The scale 1 − 0.009·pulsate
                        // breathes between 1.0 and 0.982.
                        spriteBatch.Draw(playerSelector, new Vector2(133.5f, 120.5f), new Rectangle(0, 0, 259, 233),color,0,new Vector2(129.5f,116.5f),1-pulsate*0.009f,SpriteEffects.None,0);
                               
                        break;
                    case (1):
                                                      
                       spriteBatch.Draw(playerSelector, new Vector2(397.5f, 120.5f), new Rectangle(0, 0, 259, 233),color,0,new Vector2(129.5f,116.5f),1-pulsate*0.009f,SpriteEffects.None,0);
                        
                        break;

                    case (2):
                                                 
                       spriteBatch.Draw(playerSelector, new Vector2(133.5f, 358.5f), new Rectangle(0, 0, 259, 233),color,0,new Vector2(129.5f,116.5f),1-pulsate*0.009f,SpriteEffects.None,0);
                       break;

                    case (3):
                                           
                        spriteBatch.Draw(playerSelector, new Vector2(397.5f, 358.5f), new Rectangle(0, 0, 259, 233), color, 0, new Vector2(129.5f, 116.5f), 1 - pulsate * 0.009f, SpriteEffects.None, 0);

                        break;

                }
            }

            // Play is shown only when Update has marked the lobby ready. Its origin (119.5,47.5)
            // is the button centre, so (700,407) is where that centre lands.
            if (gameReady)
            {
                if(curPlayer ==4)
                {
                   // With the cursor on Play, the scale 1 + 0.2·pulsate swings between 1.0 and
                   // 1.4, and the transition tint applies.
                   spriteBatch.Draw(playNowButton, new Vector2(700,407), new Rectangle(0,0,239,95),color,0,new Vector2(119.5f, 47.5f), 1+0.2f*pulsate, SpriteEffects.None,0);
                }
                else
                {
                    // Without focus it is drawn at full size in opaque white, ignoring the
                    // transition alpha.
                    spriteBatch.Draw(playNowButton, new Vector2(700, 407), new Rectangle(0, 0, 239, 95), Color.White, 0, new Vector2(119.5f, 47.5f), 1, SpriteEffects.None, 0);
                }
            }


            // Status text fills the right-hand area. Each line is drawn twice, black and then
            // white one pixel right and down, which gives a drop shadow.
            if (!p1Joined && !p2Joined && !p3Joined && !p4Joined)
            {
                //draw shadow    
                spriteBatch.DrawString(ArialFont, "Waiting for players to join.",
                new Vector2(544, 242),
                Color.Black);

                //draw rest of string.
                spriteBatch.DrawString(ArialFont, "Waiting for players to join.",
                new Vector2(545, 243),
                Color.White);
            }
            else if (!gameReady)
            {
                // In all-open mode there is no colour to pick, so the first line asks for more
                // joins. The "or" and CPU-opponent lines below are shown in both modes while the
                // lobby is not ready.
                if ( inAllOpen)
                {
                    //draw shadow    
                    spriteBatch.DrawString(ArialFont, "Waiting for players to join",
                    new Vector2(549, 242),
                    Color.Black);

                    //draw rest of string.
                    spriteBatch.DrawString(ArialFont, "Waiting for players to join",
                    new Vector2(550, 243),
                    Color.White);
                }
                else
                {
                    //draw shadow    
                    spriteBatch.DrawString(ArialFont, "   Select color(s)   ",
                    new Vector2(594, 242),
                    Color.Black);

                    //draw rest of string.
                    spriteBatch.DrawString(ArialFont, "   Select color(s)   ",
                    new Vector2(595, 243),
                    Color.White);

                }

                //draw shadow    
                spriteBatch.DrawString(ArialFont, "         or          ",
                new Vector2(614, 242 + ArialFont.LineSpacing),
                Color.Black);

                //draw rest of string.
                spriteBatch.DrawString(ArialFont, "         or          ",
                new Vector2(615, 243 + ArialFont.LineSpacing),
                Color.White);


                //draw shadow    
                spriteBatch.DrawString(ArialFont, "Choose cpu opponents.",
                new Vector2(584, 242 + ArialFont.LineSpacing*2),
                Color.Black);

                //draw rest of string.
                spriteBatch.DrawString(ArialFont, "Choose cpu opponents.",
                new Vector2(585, 243 + ArialFont.LineSpacing*2),
                Color.White);
            }


            // Closes the batch opened before the background; every draw above belongs to it.
            spriteBatch.End();
        }

        /// <summary>
        /// Handles input in a fixed order: player 1's cursor, A on controller 1 (join, green or
        /// Play), player 1's B, X and Y, Back, then pads 2 to 4 joining and picking, and finally
        /// the CPU flags. numPlayers and gameReady are read as last set by Update. Joins and picks
        /// made earlier in the same call therefore do not change them until the next Update.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Scratch locals shared by the Play branch's CPU colour draws.
            int tempPlayer;
            int curColor;
            System.Random random; 
            bool avail;
            
                  /////////////PLAYER 1 Selections////////////
            if (p1Joined)
            {
                // Snapshot of the cursor, so the navigate sound plays only when a move actually
                // changed it. Presses at grid edges, which are ignored, stay silent.
                tempPlayer = curPlayer;

                // Down moves from the top row to the panel below it. From the bottom row or from
                // Play nothing happens.
                if (input.MenuDown)
                {
                    if (curPlayer == 0)
                    {
                        curPlayer = 2;
                    }
                    else if (curPlayer == 1)
                    {
                        curPlayer = 3;
                    }

                }

                // Up moves from the bottom row back to the panel above it.
                if (input.MenuUp)
                {
                    if (curPlayer == 2)
                    {
                        curPlayer = 0;
                    }
                    else if (curPlayer == 3)
                    {
                        curPlayer = 1;
                    }

                }

                // Right moves from the left column to the right one. From the right column it
                // reaches Play (4) only while gameReady; otherwise the press is ignored.
                if (input.MenuRight)
                {
                    if (curPlayer == 0)
                    {
                        curPlayer = 1;
                    }
                    else if (curPlayer == 2)
                    {
                        curPlayer = 3;
                    }
                    else if (curPlayer == 3)
                    {
                        if (gameReady)
                        {
                            curPlayer = 4;
                        }
                    }
                    else if (curPlayer == 1)
                    {
                        if (gameReady)
                        {
                            curPlayer = 4;
                        }
                    }
                }

                // Left moves from the right column to the left, and from Play back to the
                // bottom-right panel.
                if (input.MenuLeft)
                {
                    if (curPlayer == 1)
                    {
                        curPlayer = 0;
                    }
                    else if (curPlayer == 3)
                    {
                        curPlayer = 2;
                    }
                    else if (curPlayer == 4)
                    {
                        curPlayer = 3;
                    }
                }

                // Compares against the snapshot, so several direction presses that net to no
                // change stay silent.
                if (tempPlayer != curPlayer)
                {
                    if (TheCollector.SoundON)
                        TheCollector.Sounds.PlaySound("navigate");
                }

                }

            
                
            
    //////////////Join Input/////////
            if (input.IsNewKeyPress(Keys.A) || input.IsNewButtonPress(Buttons.A, TheCollector.controllingPlayer[0]))
            {
                // A on controller 1, or the A key, acts on whatever the cursor points at, so
                // player 1 can join any seat on another player's behalf. That seat is then flagged
                // CPU whenever its pad is not connected.
                switch (curPlayer)
                {
                    case (0):

                        // Seat 1 join. The first A press joins; later A presses with the cursor
                        // here pick green instead.
                        if (!p1Joined)
                        {
                            p1Joined = true;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");

                          
                            // An all-open join hands the seat all four codes, in blue, green, red,
                            // yellow order. Outside all-open the seat joins with a null array and
                            // picks later.
                            if (inAllOpen == true)
                            {   
                                //set colors
                                TheCollector.p1Colors = new int[] { CurColor2Int(PowerCel.collector_colors.Blue), CurColor2Int(PowerCel.collector_colors.Green), CurColor2Int(PowerCel.collector_colors.Red), CurColor2Int(PowerCel.collector_colors.Yellow) };
                            }
                           
                        }
                        else
                        {
                            // Green follows the rule every colour pick uses. A null array gets a
                            // one-element array. A one-colour array grows to two only while fewer
                            // than three seats are counted. A two-colour array, or a lobby of
                            // three or more, ignores the press silently.
                            if (greenAvailable)
                            {
                                // First pick: a fresh one-element array holding green's code, and
                                // green leaves the pool.
                                if (TheCollector.p1Colors == null)
                                {
                                    TheCollector.p1Colors = new int[1];
                                    TheCollector.p1Colors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                                    greenAvailable = false;

                                    if (TheCollector.SoundON)
                                        TheCollector.Sounds.PlaySound("click_1");
                                }
                                else if (numPlayers < 3 && TheCollector.p1Colors.Length == 1)
                                {
                                    // Worked case: the seat holds {2} (red), two seats are
                                    // counted, and A is pressed. The array becomes {2, 3}, and
                                    // green leaves the pool.
                                    int prevColor = TheCollector.p1Colors[0];

                                    TheCollector.p1Colors = new int[2];

                                    TheCollector.p1Colors[0] = prevColor;
                                    TheCollector.p1Colors[1] = CurColor2Int(PowerCel.collector_colors.Green);
                                    greenAvailable = false;

                                    if (TheCollector.SoundON)
                                        TheCollector.Sounds.PlaySound("click_1");
                                }
                            }
                        }







                        break;
                    case (1):
                        // Joining another seat from player 1's cursor only sets the flag. A press
                        // on a seat that has already joined does nothing.
                        if (!p2Joined)
                        {
                            p2Joined = true;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");

                            if (inAllOpen == true)
                            {
                                //set colors
                                TheCollector.p2Colors = new int[] { CurColor2Int(PowerCel.collector_colors.Blue), CurColor2Int(PowerCel.collector_colors.Green), CurColor2Int(PowerCel.collector_colors.Red), CurColor2Int(PowerCel.collector_colors.Yellow) };
                            }
                        }

                        break;

                    case (2):

                        if (!p3Joined)
                        {
                            p3Joined = true;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");

                            if (inAllOpen == true)
                            {
                                //set colors
                                TheCollector.p3Colors = new int[] { CurColor2Int(PowerCel.collector_colors.Blue), CurColor2Int(PowerCel.collector_colors.Green), CurColor2Int(PowerCel.collector_colors.Red), CurColor2Int(PowerCel.collector_colors.Yellow) };
                            }
                        }
                        break;

                    case (3):

                        if (!p4Joined)
                        {
                            p4Joined = true;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");

                            if (inAllOpen == true)
                            {
                                //set colors
                                TheCollector.p4Colors = new int[] { CurColor2Int(PowerCel.collector_colors.Blue), CurColor2Int(PowerCel.collector_colors.Green), CurColor2Int(PowerCel.collector_colors.Red), CurColor2Int(PowerCel.collector_colors.Yellow) };
                            }
                        }

                        break;


                    // Play. It is reachable only after the cursor was allowed onto 4, which
                    // required gameReady at the time of the move.
                    case (4):
                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");

                        //Set CPU colors
                        random = new System.Random();
                        // Reset before each seat's draw, so a finished loop does not skip the next
                        // seat's loop.
                        avail = false;

                        

                        // CPU colours are drawn only in pick modes. In all-open, CPU seats keep
                        // the four codes they were given on joining.
                        if (!inAllOpen)
                        {



                        #region CPU color generation

                            //Sets colors of CPU players on single color version
                            if (TheCollector.p1Colors.Length == 1)
                            {
                                // The branch depends on how many colours seat 1 holds. With one,
                                // each joined CPU seat gets one random free colour, filled in the
                                // order 2, 3, 4, so each later seat draws from what the earlier
                                // ones left.
                                if (p2Joined && p2CPU)
                                {
                                    // The CPU seat's array is replaced with a fresh one-element
                                    // array before the draw; its previous contents are not used.
                                    TheCollector.p2Colors = new int[1];
                                    avail = false;

                                    // Retry loop. Each draw is kept only if that colour is still
                                    // free, so the loop ends on the first hit and marks that
                                    // colour taken.
                                    while (!avail)
                                    {
                                        // Random.Next(0, 4) yields 0 to 3, mapped as 0 blue, 1
                                        // red, 2 green, 3 yellow. Example: with only red and
                                        // yellow free, draws of 0 or 2 are rejected and the loop
                                        // repeats until a 1 or a 3 comes up.
                                        curColor = random.Next(0, 4);

                                        switch (curColor)
                                        {
                                            case 0:
                                                //blue

                                                    if (blueAvailable)
                                                    {
                                                        TheCollector.p2Colors[0] = CurColor2Int(PowerCel.collector_colors.Blue);
                                                        blueAvailable = false;
                                                        avail = true;
                                                    }
                                                
                                                break;
                                            case 1:
                                                //red

                                                

                                                    if (redAvailable)
                                                    {
                                                        TheCollector.p2Colors[0] = CurColor2Int(PowerCel.collector_colors.Red);
                                                        redAvailable = false;
                                                        avail = true;
                                                    }

                                               
                                                break;

                                            case 2:
                                                //green
                                               

                                                    if (greenAvailable)
                                                    {
                                                        TheCollector.p2Colors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                                                        greenAvailable = false;
                                                        avail = true;
                                                    }

                                                
                                                break;
                                            case 3:
                                                //yellow

                                              

                                                    if (yellowAvailable)
                                                    {
                                                        TheCollector.p2Colors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                                                        yellowAvailable = false;
                                                        avail = true;
                                                    }

                                               
                                                break;

                                        }



                                    }
                                }

                                // Seat 3 repeats the same draw against the pool as seat 2 left it.
                                if (p3Joined && p3CPU)
                                {

                                    TheCollector.p3Colors = new int[1];
                                    avail = false;

                                    while (!avail)
                                    {
                                        curColor = random.Next(0, 4);

                                        switch (curColor)
                                        {
                                            case 0:
                                                //blue

                                              

                                                    if (blueAvailable)
                                                    {
                                                        TheCollector.p3Colors[0] = CurColor2Int(PowerCel.collector_colors.Blue);
                                                        blueAvailable = false;
                                                        avail = true;
                                                    }

                                                
                                                break;
                                            case 1:
                                                //red

                                              

                                                    if (redAvailable)
                                                    {
                                                        TheCollector.p3Colors[0] = CurColor2Int(PowerCel.collector_colors.Red);
                                                        redAvailable = false;
                                                        avail = true;
                                                    }

                                               
                                                break;

                                            case 2:
                                                //green



                                                    if (greenAvailable)
                                                    {
                                                        TheCollector.p3Colors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                                                        greenAvailable = false;
                                                        avail = true;
                                                    }

                                               
                                                break;
                                            case 3:
                                                //yellow

                                                

                                                    if (yellowAvailable)
                                                    {
                                                        TheCollector.p3Colors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                                                        yellowAvailable = false;
                                                        avail = true;
                                                    }

                                              
                                                break;

                                        }



                                    }
                                }

                                // Seat 4 draws last, from whatever colours seats 2 and 3 left
                                // free.
                                if (p4Joined && p4CPU)
                                {

                                    TheCollector.p4Colors = new int[1];
                                    avail = false;

                                    while (!avail)
                                    {
                                        curColor = random.Next(0, 4);

                                        switch (curColor)
                                        {
                                            case 0:
                                                //blue
                                                

                                                    if (blueAvailable)
                                                    {
                                                        TheCollector.p4Colors[0] = CurColor2Int(PowerCel.collector_colors.Blue);
                                                        blueAvailable = false;
                                                        avail = true;
                                                    }

                                                
                                                break;
                                            case 1:
                                                //red

                                               

                                                    if (redAvailable)
                                                    {
                                                        TheCollector.p4Colors[0] = CurColor2Int(PowerCel.collector_colors.Red);
                                                        redAvailable = false;
                                                        avail = true;
                                                    }

                                                
                                                break;

                                            case 2:
                                                //green

                                              

                                                    if (greenAvailable)
                                                    {
                                                        TheCollector.p4Colors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                                                        greenAvailable = false;
                                                        avail = true;
                                                    }

                                                
                                                break;
                                            case 3:
                                                //yellow

                                               

                                                    if (yellowAvailable)
                                                    {
                                                        TheCollector.p4Colors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                                                        yellowAvailable = false;
                                                        avail = true;
                                                    }

                                                
                                                break;

                                        }



                                    }
                                }
                            }

                            //Sets colors of CPU players on multiple color version
                            if (TheCollector.p1Colors.Length == 2)
                            {
                                // Only one other seat can be joined while player 1 holds
                                // two colours; that seat is the CPU seat whose colours are drawn.
                                if ((p2Joined && p2CPU) || (p3Joined && p3CPU) || (p4Joined && p4CPU))
                                {
                                    // Two colours are drawn into a temporary array first and
                                    // assigned to the CPU seat afterwards.
                                    int[] cpuColors = new int[2];
                                    avail = false;
                                    // numFound is both the count and the next slot to write. Each
                                    // hit writes cpuColors[numFound] and then increments it.
                                    // Because each hit also removes its colour from the pool, the
                                    // two entries are always different colours.
                                    int numFound = 0;

                                    while (!avail)
                                    {
                                        curColor = random.Next(0, 4);

                                        switch (curColor)
                                        {
                                            case 0:
                                                //blue

                                              

                                                    if (blueAvailable)
                                                    {
                                                        // The first hit fills slot 0 and the second fills
                                                        // slot 1, so the order of codes follows the order of
                                                        // successful draws.
                                                        cpuColors[numFound] = CurColor2Int(PowerCel.collector_colors.Blue);
                                                        blueAvailable = false;
                                                        numFound++;
                                                    }

                                                
                                                break;
                                            case 1:
                                                //red

                                                
                                                    if (redAvailable)
                                                    {
                                                        cpuColors[numFound] = CurColor2Int(PowerCel.collector_colors.Red);
                                                        redAvailable = false;
                                                        numFound++;
                                                    }

                                                
                                                break;

                                            case 2:
                                                //green
                                               

                                                    if (greenAvailable)
                                                    {
                                                        cpuColors[numFound] = CurColor2Int(PowerCel.collector_colors.Green);
                                                        greenAvailable = false;
                                                        numFound++;
                                                    }

                                                
                                                break;
                                            case 3:
                                                //yellow

                                               

                                                    if (yellowAvailable)
                                                    {
                                                        cpuColors[numFound] = CurColor2Int(PowerCel.collector_colors.Yellow);
                                                        yellowAvailable = false;
                                                        numFound++;
                                                    }

                                                
                                                break;

                                        }

                                        // The loop ends once two free colours have been found.
                                        // Example: blue and yellow are free, and the draws come up
                                        // 1, 0, 2, 3. Red is rejected, blue fills slot 0, green is
                                        // rejected, and yellow fills slot 1, giving {1, 4}.
                                        if (numFound == 2)
                                        {
                                            avail = true;
                                        }

                                    }

                                    // The pair goes to the first CPU seat in the order 2, 3, 4.
                                    // The final else falls to seat 4, because the enclosing test
                                    // guaranteed that one of the three is a joined CPU.
                                    if (p2Joined && p2CPU)
                                        TheCollector.p2Colors = cpuColors;
                                    else if (p3Joined && p3CPU)
                                        TheCollector.p3Colors = cpuColors;
                                    else
                                        TheCollector.p4Colors = cpuColors;

                                }
                            }
                            #endregion

                        }

                        //exit
                        ExitScreen();
                        // The exit is requested first. The reset flag is then raised, and
                        // LoadingScreen takes over with a new GameplayScreen. The static colour
                        // arrays keep their values after this screen is gone.
                        TheCollector.ResetGame = true;
                        LoadingScreen.Load(ScreenManager, true, new GameplayScreen());
                        break;
                }

            }




            ////////////////////Player 1 color input///////////////
            if (p1Joined)
            {

                // B on controller 1 depends on the cursor. On seat 1 it picks red. On seats 2 to 4
                // it removes that seat if it is a CPU. On Play it does nothing.
                if (input.IsNewKeyPress(Keys.B) || input.IsNewButtonPress(Buttons.B, TheCollector.controllingPlayer[0]))
                {
                    switch (curPlayer)
                    {

                        case (0):
                            // Same null-then-grow pick rule as green, applied to red for seat 1.
                            if (redAvailable)
                            {
                                if (TheCollector.p1Colors == null)
                                {
                                    TheCollector.p1Colors = new int[1];
                                    TheCollector.p1Colors[0] = CurColor2Int(PowerCel.collector_colors.Red);
                                    redAvailable = false;

                                    if (TheCollector.SoundON)
                                        TheCollector.Sounds.PlaySound("click_1");
                                }
                                else if (numPlayers < 3 && TheCollector.p1Colors.Length == 1)
                                {
                                    int prevColor = TheCollector.p1Colors[0];

                                    TheCollector.p1Colors = new int[2];

                                    TheCollector.p1Colors[0] = prevColor;
                                    TheCollector.p1Colors[1] = CurColor2Int(PowerCel.collector_colors.Red);
                                    redAvailable = false;

                                    if (TheCollector.SoundON)
                                        TheCollector.Sounds.PlaySound("click_1");
                                }
                            }
                            break;

                        case (1):
                            // Only the join flag is cleared. The next Update drops the seat from
                            // the count, which can withdraw gameReady and with it the Play button.
                            if (p2Joined && p2CPU)
                            {
                                //cancel out cpu
                                p2Joined = false;

                                if (TheCollector.SoundON)
                                    TheCollector.Sounds.PlaySound("CancelPurchase");
                            }
                            break;

                            
                        case (2):
                            // Seat 3 can be removed only while flagged CPU; a human seat 3 ignores
                            // player 1's B.
                            if (p3Joined && p3CPU)
                            {
                                //cancel out
                                p3Joined = false;

                                if (TheCollector.SoundON)
                                    TheCollector.Sounds.PlaySound("CancelPurchase");
                            }
                            break;

                        case (3):
                            // Same removal for seat 4, again only while it is flagged CPU.
                            if (p4Joined && p4CPU)
                            {
                                //cancel out
                                p4Joined = false;

                                if (TheCollector.SoundON)
                                    TheCollector.Sounds.PlaySound("CancelPurchase");
                            }

                            break;
                    }
                }

                // X and Y ignore the cursor. They always pick for seat 1, even with the cursor on
                // another panel or on Play.
                if (input.IsNewKeyPress(Keys.X) || input.IsNewButtonPress(Buttons.X, TheCollector.controllingPlayer[0]))
                {


                    // Blue pick for seat 1, under the same one-then-two rule and the same
                    // three-seat limit.
                    if (blueAvailable)
                    {
                        if (TheCollector.p1Colors == null)
                        {
                            TheCollector.p1Colors = new int[1];
                            TheCollector.p1Colors[0] = CurColor2Int(PowerCel.collector_colors.Blue);
                            blueAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }
                        else if (numPlayers < 3 && TheCollector.p1Colors.Length == 1)
                        {
                            int prevColor = TheCollector.p1Colors[0];

                            TheCollector.p1Colors = new int[2];

                            TheCollector.p1Colors[0] = prevColor;
                            TheCollector.p1Colors[1] = CurColor2Int(PowerCel.collector_colors.Blue);
                            blueAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }

                    }



                }

                if (input.IsNewKeyPress(Keys.Y) || input.IsNewButtonPress(Buttons.Y, TheCollector.controllingPlayer[0]))
                {


                    // Yellow pick for seat 1, under the same rule.
                    if (yellowAvailable)
                    {
                        if (TheCollector.p1Colors == null)
                        {
                            TheCollector.p1Colors = new int[1];
                            TheCollector.p1Colors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                            yellowAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }
                        else if (numPlayers < 3 && TheCollector.p1Colors.Length == 1)
                        {
                            int prevColor = TheCollector.p1Colors[0];

                            TheCollector.p1Colors = new int[2];

                            TheCollector.p1Colors[0] = prevColor;
                            TheCollector.p1Colors[1] = CurColor2Int(PowerCel.collector_colors.Yellow);
                            yellowAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }

                    }



                }
            }

            //back button cancels out of screen
            if (input.IsNewKeyPress(Keys.Escape) || input.IsNewButtonPress(Buttons.Back, TheCollector.controllingPlayer[0]))
            {


                // Escape, or Back on controller 1, leaves the lobby without starting. Picks
                // already written to the static arrays remain until a later LoadContent clears
                // them outside all-open.
                if (TheCollector.SoundON)
                    TheCollector.Sounds.PlaySound("CancelPurchase");

                ExitScreen();

            }


    ////////////PLAYER 2 INPUTS/////
       

            //joining for player2
            if (input.IsNewButtonPress(Buttons.A, TheCollector.controllingPlayer[1]))
            {
                // Controller 2's own A joins seat 2 directly, independent of player 1's cursor.
                // Once the seat has joined, further A presses pick green under the same rules as
                // seat 1.
                if (!p2Joined)
                {
                    p2Joined = true;

                    if (TheCollector.SoundON)
                        TheCollector.Sounds.PlaySound("click_1");

                   
                    // An all-open join again grants all four codes.
                    if (inAllOpen == true)
                    {
                        
                            TheCollector.p2Colors = new int[] {CurColor2Int(PowerCel.collector_colors.Blue),CurColor2Int(PowerCel.collector_colors.Green),CurColor2Int(PowerCel.collector_colors.Red),CurColor2Int(PowerCel.collector_colors.Yellow)};
                        
                    }
                }
                else
                {
                    // With seat 2 already joined, A becomes its green pick.
                    if (greenAvailable)
                    {
                        if (TheCollector.p2Colors == null)
                        {
                            TheCollector.p2Colors = new int[1];
                            TheCollector.p2Colors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                            greenAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }
                        else if (numPlayers < 3 && TheCollector.p2Colors.Length == 1)
                        {
                            int prevColor = TheCollector.p2Colors[0];

                            TheCollector.p2Colors = new int[2];

                            TheCollector.p2Colors[0] = prevColor;
                            TheCollector.p2Colors[1] = CurColor2Int(PowerCel.collector_colors.Green);
                            greenAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }
                    }
                }


            }


            // Pad 2's B, X and Y pick red, blue and yellow. The availability test is part of each
            // condition, so a press on a taken colour skips the branch entirely.
            if (p2Joined)
            {
                //change red for player 2
                if (input.IsNewButtonPress(Buttons.B, TheCollector.controllingPlayer[1]) && redAvailable)
                {
                    // The rule is the same as for seat 1: a null array gets the first pick, and a
                    // one-colour array grows only while fewer than three seats are counted.
                    if (TheCollector.p2Colors == null)
                    {
                        TheCollector.p2Colors = new int[1];
                        TheCollector.p2Colors[0] = CurColor2Int(PowerCel.collector_colors.Red);
                        redAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p2Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p2Colors[0];

                        TheCollector.p2Colors = new int[2];

                        TheCollector.p2Colors[0] = prevColor;
                        TheCollector.p2Colors[1] = CurColor2Int(PowerCel.collector_colors.Red);
                        redAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }

                // Blue pick for seat 2.
                if (input.IsNewButtonPress(Buttons.X, TheCollector.controllingPlayer[1]) && blueAvailable)
                {
                    if (TheCollector.p2Colors == null)
                    {
                        TheCollector.p2Colors = new int[1];
                        TheCollector.p2Colors[0] = CurColor2Int(PowerCel.collector_colors.Blue);
                        blueAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p2Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p2Colors[0];

                        TheCollector.p2Colors = new int[2];

                        TheCollector.p2Colors[0] = prevColor;
                        TheCollector.p2Colors[1] = CurColor2Int(PowerCel.collector_colors.Blue);
                        blueAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }

                // Yellow pick for seat 2.
                if (input.IsNewButtonPress(Buttons.Y, TheCollector.controllingPlayer[1]) && yellowAvailable)
                {
                    if (TheCollector.p2Colors == null)
                    {
                        TheCollector.p2Colors = new int[1];
                        TheCollector.p2Colors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                        yellowAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p2Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p2Colors[0];

                        TheCollector.p2Colors = new int[2];

                        TheCollector.p2Colors[0] = prevColor;
                        TheCollector.p2Colors[1] = CurColor2Int(PowerCel.collector_colors.Yellow);
                        yellowAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }
            }

 ////////////PLAYER 3 INPUTS/////
            //joining for player 3
            if (input.IsNewButtonPress(Buttons.A, TheCollector.controllingPlayer[2]))
            {
                // Controller 3 joins seat 3 and then uses A for green, mirroring seat 2.
                if (!p3Joined)
                {
                    p3Joined = true;

                    if (TheCollector.SoundON)
                        TheCollector.Sounds.PlaySound("click_1");

                   
                    if (inAllOpen == true)
                    {
                       
                            TheCollector.p3Colors = new int[] {CurColor2Int(PowerCel.collector_colors.Blue),CurColor2Int(PowerCel.collector_colors.Green),CurColor2Int(PowerCel.collector_colors.Red),CurColor2Int(PowerCel.collector_colors.Yellow)};
                        
                    }
                }
                else
                {
                    if (greenAvailable)
                    {
                        if (TheCollector.p3Colors == null)
                        {
                            TheCollector.p3Colors = new int[1];
                            TheCollector.p3Colors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                            greenAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }
                        else if (numPlayers < 3 && TheCollector.p3Colors.Length == 1)
                        {
                            int prevColor = TheCollector.p3Colors[0];

                            TheCollector.p3Colors = new int[2];

                            TheCollector.p3Colors[0] = prevColor;
                            TheCollector.p3Colors[1] = CurColor2Int(PowerCel.collector_colors.Green);
                            greenAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }
                    }
                }


            }


            // Pad 3's B, X and Y pick red, blue and yellow for seat 3, under the same availability
            // and count rules.
            if (p3Joined)
            {
                //change red for player 3
                if (input.IsNewButtonPress(Buttons.B, TheCollector.controllingPlayer[2]) && redAvailable)
                {
                    if (TheCollector.p3Colors == null)
                    {
                        TheCollector.p3Colors = new int[1];
                        TheCollector.p3Colors[0] = CurColor2Int(PowerCel.collector_colors.Red);
                        redAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p3Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p3Colors[0];

                        TheCollector.p3Colors = new int[2];

                        TheCollector.p3Colors[0] = prevColor;
                        TheCollector.p3Colors[1] = CurColor2Int(PowerCel.collector_colors.Red);
                        redAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }

                if (input.IsNewButtonPress(Buttons.X, TheCollector.controllingPlayer[2]) && blueAvailable)
                {
                    if (TheCollector.p3Colors == null)
                    {
                        TheCollector.p3Colors = new int[1];
                        TheCollector.p3Colors[0] = CurColor2Int(PowerCel.collector_colors.Blue);
                        blueAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p3Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p3Colors[0];

                        TheCollector.p3Colors = new int[2];

                        TheCollector.p3Colors[0] = prevColor;
                        TheCollector.p3Colors[1] = CurColor2Int(PowerCel.collector_colors.Blue);
                        blueAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }

                if (input.IsNewButtonPress(Buttons.Y, TheCollector.controllingPlayer[2]) && yellowAvailable)
                {
                    if (TheCollector.p3Colors == null)
                    {
                        TheCollector.p3Colors = new int[1];
                        TheCollector.p3Colors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                        yellowAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p3Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p3Colors[0];

                        TheCollector.p3Colors = new int[2];

                        TheCollector.p3Colors[0] = prevColor;
                        TheCollector.p3Colors[1] = CurColor2Int(PowerCel.collector_colors.Yellow);
                        yellowAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }
            }

 ////////////PLAYER 4 INPUTS/////
            //joining for player 4
            if (input.IsNewButtonPress(Buttons.A, TheCollector.controllingPlayer[3]))
            {
                // Controller 4 joins seat 4 and then uses A for green, mirroring seats 2 and 3.
                if (!p4Joined)
                {
                    p4Joined = true;

                    if (TheCollector.SoundON)
                        TheCollector.Sounds.PlaySound("click_1");

                    
                    if (inAllOpen == true)
                    {
                       
                            TheCollector.p4Colors = new int[] {CurColor2Int(PowerCel.collector_colors.Blue),CurColor2Int(PowerCel.collector_colors.Green),CurColor2Int(PowerCel.collector_colors.Red),CurColor2Int(PowerCel.collector_colors.Yellow)};
                        
                    }
                }
                else
                {
                    if (greenAvailable)
                    {
                        if (TheCollector.p4Colors == null)
                        {
                            TheCollector.p4Colors = new int[1];
                            TheCollector.p4Colors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                            greenAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }
                        else if (numPlayers < 3 && TheCollector.p4Colors.Length == 1)
                        {
                            int prevColor = TheCollector.p4Colors[0];

                            TheCollector.p4Colors = new int[2];

                            TheCollector.p4Colors[0] = prevColor;
                            TheCollector.p4Colors[1] = CurColor2Int(PowerCel.collector_colors.Green);
                            greenAvailable = false;

                            if (TheCollector.SoundON)
                                TheCollector.Sounds.PlaySound("click_1");
                        }
                    }
                }


            }


            // Pad 4's B, X and Y pick red, blue and yellow for seat 4.
            if (p4Joined)
            {
                //change red for player 4
                if (input.IsNewButtonPress(Buttons.B, TheCollector.controllingPlayer[3]) && redAvailable)
                {
                    if (TheCollector.p4Colors == null)
                    {
                        TheCollector.p4Colors = new int[1];
                        TheCollector.p4Colors[0] = CurColor2Int(PowerCel.collector_colors.Red);
                        redAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p4Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p4Colors[0];

                        TheCollector.p4Colors = new int[2];

                        TheCollector.p4Colors[0] = prevColor;
                        TheCollector.p4Colors[1] = CurColor2Int(PowerCel.collector_colors.Red);
                        redAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }

                if (input.IsNewButtonPress(Buttons.X, TheCollector.controllingPlayer[3]) && blueAvailable)
                {
                    if (TheCollector.p4Colors == null)
                    {
                        TheCollector.p4Colors = new int[1];
                        TheCollector.p4Colors[0] = CurColor2Int(PowerCel.collector_colors.Blue);
                        blueAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p4Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p4Colors[0];

                        TheCollector.p4Colors = new int[2];

                        TheCollector.p4Colors[0] = prevColor;
                        TheCollector.p4Colors[1] = CurColor2Int(PowerCel.collector_colors.Blue);
                        blueAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }

                if (input.IsNewButtonPress(Buttons.Y, TheCollector.controllingPlayer[3]) && yellowAvailable)
                {
                    if (TheCollector.p4Colors == null)
                    {
                        TheCollector.p4Colors = new int[1];
                        TheCollector.p4Colors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                        yellowAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }
                    else if (numPlayers < 3 && TheCollector.p4Colors.Length == 1)
                    {
                        int prevColor = TheCollector.p4Colors[0];

                        TheCollector.p4Colors = new int[2];

                        TheCollector.p4Colors[0] = prevColor;
                        TheCollector.p4Colors[1] = CurColor2Int(PowerCel.collector_colors.Yellow);
                        yellowAvailable = false;

                        if (TheCollector.SoundON)
                            TheCollector.Sounds.PlaySound("click_1");
                    }

                }
            }
  

            //Check for controllers 2 to 4 being connected or not
            if (!input.CurrentGamePadStates[1].IsConnected)
            {
                // This runs after all the joins and cancels above, so the CPU checks earlier in
                // this call saw the previous call's flags. A seat joined by its own pad that later
                // disconnects also becomes CPU, which lifts its colour requirement in Update.
                p2CPU = true;
            }
            else
            {
                p2CPU = false;
            }

            if (!input.CurrentGamePadStates[2].IsConnected)
            {
                p3CPU = true;
            }
            else
            {
                p3CPU = false;
            }

            if (!input.CurrentGamePadStates[3].IsConnected)
            {
                p4CPU = true;
            }
            else
            {
                p4CPU = false;
            }
        }

        #region Handle Input

        /// <summary>
        /// Cancel simply exits, the same as selecting the Back entry.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Selecting the blank entry does nothing.
        /// </summary>
        private void blankEntrySelected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Selecting Back exits the screen.
        /// </summary>
        private void backEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
        }
        #endregion

        //////////Helper Functions///////
        int CurColor2Int(PowerCel.collector_colors curColor)
        {
            // Maps a collector colour to the integer code stored in the colour arrays: Blue 1, Red
            // 2, Green 3, Yellow 4. Any other enum value leaves the −1 default in place, which
            // matches none of the colour tests in this class.
            int returnColor = -1;

            switch (curColor)
            {
                case PowerCel.collector_colors.Blue:
                    returnColor = 1;
                    break;
                case PowerCel.collector_colors.Red:
                    returnColor = 2;
                    break;
                case PowerCel.collector_colors.Green:
                    returnColor = 3;
                    break;
                case PowerCel.collector_colors.Yellow:
                    returnColor = 4;
                    break;

            }

            return returnColor;
        }
    }
}
