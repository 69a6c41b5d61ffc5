/*
 * Runs one round of a falling-item collection game on a single screen. Each Update spawns powerups
 * and debris at random and moves the carts. Falling items are caught with a bounding-box test
 * followed by a per-pixel test, and pending points are ticked into scores. When the power cells
 * are charged far enough, the game is won; scores are then counted down before the result screens
 * are pushed. HandleInput turns keyboard and gamepad state into cart acceleration, deposits,
 * releases and controller rumble. Draw renders the scene into an off-screen target and then copies
 * it to the back buffer. The static player, notification and particle lists, the scoring constants
 * and many TheCollector flags are shared by these methods. resetGame rebuilds players, bots and
 * cells, carrying stats across by list position, and needs LoadContent to have run because it
 * reads cartTexture and the content manager.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace TheCollector
{
    /// <summary>
    /// Keeps per-round objects such as bots, powerups, debris, cells and textures in instance
    /// fields, while players, point pop-ups and particle systems live in static lists. The static
    /// lists let the static AwardPlayerBonus reach them without an instance. Because they are
    /// static, every GameplayScreen instance reads and writes the same three lists.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        //static game vars
        public static float normalMode_accel = 0.05f;
        /// <summary>
        /// Acceleration and deceleration pairs for each movement mode. HandleInput copies one pair
        /// into each player's accel and decel on every call: normal by default, fast while
        /// pSpeedUpTimer is positive, slow while pSpeedDownTimer is positive. Update then removes
        /// decel × elapsedTime from the cart speed each frame. At 60 fps elapsedTime is about 1.67,
        /// so a coasting cart in normal mode loses about 0.033 speed per frame.
        /// </summary>
        public static float normalMode_decel = 0.02f;
        public static float fastMode_accel = 0.25f;
        public static float fastMode_decel = 0.15f;
        public static float slowMode_accel = 0.025f;
        public static float slowMode_decel = 0.010f;

        /// <summary>
        /// These point amounts go into a player's PointsRemaining or PointsToDeduct queue rather
        /// than straight into Score, and Update feeds the queues into Score in small steps. The
        /// gains are: a deposit 25, a win 1000, a gem 500, a type-12 deposit 50 and the player
        /// speed-up pickup 35. Releasing a held charge with no chain costs 15, and hitting debris
        /// costs 250.
        /// </summary>
        public static int DepositCharge_Value = 25;
        public static int WinLevel_Value = 1000;
        public static int CollectGem_Value = 500;
        public static int ScrewYou_Value = 50;
        public static int SpeedUp_Value = 35;
        public static int ReleaseCharge_Value = 15;
        public static int CollideWithDebris_Value = 250;

        /// <summary>
        /// Spin added per elapsedTime unit while items fall at normal speed. The global fast and
        /// slow modes replace these with 0.2 and 0.01 inside the movement loops.
        /// </summary>
        private const float powerupRotateSpeed = 0.005f;
        private const float debrisRotateSpeed = 0.005f;

        /// <summary>
        /// Set once the post-win count-down has finished and the result screens have been pushed,
        /// so those screens are added a single time. It is cleared when the reset branch of Update
        /// runs.
        /// </summary>
        bool inMenu = false;

        //private vars
        public static float elapsedTime = 0.0f;
        //winning text (for battle type display)
        String winName = "";

        /// <summary>
        /// The order of this list defines each player's slot. Slot i reads
        /// TheCollector.controllingPlayer[i], TheCollector.playerPic[i] and HUD column i. resetGame
        /// restores saved stats by the same position, so reordering players moves their scores and
        /// achievements to other carts.
        /// </summary>
        public static List<Player> players = new List<Player>();
        /// <summary>
        /// Floating score pop-ups. Update advances them and removes at most one inactive entry per
        /// frame. While any entry remains, the post-win count-down is not treated as finished.
        /// </summary>
        public static List<PointNotification> pointNotifications = new List<PointNotification>();
        /// <summary>
        /// Each system is updated once per active, unwon frame and removed once its particles list
        /// is empty.
        /// </summary>
        public static List<ParticleSystem> particleSystems = new List<ParticleSystem>();

        /// <summary>
        /// Set to 1 or 2 by the Teams battle win check and read when building the win screen text.
        /// It keeps its value between rounds until another team win overwrites it.
        /// </summary>
        int winningTeam = 0;

        /// <summary>
        /// Starts from TheCollector.scale and is recomputed on every active Update as viewport
        /// height / 480 in integer arithmetic. For example, a 480- or 720-pixel viewport gives 1
        /// and a 960-pixel one gives 2. It sizes the key hints and colour badges in Draw and the
        /// spawn height and cart scale in resetGame.
        /// </summary>
        float scale = TheCollector.scale;

        /// <summary>
        /// HandleInput only adds acceleration while the absolute speed is below this value. The
        /// last step can carry the cart past it: in fast mode 4.99 + 0.25 × 1.67 ≈ 5.41.
        /// </summary>
        float maxSpeed = 5.0f;
        /// <summary>
        /// Shared by the powerup and debris spawn rolls and by the power-cell layout and starting
        /// direction choices in resetGame.
        /// </summary>
        Random random = new Random();

        /// <summary>
        /// resetGame fills this with four bots, one per gamepad slot. HandleInput marks a bot
        /// Active only when the pad in its slot is not connected.
        /// </summary>
        List<Bot> bots = new List<Bot>();
        List<Powerup> powerups = new List<Powerup>();
        /// <summary>
        /// Chance per Update that one powerup spawns. It is overwritten every unwon frame from the
        /// mode and difficulty table. At 0.04 and 60 fps that is about 2.4 spawns per second.
        /// </summary>
        float powerupSpawnProbability = 0.02f;

        /// <summary>
        /// resetGame creates one cell per distinct colour owned by any player. The win checks count
        /// how many cells have reached their FilledValue.
        /// </summary>
        List<PowerCel> powerCels = new List<PowerCel>();

        /// <summary>
        /// Falling rocks. Hitting one costs points and drains the player's cells.
        /// </summary>
        List<Debris> debris = new List<Debris>();
        /// <summary>
        /// Chance per Update that one debris piece spawns. It is also overwritten each frame from
        /// the table in Update. At 0.0045 and 60 fps that is about 0.27 per second, roughly one
        /// rock every 3.7 seconds.
        /// </summary>
        float debrisSpawnProbability = 0.02f;


        /// <summary>
        /// The manager is static and is created only when null, so later GameplayScreen instances
        /// reuse it. UnloadContent unloads everything it loaded, including the static fonts.
        /// </summary>
        public static ContentManager content;
        /// <summary>
        /// The large font draws bonus multipliers and the disconnect message. The small font draws
        /// scores, player labels and cell counters.
        /// </summary>
        public static SpriteFont gameFont_large;
        public static SpriteFont gameFont_small;

        /// <summary>
        /// Stored as fractions of the viewport, not pixels. For example, a cell at X 640 on a
        /// 1280-wide viewport gives 0.5. Draw passes the two parts to the shader's xcenter and
        /// ycenter.
        /// </summary>
        Vector2 ShockwavePosition = new Vector2(0.5f, 0.5f);
        bool showShockwave = false;
        /// <summary>
        /// Counts down by 0.5 per active Update. A value of 15 lasts 30 updates and 55 lasts 110.
        /// Once it is at or below zero, showShockwave is cleared and the value is pinned to 0.
        /// </summary>
        float ShockwaveDuration = 2;
        /// <summary>
        /// Loaded from Shaders/Shockwave. Draw sets its xcenter, ycenter, width and mag parameters
        /// before applying the first pass of its current technique.
        /// </summary>
        Effect shockEffect;
        /// <summary>
        /// Sized to the viewport at load time. The whole scene is drawn into it first, and the
        /// result is then drawn to the back buffer, scaled into safeBounds or fullScreen.
        /// </summary>
        RenderTarget2D rTarg;

        /// <summary>
        /// A 256 × 256 target created in LoadContent and disposed in UnloadContent.
        /// </summary>
        RenderTarget2D bloomTarg;
        /// <summary>
        /// Grows by 0.1 per second of game time and wraps to 0 when above 1, so it cycles about
        /// every ten seconds. Draw derives the shockwave width (alphaFrame × 0.35) and magnitude (1
        /// − alphaFrame) from it.
        /// </summary>
        double alphaFrame = 0;
        /// <summary>
        /// Grows by twice the elapsed seconds on each active, unwon Update.
        /// </summary>
        double deltaFrame = 0;

        /// <summary>
        /// Loaded once in LoadContent. backgroundBackTexture is replaced again in resetGame with an
        /// image chosen by difficulty and mode.
        /// </summary>
        private Texture2D PowerCelTexture;
        private Texture2D ParticleTexture;
        private Texture2D ParticleTexture1;
        private Texture2D ParticleTexture2;
        private Texture2D ParticleTexture3;
        private Texture2D GemTexture;
        /// <summary>
        /// Fallback markers drawn above a cart when TheCollector.playerPic has no picture for that
        /// slot.
        /// </summary>
        private Texture2D Player1_Pointer_Texture;
        private Texture2D Player2_Pointer_Texture;
        private Texture2D Player3_Pointer_Texture;
        private Texture2D Player4_Pointer_Texture;
        /// <summary>
        /// Draw picks these by powerupType: DecreasePower for 12, SlowPlayer for 14, SpeedUpReverse
        /// for 15 and SwapColors for 13.
        /// </summary>
        private Texture2D DecreasePowerTexture;
        private Texture2D SlowPlayerTexture;
        private Texture2D SpeedUpReverseTexture;
        private Texture2D SwapColorsTexture;
        /// <summary>
        /// The back image is drawn first, across fullScreen. The front image is drawn after all
        /// gameplay sprites and before the HUD text, so it covers anything drawn under it.
        /// </summary>
        private Texture2D backgroundFrontTexture;
        private Texture2D backgroundBackTexture;
        /// <summary>
        /// Every player uses this one sprite. Its size sets the horizontal clamp range, the spawn
        /// height and X positions, the collision rectangle and the per-pixel test.
        /// </summary>
        private Texture2D cartTexture;
        /// <summary>
        /// Loaded from the same asset as blueButtonTexture. Its size and pixel data form the
        /// collision shape for every powerup type, whatever sprite Draw shows for it.
        /// </summary>
        private Texture2D powerupTexture;
        /// <summary>
        /// Easy spawns only Rock1, normal picks Rock1 or Rock2, and hard picks from all three. Each
        /// Debris carries its own texture and pixel data.
        /// </summary>
        private Texture2D debrisTexture1;
        private Texture2D debrisTexture2;
        private Texture2D debrisTexture3;
        
        /// <summary>
        /// Key hint sprites from aKey, dKey, sKey and wKey. They are drawn above the first player's
        /// cart when drawKeys is set.
        /// </summary>
        private Texture2D blueKeyTexture;
        private Texture2D redKeyTexture;
        private Texture2D greenKeyTexture;
        private Texture2D yellowKeyTexture;
        
        /// <summary>
        /// These serve as the falling colour powerups 1–4 and as the owned-colour badges drawn
        /// above each cart.
        /// </summary>
        private Texture2D blueButtonTexture;
        private Texture2D redButtonTexture;
        private Texture2D greenButtonTexture;
        private Texture2D yellowButtonTexture;

        /// <summary>
        /// Coloured backing drawn under each power cell's 75 × 45 frame.
        /// </summary>
        private Texture2D yellowBoxTexture;
        private Texture2D greenBoxTexture;
        private Texture2D blueBoxTexture;
        private Texture2D redBoxTexture;

        private Texture2D GoalLineTexture;

        /// <summary>
        /// Colour-changer powerups. Draw maps type 5 to blue, 6 to red, 7 to green and 8 to yellow,
        /// matching the colours they convert falling items into.
        /// </summary>
        private Texture2D ccRedTexture;
        private Texture2D ccYellowTexture;
        private Texture2D ccGreenTexture;
        private Texture2D ccBlueTexture;

        /// <summary>
        /// Sprites for type 9 (player speed-up), 11 (global slow mode) and 10 (global fast mode).
        /// </summary>
        private Texture2D playerSpeedUpTexture;
        private Texture2D buttonSpeedDownTexture;
        private Texture2D buttonSpeedUpTexture;

        /// <summary>
        /// Flat row-major pixel arrays (index x + y × width) filled by GetData in LoadContent and
        /// read by IntersectPixels. Each array length must equal its texture's width × height.
        /// </summary>
        private Color[] cartTextureData;
        private Color[] powerupTextureData;
        private Color[] debrisTextureData1;
        private Color[] debrisTextureData2;
        private Color[] debrisTextureData3;

        SpriteBatch spriteBatch;

        /// <summary>
        /// Global fall-speed modifiers set to 20 by powerup types 10 and 11. They drop by 0.01 per
        /// Update, so they last about 2000 updates (about 33 seconds at 60 fps). While one is
        /// positive, powerups and debris fall at 2× or 0.3× speed.
        /// </summary>
        float bSpeedUpTimer = 0;
        float bSpeedDownTimer = 0;
        /// <summary>
        /// When set, Draw shows the key hint over the first player's cart. HandleInput sets it to
        /// false at the start of each active input pass.
        /// </summary>
        bool drawKeys = false;
        
        
        /// <summary>
        /// Constructing the screen only sets flags and transition times. Textures and players come
        /// later, from LoadContent and resetGame.
        /// </summary>
        public GameplayScreen()
        {
            // Tells the rest of the game that the main menu is no longer the current screen.
            TheCollector.inMainMenu = false;

            // The screen fades in over 1.5 seconds and out over 0.5 seconds. Draw reads the fade
            // through TransitionPosition and TransitionAlpha.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads fonts, textures and the shader into the shared content manager. It then copies
        /// pixel data for per-pixel collisions and creates the sprite batch and render targets. It
        /// must run before resetGame or Update, which read cartTexture's size and the pixel arrays.
        /// </summary>
        public override void LoadContent()
        {
            // A manager left over from an earlier instance is reused rather than replaced, so its
            // cached assets stay loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services);
            // Asset names below are relative to this root, for example "Rock1" resolves under
            // Content.
            content.RootDirectory = "Content";

            gameFont_large = content.Load<SpriteFont>("MenuGraphics/gamefont_large");
            gameFont_small = content.Load<SpriteFont>("MenuGraphics/gamefont_small");

                GemTexture = content.Load<Texture2D>("Gem");

                Player1_Pointer_Texture = content.Load<Texture2D>("Player1_Pointer");
                Player2_Pointer_Texture = content.Load<Texture2D>("Player2_Pointer");
                Player3_Pointer_Texture = content.Load<Texture2D>("Player3_Pointer");
                Player4_Pointer_Texture = content.Load<Texture2D>("Player4_Pointer");
                PowerCelTexture = content.Load<Texture2D>("PowerCel");
                DecreasePowerTexture = content.Load<Texture2D>("DecreasePower");
                SlowPlayerTexture = content.Load<Texture2D>("SlowPlayer");
                SpeedUpReverseTexture = content.Load<Texture2D>("SpeedUpReverse");
                SwapColorsTexture = content.Load<Texture2D>("SwapColors");
                backgroundFrontTexture = content.Load<Texture2D>("Foreground");
                backgroundBackTexture = content.Load<Texture2D>("BackgroundBack2");
                blueKeyTexture = content.Load<Texture2D>("aKey");
                redKeyTexture = content.Load<Texture2D>("dKey");
                greenKeyTexture = content.Load<Texture2D>("sKey");
                yellowKeyTexture = content.Load<Texture2D>("wKey");
                blueButtonTexture = content.Load<Texture2D>("BlueButton");
                redButtonTexture = content.Load<Texture2D>("RedButton");
                greenButtonTexture = content.Load<Texture2D>("GreenButton");
                yellowButtonTexture = content.Load<Texture2D>("YellowButton");
                // This names the same asset as blueButtonTexture. The content manager caches
                // assets by name, so both fields refer to one Texture2D.
                powerupTexture = content.Load<Texture2D>("BlueButton");
                debrisTexture1 = content.Load<Texture2D>("Rock1");
                debrisTexture2 = content.Load<Texture2D>("Rock2");
                debrisTexture3 = content.Load<Texture2D>("Rock3");
                cartTexture = content.Load<Texture2D>("Cart(small)");
                yellowBoxTexture = content.Load<Texture2D>("YellowBox");
                blueBoxTexture = content.Load<Texture2D>("BlueBox");
                redBoxTexture = content.Load<Texture2D>("RedBox");
                greenBoxTexture = content.Load<Texture2D>("GreenBox");
                GoalLineTexture = content.Load<Texture2D>("GoalLine");
                
                ccRedTexture = content.Load<Texture2D>("ColorChangerRed");
                ccYellowTexture = content.Load<Texture2D>("ColorChangerYellow");
                ccGreenTexture = content.Load<Texture2D>("ColorChangerGreen");
                ccBlueTexture = content.Load<Texture2D>("ColorChangerBlue");

                playerSpeedUpTexture = content.Load<Texture2D>("PlayerSpeedUP");

                buttonSpeedUpTexture = content.Load<Texture2D>("FastMode");
                buttonSpeedDownTexture = content.Load<Texture2D>("SlowMode");
                ParticleTexture = content.Load<Texture2D>("ExplosionParticle");
                ParticleTexture1 = content.Load<Texture2D>("ExplosionParticle1");
                ParticleTexture2 = content.Load<Texture2D>("ExplosionParticle2");
                ParticleTexture3 = content.Load<Texture2D>("ExplosionParticle3");
            
            // Each array holds one Color per pixel. For example, a 64 × 64 texture gives 4096
            // entries, and GetData copies the texture into it row by row.
            powerupTextureData = new Color[powerupTexture.Width * powerupTexture.Height];
            powerupTexture.GetData(powerupTextureData);

            cartTextureData = new Color[cartTexture.Width * cartTexture.Height];
            cartTexture.GetData(cartTextureData);

            debrisTextureData1 = new Color[debrisTexture1.Width * debrisTexture1.Height];
            debrisTexture1.GetData(debrisTextureData1);

            debrisTextureData2 = new Color[debrisTexture2.Width * debrisTexture2.Height];
            debrisTexture2.GetData(debrisTextureData2);
            debrisTextureData3 = new Color[debrisTexture3.Width * debrisTexture3.Height];
            debrisTexture3.GetData(debrisTextureData3);

            // One sprite batch is used for both the scene pass into rTarg and the copy to the back
            // buffer.
            spriteBatch = new SpriteBatch(this.ScreenManager.GraphicsDevice);

            // Created at the viewport size current at load time. Draw later stretches it into
            // fullScreen or safeBounds.
            rTarg = new RenderTarget2D(this.ScreenManager.GraphicsDevice, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height, false, SurfaceFormat.Color, DepthFormat.None);

            // The shader is loaded after rTarg so both are ready before the first Draw.
            shockEffect = content.Load<Effect>("Shaders/Shockwave");
            bloomTarg = new RenderTarget2D(this.ScreenManager.GraphicsDevice, 256, 256, false, SurfaceFormat.Color, DepthFormat.None);
        }

        /// <summary>
        /// Releases everything loaded through the static manager, then disposes the objects this
        /// screen created directly.
        /// </summary>
        public override void UnloadContent()
        {
            // Unload releases every asset in the shared manager, including the static fonts and
            // any background loaded by resetGame.
            content.Unload();
            spriteBatch.Dispose();
            rTarg.Dispose();
            bloomTarg.Dispose();
        }

        /// <summary>
        /// Advances one frame. When TheCollector.ResetGame is set it rebuilds the round. Otherwise
        /// it plays the round until a win, and after a win it counts scores down and shows the
        /// result screens. Simulation runs only while the screen is active. Presence and
        /// base.Update run afterwards.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Converts the frame time into units of 10 ms: a 16.67 ms frame gives 1.667. Movement,
            // spin and acceleration multiply by this value. The effect timers below do not, and
            // step a fixed amount per Update.
            elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.1f;

            // Nothing in the game world moves while another screen, such as the pause menu, holds
            // focus.
            if (IsActive)
            {
                // Integer division: 720 / 480 gives 1, not 1.5.
                scale = ScreenManager.GraphicsDevice.Viewport.Height / 480;

                // Three phases follow. With ResetGame set the round is rebuilt. With GameWon set,
                // scores are counted down and the result screens are pushed. Otherwise the round
                // is simulated.
                if (!TheCollector.ResetGame)
                {
                    if (!TheCollector.GameWon)
                    {

                        // Spawn rates by mode and difficulty. In single player the debris and
                        // powerup rates both rise with difficulty (0.003/0.03, 0.0045/0.04,
                        // 0.006/0.05). In coop and battle debris rises (0.001, 0.0025, 0.004)
                        // while the powerup rate falls (0.05, 0.04, 0.03).
                        switch (TheCollector.CurrentMultiplayerType)
                        {
                            case TheCollector.multiplayertype_None:

                                switch (TheCollector.CurrentDifficulty)
                                {
                                    case TheCollector.game_difficulty.easy:
                                        debrisSpawnProbability = 0.003f;
                                        powerupSpawnProbability = 0.03f;
                                        break;
                                    case TheCollector.game_difficulty.normal:
                                        debrisSpawnProbability = 0.0045f;
                                        powerupSpawnProbability = 0.04f;
                                        break;

                                    case TheCollector.game_difficulty.hard:
                                        debrisSpawnProbability = 0.006f;
                                        powerupSpawnProbability = 0.05f;
                                        break;
                                }
                                break;
                            case TheCollector.multiplayertype_Coop:
                                switch (TheCollector.CurrentDifficulty)
                                {
                                    case TheCollector.game_difficulty.easy:
                                        debrisSpawnProbability = 0.001f;
                                        powerupSpawnProbability = 0.05f;
                                        break;
                                    case TheCollector.game_difficulty.normal:
                                        debrisSpawnProbability = 0.0025f;
                                        powerupSpawnProbability = 0.04f;
                                        break;

                                    case TheCollector.game_difficulty.hard:
                                        debrisSpawnProbability = 0.004f;
                                        powerupSpawnProbability = 0.03f;
                                        break;
                                }
                                break;
                            case TheCollector.multiplayertype_Battle:
                                switch (TheCollector.CurrentDifficulty)
                                {
                                    case TheCollector.game_difficulty.easy:
                                        debrisSpawnProbability = 0.001f;
                                        powerupSpawnProbability = 0.05f;
                                        break;
                                    case TheCollector.game_difficulty.normal:
                                        debrisSpawnProbability = 0.0025f;
                                        powerupSpawnProbability = 0.04f;
                                        break;

                                    case TheCollector.game_difficulty.hard:
                                        debrisSpawnProbability = 0.004f;
                                        powerupSpawnProbability = 0.03f;
                                        break;
                                }
                                break;
                        }

                        // Wraps back to 0 once past 1, so the shockwave animation loops about
                        // every ten seconds of play.
                        alphaFrame += gameTime.ElapsedGameTime.TotalSeconds * 0.1f;
                        if (alphaFrame > 1.0)
                        {
                            alphaFrame = 0.0;
                        }

                        this.deltaFrame += (gameTime.ElapsedGameTime.TotalSeconds * 2);

                        // Per-player effect timers drop a fixed 0.01 per Update, whatever the
                        // frame time. A 20-unit effect lasts 2000 updates, about 33 seconds at 60
                        // fps, and a deduction timer of 5 lasts 500 updates.
                        foreach (Player cp in GameplayScreen.players)
                        {
                            if (cp.pSpeedUpTimer > 0)
                            {

                                cp.pSpeedUpTimer -= 0.01f;
                            }
                            if (cp.pSpeedDownTimer > 0)
                            {
                                cp.pSpeedDownTimer -= 0.01f;
                            }
                            if (cp.pReverseTimer > 0)
                            {
                                cp.pReverseTimer -= 0.01f;
                            }
                            if (cp.pScoreDeductionTimer > 0)
                            {
                                cp.pScoreDeductionTimer -= 0.01f;
                            }
                        }
                        // The global fast and slow fall timers use the same fixed step, so they
                        // last as long as the player timers.
                        if (bSpeedUpTimer > 0) { bSpeedUpTimer -= 0.01f; }
                        if (bSpeedDownTimer > 0) { bSpeedDownTimer -= 0.01f; }

                        // The countdown ticks while the round runs. Any event that sets a new
                        // duration restarts the effect and moves its position.
                        if (ShockwaveDuration > 0)
                        {
                            ShockwaveDuration -= 0.5f;
                        }
                        else
                        {
                            showShockwave = false;
                            ShockwaveDuration = 0;
                        }

                        #region Bots

                        // Each active bot drives the player at index playerRef, using the current
                        // powerup, cell and debris lists. A bot whose playerRef is at or beyond
                        // the player count is skipped: with two players, bots referring to slots 2
                        // and 3 do nothing.
                        foreach (Bot bot in bots)
                        {
                            if (bot.Active)
                            {
                                if (bot.playerRef < players.Count)
                                {
                                    bot.Update(this.ScreenManager, players[bot.playerRef], powerups, powerCels, debris);

                                    if (bot.CurrentChoice == Bot.Bot_Decision.Deposit_Powerup)
                                    {
                                        // A shockwave fires only on the frame the bot switches
                                        // into Deposit_Powerup, not on every frame it stays in
                                        // that choice.
                                        if (bot.LastChoice != bot.CurrentChoice)
                                        {
                                            // Converted to viewport fractions for the shader. For
                                            // example, a cart at (320, 400) on a 1280 × 720
                                            // viewport gives (0.25, 0.556).
                                            ShockwavePosition = new Vector2(players[bot.playerRef].Position.X / ScreenManager.GraphicsDevice.Viewport.Width, players[bot.playerRef].Position.Y / ScreenManager.GraphicsDevice.Viewport.Height);
                                            ShockwaveDuration = 15.0f;
                                            showShockwave = true;
                                        }
                                    }
                                }
                            }
                        }

                        #endregion


                        #region Players

                        // Applies friction, moves each cart, ticks queued points into Score and
                        // rebuilds the collision transform. This must happen before the powerup
                        // and debris loops below, which read p.Rectangle and p.Transform.
                        foreach (Player p in players)
                        {
                            // Friction pulls the speed toward zero by decel × elapsedTime from
                            // either side. In normal mode at 60 fps that is 0.02 × 1.67 ≈ 0.033
                            // per frame.
                            if (p.VelocityX < 0)
                            {
                                p.VelocityX += p.decel * elapsedTime;
                            }
                            if (p.VelocityX > 0)
                            {
                                p.VelocityX -= p.decel * elapsedTime;
                            }
                            // Any speed left within ±decel snaps to zero so the cart cannot jitter
                            // around rest. For example, 0.015 with decel 0.02 becomes 0.
                            if (p.VelocityX >= -p.decel && p.VelocityX <= p.decel)
                            {
                                p.VelocityX = 0;
                            }


                            // The position moves by five times the speed per Update. Acceleration
                            // and friction already include elapsedTime, so this step does not.
                            p.Position.X += p.VelocityX * 5f;

                            // Past one cart width beyond the safe area the speed is zeroed, and
                            // the Clamp further down pins the position to the same limits.
                            if (p.Position.X < TheCollector.safeBounds.Left - cartTexture.Width || p.Position.X > TheCollector.safeBounds.Right + cartTexture.Width)
                            {
                                p.VelocityX = 0;
                            }

                            // Queued points are added to Score in steps whose size depends on how
                            // many remain.
                            if (p.PointsRemaining > 0)
                            {
                                // A step happens only when PointATimer has run out. It is reset to
                                // 5 and then reduced by the frame's milliseconds. At 16.67 ms per
                                // frame the next frame takes it below zero, so steps land on every
                                // second frame.
                                if (p.PointATimer <= 0)
                                {
                                    // Later checks override earlier ones, so the lowest matching
                                    // threshold picks the step. For example, 60 remaining adds 50
                                    // and leaves 10, then ten steps of 1 finish the count.
                                    int pointsAdd = 1000;

                                    if (p.PointsRemaining <= 500) { pointsAdd = 100; }
                                    if (p.PointsRemaining <= 250) { pointsAdd = 75; }
                                    if (p.PointsRemaining <= 100) { pointsAdd = 50; }
                                    if (p.PointsRemaining <= 50) { pointsAdd = 25; }
                                    if (p.PointsRemaining <= 25) { pointsAdd = 5; }
                                    if (p.PointsRemaining <= 15) { pointsAdd = 1; }

                                    p.Score += pointsAdd;
                                    p.PointsRemaining -= pointsAdd;
                                    // After the 5 ms reset, the timer stays positive for only one
                                    // frame before the next step.
                                    p.PointATimer = 5;

                                    // A click plays on every step, so larger queues mean more
                                    // clicks before the score settles.
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("click_3");
                                    }
                                }
                                else
                                {
                                    p.PointATimer -= 1 * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                                }
                            }

                            // Deductions step by 20 until 20 or fewer remain, then by 5, then by
                            // 1. For example, 250 takes twelve steps of 20 to reach 10, two steps
                            // of 5 to reach 0.
                            if (p.PointsToDeduct > 0)
                            {
                                if (p.PointDTimer <= 0)
                                {
                                    int pointsAdd = 20;

                                    if (p.PointsToDeduct <= 20) { pointsAdd = 5; }
                                    if (p.PointsToDeduct <= 5) { pointsAdd = 1; }


                                    p.Score -= pointsAdd;
                                    p.PointsToDeduct -= pointsAdd;
                                    // A reset to 0.01 means the next frame's millisecond
                                    // subtraction makes the timer negative, so deductions also
                                    // land every second frame.
                                    p.PointDTimer = 0.01f;
                                }
                                else
                                {
                                    p.PointDTimer -= 1 * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                                }

                                // The score cannot go below zero, though PointsToDeduct still
                                // drains fully.
                                if (p.Score < 0)
                                {
                                    p.Score = 0;
                                }
                            }

                            // Bounds one cart width beyond each side of the safe area, so a cart
                            // may slide partly off the visible safe region.
                            p.Position.X = MathHelper.Clamp(p.Position.X, TheCollector.safeBounds.Left - cartTexture.Width, TheCollector.safeBounds.Right + cartTexture.Width);

                            //update bounding rectangle/transform
                            p.Transform = Matrix.CreateTranslation(new Vector3(-p.Origin, 0.0f)) *
                                            Matrix.CreateScale(p.Scale) *
                                            Matrix.CreateRotationZ(p.Rotation) *
                                            Matrix.CreateTranslation(new Vector3(p.Position, 0.0f));
                            // An axis-aligned box around the scaled, rotated cart. The powerup and
                            // debris loops use it as a quick reject before the per-pixel test.
                            p.Rectangle = CalculateBoundingRectangle(new Rectangle(0, 0,
                                                                       cartTexture.Width,
                                                                       cartTexture.Height),
                                                             p.Transform);

                            // Cleared each frame before the item loops, which set it when this
                            // player catches or hits something. The item loops skip their
                            // off-screen removal for a player marked hit.
                            p.isHit = false;
                        }

                        #endregion //end "Players"

                        #region Powerups

                        //update powerups
                        if (random.NextDouble() < powerupSpawnProbability)
                        {
                            // At most one powerup spawns per frame, with probability
                            // powerupSpawnProbability.
                            Powerup p = new Powerup();
                            // The centre of the texture, so rotation and scaling act about the
                            // middle of the sprite.
                            p.Origin = new Vector2(powerupTexture.Width / 2, powerupTexture.Height / 2);
                            // X is spread over the window's client width minus one powerup width,
                            // measured from the left edge.
                            float x = (float)random.NextDouble() * (ScreenManager.Game.Window.ClientBounds.Width - powerupTexture.Width);
                            p.Scale = 1;
                            // The item starts one texture height above the top edge, so it falls
                            // into view rather than appearing on screen.
                            p.Position = new Vector2(x, -powerupTexture.Height);
                            // random.Next(2, 6) yields 2 to 5, the downward pixels per elapsedTime
                            // unit.
                            p.fallSpeed = random.Next(2, 6);
                            p.Rotation = (float)random.NextDouble() * MathHelper.TwoPi;
                            random = new Random();
                            // The first roll of 0–99 picks a base colour in four equal quarters: 1
                            // blue, 2 red, 3 green, 4 yellow. These numbers match CurColor2Int.
                            int i = random.Next(0, 100);

                            if (i >= 0 && i < 25)
                            {
                                p.powerupType = 1;
                            }
                            if (i >= 25 && i < 50)
                            {
                                p.powerupType = 2;
                            }
                            if (i >= 50 && i < 75)
                            {
                                p.powerupType = 3;
                            }
                            if (i >= 75 && i < 100)
                            {
                                p.powerupType = 4;
                            }
                            // A second, independent roll of 0–99 may turn the item into a special
                            // type. Each listed value has a 1 in 100 chance, and every special
                            // falls at speed 1.
                            i = random.Next(0, 100);

                            //modified powerups that do something else
                            if (i == 1)
                            {
                                // Rolls 1 to 7 give types 5–11 in every mode. Types 5–8 recolour
                                // all falling items, 9 speeds up the catcher, and 10 and 11 set
                                // the global fall speed.
                                p.powerupType = 5;
                                p.fallSpeed = 1;
                            }
                            if (i == 2)
                            {
                                p.powerupType = 6;
                                p.fallSpeed = 1;
                            }
                            if (i == 3)
                            {
                                p.powerupType = 7;
                                p.fallSpeed = 1;
                            }
                            if (i == 4)
                            {
                                p.powerupType = 8;
                                p.fallSpeed = 1;
                            }
                            if (i == 5)
                            {
                                p.powerupType = 9;
                                p.fallSpeed = 1;
                            }
                            if (i == 6)
                            {
                                p.powerupType = 10;
                                p.fallSpeed = 1;
                            }
                            if (i == 7)
                            {
                                p.powerupType = 11;
                                p.fallSpeed = 1;
                            }

                            // Rolls 8 to 11 only apply with more than one player. In single player
                            // those rolls keep the base colour.
                            if (TheCollector.CurrentMultiplayerType != TheCollector.multiplayertype_None)
                            {
                                if (i == 8)
                                {
                                    // Type 12 can spawn in battle but not in coop.
                                    if (TheCollector.CurrentMultiplayerType != TheCollector.multiplayertype_Coop)
                                    {
                                        p.powerupType = 12;
                                        p.fallSpeed = 1;
                                    }
                                }
                                if (i == 9)
                                {
                                    // random.Next(1, 100) yields 1–99, so values 81–99 (19 of 99)
                                    // make a colour swap. That gives type 13 about 0.19% of
                                    // spawns.
                                    int goldSpawnP = random.Next(1, 100);
                                    if (goldSpawnP > 80)
                                    {
                                        p.powerupType = 13;
                                        p.fallSpeed = 1;
                                    }
                                }
                                if (i == 10)
                                {
                                    p.powerupType = 14;
                                    p.fallSpeed = 1;
                                }
                                if (i == 11)
                                {
                                    p.powerupType = 15;
                                    p.fallSpeed = 1;
                                }
                            }
                            // Gems (type 16) can spawn in every mode.
                            if (i == 12)
                            {
                                p.powerupType = 16;
                                p.fallSpeed = 1;
                            }

                            powerups.Add(p);
                        }

                        // A for loop with a manual index, because items may be removed mid-loop.
                        // Each removal is followed by i-- so the item that moves into slot i is
                        // not skipped.
                        for (int i = 0; i < powerups.Count; i++)
                        {
                            bool acceptMove = true;

                            // Global fast mode doubles the fall and spins fast, and slow mode cuts
                            // the fall to 0.3×. Either one replaces the normal step below by
                            // clearing acceptMove.
                            if (bSpeedUpTimer > 0)
                            {
                                powerups[i].Position += new Vector2(0, powerups[i].fallSpeed * 2 * elapsedTime);
                                powerups[i].Rotation += 0.2f * elapsedTime;
                                acceptMove = false;
                            }
                            if (bSpeedDownTimer > 0)
                            {
                                powerups[i].Position += new Vector2(0, powerups[i].fallSpeed * 0.3f * elapsedTime);
                                powerups[i].Rotation += 0.01f * elapsedTime;
                                acceptMove = false;
                            }
                            // Normal fall: fallSpeed × elapsedTime, so speed 3 moves about 5
                            // pixels per frame at 60 fps.
                            if (acceptMove)
                            {
                                powerups[i].Position += new Vector2(0, powerups[i].fallSpeed * elapsedTime);
                                powerups[i].Rotation += powerupRotateSpeed * elapsedTime;
                            }

                            //bounds checking
                            Matrix powerupTransform = Matrix.CreateTranslation(new Vector3(-powerups[i].Origin, 0.0f)) *
                                                     Matrix.CreateScale(powerups[i].Scale) *
                                                     Matrix.CreateRotationZ(powerups[i].Rotation) *
                                                     Matrix.CreateTranslation(new Vector3(powerups[i].Position, 0.0f));
                            // Same transform order as the carts: origin to the centre, scale,
                            // rotate, then place at Position. The box is built from the shared
                            // powerup texture size.
                            Rectangle powerupRectangle = CalculateBoundingRectangle(new Rectangle(0, 0,
                                                                   powerupTexture.Width,
                                                                   powerupTexture.Height), powerupTransform);


                            //look at each player
                            //find per player the distance and only the closest one fully resolves
                            //this fixes the instances of 2 players at once no resolving correctly
                            float curDist = 99999;
                            // Only one player may resolve each item, the one whose X is closest to
                            // the item's centre, so two overlapping carts cannot both catch it.
                            float minDist = 99999;
                            int resolveIndex = -1;
                            int j = -1;
                            foreach (Player cp in players)
                            {
                                j++;

                                // Distance is measured on X only, from the cart's Position.X to
                                // the centre of the item's bounding box.
                                curDist = MathHelper.Distance(Math.Abs(cp.Position.X), Math.Abs(powerupRectangle.X + (powerupRectangle.Width * 0.5f)));
                                // A strict less-than sends ties to the earlier player in the list.
                                // With no players, resolveIndex stays -1 and nothing collides.
                                if (curDist < minDist)
                                {
                                    minDist = curDist;
                                    resolveIndex = j;
                                }
                            }

                            j = -1;
                            foreach (Player p in players)
                            {
                                j++;
                                // Other players skip the collision test but still reach the
                                // off-screen check below.
                                if (j == resolveIndex)
                                {

                                    // The i > -1 guard covers the case where this same pass
                                    // already removed an item and moved the index down to -1.
                                    if (p.Rectangle.Intersects(powerupRectangle) && i > -1)
                                    {
                                        //also check per pixel collision if the bounding rectangles intersect
                                        if (IntersectPixels(p.Transform, cartTexture.Width, cartTexture.Height, cartTextureData,
                                                            powerupTransform, powerupTexture.Width, powerupTexture.Height, powerupTextureData))
                                        {
                                            // Only an empty cart (CurrentType 0) catches. A loaded
                                            // cart lets the item pass through, and it keeps
                                            // falling.
                                            if (p.CurrentType == 0)
                                            {
                                                // Marks the player so the off-screen removal below
                                                // is skipped for the item just removed.
                                                p.isHit = true;
                                                // j is the list position. The int overload of
                                                // RumbleController maps it to a gamepad through
                                                // controllingPlayer.
                                                if (TheCollector.rumbleON) { RumbleController(j, 0.50f, 0.50f, 0.5f);}

                                                //powerup type condition
                                                if (powerups[i].powerupType < 5)
                                                {
                                                    // soundBuff records whether the catch continues the
                                                    // player's chain. Colours 1–4 are loaded into the
                                                    // cart only if the player owns that colour.
                                                    bool soundBuff = false;
                                                    // A player owning all four colours (single player)
                                                    // always loads the caught colour. The chain
                                                    // continues if the colour matches the last one
                                                    // deposited or if no deposit is on record (lastType
                                                    // -1).
                                                    if (p.ownedColors.Length == 4)
                                                    {
                                                        p.CurrentType = powerups[i].powerupType;

                                                        if (p.CurrentType == p.lastType || p.lastType == -1)
                                                        {
                                                            soundBuff = true;
                                                        }
                                                        else
                                                        {
                                                            soundBuff = false;
                                                        }
                                                    }
                                                    else if (p.ownedColors.Length == 1)
                                                    {

                                                        // A one-colour player loads only the matching
                                                        // powerup. Any other colour is still removed below,
                                                        // so the catch is lost and the cart stays empty.
                                                        if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Red))
                                                        {
                                                            if (powerups[i].powerupType == 2)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Green))
                                                        {
                                                            if (powerups[i].powerupType == 3)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Blue))
                                                        {
                                                            if (powerups[i].powerupType == 1)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Yellow))
                                                        {
                                                            if (powerups[i].powerupType == 4)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // Players with two colours compare against both
                                                        // owned entries. A match on either loads the cart.
                                                        if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Red))
                                                        {
                                                            if (powerups[i].powerupType == 2)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Green))
                                                        {
                                                            if (powerups[i].powerupType == 3)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Blue))
                                                        {
                                                            if (powerups[i].powerupType == 1)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Yellow))
                                                        {
                                                            if (powerups[i].powerupType == 4)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }

                                                        if (p.ownedColors[1] == CurColor2Int(PowerCel.collector_colors.Red))
                                                        {
                                                            if (powerups[i].powerupType == 2)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[1] == CurColor2Int(PowerCel.collector_colors.Green))
                                                        {
                                                            if (powerups[i].powerupType == 3)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[1] == CurColor2Int(PowerCel.collector_colors.Blue))
                                                        {
                                                            if (powerups[i].powerupType == 1)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                        if (p.ownedColors[1] == CurColor2Int(PowerCel.collector_colors.Yellow))
                                                        {
                                                            if (powerups[i].powerupType == 4)
                                                            {
                                                                soundBuff = true;
                                                                p.CurrentType = powerups[i].powerupType;
                                                            }
                                                        }
                                                    }

                                                    // A catch that does not continue the chain cashes
                                                    // out any running bonus immediately.
                                                    if (!soundBuff)
                                                    {
                                                        if (p.bonusCount > 0)
                                                        {
                                                            AwardPlayerBonus(p);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Types 5 and above are used up on contact and,
                                                    // except type 12, never load into the cart as a
                                                    // colour.
                                                    bool secondShock = false;
                                                    switch (powerups[i].powerupType)
                                                    {
                                                        // Types 5–8 recolour every falling powerup to blue,
                                                        // red, green or yellow respectively and slow all of
                                                        // them to speed 1. Each recoloured item gets a poof
                                                        // and the screen gets a large shockwave.
                                                        case 5:

                                                            foreach (Powerup cp in powerups)
                                                            {
                                                                // The loop also recolours the powerup being caught,
                                                                // which is removed right after the switch.
                                                                particleSystems.Add(new ParticleSystem(cp.Position, ParticleSystem.particleSystemType.poof));
                                                                cp.powerupType = 1;
                                                                cp.fallSpeed = 1;
                                                            }
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("colorchanger");
                                                            }
                                                            secondShock = true;
                                                            break;
                                                        case 6:
                                                            foreach (Powerup cp in powerups)
                                                            {
                                                                particleSystems.Add(new ParticleSystem(cp.Position, ParticleSystem.particleSystemType.poof));
                                                                cp.powerupType = 2;
                                                                cp.fallSpeed = 1;
                                                            }
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("colorchanger");
                                                            }
                                                            secondShock = true;
                                                            break;
                                                        case 7:
                                                            foreach (Powerup cp in powerups)
                                                            {
                                                                particleSystems.Add(new ParticleSystem(cp.Position, ParticleSystem.particleSystemType.poof));
                                                                cp.powerupType = 3;
                                                                cp.fallSpeed = 1;
                                                            }
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("colorchanger");
                                                            }
                                                            secondShock = true;
                                                            break;
                                                        case 8:
                                                            foreach (Powerup cp in powerups)
                                                            {
                                                                particleSystems.Add(new ParticleSystem(cp.Position, ParticleSystem.particleSystemType.poof));
                                                                cp.powerupType = 4;
                                                                cp.fallSpeed = 1;
                                                            }
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("colorchanger");
                                                            }
                                                            secondShock = true;
                                                            break;

                                                        case 9:
                                                            // Player speed-up: 35 queued points and fast
                                                            // acceleration for 20 timer units.
                                                            p.PointsRemaining += SpeedUp_Value;
                                                            pointNotifications.Add(new PointNotification(p.Position, String.Format("+{0}", SpeedUp_Value), 64, Color.LimeGreen));
                                                            p.pSpeedUpTimer = 20.0f;
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("speedup");
                                                            }
                                                            break;
                                                        case 10:
                                                            // If global slow mode is running, fast mode cancels
                                                            // it and both timers drop to zero instead of
                                                            // switching over. The same holds in reverse for type
                                                            // 11.
                                                            bSpeedUpTimer = 20.0f;
                                                            if (bSpeedDownTimer > 0)
                                                            {
                                                                bSpeedUpTimer = 0;
                                                                bSpeedDownTimer = 0;
                                                            }
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("fastmode");
                                                            }
                                                            break;
                                                        case 11:
                                                            bSpeedDownTimer = 20.0f;
                                                            if (bSpeedUpTimer > 0)
                                                            {
                                                                bSpeedUpTimer = 0;
                                                                bSpeedDownTimer = 0;
                                                            }
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("slowmode");
                                                            }
                                                            break;
                                                        case 12:
                                                            // The cart holds type 12. Draw tints it black, and
                                                            // at any cell it drains charge rather than adding
                                                            // it.
                                                            p.CurrentType = powerups[i].powerupType;
                                                            break;
                                                        case 13:
                                                            // The achievement is recorded once per player
                                                            // outside trial mode. Only the first list position
                                                            // reports it to TheCollector.UnlockAchievement.
                                                            if (!p.Achievement_SwitchARoo)
                                                            {
                                                                if (!Guide.IsTrialMode)
                                                                {
                                                                    p.Achievement_SwitchARoo = true;
                                                                    if (j == 0)
                                                                    {
                                                                        TheCollector.UnlockAchievement(8);
                                                                    }
                                                                }
                                                            }
                                                            // j is reset here and reused as a 1-based player
                                                            // counter for the swap.
                                                            j = 0;
                                                            int[] p1Colors = null;
                                                            int[] p2Colors = null;
                                                            int[] p3Colors = null;
                                                            int[] p4Colors = null;
                                                            // The arrays are taken as references before any
                                                            // player is reassigned, so each assignment reads the
                                                            // original sets.
                                                            p1Colors = players[0].ownedColors;
                                                            p2Colors = players[1].ownedColors;
                                                            if (players.Count >= 3)
                                                            {
                                                                p3Colors = players[2].ownedColors;
                                                            }
                                                            if (players.Count >= 4)
                                                            {
                                                                p4Colors = players[3].ownedColors;
                                                            }
                                                            // Every cart is emptied and the colour sets are
                                                            // handed around in reverse order. With four players,
                                                            // 1 gets 4's set, 2 gets 3's, 3 gets 2's and 4 gets
                                                            // 1's. With three, 1 and 3 exchange and 2 keeps its
                                                            // own. With two, they swap.
                                                            foreach (Player cp in players)
                                                            {
                                                                cp.CurrentType = 0;
                                                                j++;
                                                                particleSystems.Add(new ParticleSystem(cp.Position, ParticleSystem.particleSystemType.poof));
                                                                //Player 1
                                                                switch (j)
                                                                {
                                                                    case 1:
                                                                        if (players.Count == 4)
                                                                        {
                                                                            cp.ownedColors = p4Colors;
                                                                        }
                                                                        if (players.Count == 3)
                                                                        {
                                                                            cp.ownedColors = p3Colors;
                                                                        }
                                                                        if (players.Count == 2)
                                                                        {
                                                                            cp.ownedColors = p2Colors;
                                                                        }
                                                                        break;
                                                                    case 2:
                                                                        if (players.Count == 4)
                                                                        {
                                                                            cp.ownedColors = p3Colors;
                                                                        }
                                                                        if (players.Count == 3)
                                                                        {
                                                                            cp.ownedColors = p2Colors;
                                                                        }
                                                                        if (players.Count == 2)
                                                                        {
                                                                            cp.ownedColors = p1Colors;
                                                                        }
                                                                        break;
                                                                    case 3:
                                                                        if (players.Count == 4)
                                                                        {
                                                                            cp.ownedColors = p2Colors;
                                                                        }
                                                                        if (players.Count == 3)
                                                                        {
                                                                            cp.ownedColors = p1Colors;
                                                                        }
                                                                        break;
                                                                    case 4:
                                                                        if (players.Count == 4)
                                                                        {
                                                                            cp.ownedColors = p1Colors;
                                                                        }
                                                                        break;
                                                                }
                                                            }

                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("colorswap");
                                                            }
                                                            break;
                                                        case 14:
                                                            // Slows the catcher's own acceleration for 20 timer
                                                            // units. HandleInput reads this timer when choosing
                                                            // accel and decel.
                                                            p.pSpeedDownTimer = 20.0f;
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("speeddown");
                                                            }
                                                            break;
                                                        case 15:
                                                            // Swaps the catcher's left and right input for 20
                                                            // timer units.
                                                            p.pReverseTimer = 20.0f;
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("confuse");
                                                            }
                                                            break;
                                                        case 16:
                                                            if (TheCollector.SoundON)
                                                            {
                                                                TheCollector.Sounds.PlaySound("Gem");
                                                            }
                                                            // A gem queues 500 points and adds to the gem count
                                                            // carried across rounds by resetGame.
                                                            p.PointsRemaining += CollectGem_Value;
                                                            pointNotifications.Add(new PointNotification(p.Position, String.Format("+{0}", CollectGem_Value), 64, Color.LimeGreen));
                                                            p.Gem_Count++;
                                                            break;
                                                    }

                                                    // Only the colour changers set secondShock, giving a
                                                    // larger shockwave at the caught item's position.
                                                    if (secondShock)
                                                    {
                                                        ShockwavePosition = new Vector2(powerups[i].Position.X / ScreenManager.GraphicsDevice.Viewport.Width, powerups[i].Position.Y / ScreenManager.GraphicsDevice.Viewport.Height);
                                                        ShockwaveDuration = 55.0f;
                                                        showShockwave = true;
                                                    }
                                                }
                                                // The caught item is removed, and the index steps
                                                // back so the next item, now in slot i, is
                                                // processed.
                                                powerups.RemoveAt(i);
                                                i--;
                                            }
                                        }
                                    }

                                }
                                // An item is removed once it has fallen below the window by more
                                // than its origin's length, which allows for its spin.
                                if (!p.isHit)
                                {
                                    if (i > -1)
                                    {

                                        if (powerups[i].Position.Y > ScreenManager.Game.Window.ClientBounds.Height + powerups[i].Origin.Length())
                                        {
                                            powerups.RemoveAt(i);
                                            i--;
                                        }
                                    }
                                }
                            }
                        }

                        #endregion

                        #region Particle Engine

                        // Systems are removed as soon as they have no particles left. The index
                        // steps back after each removal.
                        for (int i = 0; i < particleSystems.Count; i++)
                        {
                            particleSystems[i].Update();
                            if (particleSystems[i].particles.Count <= 0)
                            {
                                particleSystems.RemoveAt(i);
                                i--;
                            }
                        }

                        #endregion

                        #region Debris

                        //update debris
                        if (random.NextDouble() < debrisSpawnProbability)
                        {
                            // At most one rock spawns per frame, with probability
                            // debrisSpawnProbability.
                            Debris d = new Debris();
                            int i;

                            // Difficulty sets which rock sprites may appear: Rock1 only on easy,
                            // one of two on normal, one of three on hard. Each piece keeps the
                            // pixel data that matches its sprite.
                            switch (TheCollector.CurrentDifficulty)
                            {
                                case TheCollector.game_difficulty.easy:
                                    d.fallSpeed = random.Next(2, 6);
                                    d.texture = debrisTexture1;
                                    d.textureData = debrisTextureData1;
                                    break;
                                case TheCollector.game_difficulty.normal:
                                    d.fallSpeed = random.Next(4, 10);
                                    i = random.Next(0, 2);
                                    switch (i)
                                    {
                                        case 0:
                                            d.texture = debrisTexture1;
                                            d.textureData = debrisTextureData1;
                                            break;
                                        case 1:
                                            d.texture = debrisTexture2;
                                            d.textureData = debrisTextureData2;
                                            break;
                                    }
                                    break;

                                case TheCollector.game_difficulty.hard:
                                    d.fallSpeed = random.Next(6, 12);
                                    i = random.Next(0, 3);
                                    switch (i)
                                    {
                                        case 0:
                                            d.texture = debrisTexture1;
                                            d.textureData = debrisTextureData1;
                                            break;
                                        case 1:
                                            d.texture = debrisTexture2;
                                            d.textureData = debrisTextureData2;
                                            break;
                                        case 2:
                                            d.texture = debrisTexture3;
                                            d.textureData = debrisTextureData3;
                                            break;
                                    }
                                    break;
                            }

                            // The centre of the chosen rock, for rotation and scaling about the
                            // middle.
                            d.Origin = new Vector2(d.texture.Width / 2, d.texture.Height / 2);
                            // Unlike powerups, rocks use the full screen width, measured from the
                            // left edge.
                            float x = (float)random.NextDouble() * TheCollector.fullScreen.Width;
                            // Scale ranges from 0.3 to 0.8 of the sprite size.
                            d.Scale = 0.3f + (float)random.NextDouble() * 0.5f;
                            d.Position = new Vector2(x, -d.texture.Height);
                            d.Rotation = (float)random.NextDouble() * MathHelper.TwoPi;
                            random = new Random();
                            i = random.Next(0, 100);

                            //hidden debris
                            if (i >= 0)
                            {
                                // random.Next(0, 100) is never negative, so every rock ends with
                                // myType 0, the only type the collision switch and Draw handle.
                                d.myType = 0;
                                d.fallSpeed = 1;
                            }

                            debris.Add(d);

                        }

                        //update positions, bounds, and collisions
                        for (int i = 0; i < debris.Count; i++)
                        {
                            // Rocks follow the same fast, slow and normal fall rules as powerups,
                            // with debrisRotateSpeed for normal spin.
                            bool acceptMove = true;
                            if (bSpeedUpTimer > 0)
                            {
                                debris[i].Position += new Vector2(0, debris[i].fallSpeed * 2 * elapsedTime);
                                debris[i].Rotation += 0.2f * elapsedTime;
                                acceptMove = false;
                            }
                            if (bSpeedDownTimer > 0)
                            {
                                debris[i].Position += new Vector2(0, debris[i].fallSpeed * 0.3f * elapsedTime);
                                debris[i].Rotation += 0.01f * elapsedTime;
                                acceptMove = false;
                            }
                            if (acceptMove)
                            {
                                debris[i].Position += new Vector2(0, debris[i].fallSpeed * elapsedTime);
                                debris[i].Rotation += debrisRotateSpeed * elapsedTime;
                            }

                            //bounds checking
                            Matrix debrisTransform = Matrix.CreateTranslation(new Vector3(-debris[i].Origin, 0.0f)) *
                                                         Matrix.CreateScale(debris[i].Scale) *
                                                         Matrix.CreateRotationZ(debris[i].Rotation) *
                                                         Matrix.CreateTranslation(new Vector3(debris[i].Position, 0.0f));
                            // Built from this rock's own texture size, since rocks differ in
                            // sprite.
                            Rectangle debrisRectangle = CalculateBoundingRectangle(new Rectangle(0, 0,
                                                                   debris[i].texture.Width,
                                                                   debris[i].texture.Height), debrisTransform);


                            //look at each player
                            //find per player the distance and only the closest one fully resolves
                            //this fixes the instances of 2 players at once no resolving correctly
                            float curDist = 99999;
                            // As with powerups, only the player closest on X resolves a hit.
                            float minDist = 99999;
                            int resolveIndex = -1;
                            int j = -1;
                            foreach (Player cp in players)
                            {
                                j++;

                                curDist = MathHelper.Distance(Math.Abs(cp.Position.X), Math.Abs(debrisRectangle.X + (debrisRectangle.Width * 0.5f)));
                                if (curDist < minDist)
                                {
                                    minDist = curDist;
                                    resolveIndex = j;
                                }
                            }

                            j = -1;
                            foreach (Player p in players)
                            {
                                j++;
                                if (j == resolveIndex)
                                {

                                    // The guard skips the test if an earlier removal in this pass
                                    // moved the index to -1.
                                    if (p.Rectangle.Intersects(debrisRectangle) && i > -1)
                                    {
                                        //also check per pixel collision if the bounding rectangles intersect
                                        if (IntersectPixels(p.Transform, cartTexture.Width, cartTexture.Height, cartTextureData,
                                                            debrisTransform, debris[i].texture.Width, debris[i].texture.Height, debris[i].textureData))
                                        {
                                            // A hit ends the chain without paying it out, unlike a
                                            // wrong-colour catch, which cashes the bonus first.
                                            p.lastType = -1;
                                            p.bonusCount = 0;
                                            // 250 points are queued for deduction and shown as a
                                            // red pop-up at the cart.
                                            p.PointsToDeduct += CollideWithDebris_Value;
                                            pointNotifications.Add(new PointNotification(p.Position, "-" + CollideWithDebris_Value, 64, Color.Red));
                                            p.isHit = true;
                                            bool secondShock = false;
                                            //debris type condition
                                            switch (debris[i].myType)
                                            {

                                                // Type 0 hit: explosion particles, a two-unit
                                                // rumble, the cart stopped dead and emptied, and
                                                // charge drained from the player's cells.
                                                case 0:

                                                    particleSystems.Add(new ParticleSystem(debris[i].Position, ParticleSystem.particleSystemType.debris_explode));
                                                    if (TheCollector.SoundON)
                                                    {
                                                        TheCollector.Sounds.PlaySound("Explosion");
                                                    }

                                                    if (TheCollector.rumbleON) { RumbleController(j, 0.80f, 0.60f, 2f); }
                                                    p.VelocityX = 0;
                                                    p.CurrentType = 0;
                                                    // Every cell whose colour the player owns loses 5
                                                    // charge. A single player owns all four colours, so
                                                    // every cell drops. The value is not clamped here,
                                                    // so a cell at 3 goes to −2.
                                                    foreach (PowerCel cs in powerCels)
                                                    {
                                                        if (p.ownedColors != null)
                                                        {
                                                            for (int k = 0; k < p.ownedColors.Length; k++)
                                                            {

                                                                if (p.ownedColors[k] == CurColor2Int(cs.CurrentColor))
                                                                {
                                                                    cs.CurrentValue -= 5;
                                                                    particleSystems.Add(new ParticleSystem(cs.Position, ParticleSystem.particleSystemType.damage_powerCels));
                                                                }
                                                            }
                                                        }

                                                    }
                                                    break;
                                            }

                                            if (secondShock)
                                            {
                                                ShockwavePosition = new Vector2(debris[i].Position.X / ScreenManager.GraphicsDevice.Viewport.Width, debris[i].Position.Y / ScreenManager.GraphicsDevice.Viewport.Height);
                                                ShockwaveDuration = 55.0f;
                                                showShockwave = true;
                                            }

                                            // The rock is removed, and the index steps back so the
                                            // next one is not skipped.
                                            debris.RemoveAt(i);
                                            i--;
                                        }

                                    }
                                }
                                // A rock that fell below the window plus its origin's length is
                                // discarded.
                                if (!p.isHit)
                                {
                                    if (i > -1)
                                    {

                                        if (debris[i].Position.Y > ScreenManager.Game.Window.ClientBounds.Height + debris[i].Origin.Length())
                                        {
                                            debris.RemoveAt(i);
                                            i--;
                                        }
                                    }
                                }
                            }
                        }

                        #endregion

                        #region Power Cells

                        // Counts cells at or above their FilledValue for the win checks that
                        // follow.
                        int filledCount = 0;
                        foreach (PowerCel cp in powerCels)
                        {
                            switch (TheCollector.CurrentDifficulty)
                            {
                                // On hard, each cell slides 0.4 × elapsedTime (about 0.67 px at 60
                                // fps) and reverses once it is more than 20 px from its home. That
                                // is about 30 frames per stretch.
                                case TheCollector.game_difficulty.hard:
                                    if (cp.moveLeft)
                                    {
                                        cp.Position.X -= 0.4f * elapsedTime;
                                        if (Vector2.Distance(cp.homePosition, cp.Position) > 20)
                                        {
                                            cp.moveLeft = false;
                                        }
                                    }
                                    else
                                    {
                                        cp.Position.X += 0.4f * elapsedTime;
                                        if (Vector2.Distance(cp.homePosition, cp.Position) > 20)
                                        {
                                            cp.moveLeft = true;
                                        }
                                    }

                                    break;
                                case TheCollector.game_difficulty.easy:
                                    break;
                                case TheCollector.game_difficulty.normal:
                                    break;

                            }

                            // A cell counts once CurrentValue reaches FilledValue. Further
                            // deposits can push it past that value.
                            if (cp.CurrentValue >= cp.FilledValue)
                            {
                                filledCount++;
                            }
                        }

                        //Check if fully charged
                        if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_None)
                        {
                            // Single player wins when every cell is filled.
                            if (filledCount == powerCels.Count)
                            {
                                TheCollector.GameWon = true;
                                int j = -1;
                                foreach (Player cp in players)
                                {
                                    j++;
                                    cp.WINNER = true;
                                    if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                    {



                                        // beat_Solo is set only on hard. The first time, a save is
                                        // requested if controllingPlayer[0] can save.
                                        if (!cp.beat_Solo)
                                        {
                                            cp.beat_Solo = true;
                                            if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                                            {
                                                TheCollector.AwardsSaveRequested = true;
                                            }
                                        }

                                        // The achievement goes only to the first list position and
                                        // is skipped in trial mode.
                                        if (j == 0)
                                        {
                                            if (!cp.Achievement_Solo)
                                            {
                                                if (!Guide.IsTrialMode)
                                                {
                                                    cp.Achievement_Solo = true;
                                                    TheCollector.UnlockAchievement(7);
                                                }
                                            }
                                        }
                                    }
                                }

                                // All four pads stop vibrating when the round ends.
                                for (j = 0; j < 4; j++)
                                {
                                    GamePad.SetVibration(TheCollector.controllingPlayer[j], 0, 0);
                                }
                                // Music is paused, not stopped. resetGame loads the next track.
                                if (TheCollector.MusicON)
                                {
                                    MediaPlayer.Pause();
                                }
                                if (TheCollector.SoundON)
                                {
                                    TheCollector.Sounds.PlaySound("Win");
                                }
                            }
                        }
                        // In battle, Everyone For Themself and Teams are checked separately below.
                        if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Battle)
                        {
                            if (TheCollector.CurrentBattleType == TheCollector.multiplayermode_EveryoneForThemself)
                            {
                                if (players.Count > 0)
                                {
                                    // This gate only lets the detailed count run once at least as
                                    // many cells are filled as player 0 owns colours.
                                    if (filledCount >= players[0].ownedColors.Length)
                                    {

                                        int p0Filled = 0;
                                        int p1Filled = 0;
                                        int p2Filled = 0;
                                        int p3Filled = 0;

                                        // Each slot holds a filled cell's colour number (1–4) or
                                        // −1. Owned colours come from CurColor2Int and are 1–4, so
                                        // −1 never matches.
                                        int[] colorsCompleted = new int[powerCels.Count];
                                        for (int k = 0; k < colorsCompleted.Length; k++)
                                        {
                                            colorsCompleted[k] = -1;
                                        }

                                        int i = -1;
                                        int j = 0;
                                        foreach (PowerCel cc in powerCels)
                                        {
                                            if (cc.CurrentValue >= cc.FilledValue)
                                            {
                                                colorsCompleted[j] = CurColor2Int(cc.CurrentColor);
                                            }
                                            j++;
                                        }
                                        j = 0;
                                        // Each player's count is how many filled cells match the
                                        // colours they own. Only one- and two-colour sets are
                                        // counted.
                                        foreach (Player cp in players)
                                        {
                                            for (int k = 0; k < colorsCompleted.Length; k++)
                                            {
                                                if (cp.ownedColors.Length == 1)
                                                {
                                                    switch (j)
                                                    {
                                                        case 0:
                                                            if (cp.ownedColors[0] == colorsCompleted[k]) { p0Filled++; }
                                                            break;
                                                        case 1:
                                                            if (cp.ownedColors[0] == colorsCompleted[k]) { p1Filled++; }
                                                            break;
                                                        case 2:
                                                            if (cp.ownedColors[0] == colorsCompleted[k]) { p2Filled++; }
                                                            break;
                                                        case 3:
                                                            if (cp.ownedColors[0] == colorsCompleted[k]) { p3Filled++; }
                                                            break;
                                                    }
                                                }
                                                if (cp.ownedColors.Length == 2)
                                                {
                                                    switch (j)
                                                    {
                                                        case 0:
                                                            if (cp.ownedColors[0] == colorsCompleted[k]) { p0Filled++; }
                                                            if (cp.ownedColors[1] == colorsCompleted[k]) { p0Filled++; }
                                                            break;
                                                        case 1:
                                                            if (cp.ownedColors[0] == colorsCompleted[k]) { p1Filled++; }
                                                            if (cp.ownedColors[1] == colorsCompleted[k]) { p1Filled++; }
                                                            break;
                                                        case 2:
                                                            if (cp.ownedColors[0] == colorsCompleted[k]) { p2Filled++; }
                                                            if (cp.ownedColors[1] == colorsCompleted[k]) { p2Filled++; }
                                                            break;
                                                        case 3:
                                                            if (cp.ownedColors[0] == colorsCompleted[k]) { p3Filled++; }
                                                            if (cp.ownedColors[1] == colorsCompleted[k]) { p3Filled++; }
                                                            break;
                                                    }
                                                }
                                            }
                                            j++;
                                        }

                                        // Every player must match as many filled colours as player
                                        // 0 owns. For example, with one colour each, the first
                                        // player whose colour is filled wins.
                                        int colorsToWin = players[0].ownedColors.Length;

                                        // Players are checked in list order, so if two reach the
                                        // target in the same frame the lower index wins.
                                        if (p0Filled >= colorsToWin)
                                        {
                                            players[0].WINNER = true;
                                            // The win streak is kept only for players[0]. It grows
                                            // when that player wins and drops to 0 when another
                                            // player wins.
                                            players[0].Win_In_A_Row_Count += 1;
                                            i = 1;
                                            TheCollector.GameWon = true;

                                            if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                            {
                                                if (!players[0].beat_Battle)
                                                {
                                                    players[0].beat_Battle = true;
                                                    if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                                                    {
                                                        TheCollector.AwardsSaveRequested = true;
                                                    }
                                                }
                                            }
                                        }
                                        else if (p1Filled >= colorsToWin)
                                        {
                                            players[0].Win_In_A_Row_Count = 0;
                                            players[1].WINNER = true;
                                            i = 2;
                                            TheCollector.GameWon = true;
                                        }
                                        else if (p2Filled >= colorsToWin)
                                        {
                                            players[0].Win_In_A_Row_Count = 0;
                                            players[2].WINNER = true;
                                            i = 3;
                                            TheCollector.GameWon = true;
                                        }
                                        else if (p3Filled >= colorsToWin)
                                        {
                                            players[0].Win_In_A_Row_Count = 0;
                                            players[3].WINNER = true;
                                            i = 4;
                                            TheCollector.GameWon = true;
                                        }

                                        if (TheCollector.GameWon)
                                        {
                                            // i was set to the winner's 1-based position, so i − 1
                                            // indexes TheCollector.playerName.
                                            winName = TheCollector.playerName[i - 1];
                                            //stop vibrations
                                            for (j = 0; j < 4; j++)
                                            {
                                                GamePad.SetVibration(TheCollector.controllingPlayer[j], 0, 0);
                                            }
                                            if (TheCollector.MusicON)
                                            {
                                                MediaPlayer.Pause();
                                            }
                                            if (TheCollector.SoundON)
                                            {
                                                TheCollector.Sounds.PlaySound("Win");
                                            }
                                        }
                                    }
                                }
                            }

                            #region Flip-A-Roo

                            if (TheCollector.CurrentBattleType == TheCollector.multiplayermode_Teams)
                            {
                                // No team can hold both of its colours until at least two cells
                                // are filled.
                                if (filledCount >= 2)
                                {
                                    // resetGame gives players 0 and 1 yellow and red and players 2
                                    // and 3 green and blue. Team colours are read from players[0]
                                    // and players[3].
                                    int[] p1Colors = players[0].ownedColors;
                                    int[] p2Colors = players[3].ownedColors;

                                    int p1Team = 0;
                                    int p2Team = 0;

                                    foreach (PowerCel cs in powerCels)
                                    {
                                        if (cs.CurrentValue >= cs.FilledValue)
                                        {
                                            if (p1Colors[0] == CurColor2Int(cs.CurrentColor))
                                            {
                                                p1Team++;
                                            }
                                            if (p1Colors[1] == CurColor2Int(cs.CurrentColor))
                                            {
                                                p1Team++;
                                            }
                                            if (p2Colors[0] == CurColor2Int(cs.CurrentColor))
                                            {
                                                p2Team++;
                                            }
                                            if (p2Colors[1] == CurColor2Int(cs.CurrentColor))
                                            {
                                                p2Team++;
                                            }
                                        }
                                    }

                                    // A team wins with both of its colours filled. Players 0 and 1
                                    // win for team 1, players 2 and 3 for team 2.
                                    if (p1Team > 1)
                                    {
                                        TheCollector.GameWon = true;
                                        int j = -1;
                                        foreach (Player cp in players)
                                        {
                                            j++;
                                            if (j == 0 || j == 1)
                                            {
                                                cp.WINNER = true;
                                                cp.Win_In_A_Row_Count += 1;
                                                if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                                {
                                                    if (!cp.beat_Battle)
                                                    {
                                                        cp.beat_Battle = true;
                                                        if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                                                        {
                                                            TheCollector.AwardsSaveRequested = true;
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        //stop vibrations
                                        for (j = 0; j < 4; j++)
                                        {
                                            GamePad.SetVibration(TheCollector.controllingPlayer[j], 0, 0);
                                        }
                                        if (TheCollector.MusicON)
                                        {
                                            MediaPlayer.Pause();
                                        }
                                        if (TheCollector.SoundON)
                                        {
                                            TheCollector.Sounds.PlaySound("Win");
                                        }
                                        // The result screen text is chosen from this value.
                                        winningTeam = 1;
                                    }
                                    if (p2Team > 1)
                                    {
                                        // The streak on players[0] resets when team 2 wins.
                                        players[0].Win_In_A_Row_Count = 0;
                                        TheCollector.GameWon = true;
                                        int j = -1;
                                        foreach (Player cp in players)
                                        {
                                            j++;
                                            if (j == 2 || j == 3)
                                            {
                                                cp.WINNER = true;
                                                cp.Win_In_A_Row_Count += 1;
                                                if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                                {
                                                    if (!cp.beat_Battle)
                                                    {
                                                        cp.beat_Battle = true;
                                                        if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                                                        {
                                                            TheCollector.AwardsSaveRequested = true;
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        //stop vibrations
                                        for (j = 0; j < 4; j++)
                                        {
                                            GamePad.SetVibration(TheCollector.controllingPlayer[j], 0, 0);
                                        }
                                        if (TheCollector.MusicON)
                                        {
                                            MediaPlayer.Pause();
                                        }
                                        if (TheCollector.SoundON)
                                        {
                                            TheCollector.Sounds.PlaySound("Win");
                                        }
                                        winningTeam = 2;
                                    }


                                }
                            }
                            #endregion

                        }

                        // Both coop variants win only when every cell is filled. Every player is
                        // marked winner and has a win added to their streak.
                        if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
                        {
                            if (TheCollector.CurrentCoopType == TheCollector.multiplayermode_ChooseColors)
                            {
                                if (filledCount == powerCels.Count)
                                {
                                    foreach (Player cp in players)
                                    {
                                        if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                        {
                                            if (!cp.beat_Coop)
                                            {
                                                cp.beat_Coop = true;
                                                if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                                                {
                                                    TheCollector.AwardsSaveRequested = true;
                                                }
                                            }
                                        }
                                        cp.WINNER = true;
                                        cp.Win_In_A_Row_Count += 1;
                                    }
                                    TheCollector.GameWon = true;


                                    for (int j = 0; j < 4; j++)
                                    {
                                        GamePad.SetVibration(TheCollector.controllingPlayer[j], 0, 0);
                                    }
                                    if (TheCollector.MusicON)
                                    {
                                        MediaPlayer.Pause();
                                    }
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("Win");
                                    }

                                }
                            }

                            if (TheCollector.CurrentCoopType == TheCollector.multiplayermode_AllOpen)
                            {
                                if (filledCount == powerCels.Count)
                                {
                                    TheCollector.GameWon = true;
                                    foreach (Player cp in players)
                                    {
                                        cp.WINNER = true;
                                        cp.Win_In_A_Row_Count += 1;
                                        if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                        {
                                            if (!cp.beat_Coop)
                                            {
                                                cp.beat_Coop = true;
                                                if (TheCollector.CanPlayerSave(TheCollector.controllingPlayer[0]))
                                                {
                                                    TheCollector.AwardsSaveRequested = true;
                                                }
                                            }
                                        }
                                    }


                                    for (int j = 0; j < 4; j++)
                                    {
                                        GamePad.SetVibration(TheCollector.controllingPlayer[j], 0, 0);
                                    }
                                    if (TheCollector.MusicON)
                                    {
                                        MediaPlayer.Pause();
                                    }
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("Win");
                                    }
                                }
                            }
                        }

                        //updates bonusing
                        //updates points remaining are subtracting for display
                        foreach (PointNotification cn in pointNotifications)
                        {
                            //clean up points
                            if (!cn.active)
                            {
                                // At most one inactive notification is removed per frame. The
                                // break leaves the loop right after Remove, because continuing a
                                // foreach over a changed List throws.
                                pointNotifications.Remove(cn);
                                break;
                            }
                            // Each active notification advances by the same elapsedTime units used
                            // for movement.
                            cn.Update(elapsedTime);
                        }
                        #endregion

                    }
                    else
                    {
                        // The post-win phase keeps running until every queue is empty, then the
                        // result screens are pushed once.
                        bool countingDone = true;

                        foreach (Player cp in players)
                        {
                            // Winners get the 1000-point win bonus once. The flag is then cleared
                            // so later frames do not add it again.
                            if (cp.WINNER)
                            {
                                    pointNotifications.Add(new PointNotification(cp.Position, String.Format("+{0}", WinLevel_Value), 64, Color.LimeGreen));
                                    cp.PointsRemaining += WinLevel_Value;
                                    cp.WINNER = false; //ok, don't need this flag for abit
                            }

                            // Counting is unfinished while any player has queued points,
                            // deductions or a running chain, or while any notification still
                            // exists.
                            if (cp.PointsRemaining > 0 || cp.PointsToDeduct > 0 || cp.bonusCount > 0 || pointNotifications.Count > 0)
                            {
                                countingDone = false;

                                // An open chain pays out on the first post-win frame.
                                if (cp.bonusCount > 0)
                                {
                                    AwardPlayerBonus(cp);
                                }

                                // The same step table and timers as in play, so the score ticks up
                                // the same way on the win screen.
                                if (cp.PointsRemaining > 0)
                                {
                                    if (cp.PointATimer <= 0)
                                    {
                                        int pointsAdd = 1000;

                                        if (cp.PointsRemaining <= 500) { pointsAdd = 100; }
                                        if (cp.PointsRemaining <= 250) { pointsAdd = 75; }
                                        if (cp.PointsRemaining <= 100) { pointsAdd = 50; }
                                        if (cp.PointsRemaining <= 50) { pointsAdd = 25; }
                                        if (cp.PointsRemaining <= 25) { pointsAdd = 5; }
                                        if (cp.PointsRemaining <= 15) { pointsAdd = 1; }

                                        cp.Score += pointsAdd;
                                        cp.PointsRemaining -= pointsAdd;
                                        cp.PointATimer = 5;

                                        if (TheCollector.SoundON)
                                        {
                                            TheCollector.Sounds.PlaySound("click_3");
                                        }
                                    }
                                    else
                                    {
                                        cp.PointATimer -= 1 * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                                    }
                                }

                                if (cp.PointsToDeduct > 0)
                                {
                                    if (cp.PointDTimer <= 0)
                                    {
                                        int pointsAdd = 20;

                                        if (cp.PointsToDeduct <= 20) { pointsAdd = 5; }
                                        if (cp.PointsToDeduct <= 5) { pointsAdd = 1; }


                                        cp.Score -= pointsAdd;
                                        cp.PointsToDeduct -= pointsAdd;
                                        cp.PointDTimer = 0.01f;
                                    }
                                    else
                                    {
                                        cp.PointDTimer -= 1 * (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                                    }

                                    if (cp.Score < 0)
                                    {
                                        cp.Score = 0;
                                    }
                                }

                            }
                        }

                        //updates bonusing 
                        //updates points remaining are subtracting for display
                        foreach (PointNotification cn in pointNotifications)
                        {
                            //clean up points
                            if (!cn.active)
                            {
                                pointNotifications.Remove(cn);
                                break;
                            }
                            cn.Update(elapsedTime);
                        }

                        // Presence is set each frame of this phase, and again by the mode presence
                        // below.
                        TheCollector.SetPresence(GamerPresenceMode.WaitingForPlayers);

                        // inMenu stops the result screens being pushed again on later frames.
                        if (countingDone && !inMenu)
                        {
                            inMenu = true;
                            switch (TheCollector.CurrentMultiplayerType)
                            {
                                case TheCollector.multiplayertype_None:
                                    // Single player always shows the win screen. Hard adds a
                                    // completion message and the WonTheGame presence.
                                    ScreenManager.AddScreen(new WinMenuScreen("You Win!!!"), TheCollector.controllingPlayer[0]);
                                    if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                    {
                                        ScreenManager.AddScreen(new InfoMenuScreen("", "You have completed the single player mode!", "Be sure to check out the multiplayer modes.", "", "Thanks for playing!", ref content), TheCollector.controllingPlayer[0]);
                                        TheCollector.SetPresence(GamerPresenceMode.WonTheGame);
                                    }
                                    break;
                                case TheCollector.multiplayertype_Coop:
                                    if (TheCollector.CurrentCoopType == TheCollector.multiplayermode_ChooseColors)
                                    {
                                        ScreenManager.AddScreen(new WinMenuScreen("You Win!!!"), TheCollector.controllingPlayer[0]);
                                        if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                        {
                                            ScreenManager.AddScreen(new InfoMenuScreen("", "Congratulations!", "Be sure to try the other modes.", "", "Thanks for playing!", ref content), TheCollector.controllingPlayer[0]);
                                            TheCollector.SetPresence(GamerPresenceMode.WaitingForPlayers);
                                        }
                                    }
                                    else
                                    {
                                        ScreenManager.AddScreen(new WinMenuScreen("You win!!!"), TheCollector.controllingPlayer[0]);
                                        if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                        {
                                            ScreenManager.AddScreen(new InfoMenuScreen("", "Congratulations!", "Be sure to try the other modes.", "", "Thanks for playing!", ref content), TheCollector.controllingPlayer[0]);
                                            TheCollector.SetPresence(GamerPresenceMode.WaitingForPlayers);
                                        }
                                    }
                                    break;
                                case TheCollector.multiplayertype_Battle:
                                    // In Everyone For Themself the banner uses winName, captured
                                    // when the win was decided.
                                    if (TheCollector.CurrentBattleType == TheCollector.multiplayermode_EveryoneForThemself)
                                    {
                                        ScreenManager.AddScreen(new WinMenuScreen(winName + " - Wins!!!"), TheCollector.controllingPlayer[0]);
                                        if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                        {
                                            ScreenManager.AddScreen(new InfoMenuScreen("", "Good job " + winName + " you are the winner!", "", "", "Thanks for playing!", ref content), TheCollector.controllingPlayer[0]);
                                            TheCollector.SetPresence(GamerPresenceMode.WaitingForPlayers);
                                        }
                                    }
                                    else
                                    {
                                        // Team 1 shows the names of the first two players, team 2
                                        // the last two.
                                        if (winningTeam == 1)
                                        {
                                            ScreenManager.AddScreen(new WinMenuScreen(TheCollector.playerName[0] + " & " + TheCollector.playerName[1] + " - WIN!!!"), TheCollector.controllingPlayer[0]);
                                            if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                            {
                                                ScreenManager.AddScreen(new InfoMenuScreen("", "Good job 'TEAM 1' you are the winners!", "", "", "Thanks for playing!", ref content), TheCollector.controllingPlayer[0]);
                                            }
                                        }
                                        else
                                        {
                                            ScreenManager.AddScreen(new WinMenuScreen(TheCollector.playerName[2] + " & " + TheCollector.playerName[3] + " - WIN!!!"), TheCollector.controllingPlayer[0]);
                                            if (TheCollector.CurrentDifficulty == TheCollector.game_difficulty.hard)
                                            {
                                                ScreenManager.AddScreen(new InfoMenuScreen("", "Good job 'TEAM 2' you are the winners!", "", "", "Thanks for playing!", ref content), TheCollector.controllingPlayer[0]);
                                                TheCollector.SetPresence(GamerPresenceMode.WaitingForPlayers);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // With ResetGame set, inMenu is cleared so the next win can push result
                    // screens again.
                    inMenu = false;

                    //auto reset game
                    if (Guide.IsTrialMode)
                    {
                        // In trial mode only easy resets directly. Other difficulties push
                        // SellScreen instead, and ResetGame stays set.
                        if (TheCollector.CurrentDifficulty != TheCollector.game_difficulty.easy)
                        {
                            ScreenManager.AddScreen(new SellScreen(), TheCollector.controllingPlayer[0]);
                        }
                        else
                        {
                            resetGame(TheCollector.CurrentDifficulty);
                        }
                    }
                    else
                    {
                        resetGame(TheCollector.CurrentDifficulty);
                    }
                }

                //while playing
                if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_None)
                {
                    // This runs on every active update after the branches above, so the mode
                    // presence is the last one set in each frame.
                    TheCollector.SetPresence(GamerPresenceMode.SinglePlayer);
                }
                else if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
                {
                    TheCollector.SetPresence(GamerPresenceMode.LocalCoOp);
                }
                else if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Battle)
                {
                    TheCollector.SetPresence(GamerPresenceMode.LocalVersus);
                }
            }

            // The base screen's Update runs whether or not this screen is active.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Maps a cell colour to the numbers used in ownedColors, powerupType and CurrentType: Blue
        /// 1, Red 2, Green 3, Yellow 4. Any other value gives −1, which matches no colour.
        /// </summary>
        int CurColor2Int(PowerCel.collector_colors curColor)
        {
            int retVal = -1;
            switch (curColor)
            {
                case PowerCel.collector_colors.Blue:
                    retVal = 1;
                    break;
                case PowerCel.collector_colors.Red:
                    retVal = 2;
                    break;
                case PowerCel.collector_colors.Green:
                    retVal = 3;
                    break;
                case PowerCel.collector_colors.Yellow:
                    retVal = 4;
                    break;

            }
            return retVal;
        }

        /// <summary>
        /// Draws everything into rTarg: background, cells, carts, powerups, particles, rocks,
        /// foreground, HUD and pop-ups. It then copies rTarg to the back buffer. While a controller
        /// is disconnected, it draws only the reconnect message.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!TheCollector.disconnectDetected)
            {
                // During a transition the back buffer is faded using 255 − TransitionAlpha.
                if (TransitionPosition > 0)
                    ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                
                GraphicsDevice device = ScreenManager.GraphicsDevice;

                // Until SetRenderTarget(null) further down, all drawing goes into rTarg.
                ScreenManager.GraphicsDevice.SetRenderTarget(rTarg);

                ScreenManager.GraphicsDevice.Clear(Color.Black);
                spriteBatch.Begin();

                        #region Draw Background

                // pulsate swings between 0 and 2 about once a second (sin(6t) + 1). scaleT then
                // ranges over 0.5–0.6 and gives the owned-colour badges their throb.
                double totalGameTime = gameTime.TotalGameTime.TotalSeconds;
                float pulsate = (float)Math.Sin(totalGameTime * 6.0f) + 1;

                float scaleT = 0.5f + (pulsate * 0.05f);


                //background back
                spriteBatch.Draw(backgroundBackTexture, TheCollector.fullScreen, Color.White);

                //goal lines / buttons
                foreach (PowerCel cp in powerCels)
                {
                    Vector2 thisPos = new Vector2(cp.Position.X, cp.Position.Y);
                    switch (cp.CurrentColor)
                    {
                        case PowerCel.collector_colors.Blue:
                            // Each cell is a 75 × 45 rectangle: the coloured box first, then the
                            // PowerCelTexture frame over it.
                            spriteBatch.Draw(blueBoxTexture, new Rectangle((int)thisPos.X, (int)thisPos.Y, 75, 45),
                                Color.White);
                            break;
                        case PowerCel.collector_colors.Green:

                            spriteBatch.Draw(greenBoxTexture, new Rectangle((int)thisPos.X, (int)thisPos.Y, 75, 45),
                                Color.White);
                            break;
                        case PowerCel.collector_colors.Red:
                            spriteBatch.Draw(redBoxTexture, new Rectangle((int)thisPos.X, (int)thisPos.Y, 75, 45),
                                Color.White);
                            break;
                        case PowerCel.collector_colors.Yellow:
                            spriteBatch.Draw(yellowBoxTexture, new Rectangle((int)thisPos.X, (int)thisPos.Y, 75, 45),
                                Color.White);
                            break;
                    }

                    spriteBatch.Draw(PowerCelTexture, new Rectangle((int)thisPos.X, (int)thisPos.Y, 75, 45), Color.White);

                    // Shows how much charge is still needed, clamped to 0–999 and padded to three
                    // digits. For example, FilledValue 30 with CurrentValue 7 gives "023", and an
                    // overfilled cell shows "000".
                    int remain = cp.FilledValue - cp.CurrentValue;
                    remain = (int)MathHelper.Clamp(remain, 0, 999);
                    String rmVal = String.Format("{0:000}", remain);
                    // The text is drawn at a fixed Y of 440. A black copy is offset one pixel up
                    // and left of the white one to give a shadow.
                    spriteBatch.DrawString(gameFont_small, rmVal, new Vector2(thisPos.X + 17f, 440f), Color.Black);
                    spriteBatch.DrawString(gameFont_small, rmVal, new Vector2(thisPos.X + 18f, 441f), Color.White);
                }

                        #endregion //background back

                        #region Draw Gameplay

                //draw players
                int i = 0;
                // i tracks the list position so each cart gets its slot's marker.
                foreach (Player p in players)
                {
                    Vector2 position = new Vector2(p.Position.X, p.Position.Y);
                    float scaleDef = p.Scale;
                    // Cart tint follows CurrentType: white empty, blue 1, red 2, green 3, yellow
                    // 4, black 12 and purple 16. Other types draw no cart.
                    switch (p.CurrentType)
                    {
                        case 0:
                            spriteBatch.Draw(cartTexture, position, null, Color.White, p.Rotation, p.Origin, scaleDef, SpriteEffects.None, 0f);
                            break;
                        case 1:
                            spriteBatch.Draw(cartTexture, position, null, Color.Blue, p.Rotation, p.Origin, scaleDef, SpriteEffects.None, 0f);
                            //Show keys only on current player
                            if (drawKeys)
                            {
                                // The key hint appears only over the first player's cart.
                                if (p == players[0])
                                {
                                    spriteBatch.Draw(blueKeyTexture, new Vector2(p.Position.X + (16f * scale), (p.Position.Y - (80f * scale))), null, new Color(255, 255, 255, 180), p.Rotation, p.Origin, p.Scale, SpriteEffects.None, 0f);
                                }
                            }
                            break;
                        case 2:
                            spriteBatch.Draw(cartTexture, position, null, Color.Red, p.Rotation, p.Origin, scaleDef, SpriteEffects.None, 0f);
                            //Show keys only on current player
                            if (drawKeys)
                            {
                                if (p == players[0])
                                {
                                    spriteBatch.Draw(redKeyTexture, new Vector2(p.Position.X + (16f * scale), (p.Position.Y - (80f * scale))), null, new Color(255, 255, 255, 180), p.Rotation, p.Origin, p.Scale, SpriteEffects.None, 0f);
                                }
                            }
                            break;
                        case 3:
                            spriteBatch.Draw(cartTexture, position, null, Color.Green, p.Rotation, p.Origin, scaleDef, SpriteEffects.None, 0f);
                            //Show keys only on current player
                            if (drawKeys)
                            {
                                if (p == players[0])
                                {
                                    spriteBatch.Draw(greenKeyTexture, new Vector2(p.Position.X + (16f * scale), (p.Position.Y - (80f * scale))), null, new Color(255, 255, 255, 180), p.Rotation, p.Origin, p.Scale, SpriteEffects.None, 0f);
                                }
                            }
                            break;
                        case 4:
                            spriteBatch.Draw(cartTexture, position, null, Color.Yellow, p.Rotation, p.Origin, scaleDef, SpriteEffects.None, 0f);
                            //Show keys only on current player
                            if (drawKeys)
                            {
                                if (p == players[0])
                                {
                                    spriteBatch.Draw(yellowKeyTexture, new Vector2(p.Position.X + (16f * scale), (p.Position.Y - (80f * scale))), null, new Color(255, 255, 255, 180), p.Rotation, p.Origin, p.Scale, SpriteEffects.None, 0f);
                                }
                            }
                            break;
                        case 12:
                            spriteBatch.Draw(cartTexture, position, null, Color.Black, p.Rotation, p.Origin, scaleDef, SpriteEffects.None, 0f);
                            break;
                        case 16:
                            spriteBatch.Draw(cartTexture, position, null, Color.Purple, p.Rotation, p.Origin, scaleDef, SpriteEffects.None, 0f);
                            break;
                    }
                    // Badges show the colours a player owns, not what they carry. A one-colour
                    // player gets one badge and a two-colour player gets two. Players with four
                    // colours get none.
                    switch (p.ownedColors.Length)
                    {
                        case 1:
                            if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Yellow))
                            {
                                // Badge offsets are multiplied by the integer scale, so they keep
                                // their spacing at higher resolutions.
                                spriteBatch.Draw(yellowButtonTexture, new Vector2(p.Position.X + (8f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Red))
                            {
                                spriteBatch.Draw(redButtonTexture, new Vector2(p.Position.X + (8f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Green))
                            {
                                spriteBatch.Draw(greenButtonTexture, new Vector2(p.Position.X + (8f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Blue))
                            {
                                spriteBatch.Draw(blueButtonTexture, new Vector2(p.Position.X + (8f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            break;

                        case 2:
                            if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Yellow))
                            {
                                // Two badges sit at −4 and +20 times scale, 24 pixels apart at
                                // scale 1.
                                spriteBatch.Draw(yellowButtonTexture, new Vector2(p.Position.X + (-4f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Red))
                            {
                                spriteBatch.Draw(redButtonTexture, new Vector2(p.Position.X + (-4f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Green))
                            {
                                spriteBatch.Draw(greenButtonTexture, new Vector2(p.Position.X + (-4f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[0] == CurColor2Int(PowerCel.collector_colors.Blue))
                            {
                                spriteBatch.Draw(blueButtonTexture, new Vector2(p.Position.X + (-4f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[1] == CurColor2Int(PowerCel.collector_colors.Yellow))
                            {
                                spriteBatch.Draw(yellowButtonTexture, new Vector2(p.Position.X + (20f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[1] == CurColor2Int(PowerCel.collector_colors.Red))
                            {
                                spriteBatch.Draw(redButtonTexture, new Vector2(p.Position.X + (20f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[1] == CurColor2Int(PowerCel.collector_colors.Green))
                            {
                                spriteBatch.Draw(greenButtonTexture, new Vector2(p.Position.X + (20f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }
                            if (p.ownedColors[1] == CurColor2Int(PowerCel.collector_colors.Blue))
                            {
                                spriteBatch.Draw(blueButtonTexture, new Vector2(p.Position.X + (20f * scale), (p.Position.Y - (16f * scale))), null, Color.White, 0, p.Origin, scaleT, SpriteEffects.None, 0f);
                            }

                            break;
                    }


                    //Show the players only when playing a multiplayer game.
                    switch (i)
                    {
                        // The first slot's marker appears only in multiplayer. The other slots
                        // draw theirs unconditionally.
                        case 0:
                            if (TheCollector.CurrentMultiplayerType != TheCollector.multiplayertype_None)
                            {
                                // A gamer picture is drawn at half size, and the fallback pointer
                                // at full size.
                                spriteBatch.Draw((TheCollector.playerPic[0] == null ? Player1_Pointer_Texture : TheCollector.playerPic[0]),
                                    new Vector2(p.Position.X, p.Position.Y - (64f * scale)), null, Color.White, 0, p.Origin,
                                    (TheCollector.playerPic[0] == null ? 1f : 0.5f),
                                    SpriteEffects.None, 0f);
                            }
                            break;
                        case 1:
                            spriteBatch.Draw((TheCollector.playerPic[1] == null ? Player2_Pointer_Texture : TheCollector.playerPic[1]),
                                                new Vector2(p.Position.X, p.Position.Y - (64f * scale)), null, Color.White, 0, p.Origin,
                                    (TheCollector.playerPic[1] == null ? 1f : 0.5f),
                                    SpriteEffects.None, 0f);
                            break;
                        case 2:
                            spriteBatch.Draw((TheCollector.playerPic[2] == null ? Player3_Pointer_Texture : TheCollector.playerPic[2]),
                                                new Vector2(p.Position.X, p.Position.Y - (64f * scale)), null, Color.White, 0, p.Origin,
                                    (TheCollector.playerPic[2] == null ? 1f : 0.5f),
                                    SpriteEffects.None, 0f);
                            break;
                        case 3:
                            spriteBatch.Draw((TheCollector.playerPic[3] == null ? Player4_Pointer_Texture : TheCollector.playerPic[3]),
                                                new Vector2(p.Position.X, p.Position.Y - (64f * scale)), null, Color.White, 0, p.Origin,
                                    (TheCollector.playerPic[3] == null ? 1f : 0.5f),
                                    SpriteEffects.None, 0f);
                            break;

                            
                    }
                    i++;
                }

                //draw powerups
                foreach (Powerup cp in powerups)
                {
                    // Sprite by powerupType. Any value outside 1–16 is not drawn but still
                    // collides.
                    switch (cp.powerupType)
                    {
                        case 1:
                            spriteBatch.Draw(blueButtonTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 2:
                            spriteBatch.Draw(redButtonTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 3:
                            spriteBatch.Draw(greenButtonTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 4:
                            spriteBatch.Draw(yellowButtonTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 5:
                            spriteBatch.Draw(ccBlueTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 6:
                            spriteBatch.Draw(ccRedTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 7:
                            spriteBatch.Draw(ccGreenTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 8:
                            spriteBatch.Draw(ccYellowTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 9:
                            spriteBatch.Draw(playerSpeedUpTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 10:
                            spriteBatch.Draw(buttonSpeedUpTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 11:
                            spriteBatch.Draw(buttonSpeedDownTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 12:
                            spriteBatch.Draw(DecreasePowerTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 13:
                            spriteBatch.Draw(SwapColorsTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 14:
                            spriteBatch.Draw(SlowPlayerTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 15:
                            spriteBatch.Draw(SpeedUpReverseTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                        case 16:
                            spriteBatch.Draw(GemTexture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            break;
                    }
                }

                //draw particles
                foreach (ParticleSystem cp in particleSystems)
                {
                    // Each particle system type uses its own texture. Other types are updated but
                    // not drawn.
                    switch (cp.psTYPE)
                    {
                        case ParticleSystem.particleSystemType.poof:
                            cp.Draw(spriteBatch, ParticleTexture3);
                            break;
                        case ParticleSystem.particleSystemType.damage_powerCels:
                            cp.Draw(spriteBatch, ParticleTexture);
                            break;
                        case ParticleSystem.particleSystemType.debris_explode:
                            cp.Draw(spriteBatch, ParticleTexture1);
                            break;
                    }

                }

                //draw debris
                foreach (Debris cp in debris)
                {
                    // Only type 0 rocks are drawn. Every rock spawned in Update has that type.
                    switch (cp.myType)
                    {
                        case 0:
                            spriteBatch.Draw(cp.texture, cp.Position, null, Color.White, cp.Rotation, cp.Origin, cp.Scale, SpriteEffects.None, 0f);
                            
                            break;
                    }
                }

                // The foreground covers everything drawn so far. The HUD and pop-ups are drawn
                // after it so they stay visible.
                spriteBatch.Draw(backgroundFrontTexture, TheCollector.fullScreen, Color.White);

                //texts


                float bonusScale = 1.5f + (pulsate * 0.05f);
                //display points and only there set
                if (players.Count == 1)
                {
                    // Single player with a gamer picture: the picture at (60, 20) with the score
                    // below it at y 89. Without a picture, the score sits at (124, 20).
                    if (TheCollector.playerPic[0] != null) {

                    spriteBatch.Draw(TheCollector.playerPic[0], new Vector2(60, 20), new Rectangle(0, 0, 64, 64), 
                        Color.White, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0f);

                    // Score colour: green while points are queued, red while a deduction is
                    // pending (red wins when both are). The shadow turns white under green text.
                    Color pointColor = Color.White;
                            if (players[0].PointsRemaining > 0) { pointColor = Color.LimeGreen; }
                            if (players[0].PointsToDeduct > 0) { pointColor = Color.Red; }

                            Color shadowPointColor = Color.Black;
                            if (pointColor == Color.LimeGreen) { shadowPointColor = Color.White; }
                            // The score is padded to eight digits. For example, 1234 shows as
                            // "Points: 00001234".
                            String pointTxt = String.Format("Points: {0:00000000}", players[0].Score);
                            Vector2 position = new Vector2(60, 89);

                            spriteBatch.DrawString(gameFont_small, pointTxt,
                                                  new Vector2(position.X + (2), position.Y + (2)), shadowPointColor);
                            spriteBatch.DrawString(gameFont_small, pointTxt,
                                                        position, pointColor);
                            //display bonus
                            if (players[0].bonusCount > 0)
                            {
                                position = new Vector2(140, 25);
                                // Shows bonusCount + 1 as the multiplier, so a chain of 2 reads
                                // "X3".
                                String bonusText = String.Format("X{0}", players[0].bonusCount + 1);

                                spriteBatch.DrawString(gameFont_large, bonusText,
                                                      new Vector2(position.X + (2), position.Y + (2)), shadowPointColor,
                                                      0,
                                                      Vector2.Zero,
                                                      bonusScale,
                                                      SpriteEffects.None,
                                                      0);

                                spriteBatch.DrawString(gameFont_large, bonusText,
                                                            position, Color.LimeGreen,
                                                      0,
                                                      Vector2.Zero,
                                                      bonusScale,
                                                      SpriteEffects.None,
                                                      0);
                            }
                        }
                        else
                        {

                            Color pointColor = Color.White;
                            if (players[0].PointsRemaining > 0) { pointColor = Color.LimeGreen; }
                            if (players[0].PointsToDeduct > 0) { pointColor = Color.Red; }

                            Color shadowPointColor = Color.Black;
                            if (pointColor == Color.LimeGreen) { shadowPointColor = Color.White; }
                            String pointTxt = String.Format("Points: {0:00000000}", players[0].Score);
                            Vector2 position = new Vector2(124, 20);

                            spriteBatch.DrawString(gameFont_small, pointTxt,
                                                  new Vector2(position.X + (2), position.Y + (2)), shadowPointColor);
                            spriteBatch.DrawString(gameFont_small, pointTxt,
                                                        position, pointColor);
                            //display bonus
                            if (players[0].bonusCount > 0)
                            {
                                position = new Vector2(140, 25);
                                String bonusText = String.Format("X{0}", players[0].bonusCount + 1);

                                spriteBatch.DrawString(gameFont_large, bonusText,
                                                      new Vector2(position.X + (2), position.Y + (2)), shadowPointColor,
                                                      0,
                                                      Vector2.Zero,
                                                      bonusScale,
                                                      SpriteEffects.None,
                                                      0);

                                spriteBatch.DrawString(gameFont_large, bonusText,
                                                            position, Color.LimeGreen,
                                                      0,
                                                      Vector2.Zero,
                                                      bonusScale,
                                                      SpriteEffects.None,
                                                      0);
                            }
                        }
                }
                else
                {
                    // With several players the HUD uses columns 200 pixels apart. Slot 2's column
                    // starts at x 425.
                    int slot = -1;
                    foreach (Player p in players)
                    {
                        slot++;
                        if (TheCollector.playerPic[slot] != null)
                        {
                            // The picture is cropped to its top-left 64 × 64 and drawn at 0.75
                            // scale. The score goes under it at y 89.
                            spriteBatch.Draw(TheCollector.playerPic[slot], new Vector2(25 + 200 * slot, 25), new Rectangle(0, 0, 64, 64),
                            Color.White, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0f);

                            Color pointColor = Color.White;
                            if (p.PointsRemaining > 0) { pointColor = Color.LimeGreen; }
                            if (p.PointsToDeduct > 0) { pointColor = Color.Red; }

                            Color shadowPointColor = Color.Black;
                            if (pointColor == Color.LimeGreen) { shadowPointColor = Color.White; }
                            String pointTxt = String.Format("Points: {0:00000000}", p.Score);
                            Vector2 position = new Vector2(25 + 200 * slot, 89);

                            spriteBatch.DrawString(gameFont_small, pointTxt,
                                                  new Vector2(position.X + (2), position.Y + (2)), shadowPointColor);
                            spriteBatch.DrawString(gameFont_small, pointTxt,
                                                        position, pointColor);
                            //display bonus
                            if (players[slot].bonusCount > 0)
                            {
                                position = new Vector2(25 + 200 * slot + 64 + 16, 25);
                                String bonusText = String.Format("X{0}", players[slot].bonusCount + 1);

                                spriteBatch.DrawString(gameFont_large, bonusText,
                                                      new Vector2(position.X + (2), position.Y + (2)), shadowPointColor,
                                                      0,
                                                      Vector2.Zero,
                                                      bonusScale,
                                                      SpriteEffects.None,
                                                      0);

                                spriteBatch.DrawString(gameFont_large, bonusText,
                                                            position, Color.LimeGreen,
                                                      0,
                                                      Vector2.Zero,
                                                      bonusScale,
                                                      SpriteEffects.None,
                                                      0);
                            }
                        }
                        else
                        {
                            Color pointColor = Color.White;
                            if (p.PointsRemaining > 0) { pointColor = Color.LimeGreen; }
                            if (p.PointsToDeduct > 0) { pointColor = Color.Red; }

                            Color shadowPointColor = Color.Black;
                            if (pointColor == Color.LimeGreen) { shadowPointColor = Color.White; }
                            String pointTxt = String.Format("Points: {0:00000000}", p.Score);
                            Vector2 position = new Vector2(25 + 200 * slot, 20);

                            // Without a picture the slot shows "1P: ", "2P: " and so on, with the
                            // score 69 pixels lower.
                            spriteBatch.DrawString(gameFont_small, (slot + 1) + "P: ",
                                                  new Vector2(position.X + (2), position.Y + (2)), shadowPointColor);
                            spriteBatch.DrawString(gameFont_small, (slot + 1) + "P: ",
                                                        position, pointColor);

                            spriteBatch.DrawString(gameFont_small, pointTxt,
                                                  new Vector2(position.X + (2), position.Y + (2) + (64) + (5)), shadowPointColor);
                            spriteBatch.DrawString(gameFont_small, pointTxt,
                                                        new Vector2(position.X + (0), position.Y + (64) + (5)), pointColor);

                            //display bonus
                            if (players[slot].bonusCount > 0)
                            {
                                position = new Vector2(25 + 200 * slot + 64 + 16, 20);
                                String bonusText = String.Format("X{0}", players[slot].bonusCount + 1);

                                spriteBatch.DrawString(gameFont_large, bonusText,
                                                      new Vector2(position.X + (2), position.Y + (2)), shadowPointColor,
                                                      0,
                                                      Vector2.Zero,
                                                      bonusScale,
                                                      SpriteEffects.None,
                                                      0);

                                spriteBatch.DrawString(gameFont_large, bonusText,
                                                            position, Color.LimeGreen,
                                                      0,
                                                      Vector2.Zero,
                                                      bonusScale,
                                                      SpriteEffects.None,
                                                      0);
                            }
                        }
                    }
                }






                //update points popups
                foreach (PointNotification pn in pointNotifications)
                {
                    // Pop-ups are drawn last in the scene pass, over the HUD.
                    pn.Draw(spriteBatch);
                }

                // Ends the scene pass. rTarg now holds the finished frame.
                spriteBatch.End();


                        #endregion //Draw gameplay

                #region Shockwave Stuff

                // Switches back to the back buffer to show rTarg.
                device.SetRenderTarget(null);
                device.Clear(Color.Black);
                spriteBatch.Begin();

                // In HD the frame is copied one-to-one across fullScreen. Otherwise the full frame
                // is shrunk into safeBounds.
                if (TheCollector.HD) { spriteBatch.Draw(rTarg, TheCollector.fullScreen, TheCollector.fullScreen, Color.White); } else { spriteBatch.Draw(rTarg, TheCollector.safeBounds, TheCollector.fullScreen, Color.White); }

                spriteBatch.End();
                showShockwave = false;
                if (showShockwave)
                {


                    // The centre comes from ShockwavePosition in viewport fractions, as the shader
                    // expects.
                    shockEffect.Parameters["xcenter"].SetValue(ShockwavePosition.X);
                    shockEffect.Parameters["ycenter"].SetValue(ShockwavePosition.Y);

                    // The ring widens up to 0.35 as alphaFrame grows, while its strength falls
                    // from 1 toward 0.
                    shockEffect.Parameters["width"].SetValue((float)(alphaFrame) * 0.35f);
                    shockEffect.Parameters["mag"].SetValue((1f - (float)alphaFrame));



                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, shockEffect);


                    // Only the first pass of the current technique is applied before the
                    // full-frame copy.
                    EffectPass pass = shockEffect.CurrentTechnique.Passes[0];


                    pass.Apply();

                    if (TheCollector.HD) { spriteBatch.Draw(rTarg, TheCollector.fullScreen, TheCollector.fullScreen, Color.White); } else { spriteBatch.Draw(rTarg, TheCollector.safeBounds, TheCollector.fullScreen, Color.White); }
                    

                    spriteBatch.End();
                }
                #endregion


            }
            else if (TheCollector.disconnectDetected)
            {
                // This branch draws only the message and none of the game.
                string disconnected = "The controller is disconnected!";
                string reconnect = "Reconnect to continue.";
                spriteBatch.Begin();
                // Centring estimates 18 × textscale pixels per character. With textscale 1, the
                // 31-character line starts 279 pixels left of the safe area's centre.
                spriteBatch.DrawString(gameFont_large, disconnected,
                new Vector2(
                TheCollector.safeBounds.Left + TheCollector.safeBounds.Width / 2 - disconnected.Length * ((18 * TheCollector.textscale) / 2),
                TheCollector.safeBounds.Bottom - (gameFont_large.LineSpacing + 2 * (gameFont_large.LineSpacing))), Color.Yellow, 0, Vector2.Zero, TheCollector.textscale, SpriteEffects.None, 0);
                spriteBatch.DrawString(gameFont_large, reconnect, new Vector2(
                TheCollector.safeBounds.Left + TheCollector.safeBounds.Width / 2 - disconnected.Length * ((18 * TheCollector.textscale) / 2),
                TheCollector.safeBounds.Bottom - gameFont_large.LineSpacing), Color.Yellow, 0, Vector2.Zero, TheCollector.textscale, SpriteEffects.None, 0);
                spriteBatch.End();
            }
        }
        


        /// <summary>
        /// Clears the round and saves each player's persistent stats by list position. It then
        /// rebuilds players for the current mode, restores those stats, adds four bots, creates one
        /// cell per owned colour, and loads background and music for the chosen difficulty.
        /// </summary>
        public void resetGame(TheCollector.game_difficulty DifficultyLevel)
        {
            // Clearing these flags returns Update to normal play on the next frame.
            TheCollector.ResetGame = false;
            TheCollector.GameWon = false;
            TheCollector.GamePaused = false;
            bSpeedUpTimer = 0;
            bSpeedDownTimer = 0;

            //reset visibles
            showShockwave = false;
            ShockwaveDuration = 0;
            // All spawned objects are dropped. Particle systems are not cleared and finish on
            // their own.
            pointNotifications.Clear();
            debris.Clear();
            powerups.Clear();
            powerCels.Clear();

            //store previous players values
            int[] p1_Scores = new int[players.Count];
            // The snapshot arrays are sized to the old player count, so only that many new players
            // can get stats back.
            int[] p1_lastScores = new int[players.Count];
            int[] p1_blue_count = new int[players.Count];
            int[] p1_red_count = new int[players.Count];
            int[] p1_green_count = new int[players.Count];
            int[] p1_yellow_count = new int[players.Count];
            int[] p1_gem_count = new int[players.Count];
            int[] p1_winsCount = new int[players.Count];
            bool[] p1_ach_ScrewYou = new bool[players.Count];
            bool[] p1_ach_Expert = new bool[players.Count];
            bool[] p1_ach_Gem_Collector = new bool[players.Count];
            bool[] p1_ach_Gold = new bool[players.Count];
            bool[] p1_ach_Jade = new bool[players.Count];
            bool[] p1_ach_Ruby = new bool[players.Count];
            bool[] p1_ach_Sapphire = new bool[players.Count];
            bool[] p1_ach_Solo = new bool[players.Count];
            bool[] p1_ach_SwitchARoo = new bool[players.Count];
            bool[] p1_ach_TriAthelete = new bool[players.Count];
            bool[] p1_ach_Explorer = new bool[players.Count];
            bool[] p1_ach_HighRoller = new bool[players.Count];
            bool[] p1_tried_SinglePlayer = new bool[players.Count];
            bool[] p1_tried_CoopChooseColors = new bool[players.Count];
            bool[] p1_tried_CoopAllOpen = new bool[players.Count];
            bool[] p1_tried_BattleEFT = new bool[players.Count];
            bool[] p1_tried_BattleTeams = new bool[players.Count];
            bool[] p1_beat_Solo = new bool[players.Count];
            bool[] p1_beat_Coop = new bool[players.Count];
            bool[] p1_beat_Battle = new bool[players.Count];

            // Bots are rebuilt below, four per reset.
            if (bots != null) {
                bots.Clear();
            }

            if (players != null)
            {
                // When resetPlayerScores is set nothing is copied. The arrays keep their zero and
                // false defaults, so the restore loop writes those into the new players, resetting
                // them.
                if (!TheCollector.resetPlayerScores)
                {

                    int i = -1;
                    foreach (Player p in players)
                    {
                        i++;
                        p1_Scores[i] = p.Score;
                        p1_lastScores[i] = p.lastScore;
                        p1_blue_count[i] = p.Blue_Count;
                        p1_red_count[i] = p.Red_Count;
                        p1_green_count[i] = p.Green_Count;
                        p1_yellow_count[i] = p.Yellow_Count;
                        p1_gem_count[i] = p.Gem_Count;
                        p1_winsCount[i] = p.Win_In_A_Row_Count;
                        p1_ach_ScrewYou[i] = p.Achievement_ScrewYou;
                        p1_ach_Expert[i] = p.Achievement_Expert;
                        p1_ach_Gem_Collector[i] = p.Achievement_GemCollector;
                        p1_ach_Gold[i] = p.Achievement_Gold;
                        p1_ach_Jade[i] = p.Achievement_Jade;
                        p1_ach_Ruby[i] = p.Achievement_Ruby;
                        p1_ach_Sapphire[i] = p.Achievement_Saphire;
                        p1_ach_Solo[i] = p.Achievement_Solo;
                        p1_ach_SwitchARoo[i] = p.Achievement_SwitchARoo;
                        p1_ach_TriAthelete[i] = p.Achievement_TriAthelete;
                        p1_ach_Explorer[i] = p.Achievement_Explorer;
                        p1_ach_HighRoller[i] = p.Achievement_HighRoller;
                        p1_tried_SinglePlayer[i] = p.tried_SinglePlayer;
                        p1_tried_CoopChooseColors[i] = p.tried_MultiplayerCoopChooseColors;
                        p1_tried_CoopAllOpen[i] = p.tried_MultiplayerCoopAllOpen;
                        p1_tried_BattleEFT[i] = p.tried_MultiplayerBattleEFT;
                        p1_tried_BattleTeams[i] = p.tried_MultiplayerBattleTeams;
                        p1_beat_Solo[i] = p.beat_Solo;
                        p1_beat_Coop[i] = p.beat_Coop;
                        p1_beat_Battle[i] = p.beat_Battle;

                    }
                }
                 // Players are rebuilt from scratch after the snapshot, so stats follow list
                 // position, not player identity.
                 players.Clear();
                // The flag applies to a single reset.
                TheCollector.resetPlayerScores = false;
            }

            Player p0 = new Player();

            Bot bot = null;

            // Carts sit with their centre at 410 × scale, less half the cart height. For example,
            // scale 1 with a 40-pixel-high cart gives Y 390.
            float loadY = ((410) * scale) - (cartTexture.Height / 2);

            PowerCel cel;
            //set objects
            switch (TheCollector.CurrentMultiplayerType)
            {
                case TheCollector.multiplayertype_None:
                    p0 = new Player();
                    // The single player starts at half of (screen width − cart width) and owns all
                    // four colours.
                    p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.50f);
                    p0.Position.Y = loadY;
                    p0.Scale = scale;
                    p0.Rotation = 0f;
                    p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                    p0.ownedColors = new int[4];
                    p0.ownedColors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                    p0.ownedColors[1] = CurColor2Int(PowerCel.collector_colors.Red);
                    p0.ownedColors[2] = CurColor2Int(PowerCel.collector_colors.Green);
                    p0.ownedColors[3] = CurColor2Int(PowerCel.collector_colors.Blue);
                    players.Add(p0);

                    break;
                // Coop creates one player for each non-null colour set on TheCollector. The arrays
                // are shared by reference, so later changes to a player's set also show through
                // those fields.
                case TheCollector.multiplayertype_Coop: // All players all colors

                    if (TheCollector.CurrentCoopType == TheCollector.multiplayermode_ChooseColors)
                    {
                        if (TheCollector.p1Colors != null)
                        {
                            p0 = new Player();
                            // Every coop and Everyone For Themself player starts at the same X, a
                            // quarter of (screen width − cart width).
                            p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                            p0.Position.Y = loadY;
                            p0.Scale = scale;
                            p0.Rotation = 0f;
                            p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                            p0.ownedColors = TheCollector.p1Colors;
                            players.Add(p0);
                        }
                        if (TheCollector.p2Colors != null)
                        {
                            p0 = new Player();
                            p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                            p0.Position.Y = loadY;
                            p0.Scale = scale;
                            p0.Rotation = 0f;
                            p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                            p0.ownedColors = TheCollector.p2Colors;
                            players.Add(p0);
                        }
                        if (TheCollector.p3Colors != null)
                        {
                            p0 = new Player();
                            p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                            p0.Position.Y = loadY;
                            p0.Scale = scale;
                            p0.Rotation = 0f;
                            p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                            p0.ownedColors = TheCollector.p3Colors;
                            players.Add(p0);
                        }
                        if (TheCollector.p4Colors != null)
                        {
                            p0 = new Player();
                            p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                            p0.Position.Y = loadY;
                            p0.Scale = scale;
                            p0.Rotation = 0f;
                            p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                            p0.ownedColors = TheCollector.p4Colors;
                            players.Add(p0);
                        }
                    }
                    if (TheCollector.CurrentCoopType == TheCollector.multiplayermode_AllOpen)
                    {
                        if (TheCollector.p1Colors != null)
                        {
                            p0 = new Player();
                            p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                            p0.Position.Y = loadY;
                            p0.Scale = scale;
                            p0.Rotation = 0f;
                            p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                            p0.ownedColors = TheCollector.p1Colors;
                            players.Add(p0);
                        }
                        if (TheCollector.p2Colors != null)
                        {
                            p0 = new Player();
                            p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                            p0.Position.Y = loadY;
                            p0.Scale = scale;
                            p0.Rotation = 0f;
                            p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                            p0.ownedColors = TheCollector.p2Colors;
                            players.Add(p0);
                        }
                        if (TheCollector.p3Colors != null)
                        {
                            p0 = new Player();
                            p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                            p0.Position.Y = loadY;
                            p0.Scale = scale;
                            p0.Rotation = 0f;
                            p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                            p0.ownedColors = TheCollector.p3Colors;
                            players.Add(p0);
                        }
                        if (TheCollector.p4Colors != null)
                        {
                            p0 = new Player();
                            p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                            p0.Position.Y = loadY;
                            p0.Scale = scale;
                            p0.Rotation = 0f;
                            p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                            p0.ownedColors = TheCollector.p4Colors;
                            players.Add(p0);
                        }
                    }
                    break;
                case TheCollector.multiplayertype_Battle:

                    // Everyone For Themself uses the colour sets chosen before the round, one
                    // player per non-null set.
                    if (TheCollector.CurrentBattleType == TheCollector.multiplayermode_EveryoneForThemself)
                    {
                            if (TheCollector.p1Colors != null)
                            {
                                p0 = new Player();
                                p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                                p0.Position.Y = loadY;
                                p0.Scale = scale;
                                p0.Rotation = 0f;
                                p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                                p0.ownedColors = TheCollector.p1Colors;
                                players.Add(p0);
                            }
                            if (TheCollector.p2Colors != null)
                            {
                                p0 = new Player();
                                p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                                p0.Position.Y = loadY;
                                p0.Scale = scale;
                                p0.Rotation = 0f;
                                p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                                p0.ownedColors = TheCollector.p2Colors;
                                players.Add(p0);
                            }
                            if (TheCollector.p3Colors != null)
                            {
                                p0 = new Player();
                                p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                                p0.Position.Y = loadY;
                                p0.Scale = scale;
                                p0.Rotation = 0f;
                                p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                                p0.ownedColors = TheCollector.p3Colors;
                                players.Add(p0);
                            }
                            if (TheCollector.p4Colors != null)
                            {
                                p0 = new Player();
                                p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * 0.25f);
                                p0.Position.Y = loadY;
                                p0.Scale = scale;
                                p0.Rotation = 0f;
                                p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                                p0.ownedColors = TheCollector.p4Colors;
                                players.Add(p0);
                            }
                    }
                    // Teams always creates four players, at 15%, 45%, 65% and 85% across. The
                    // first two own yellow and red, the last two green and blue.
                    if (TheCollector.CurrentBattleType == TheCollector.multiplayermode_Teams)
                    {
                        p0 = new Player();
                        p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * (15 * 0.01f));
                        p0.Position.Y = loadY;
                        p0.Scale = scale;
                        p0.Rotation = 0f;
                        p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                        p0.ownedColors = new int[2];
                        p0.ownedColors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                        p0.ownedColors[1] = CurColor2Int(PowerCel.collector_colors.Red);
                        players.Add(p0);

                        p0 = new Player();
                        p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * (45 * 0.01f));
                        p0.Position.Y = loadY;
                        p0.Scale = scale;
                        p0.Rotation = 0f;
                        p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                        p0.ownedColors = new int[2];
                        p0.ownedColors[0] = CurColor2Int(PowerCel.collector_colors.Yellow);
                        p0.ownedColors[1] = CurColor2Int(PowerCel.collector_colors.Red);
                        players.Add(p0);

                        p0 = new Player();
                        p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * (65 * 0.01f));
                        p0.Position.Y = loadY;
                        p0.Scale = scale;
                        p0.Rotation = 0f;
                        p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                        p0.ownedColors = new int[2];
                        p0.ownedColors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                        p0.ownedColors[1] = CurColor2Int(PowerCel.collector_colors.Blue);
                        players.Add(p0);

                        p0 = new Player();
                        p0.Position.X = ((TheCollector.fullScreen.Width - cartTexture.Width) * (85 * 0.01f));
                        p0.Position.Y = loadY;
                        p0.Scale = scale;
                        p0.Rotation = 0f;
                        p0.Origin = new Vector2(cartTexture.Width / 2, cartTexture.Height / 2);
                        p0.ownedColors = new int[2];
                        p0.ownedColors[0] = CurColor2Int(PowerCel.collector_colors.Green);
                        p0.ownedColors[1] = CurColor2Int(PowerCel.collector_colors.Blue);
                        players.Add(p0);
                    }
                    break;
            }

            //reset counters and
            //set player scores to remembered
            int j = -1;
            
            // Stats are restored by list position for each slot that existed before the reset.
            // Extra players keep the defaults of a new Player.
            foreach (Player p in players)
            {
                
                j++;
                if (p1_Scores.Length > j)
                {
                    // With useLastPlayerScore set, both Score and lastScore come from the previous
                    // lastScore. Otherwise both take the score just reached.
                    p.Score = (TheCollector.useLastPlayerScore) ? p1_lastScores[j] : p1_Scores[j];
                    p.lastScore = (TheCollector.useLastPlayerScore) ? p1_lastScores[j] : p1_Scores[j];
                    p.Blue_Count = p1_blue_count[j];
                    p.Red_Count = p1_red_count[j];
                    p.Green_Count = p1_green_count[j];
                    p.Yellow_Count = p1_yellow_count[j];
                    p.Gem_Count = p1_gem_count[j];
                    p.Win_In_A_Row_Count = p1_winsCount[j];
                    p.Achievement_ScrewYou = p1_ach_ScrewYou[j];
                    p.Achievement_Expert = p1_ach_Expert[j];
                    p.Achievement_GemCollector = p1_ach_Gem_Collector[j];
                    p.Achievement_Gold = p1_ach_Gold[j];
                    p.Achievement_Jade = p1_ach_Jade[j];
                    p.Achievement_Ruby = p1_ach_Ruby[j];
                    p.Achievement_Saphire = p1_ach_Sapphire[j];
                    p.Achievement_Solo = p1_ach_Solo[j];
                    p.Achievement_SwitchARoo = p1_ach_SwitchARoo[j];
                    p.Achievement_TriAthelete = p1_ach_TriAthelete[j];
                    p.Achievement_Explorer = p1_ach_Explorer[j];
                    p.Achievement_HighRoller = p1_ach_HighRoller[j];
                    p.tried_SinglePlayer = p1_tried_SinglePlayer[j];
                    p.tried_MultiplayerCoopAllOpen = p1_tried_CoopAllOpen[j];
                    p.tried_MultiplayerCoopChooseColors = p1_tried_CoopChooseColors[j];
                    p.tried_MultiplayerBattleEFT = p1_tried_BattleEFT[j];
                    p.tried_MultiplayerBattleTeams = p1_tried_BattleTeams[j];
                    p.beat_Solo = p1_beat_Solo[j];
                    p.beat_Coop = p1_beat_Coop[j];
                    p.beat_Battle = p1_beat_Battle[j];


                }
                
                
            }
            // The flag applies to a single reset.
            if (TheCollector.useLastPlayerScore) { TheCollector.useLastPlayerScore = false; }

            //add bots and cols
            bot = new Bot(0);
            // One bot per gamepad slot is added, numbered 0 to 3. HandleInput activates those
            // whose pad is not connected.
            bots.Add(bot);
            bot = new Bot(1);
            bots.Add(bot);
            bot = new Bot(2);
            bots.Add(bot);
            bot = new Bot(3);
            bots.Add(bot);

            cel = new PowerCel();
            // The four cell slots sit at X 38, 325, 438 and 741 and Y 435, all multiplied by
            // TheCollector.scale.
            Vector2 pos1 = new Vector2(38 * TheCollector.scale, 435 * TheCollector.scale);
            Vector2 pos2 = new Vector2(325 * TheCollector.scale, 435 * TheCollector.scale);
            Vector2 pos3 = new Vector2(438 * TheCollector.scale, 435 * TheCollector.scale);
            Vector2 pos4 = new Vector2(741 * TheCollector.scale, 435 * TheCollector.scale);

            bool createRed = false;
            bool createBlue = false;
            bool createGreen = false;
            bool createYellow = false;

            int whichColorOrder = 0;
            Vector2[] vectors = new Vector2[4];

            // random.Next(0, 3) yields 0, 1 or 2, picking one of the slot orders below.
            whichColorOrder = random.Next(0, 3);

            //update the positions

            switch (whichColorOrder)
            {
                // vectors is indexed by colour: green takes slot 0, red 1, blue 2 and yellow 3.
                // For example, order 1 puts green at the third position and blue at the first.
                case 0:
                    vectors[0] = pos1;
                    vectors[1] = pos2;
                    vectors[2] = pos3;
                    vectors[3] = pos4;
                    break;
                case 1:
                    vectors[0] = pos3;
                    vectors[1] = pos2;
                    vectors[2] = pos1;
                    vectors[3] = pos4;
                    break;
                case 2:
                    vectors[0] = pos1;
                    vectors[1] = pos3;
                    vectors[2] = pos4;
                    vectors[3] = pos2;
                    break;

                case 3:
                    vectors[0] = pos4;
                    vectors[1] = pos3;
                    vectors[2] = pos2;
                    vectors[3] = pos1;
                    break;

            }
            //use players to determine which power cells to use
            for (int i = 0; i < players.Count; i++)
            {
                // Each colour gets one cell, made the first time any player owns it. Later owners
                // of the same colour share it.
                for (int j1 = 0; j1 < players[i].ownedColors.Length; j1++)
                {
                    //only create one of each
                    if (players[i].ownedColors[j1] == CurColor2Int(PowerCel.collector_colors.Green))
                    {
                        if (!createGreen)
                        {
                            cel = new PowerCel();
                            cel.Position = vectors[0];
                            cel.homePosition = cel.Position;
                            // Each cell starts its hard-mode slide in a random direction.
                            cel.moveLeft = random.Next(0, 2) > 0;
                            cel.Origin = new Vector2();
                            cel.CurrentColor = PowerCel.collector_colors.Green;
                            // The target charge depends on mode and difficulty, as set by
                            // getCelFilledValue.
                            cel.FilledValue = getCelFilledValue();
                            powerCels.Add(cel);

                            createGreen = true;
                        }
                    }
                    else if (players[i].ownedColors[j1] == CurColor2Int(PowerCel.collector_colors.Red))
                    {
                        if (!createRed)
                        {
                            cel = new PowerCel();
                            cel.Position = vectors[1];
                            cel.homePosition = cel.Position;
                            cel.moveLeft = random.Next(0, 2) > 0;
                            cel.Origin = new Vector2();
                            cel.CurrentColor = PowerCel.collector_colors.Red;
                            cel.FilledValue = getCelFilledValue();
                            powerCels.Add(cel);

                            createRed = true;
                        }
                    }
                    else if (players[i].ownedColors[j1] == CurColor2Int(PowerCel.collector_colors.Blue))
                    {
                        if (!createBlue)
                        {
                            cel = new PowerCel();
                            cel.Position = vectors[2];
                            cel.homePosition = cel.Position;
                            cel.moveLeft = random.Next(0, 2) > 0;
                            cel.Origin = new Vector2();
                            cel.CurrentColor = PowerCel.collector_colors.Blue;
                            cel.FilledValue = getCelFilledValue();
                            powerCels.Add(cel);

                            createBlue = true;
                        }
                    }
                    else if (players[i].ownedColors[j1] == CurColor2Int(PowerCel.collector_colors.Yellow))
                    {
                        if (!createYellow)
                        {
                            cel = new PowerCel();
                            cel.Position = vectors[3];
                            cel.homePosition = cel.Position;
                            cel.moveLeft = random.Next(0, 2) > 0;
                            cel.Origin = new Vector2();
                            cel.CurrentColor = PowerCel.collector_colors.Yellow;
                            cel.FilledValue = getCelFilledValue();
                            powerCels.Add(cel);

                            createYellow = true;
                        }
                    }
                }
            }
            // Music state is reset before a new track is loaded for the difficulty.
            TheCollector.Sounds.ResetMusic();
            //set difficulty items
            switch (DifficultyLevel)
            {
                // The background depends on difficulty and mode. Single player uses the default
                // case of the inner switch.
                case TheCollector.game_difficulty.easy:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.easy;
                    switch (TheCollector.CurrentMultiplayerType)
                    {
                        default:
                            backgroundBackTexture = content.Load<Texture2D>("BackgroundBack2");
                            break;
                        case TheCollector.multiplayertype_Coop:
                            backgroundBackTexture = content.Load<Texture2D>("Icy");
                            break;
                        case TheCollector.multiplayertype_Battle:
                            backgroundBackTexture = content.Load<Texture2D>("Lines");
                            break;
                    }

                    //reset music
                    TheCollector.MusicReady = false;
                    TheCollector.MusicPlaying = false;
                    if (TheCollector.MusicON)
                    {
                        // The track is started and immediately paused, and MusicReady is set.
                        TheCollector.BackgroundMusic = content.Load<Song>("Music\\town square");
                        MediaPlayer.Volume = TheCollector.MusicVolume;
                        MediaPlayer.Play(TheCollector.BackgroundMusic);
                        MediaPlayer.Pause();
                        TheCollector.MusicReady = true;

                    }


                    break;
                case TheCollector.game_difficulty.normal:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.normal;
                    switch (TheCollector.CurrentMultiplayerType)
                    {
                        default:
                            backgroundBackTexture = content.Load<Texture2D>("BackgroundBack3");
                            break;
                        case TheCollector.multiplayertype_Coop:
                            backgroundBackTexture = content.Load<Texture2D>("Neverland");
                            break;
                        case TheCollector.multiplayertype_Battle:
                            backgroundBackTexture = content.Load<Texture2D>("Moon");
                            break;
                    }
                    //reset music
                    TheCollector.MusicReady = false;
                    TheCollector.MusicPlaying = false;
                    if (TheCollector.MusicON)
                    {
                        TheCollector.BackgroundMusic = content.Load<Song>("Music\\GuitarBeat");
                        MediaPlayer.Volume = TheCollector.MusicVolume;
                        MediaPlayer.Play(TheCollector.BackgroundMusic);
                        MediaPlayer.Pause();
                        TheCollector.MusicReady = true;

                    }
                    break;
                case TheCollector.game_difficulty.hard:
                    TheCollector.CurrentDifficulty = TheCollector.game_difficulty.hard;
                    switch (TheCollector.CurrentMultiplayerType)
                    {
                        default:
                            backgroundBackTexture = content.Load<Texture2D>("BackgroundBack5");
                            break;
                        case TheCollector.multiplayertype_Coop:
                            backgroundBackTexture = content.Load<Texture2D>("LavaPit");
                            break;
                        case TheCollector.multiplayertype_Battle:
                            backgroundBackTexture = content.Load<Texture2D>("ToxicLake");
                            break;
                    }
                    //reset music
                    TheCollector.MusicReady = false;
                    TheCollector.MusicPlaying = false;
                    if (TheCollector.MusicON)
                    {
                        TheCollector.BackgroundMusic = content.Load<Song>("Music\\rock candy");
                        MediaPlayer.Volume = TheCollector.MusicVolume;
                        MediaPlayer.Play(TheCollector.BackgroundMusic);
                        MediaPlayer.Pause();
                        TheCollector.MusicReady = true;
                    }
                    
                    break;
            }

        }

        /// <summary>
        /// Target charge per cell. Single player needs 10, 30 or 50 for easy, normal or hard; coop
        /// and battle need 20, 40 or 80. Any other mode gives 0, so a cell counts as filled at
        /// once.
        /// </summary>
        private int getCelFilledValue()
        {
            int retVal = 0;
            if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_None)
            {

                switch (TheCollector.CurrentDifficulty)
                {
                    case TheCollector.game_difficulty.easy:
                        retVal = 10;
                        break;
                    case TheCollector.game_difficulty.normal:
                        retVal = 30;
                        break;
                    case TheCollector.game_difficulty.hard:
                        retVal = 50;
                        break;
                }
            }
            if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Coop)
            {
                switch (TheCollector.CurrentDifficulty)
                {
                    case TheCollector.game_difficulty.easy:
                        retVal = 20;
                        break;
                    case TheCollector.game_difficulty.normal:
                        retVal = 40;
                        break;
                    case TheCollector.game_difficulty.hard:
                        retVal = 80;
                        break;
                }
            }
            if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_Battle)
            {
                switch (TheCollector.CurrentDifficulty)
                {
                    case TheCollector.game_difficulty.easy:
                        retVal = 20;
                        break;
                    case TheCollector.game_difficulty.normal:
                        retVal = 40;
                        break;
                    case TheCollector.game_difficulty.hard:
                        retVal = 80;
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Determines if there is overlap of the non-transparent pixels
        /// between two sprites.
        /// </summary>
        /// <param name="rectangleA">Bounding rectangle of the first sprite</param>
        /// <param name="dataA">Pixel data of the first sprite</param>
        /// <param name="rectangleB">Bouding rectangle of the second sprite</param>
        /// <param name="dataB">Pixel data of the second sprite</param>
        /// <returns>True if non-transparent pixels overlap; false otherwise</returns>
        public static bool IntersectPixels(Rectangle rectangleA, Color[] dataA, Rectangle rectangleB, Color[] dataB)
        {
            // Intersects the two world rectangles. If they do not overlap, bottom ≤ top or right ≤
            // left and the loops run zero times.
            int top = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left = Math.Max(rectangleA.Left, rectangleB.Left);
            int right = Math.Min(rectangleA.Right, rectangleB.Right);

            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Converts the world pixel to each sprite's own row-major index. Each
                    // rectangle must have its texture's size at scale 1 with no rotation.
                    Color colorA = dataA[(x - rectangleA.Left) +
                                              (y - rectangleA.Top) * rectangleA.Width];
                    Color colorB = dataB[(x - rectangleB.Left) +
                                              (y - rectangleB.Top) * rectangleB.Width];

                    // Any pixel where both alphas are non-zero counts as a hit. Partly transparent
                    // pixels also collide.
                    if (colorA.A != 0 && colorB.A != 0)
                    {
                        return true;
                    }
                }
            }

            // If no intersection found
            return false;
        }
        /// <summary>
        /// Determines if there is overlap of the non-transparent pixels
        /// between two sprites.
        /// </summary>
        /// <param name="transformA">World transform of the first sprite.</param>
        /// <param name="widthA">Width of the first sprite's texture.</param>
        /// <param name="heightA">Height of the first sprite's texture.</param>
        /// <param name="dataA">Pixel color data of the first sprite.</param>
        /// <param name="transformB">World transform of the second sprite.</param>
        /// <param name="widthB">Width of the second sprite's texture.</param>
        /// <param name="heightB">Height of the second sprite's texture.</param>
        /// <param name="dataB">Pixel color data of the second sprite.</param>
        /// <returns>True if non-transparent pixels overlap; false otherwise</returns>
        public static bool IntersectPixels(Matrix transformA, int widthA, int heightA, Color[] dataA,
                                           Matrix transformB, int widthB, int heightB, Color[] dataB)
        {
            // Calculate a matrix which transforms from A's local space into
            // world space and then into B's local space
            Matrix transformAToB = transformA * Matrix.Invert(transformB);

            // When a point moves in A's local space, it moves in B's local space with a
            // fixed direction and distance proportional to the movement in A.
            // This algorithm steps through A one pixel at a time along A's X and Y axes
            // Calculate the analogous steps in B:
            Vector2 stepX = Vector2.TransformNormal(Vector2.UnitX, transformAToB);
            // With equal scale and no rotation the steps are (1, 0) and (0, 1). If A is at scale 1
            // and B at scale 0.5, they become (2, 0) and (0, 2). transformB must be invertible, so
            // a zero scale is not allowed.
            Vector2 stepY = Vector2.TransformNormal(Vector2.UnitY, transformAToB);

            // Calculate the top left corner of A in B's local space
            // This variable will be reused to keep track of the start of each row
            Vector2 yPosInB = Vector2.Transform(Vector2.Zero, transformAToB);

            // For each row of pixels in A
            for (int yA = 0; yA < heightA; yA++)
            {
                // Start at the beginning of the row
                Vector2 posInB = yPosInB;

                // For each pixel in this row
                for (int xA = 0; xA < widthA; xA++)
                {
                    // Round to the nearest pixel
                    int xB = (int)Math.Round(posInB.X);
                    // Rounding to the nearest pixel means a rotated sprite is sampled with a small
                    // error of up to half a pixel.
                    int yB = (int)Math.Round(posInB.Y);

                    // If the pixel lies within the bounds of B
                    if (0 <= xB && xB < widthB &&
                        0 <= yB && yB < heightB)
                    {
                        // Get the colors of the overlapping pixels
                        Color colorA = dataA[xA + yA * widthA];
                        // The worst case visits widthA × heightA pixels and returns at the first
                        // overlap.
                        Color colorB = dataB[xB + yB * widthB];

                        // If both pixels are not completely transparent,
                        if (colorA.A != 0 && colorB.A != 0)
                        {
                            // then an intersection has been found
                            return true;
                        }
                    }

                    // Move to the next pixel in the row
                    posInB += stepX;
                }

                // Move to the next row
                yPosInB += stepY;
            }

            // No intersection found
            return false;
        }

        /// <summary>
        /// Finds the axis-aligned box around a rectangle after a transform. The item loops use it
        /// as a quick reject before IntersectPixels.
        /// </summary>
        public static Rectangle CalculateBoundingRectangle(Rectangle rectangle,
                                                         Matrix transform)
        {
            // Get all four corners in local space
            Vector2 leftTop = new Vector2(rectangle.Left, rectangle.Top);
            // All four corners are needed, because a rotation can send any corner to the extreme.
            Vector2 rightTop = new Vector2(rectangle.Right, rectangle.Top);
            Vector2 leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            Vector2 rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);

            // Transform all four corners into work space
            Vector2.Transform(ref leftTop, ref transform, out leftTop);
            // The ref and out overload changes the corners in place.
            Vector2.Transform(ref rightTop, ref transform, out rightTop);
            Vector2.Transform(ref leftBottom, ref transform, out leftBottom);
            Vector2.Transform(ref rightBottom, ref transform, out rightBottom);

            // Find the minimum and maximum extents of the rectangle in world space
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop),
                                      Vector2.Min(leftBottom, rightBottom));
            // The int casts drop fractions. For example, min 10.7 and max 50.2 give X 10 and width
            // 39.
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop),
                                      Vector2.Max(leftBottom, rightBottom));

            // Return that as a rectangle
            return new Rectangle((int)min.X, (int)min.Y,
                                 (int)(max.X - min.X), (int)(max.Y - min.Y));
        }

        /// <summary>
        /// Responds to user input, for gameplay operation.  This method runs in response
        /// to changes in user input state.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Reads pause, rumble, bot activation and each player's movement and colour buttons.
            // It then resolves deposits into cells and releases of held charges. Scores go into
            // the same queues Update counts down.
            if (input == null)
            {
                // A null input state is rejected before any state changes.
                throw new ArgumentNullException("input");
            }

            // Load pause menu.
            if (input.PauseGame)
            {

                //set vibration to 0 to stop controllers
                for (int i = 0; i < 4; i++)
                {
                    // Pausing stops all four pads vibrating, pauses music if it is on, and sets
                    // GamePaused. The pause screen then takes focus.
                    GamePad.SetVibration(TheCollector.controllingPlayer[i], 0, 0);
                }
                //stop the music too
                if (TheCollector.MusicON) { MediaPlayer.Pause(); }

                TheCollector.GamePaused = true;
                ScreenManager.AddScreen(new PauseMenuScreen(), TheCollector.controllingPlayer[0]);
            }

            //don't accept input while the game is being reset
            if (TheCollector.ResetGame) { return; }

            // The rest runs only while this screen is active, no controller is disconnected and
            // the game is not paused.
            if (IsActive && !TheCollector.disconnectDetected && !TheCollector.GamePaused)
            {
                //RumblePacks
                PlayerIndex curPlayerIndex = PlayerIndex.One;
                // Each pad's rumble counter drops by 0.05 per call, so a duration of 2 rumbles for
                // 40 calls. Pads with no time left are set to zero vibration if connected.
                for (int pad = 0; pad < 4; pad++)
                {
                    switch (pad)
                    {
                        case 0:
                            curPlayerIndex = PlayerIndex.One;
                            break;
                        case 1:
                            curPlayerIndex = PlayerIndex.Two;
                            break;
                        case 2:
                            curPlayerIndex = PlayerIndex.Three;
                            break;
                        case 3:
                            curPlayerIndex = PlayerIndex.Four;
                            break;
                    }
                    if (TheCollector.Controller_Counter[pad] > 0)
                    {
                        //Update the counter
                        TheCollector.Controller_Counter[pad] -= 0.05f;
                        //Turn on the left and right rumble... if counter is > 0.

                        if (input.CurrentGamePadStates[pad].IsConnected && TheCollector.rumbleON)
                        {
                            
                            // Vibration is applied only when the pad is connected and rumble is
                            // enabled. The counter still drains when rumble is off.
                            GamePad.SetVibration(curPlayerIndex, TheCollector.Controller_LeftAmt[pad], TheCollector.Controller_RightAmt[pad]);
                        }

                    }
                    else if (input.CurrentGamePadStates[pad].IsConnected)
                    {
                        GamePad.SetVibration(curPlayerIndex, 0f, 0f);
                    }
                }

                // Cleared on every input pass.
                drawKeys = false;
                if (bots != null)
                {
                    if (bots[0] != null)
                    {
                        // A bot takes over its slot whenever the pad in that slot is not
                        // connected.
                        bots[0].Active = (!input.CurrentGamePadStates[0].IsConnected);
                    }
                }
                if (bots != null)
                {
                    if (bots[1] != null)
                    {
                        bots[1].Active = (!input.CurrentGamePadStates[1].IsConnected);
                    }
                    if (bots[2] != null)
                    {
                        bots[2].Active = (!input.CurrentGamePadStates[2].IsConnected);
                    }
                    if (bots[3] != null)
                    {
                        bots[3].Active = (!input.CurrentGamePadStates[3].IsConnected);
                    }
                }
                



                // i is the list position and selects controllingPlayer[i], the slot's keyboard
                // keys and rumble slot.
                int i = 0;
                foreach (Player p in players)
                {
                    //global keys
                    p.accel = normalMode_accel;
                    // Normal mode is set first, then replaced by fast or slow mode while the
                    // matching timer is positive.
                    p.decel = normalMode_decel;
                    // Holding both speed effects at once cancels both.
                    if (p.pSpeedUpTimer > 0 && p.pSpeedDownTimer > 0)
                    {
                        p.pSpeedUpTimer = 0;
                        p.pSpeedDownTimer = 0;
                    }
                    if (p.pSpeedUpTimer > 0) { p.accel = fastMode_accel; p.decel = fastMode_decel; }
                    if (p.pSpeedDownTimer > 0) { p.accel = slowMode_accel; p.decel = slowMode_decel; }

                    bool goLeft = false;
                    bool goRight = false;

                    bool goRed = false;
                    bool goYellow = false;
                    bool goGreen = false;
                    bool goBlue = false;

                    // Single player takes A/D or the first controlling pad's D-pad and stick for
                    // movement. Colours come from H/B for red, U/Y for yellow, J/A for green and
                    // K/X for blue.
                    if (TheCollector.CurrentMultiplayerType == TheCollector.multiplayertype_None)
                    {
                        if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.A) ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[0]].DPad.Left == ButtonState.Pressed ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[0]].ThumbSticks.Left.X < 0)
                        {
                            goLeft = true;
                        }
                        if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.D) ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[0]].DPad.Right == ButtonState.Pressed ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[0]].ThumbSticks.Left.X > 0)
                        {
                            goRight = true;
                        }

                        if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.H) ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[0]].Buttons.B == ButtonState.Pressed)
                        {
                            goRed = true;
                        }
                        if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.U) ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[0]].Buttons.Y == ButtonState.Pressed)
                        {
                            goYellow = true;
                        }
                        if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.J) ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[0]].Buttons.A == ButtonState.Pressed)
                        {
                            goGreen = true;
                        }
                        if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.K) ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[0]].Buttons.X == ButtonState.Pressed)
                        {
                            goBlue = true;
                        }
                    }
                    // In multiplayer, only the first slot also reads the keyboard, using the arrow
                    // keys for movement. Every slot reads its own controlling pad.
                    if (TheCollector.CurrentMultiplayerType != TheCollector.multiplayertype_None)
                    {

                        switch (i)
                        {
                            case 0:
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Left))
                                {
                                    goLeft = true;
                                }
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Right))
                                {
                                    goRight = true;
                                }

                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.H))
                                {
                                    goRed = true;
                                }
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.U))
                                {
                                    goYellow = true;
                                }
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.J))
                                {
                                    goGreen = true;
                                }
                                if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.K))
                                {
                                    goBlue = true;
                                }
                                break;

                        }

                        if (input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[i]].DPad.Left == ButtonState.Pressed ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[i]].ThumbSticks.Left.X < 0)
                        {
                            goLeft = true;
                        }
                        if (input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[i]].DPad.Right == ButtonState.Pressed ||
                            input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[i]].ThumbSticks.Left.X > 0)
                        {
                            goRight = true;
                        }

                        if (input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[i]].Buttons.B == ButtonState.Pressed)
                        {
                            goRed = true;
                        }
                        if (input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[i]].Buttons.Y == ButtonState.Pressed)
                        {
                            goYellow = true;
                        }
                        if (input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[i]].Buttons.A == ButtonState.Pressed)
                        {
                            goGreen = true;
                        }
                        if (input.CurrentGamePadStates[(int)TheCollector.controllingPlayer[i]].Buttons.X == ButtonState.Pressed)
                        {
                            goBlue = true;
                        }
                    }
                    // Reverse swaps left and right and sets its own accel and decel, overriding
                    // fast or slow mode.
                    if (p.pReverseTimer > 0)
                    {
                        bool swap = goLeft;
                        goLeft = goRight;
                        goRight = swap;
                        p.accel = 0.075f;
                        p.decel = 0.030f;
                    }

                    // Acceleration is added only below maxSpeed. In normal mode a press adds 0.05
                    // × 1.67 ≈ 0.083 per frame at 60 fps.
                    if (goLeft)
                    {
                        if (Math.Abs(p.VelocityX) < maxSpeed)
                        {
                            p.VelocityX -= p.accel * elapsedTime;
                        }
                    }
                    if (goRight)
                    {
                        if (Math.Abs(p.VelocityX) < maxSpeed)
                        {
                            p.VelocityX += p.accel * elapsedTime;
                        }
                    }

                    // Buttons are read as held, not as new presses. After a deposit or release the
                    // cart is empty, so holding the button does nothing more until another colour
                    // is caught.
                    bool deposit = false;
                    //player deposits a special color
                    foreach (PowerCel cp in powerCels)
                    {
                        // A cart deposits when its X lies strictly between the cell's left edge
                        // and 80 pixels to the right.
                        if (p.Position.X > cp.Position.X && p.Position.X < cp.Position.X + 80)
                        {
                            bool strike = false;
                            bool extendChain = false;
                            // A deposit needs the colour's button, a cart holding that colour (or
                            // type 12 or 16), and the cell of that colour.
                            if (goRed)
                            {
                                if (p.CurrentType == 2 || p.CurrentType == 12 || p.CurrentType == 16)
                                {
                                    if (cp.CurrentColor == PowerCel.collector_colors.Red)
                                    {
                                        // A deposit sets the score deduction timer and adds to the
                                        // per-colour deposit count kept across rounds.
                                        p.pScoreDeductionTimer = 5;
                                        strike = true;
                                        p.Red_Count++;
                                    }
                                }
                            }
                            if (goYellow)
                            {
                                if (p.CurrentType == 4 || p.CurrentType == 12 || p.CurrentType == 16)
                                {
                                    if (cp.CurrentColor == PowerCel.collector_colors.Yellow)
                                    {
                                        p.pScoreDeductionTimer = 5;
                                        strike = true;
                                        p.Yellow_Count++;
                                    }
                                }
                            }
                            if (goGreen)
                            {
                                if (p.CurrentType == 3 || p.CurrentType == 12 || p.CurrentType == 16)
                                {
                                    if (cp.CurrentColor == PowerCel.collector_colors.Green)
                                    {
                                        p.pScoreDeductionTimer = 5;
                                        strike = true;
                                        p.Green_Count++;
                                    }
                                }
                            }
                            if (goBlue)
                            {
                                if (p.CurrentType == 1 || p.CurrentType == 12 || p.CurrentType == 16)
                                {
                                    if (cp.CurrentColor == PowerCel.collector_colors.Blue)
                                    {
                                        p.pScoreDeductionTimer = 5;
                                        strike = true;
                                        p.Blue_Count++;
                                    }
                                }
                            }
                            if (strike)
                            {
                                if (TheCollector.rumbleON) { RumbleController(i, 0.10f, 0.10f, 1f); }
                                // A cell already past its target pays only 5. Otherwise the
                                // deposit pays 25, and the chain grows if the cart colour matches
                                // the previous deposit.
                                if (cp.CurrentValue > cp.FilledValue)
                                {
                                    pointNotifications.Add(new PointNotification(p.Position, String.Format("+{0}", (5)), 64, Color.LimeGreen));
                                    p.PointsRemaining += 5;
                                }
                                else
                                {

                                    pointNotifications.Add(new PointNotification(p.Position, String.Format("+{0}", DepositCharge_Value), 64, Color.LimeGreen));
                                    p.PointsRemaining += DepositCharge_Value;
                                    if (p.lastType == p.CurrentType)
                                    {
                                        extendChain = true;
                                    }
                                }

                                // A type-12 deposit pays an extra 50 and takes 10 charge away from
                                // the cell.
                                if (p.CurrentType == 12)
                                {
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("powerDown");
                                    }

                                    pointNotifications.Add(new PointNotification(p.Position, String.Format("+{0}", ScrewYou_Value), 64, Color.LimeGreen));
                                    p.PointsRemaining += ScrewYou_Value;
                                    // The achievement is recorded once per player outside trial
                                    // mode and reported only for the first slot.
                                    if (!p.Achievement_ScrewYou)
                                    {
                                        if (!Guide.IsTrialMode)
                                        {
                                            p.Achievement_ScrewYou = true;
                                            if (i == 0)
                                            {
                                                TheCollector.UnlockAchievement(5);
                                            }
                                        }
                                    }

                                    cp.CurrentValue -= 10;
                                    particleSystems.Add(new ParticleSystem(cp.Position, ParticleSystem.particleSystemType.poof));
                                }
                                // Any other deposit adds one unit of charge. A cell with
                                // FilledValue 30 needs 30 deposits.
                                if (p.CurrentType != 12)
                                {
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("ChargeCollector");
                                    }

                                    cp.CurrentValue += 1;
                                }
                                // A growing chain plays ballHit_2 up to ballHit_10. A chain of 9
                                // or more stays on ballHit_10.
                                if (extendChain)
                                {
                                    p.bonusCount += 1;

                                    if (p.bonusCount < 10)
                                    {
                                        if (TheCollector.SoundON)
                                        {
                                            TheCollector.Sounds.PlaySound("ballHit_" + (p.bonusCount + 1));
                                        }
                                    }
                                    else
                                    {
                                        if (TheCollector.SoundON)
                                        {
                                            TheCollector.Sounds.PlaySound("ballHit_10");
                                        }
                                    }
                                }
                                else
                                {
                                    // A deposit that does not extend the chain pays out any bonus
                                    // built so far.
                                    if (p.bonusCount > 0)
                                    {
                                        AwardPlayerBonus(p);
                                    }
                                }
                                // The deposited type is stored for the next chain comparison, and
                                // the cart is emptied.
                                p.lastType = p.CurrentType;
                                p.CurrentType = 0;

                                // Deposits fire a short shockwave centred on the cell, as a
                                // fraction of the viewport.
                                ShockwavePosition = new Vector2(cp.Position.X / ScreenManager.GraphicsDevice.Viewport.Width, cp.Position.Y / ScreenManager.GraphicsDevice.Viewport.Height);
                                ShockwaveDuration = 15.0f;
                                showShockwave = true;
                                deposit = true;
                            }
                        }
                    }

                    // Away from a matching cell, pressing the cart's own colour button drops the
                    // charge.
                    if (!deposit)
                    {
                        //release charge
                        switch (p.CurrentType)
                        {
                            // A running chain is cashed out. With no chain, the drop costs 15
                            // points.
                            case 2:
                                if (goRed)
                                {
                                    if (p.bonusCount > 0)
                                    {
                                        AwardPlayerBonus(p);
                                    }
                                    else
                                    {
                                        p.PointsToDeduct += ReleaseCharge_Value;
                                        pointNotifications.Add(new PointNotification(p.Position, String.Format("-{0}", ReleaseCharge_Value), 64, Color.Red));
                                    }
                                    p.CurrentType = 0;
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("CancelPurchase");
                                    }
                                }
                                break;
                            case 4:
                                if (goYellow)
                                {
                                    if (p.bonusCount > 0)
                                    {
                                        AwardPlayerBonus(p);
                                    }
                                    else
                                    {
                                        p.PointsToDeduct += ReleaseCharge_Value;
                                        pointNotifications.Add(new PointNotification(p.Position, String.Format("-{0}", ReleaseCharge_Value), 64, Color.Red));
                                    }
                                    p.CurrentType = 0;
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("CancelPurchase");
                                    }
                                }
                                break;
                            case 3:
                                if (goGreen)
                                {
                                    if (p.bonusCount > 0)
                                    {
                                        AwardPlayerBonus(p);
                                    }
                                    else
                                    {
                                        p.PointsToDeduct += ReleaseCharge_Value;
                                        pointNotifications.Add(new PointNotification(p.Position, String.Format("-{0}", ReleaseCharge_Value), 64, Color.Red));
                                    }
                                    p.CurrentType = 0;
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("CancelPurchase");
                                    }
                                }
                                break;
                            case 1:
                                if (goBlue)
                                {
                                    if (p.bonusCount > 0)
                                    {
                                        AwardPlayerBonus(p);
                                    }
                                    else
                                    {
                                        p.PointsToDeduct += ReleaseCharge_Value;
                                        pointNotifications.Add(new PointNotification(p.Position, String.Format("-{0}", ReleaseCharge_Value), 64, Color.Red));
                                    }
                                    p.CurrentType = 0;
                                    if (TheCollector.SoundON)
                                    {
                                        TheCollector.Sounds.PlaySound("CancelPurchase");
                                    }

                                }
                                break;

                            // Type 12 cannot be dropped this way and stays in the cart until used
                            // at a cell. Type 16 has no case here.
                            case 12:
                                break;
                        }
                    }

                    // Advances the slot index in step with the foreach.
                    i++;
                }


            }
        }

        /// <summary>
        /// Turns a chain into points: 100 per chain step, queued into PointsRemaining. The pop-up
        /// appears next to the player's HUD entry. The chain then resets.
        /// </summary>
        public static void AwardPlayerBonus(Player player)
        {
            Vector2 position = new Vector2();
            // Finds the player's list position to place the pop-up. If the player is not in the
            // list, i ends at the last index.
            int i = -1;
            foreach (Player p in players)
            {
                i++;
                if (p == player)
                {
                    break;
                }
            }
            // Single player puts the pop-up at (124, 89). Otherwise it goes beside HUD column i,
            // at x 25 + 200 × i + 80.
            if (players.Count == 1)
            {
                position = new Vector2(124, 89);
            }
            else
            {
                position = new Vector2(25 + 200 * i + 64 + 16, 25);
            }
            // For example, a chain of 4 pays 400.
            int totalPoints = 100 * player.bonusCount; /*building bonusses*/

            pointNotifications.Add(new PointNotification(position, String.Format("+{0}", totalPoints), 64, Color.YellowGreen));

            player.PointsRemaining += totalPoints;
            // Clearing lastType means the next catch always continues a fresh chain.
            player.lastType = -1;
            player.bonusCount = 0;
            if (TheCollector.SoundON)
            {
                TheCollector.Sounds.PlaySound("AwardBonus");
            }

        }

        /// <summary>
        /// Starts a rumble on the pad named by playerIDX. It returns false and changes nothing if
        /// that pad is still rumbling. Otherwise it stores the duration and motor strengths that
        /// HandleInput applies and counts down.
        /// </summary>
        private bool RumbleController(PlayerIndex playerIDX, float leftAMT, float rightAMT, float Duration)
        {
            int controllerSlot = 0;

            switch (playerIDX)
            {
                case PlayerIndex.One:
                    controllerSlot = 0;

                    break;
                case PlayerIndex.Two:
                    controllerSlot = 1;

                    break;
                case PlayerIndex.Three:
                    controllerSlot = 2;
                    break;
                case PlayerIndex.Four:
                    controllerSlot = 3;
                    break;
            }
            // A rumble already running is not cut short or replaced.
            if (TheCollector.Controller_Counter[controllerSlot] > 0)
            {
                return false;
            }
            TheCollector.Controller_Counter[controllerSlot] = Duration;
            TheCollector.Controller_LeftAmt[controllerSlot] = leftAMT;
            TheCollector.Controller_RightAmt[controllerSlot] = rightAMT;


            return true;
        }
        //Screenmanager player index
        private bool RumbleController(int playerIDX, float leftAMT, float rightAMT, float Duration)
        {

            // Takes a list position, not a pad. controllingPlayer[playerIDX] picks the pad slot.
            // As with the other overload, a running rumble blocks a new one.
            if (TheCollector.Controller_Counter[(int)TheCollector.controllingPlayer[playerIDX]] > 0)
            {
                return false;
            }
            TheCollector.Controller_Counter[(int)TheCollector.controllingPlayer[playerIDX]] = Duration;
            TheCollector.Controller_LeftAmt[(int)TheCollector.controllingPlayer[playerIDX]] = leftAMT;
            TheCollector.Controller_RightAmt[(int)TheCollector.controllingPlayer[playerIDX]] = rightAMT;


            return true;
        }

    }
}
