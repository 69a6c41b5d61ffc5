/*
 * Runs the game shell for an XNA game: it sets up the screen manager, gamer services, a storage
 * device manager, bloom and an awards component, then coordinates all of them from Update. Other
 * screens talk to it through public static fields, mostly request flags such as ScoreSaveRequested
 * or AwardsLoadRequested. Update polls those flags each frame and does the storage work while a
 * device is connected, and storage methods clear the flags when they finish. The opening screens,
 * sign-in handling, award unlocking and background music are also driven from Update, which calls
 * the nested high-score and award helpers in a fixed order per frame.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace TheCollector
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class TheCollector : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Each difficulty has an explicit integer value from 0 to 2, so casts between int and
        /// game_difficulty stay stable.
        /// </summary>
        public enum game_difficulty
        {
            easy = 0,
            normal = 1,
            hard = 2
        }

        /// <summary>
        /// setFileName derives the current mode from CurrentMultiplayerType plus the matching
        /// sub-mode, and each mode maps to its own high score file.
        /// </summary>
        public enum GameModes
        {
            Single_Player,
            Coop_Choose_Colors,
            Coop_All_Open,
            Battle_EveryoneForThemself,
            Battle_Teams
        }

        #region Constants
        /// <summary>
        /// CurrentMultiplayerType holds one of these; -1 means single player, and setFileName and
        /// the award checks in Update branch on it.
        /// </summary>
        public const int multiplayertype_None = -1;
        public const int multiplayertype_Coop = 0;
        public const int multiplayertype_Battle = 1;

        /// <summary>
        /// These values apply to CurrentCoopType and are read only when CurrentMultiplayerType is
        /// multiplayertype_Coop.
        /// </summary>
        public const int multiplayermode_ChooseColors = 0;
        public const int multiplayermode_AllOpen = 1;

        /// <summary>
        /// Battle sub-modes reuse the values 0 and 1, so CurrentBattleType means something only
        /// when CurrentMultiplayerType is multiplayertype_Battle.
        /// </summary>
        public const int multiplayermode_EveryoneForThemself = 0;
        public const int multiplayermode_Teams = 1;
        #endregion

        #region variables
        //used to view safearea and fullscreen
        public static bool inMainMenu = false;
        public static bool inPauseMenu = false;
        /// <summary>
        /// Update sets this from the viewport height divided by 480 using integer operands, so the
        /// quotient is truncated before it becomes a float: 480 gives 1.0, 720 gives 1.0 and 960
        /// gives 2.0.
        /// </summary>
        public static float scale = 1.0f;

        //used to access the storage device.
        public static bool storageOpen = false;

        //used to synch the opening screens
        public static bool splashDone = false;
        /// <summary>
        /// Update builds the main menu only after both splashDone and saveNoteDone are true. Until
        /// then it keeps the startup and splash screens on the manager.
        /// </summary>
        public static bool saveNoteDone = false;

        /// <summary>
        /// Each shown flag makes sure its screen is added to the screen manager only once, even
        /// though Update checks it every frame.
        /// </summary>
        public static bool mainMenuShown = false;
        public static bool saveNoteShown = false;
        public static bool splashShown = false;

        /// <summary>
        /// The game adds every menu and gameplay screen through this manager. It is also registered
        /// as a game component, so it updates and draws with the game.
        /// </summary>
        private ScreenManager screenManager;
        private GraphicsDeviceManager graphics;
        /// <summary>
        /// Constructed with the three audio content paths when the class is first used, before the
        /// game constructor runs.
        /// </summary>
        public static SoundLIB Sounds = new SoundLIB("Content\\Audio\\MyGameAudio.xgs", "Content\\Audio\\Wave Bank.xwb", "Content\\Audio\\Sound Bank.xsb");

        public static bool HD = true;

        //used by the MusicManager for background music processing.
        public static bool MusicPlaying = false;
        /// <summary>
        /// When MusicReady is true and MusicPlaying is false, Update calls MediaPlayer.Resume once
        /// and then sets MusicPlaying.
        /// </summary>
        public static bool MusicReady = false;

        //game wide music options
        public static bool MusicON = true;
        public static float MusicVolume = 0.3f;

        //game wide sound options
        public static bool SoundON = true;

        //game wide game state mode options
        public static bool ResetGame = true; //true when coming from main menu, false when pausing.
        /// <summary>
        /// The award code in Update marks the current mode as tried only while GamePaused is false.
        /// </summary>
        public static bool GamePaused = true; //true when coming from main menu, false when pausing.
        public static bool GameWon = false;

        //game wide options for multiplayer
        public static int CurrentMultiplayerType = multiplayertype_None; //none
        public static int CurrentCoopType = multiplayermode_ChooseColors; //colors
        public static int CurrentBattleType = multiplayermode_EveryoneForThemself; //free for all
        public static game_difficulty CurrentDifficulty = game_difficulty.easy;

        //score saving variables used between screens.
        public static bool resetPlayerScores = true;
        public static bool useLastPlayerScore = false;

        /// <summary>
        /// Update and this class never allocate these per-player arrays.
        /// </summary>
        public static int[] p1Colors;
        public static int[] p2Colors;
        public static int[] p3Colors;
        public static int[] p4Colors;

        /// <summary>
        /// This index selects an entry in BloomSettings.PresetSettings. previousBloomSettingsIndex
        /// starts at -1, so the first Update always applies preset 5. After that the preset is
        /// applied again only when the index changes.
        /// </summary>
        public static int bloomSettingsIndex = 5;
        public static int previousBloomSettingsIndex = -1;

        public static BloomComponent bloom;

        /// <summary>
        /// setFileName overwrites this from the multiplayer type and sub-mode before every high
        /// score read or write.
        /// </summary>
        public static GameModes CurrentGameMode = GameModes.Single_Player; //default game mode.

        /// <summary>
        /// The initial name is used only until setFileName replaces it with the per-mode name, such
        /// as "SP.score" for single player.
        /// </summary>
        public static string HighScoresFilename = "highscores.lst"; //name of the score file.
        /// <summary>
        /// Each request flag is cleared by the method that finishes the work, or by Update when
        /// storage is closed. While the device is disconnected the flag stays set and Update tries
        /// again next frame.
        /// </summary>
        public static bool ScoreInitRequested = false; //used to create the high score file when requested.
        public static bool ScoreSaveRequested = false; //used to save a highscore when requested.
        public static bool ScoreLoadRequested = false; //used to load a highscore file when requested.

        //data about this high score list.
        [Serializable]
        public struct HighScoreData
        {
            /// <summary>
            /// PlayerName[i] and Score[i] form one row. Rows are kept in descending score order by
            /// InitHighScoreTable and SaveHighScore.
            /// </summary>
            public string[] PlayerName;
            public int[] Score;
            public int Count;

            /// <summary>
            /// Count must equal the array length, because SaveHighScore loops up to Count and
            /// indexes both arrays with it.
            /// </summary>
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                Count = count;
            }
        }
        /// <summary>
        /// Holds the table read most recently. Update passes it to HiScoreMenuScreen after each
        /// save or load.
        /// </summary>
        public HighScoreData _highScoreData;

        /// <summary>
        /// Slots default to "Player1" through "Player4" and take the gamertag on sign-in. Slot 0
        /// also names the awards file and the award owner.
        /// </summary>
        public static string[] playerName = new string[4]{
            "Player1",
            "Player2",
            "Player3",
            "Player4"
        };

        /// <summary>
        /// Holds the gamer picture per slot; the sign-out handler sets it back to null.
        /// </summary>
        public static Microsoft.Xna.Framework.Graphics.Texture2D[] playerPic = new Microsoft.Xna.Framework.Graphics.Texture2D[4];
        /// <summary>
        /// Maps slot index to controller. The sign-in handlers search this array to find the slot
        /// for a gamer, and slot 0 owns every prompt and screen.
        /// </summary>
        public static PlayerIndex[] controllingPlayer = new PlayerIndex[4]{
            PlayerIndex.One,
            PlayerIndex.Two,
            PlayerIndex.Three,
            PlayerIndex.Four
        };

        public static Microsoft.Xna.Framework.Rectangle safeBounds; //safe area of tv.
        public static Microsoft.Xna.Framework.Rectangle fullScreen; //full screen
        /// <summary>
        /// Update reads Device from this manager to open the "TheCollector" container whenever a
        /// storage request is pending.
        /// </summary>
        public static StorageDeviceManager deviceManager; //manager for storage devices (memory units)
        public static Song BackgroundMusic; //game background audio
        #endregion

        /// <summary>
        /// Registers the game components in order: the screen manager, gamer services (needed
        /// before SignedInGamer and Guide are used), storage, bloom and then awards.
        /// </summary>
        public TheCollector()
        {
            // Content paths such as "Content\\Audio\\..." and texture asset names are resolved
            // against this root.
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);

            //set screen resolution
            bool high_definition = false;
            if (high_definition == true)
            {
                graphics.PreferredBackBufferWidth = 1280; //hd
                graphics.PreferredBackBufferHeight = 720; //hd
            }
            else
            {
                graphics.PreferredBackBufferWidth = 853; //sd
                graphics.PreferredBackBufferHeight = 480; //sd
            }

            //game components
            screenManager = new ScreenManager(this);
            // The screen manager is added before any screen exists. Update adds the first screens
            // once the graphics device is available.
            Components.Add(screenManager);

            //gamer servies so we have an active profile
            Components.Add(new GamerServicesComponent(this));

            ///GAME VERION -- not a demo
            storageOpen = true;

            // storageOpen is set to true before the prompt. The two handlers below set it to false
            // when no device is chosen or the chosen one is removed.
            deviceManager = new StorageDeviceManager(this);
            Components.Add(deviceManager);
            deviceManager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(this.DeviceSelectorCanceled);
            deviceManager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(this.DeviceDisconnected);
            // Asks for a storage device at startup. The choice is reported through the manager's
            // events, and Update reads the device only through deviceManager.Device.IsConnected.
            deviceManager.PromptForDevice();

            //bloom for highlighting menu text.
            bloom = new BloomComponent(this);
            // The bloom component starts with no preset. Update applies one on the first frame
            // because previousBloomSettingsIndex starts at -1.
            Components.Add(bloom);
            
            // ResetAwards uses Components, so it runs here after the other components are already
            // registered.
            ResetAwards();
        }

        /// <summary>
        /// Activate / deactivate storage
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            // After this, Update clears every pending storage request whose branch checks
            // storageOpen, instead of leaving it waiting.
            e.EventResponse = StorageDeviceSelectorEventResponse.None;
            storageOpen = false;
            return;
        }

        /// <summary>
        /// activate/deactivate storage
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DeviceSelectorCanceled(object sender, StorageDeviceEventArgs e)
        {
            // Cancelling the selector has the same effect as a disconnect: storage is marked
            // closed, and pending score and award requests are dropped on the next Update.
            e.EventResponse = StorageDeviceSelectorEventResponse.None;
            storageOpen = false;
            return;
        }

        /// <summary>
        /// SetSaveName rewrites this before every award read or write, so the initial value is only
        /// the name used for the default player.
        /// </summary>
        public static string AwardsFilename = "awards.lst"; //name of the award file.
        public static bool AwardsInitRequested = false; //used to create the award file when requested.
        public static bool AwardsSaveRequested = false; //used to save the awards when requested.
        public static bool AwardsLoadRequested = false; //used to load the award file when requested.
        /// <summary>
        /// Update opens AwardsScreen after a load only when this is set, and it clears the flag
        /// right away so the screen opens once.
        /// </summary>
        public static bool ShowAwardsScreen = false;    //used to load the awards menu after loading the awards sticker list.

        /// <summary>
        /// Update applies the loaded award set to the matching player only after
        /// AwardsLoadRequested is clear and at least one player exists.
        /// </summary>
        public static bool UpdatePlayerAwards = false; //updates the player awards to match the loaded awards.
        
        /// <summary>
        /// The position of each award in awards.Awards is its index for UnlockAchievement. That
        /// order must match the order of entries in InitSomeAwards and the indices in
        /// SetPlayerAwards: 0 Gem Collector through 11 HighRoller.
        /// </summary>
        void ResetAwards()
        {
            //initialize our event spying awards component
            Components.Add(awards = new AwardsComponent(this));

            // Index 0: Update unlocks this when Gem_Count reaches 50.
            awards.Awards.Add(new Award()
            {
                Name = "Gem Collector",
                TextureAssetName = @"Awards\award-gem"
            });

            awards.Awards.Add(new Award()
            {
                Name = "Gold",
                TextureAssetName = @"Awards\award-gold"
            });

            awards.Awards.Add(new Award()
            {
                Name = "Saphire",
                TextureAssetName = @"Awards\award-saphire"
            });

            awards.Awards.Add(new Award()
            {
                Name = "Ruby",
                TextureAssetName = @"Awards\award-ruby"
            });

            awards.Awards.Add(new Award()
            {
                Name = "Jade",
                TextureAssetName = @"Awards\award-jade"
            });

            // Index 5: neither Update nor any other method in this class unlocks this one.
            awards.Awards.Add(new Award()
            {
                Name = "Screw You!",
                TextureAssetName = @"Awards\award-screw"
            });

            awards.Awards.Add(new Award()
            {
                Name = "Expert",
                TextureAssetName = @"Awards\award-expert"
            });

            awards.Awards.Add(new Award()
            {
                Name = "Solo",
                TextureAssetName = @"Awards\award-solo"
            });

            awards.Awards.Add(new Award()
            {
                Name = "SwitchARoo",
                TextureAssetName = @"Awards\award-switch"
            });

            // Index 9: unlocked when Win_In_A_Row_Count is above 2.
            awards.Awards.Add(new Award()
            {
                Name = "TriAthelete",
                TextureAssetName = @"Awards\award-TriAthelete"
            });

            awards.Awards.Add(new Award()
            {
                Name = "Explorer",
                TextureAssetName = @"Awards\award-explorer"
            });

            // Index 11, the last one, so the list holds twelve awards and indices 0 through 11 are
            // valid for UnlockAchievement.
            awards.Awards.Add(new Award()
            {
                Name = "HighRoller",
                TextureAssetName = @"Awards\award-highroller"
            });

        }

        //Used to track player awards
        [Serializable]
        public struct AwardSet
        {
            /// <summary>
            /// Set to playerName[0] when the set is built. SetPlayerAwards copies the set only into
            /// the player whose slot name equals this owner.
            /// </summary>
            public string owner;
            /// <summary>
            /// These mode flags are written to the awards file and copied back into the player by
            /// SetPlayerAwards. Update uses them to decide the Explorer and Expert awards.
            /// </summary>
            public bool tried_SinglePlayer, 
                        tried_MultiplayerCoopChooseColors,
                        tried_MultiplayerCoopAllOpen, 
                        tried_MultiplayerBattleEFT, 
                        tried_MultiplayerBattleTeams,
                        beat_Solo, 
                        beat_Coop, 
                        beat_Battle;
            /// <summary>
            /// Holds twelve entries in the same order as ResetAwards. SetPlayerAwards reads them by
            /// index 0 through 11, not by name.
            /// </summary>
            public List<AwardEntry> entries;
        }

        /// <summary>
        /// This is the working copy that InitAwards, InitSomeAwards and the award branches of
        /// Update rebuild, save and reload.
        /// </summary>
        private AwardSet _Awards = new AwardSet();
        
        /// <summary>
        /// One row of the awards file. AwardsScreen receives these rows through the AwardSet passed
        /// to it.
        /// </summary>
        public struct AwardEntry
        {
            public string name;
            public string texture;
            public string descriptionLine1;
            public string descriptionLine2;
            public string descriptionLine3;
            /// <summary>
            /// Point value shown with the award: 5, 10, 15, 20, 25 or 50 in the table built by
            /// InitSomeAwards.
            /// </summary>
            public int value;
            public bool unLocked;
        }
        
        /// <summary>
        /// used to get gamer for awards
        /// </summary>
        public static AwardsComponent awards;
        
        /// <summary>
        /// new player has signed in;  get their player icon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            //load their avitar
            GamerProfile profile = e.Gamer.GetProfile();
            // If the gamer's PlayerIndex matches no slot in controllingPlayer, playerIDX stays 0
            // and slot 0 takes the name and picture.
            int playerIDX = 0;
            for (int i = 0; i < 4; i++)
            {
                if (controllingPlayer[i] == e.Gamer.PlayerIndex) //found them
                {
                    playerIDX = i;
                    break;
                }
            }
            // Replacing slot 0's name also changes the awards filename chosen by SetSaveName and
            // the owner used by InitSomeAwards.
            playerName[playerIDX] = e.Gamer.Gamertag;
            playerPic[playerIDX] = profile.GamerPicture;

            // Players may not exist yet, for example while the menus are shown, so the SignedIN
            // flag is set only when that slot has a player.
            if (GameplayScreen.players.Count > playerIDX)
            {
                GameplayScreen.players[playerIDX].SignedIN  = true;
            }

            //check for player awards to load
            if (CanPlayerSave(controllingPlayer[0]))
            {
                // This check uses slot 0's controller, not the gamer who just signed in. It asks
                // Update to load the awards file and then copy it into the matching player.
                AwardsLoadRequested = true;
                UpdatePlayerAwards = true;
            }
        }

        /// <summary>
        /// signed out gamer;  show default player in place of the unknown gamer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // This finds the slot the same way as the sign-in handler; an unmatched gamer falls
            // back to slot 0.
            int playerIDX = 0;
            for (int i = 0; i < 4; i++)
            {
                if (controllingPlayer[i] == e.Gamer.PlayerIndex) //found them
                {
                    playerIDX = i;
                    break;
                }
            }

            //reset the player's info to default.
            playerName[playerIDX] = String.Format("Player{0}", playerIDX + 1);
            // Restoring the default "PlayerN" name means slot 0 goes back to reading and writing
            // "awards.lst".
            playerPic[playerIDX] = null;

            // This is guarded in the same way as sign-in, because the player list can be shorter
            // than four.
            if (GameplayScreen.players.Count > playerIDX)
            {
                GameplayScreen.players[playerIDX].SignedIN = false;
            }
        }

        /// <summary>
        /// Sets the game presence based on the game mode
        /// </summary>
        /// <param name="mode"></param>
        public static void SetPresence(GamerPresenceMode mode)
        {
            // Sets the same presence mode on every gamer in SignedInGamer.SignedInGamers.
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = mode;
            }
        }

        #region initialize
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            //determine the safe boundry for overscan..
            Viewport viewport = graphics.GraphicsDevice.Viewport;
            // The title-safe area is read here because the graphics device exists by Initialize.
            // Menus can then keep text inside the part of a TV screen that is visible.
            safeBounds = viewport.TitleSafeArea;
            // Covers the whole viewport from (0,0), so on the 853x480 back buffer it is 853 wide
            // and 480 high.
            fullScreen = new Rectangle(
                0, 0,  //top left corner
                graphics.GraphicsDevice.Viewport.Width,
                graphics.GraphicsDevice.Viewport.Height
            );

            // base.Initialize runs after the bounds are stored, so the components initialized from
            // it can already read safeBounds and fullScreen.
            base.Initialize();
        }

        /// <summary>
        /// Init function to prepare high score table.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="container"></param>
        void InitHighScoreTable(StorageDevice device, StorageContainer container)
        {
            //create null scores for file.
            HighScoreData newTable = new HighScoreData(10);

            // Seeds ten placeholder rows scoring 45, 40, … 0 in steps of 5, which keeps the table
            // in the descending order SaveHighScore needs.
            newTable.PlayerName[0] = "N/A";
            newTable.Score[0] = 45;
            newTable.PlayerName[1] = "N/A";
            newTable.Score[1] = 40;
            newTable.PlayerName[2] = "N/A";
            newTable.Score[2] = 35;
            newTable.PlayerName[3] = "N/A";
            newTable.Score[3] = 30;
            newTable.PlayerName[4] = "N/A";
            newTable.Score[4] = 25;
            newTable.PlayerName[5] = "N/A";
            newTable.Score[5] = 20;
            newTable.PlayerName[6] = "N/A";
            newTable.Score[6] = 15;
            newTable.PlayerName[7] = "N/A";
            newTable.Score[7] = 10;
            newTable.PlayerName[8] = "N/A";
            newTable.Score[8] = 5;
            newTable.PlayerName[9] = "N/A";
            newTable.Score[9] = 0;

            //then save out the file.
            SaveHighScores(newTable, device, container);

            // Clearing the flag here lets the pending save and load branches in Update proceed on
            // this frame or the next.
            ScoreInitRequested = false;
        }

        /// <summary>
        /// Load the high scores using Xml serialization
        /// </summary>
        /// <param name="device"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        HighScoreData LoadHighScores(StorageDevice device,StorageContainer container)
        {
            // setFileName sets HighScoresFilename for the current mode, so the existence check and
            // the read below use the same file.
            setFileName(device, container);
            // FileExists also reports false for an empty file, so an empty or unreadable score
            // file is replaced by the seeded table before it is read.
            if (!FileExists(container, HighScoresFilename))
            {
                InitHighScoreTable(device,container);
            }

            //setup path to high score file
            string filePath = Path.Combine(container.Path, HighScoresFilename);
            HighScoreData data;

            // Open the score file
            using (FileStream stream = File.Open(filePath, FileMode.Open,FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                // The XmlSerializer reads back the public fields PlayerName, Score and Count that
                // SaveHighScores wrote.
                data = (HighScoreData)serializer.Deserialize(stream);
                stream.Close();
            }
            // The flag is cleared as a side effect of any load, including the reloads done inside
            // the save and init branches of Update.
            ScoreLoadRequested = false;

            return data;
        }


        /// <summary>
        /// Save out the high scores
        /// </summary>
        /// <param name="data"></param>
        /// <param name="device"></param>
        /// <param name="container"></param>
        void SaveHighScores(HighScoreData data, StorageDevice device, StorageContainer container)
        {
            // setFileName runs again here because InitHighScoreTable can call this method
            // directly, and the path must come from the current mode.
            setFileName(device, container);
            string filePath = Path.Combine(container.Path, HighScoresFilename);

            // Open a file for writing
            using (FileStream stream = File.Open(filePath, FileMode.Create))
            {
                // FileMode.Create truncates an existing file, so each save writes the whole table
                // again.
                XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                serializer.Serialize(stream, data);
                stream.Close();
            }
        }

        /// <summary>
        /// Change the high score file.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="score"></param>
        /// <param name="device"></param>
        /// <param name="container"></param>
        void SaveHighScore(string name, int score, StorageDevice device, StorageContainer container)
        {
            // setFileName and the existence check here repeat what LoadHighScores does below, so
            // the seeded table exists before the insert.
            setFileName(device, container);
            if (!FileExists(container, HighScoresFilename))
            {
                InitHighScoreTable(device, container);
            }

            // The table is read from disk, so each call works on the result of the previous
            // insert.
            HighScoreData data = LoadHighScores(device,container);

            //find the position for this score.
            int position = -1;
            // The new score goes before the first row it strictly beats. With the seeded table, a
            // score of 33 gives position 3, the row holding 30. A score equal to an existing one
            // goes after it, and a score of 0 or less never enters.
            for (int i = 0; i < data.Count; i++)
            {
                if (score > data.Score[i])
                {
                    position = i;
                    break;
                }
            }

            //do we have a position?
            if (position > -1)
            {
                //then shift all following data back one.
                for (int i = data.Count - 1; i > position; i--)
                {
                    // Shifting goes from the end toward the insert position, so row 9 drops off.
                    // With position 3, rows 3 to 8 move down to rows 4 to 9.
                    data.PlayerName[i] = data.PlayerName[i - 1];
                    data.Score[i] = data.Score[i - 1];
                }

                //insert new high score entry.
                data.PlayerName[position] = name;
                // The file is rewritten only when the score placed in the table.
                // ScoreSaveRequested is cleared below in either case.
                data.Score[position] = score;

                //then save out.
                SaveHighScores(data, device, container);
            }

            // Update calls this once per player in a single frame, so the flag is cleared after
            // each call and the whole loop still finishes.
            ScoreSaveRequested = false;
        }


        /// <summary>
        /// Builds the default set, owned by playerName[0] with nothing unlocked, and writes it to
        /// the file chosen by SetSaveName.
        /// </summary>
        void InitAwards(StorageDevice device, StorageContainer container)
        {
            //create empty awards for file.
            _Awards = new AwardSet();
            // Passing false takes the default branches, so GameplayScreen.players is not read and
            // this works before any player exists.
            InitSomeAwards(false);

            //then save out the file.
            SaveAwards(_Awards, device, container);

            // Clearing this lets the pending award save and load branches in Update run.
            AwardsInitRequested = false;
        }

        /// <summary>
        /// Load the awards using Xml serialization
        /// </summary>
        /// <param name="device"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        AwardSet LoadAwards(StorageDevice device, StorageContainer container)
        {
            //determine filename
            SetSaveName();

            //first check to see if the file exists
            if (!FileExists(container, AwardsFilename))
            {
                // A missing or empty awards file is replaced by the default set before the read
                // below.
                InitAwards(device, container);
            }

            //setup path to award file
            string filePath = Path.Combine(container.Path, AwardsFilename);
            // The file read back here holds the tried and beat flags and the entries list written
            // by SaveAwards.
            AwardSet data;

            // Open the award file
            using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AwardSet));
                data = (AwardSet)serializer.Deserialize(stream);
                stream.Close();
            }
            // Any load clears this flag, including the reloads done by the init and save branches
            // of Update.
            AwardsLoadRequested = false;
            return data;
        }

        /// <summary>
        /// Writes the whole set with FileMode.Create, replacing any earlier contents of the
        /// per-player file.
        /// </summary>
        void SaveAwards(AwardSet data, StorageDevice device, StorageContainer container)
        {
            //determine filename
            SetSaveName();
            // SetSaveName above has already set AwardsFilename from playerName[0], so the path
            // belongs to the player in slot 0.
            string filePath = Path.Combine(container.Path, AwardsFilename);
            
            // Open a file for writing
            using (FileStream stream = File.Open(filePath, FileMode.Create))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AwardSet));
                serializer.Serialize(stream, data);
                stream.Close();
            }
        }
        
        /// <summary>
        /// The default name for slot 0 goes to "awards.lst". Any other name, such as a gamertag,
        /// goes to "awards_" + name + ".lst", so each signed-in profile keeps its own file.
        /// </summary>
        void SetSaveName()
        {
            if (playerName[0] == "Player1")
            {
                AwardsFilename = "awards.lst";
            }
            else
            {
                AwardsFilename = String.Format("awards_{0}.lst", playerName[0]);
            }
        }

        /// <summary>
        /// With setToPlayer true it copies the flags and unlocks from GameplayScreen.players[0], so
        /// at least one player must exist. With false it writes all-false defaults. Either way it
        /// replaces entries with a new twelve-item list.
        /// </summary>
        void InitSomeAwards(bool setToPlayer)
        {
            //the data owner is player 1
            _Awards.owner = playerName[0];

            //Logic Awards
            if (!setToPlayer)
            {
                // The defaults leave every mode untried and every part unbeaten, so Explorer and
                // Expert start locked.
                _Awards.tried_SinglePlayer = false;
                _Awards.tried_MultiplayerCoopChooseColors = false;
                _Awards.tried_MultiplayerCoopAllOpen = false;
                _Awards.tried_MultiplayerBattleEFT = false;
                _Awards.tried_MultiplayerBattleTeams = false;
                _Awards.beat_Solo = false;
                _Awards.beat_Coop = false;
                _Awards.beat_Battle = false;
            }
            else
            {
                // This copies from the slot 0 player only; other players' progress does not reach
                // the awards file.
                _Awards.tried_SinglePlayer = GameplayScreen.players[0].tried_SinglePlayer;
                _Awards.tried_MultiplayerCoopChooseColors = GameplayScreen.players[0].tried_MultiplayerCoopChooseColors; 
                _Awards.tried_MultiplayerCoopAllOpen = GameplayScreen.players[0].tried_MultiplayerCoopAllOpen; 
                _Awards.tried_MultiplayerBattleEFT = GameplayScreen.players[0].tried_MultiplayerBattleEFT; 
                _Awards.tried_MultiplayerBattleTeams = GameplayScreen.players[0].tried_MultiplayerBattleTeams; 
                _Awards.beat_Solo = GameplayScreen.players[0].beat_Solo; 
                _Awards.beat_Coop = GameplayScreen.players[0].beat_Coop; 
                _Awards.beat_Battle = GameplayScreen.players[0].beat_Battle; 
            }

            // The list is recreated on every call, so entries are never duplicated across repeated
            // saves.
            _Awards.entries = new List<AwardEntry>();

            //Define Awards
            AwardEntry entry = new AwardEntry();
            // This is entry 0. Its name here is for display; SetPlayerAwards and UnlockAchievement
            // use index 0, not this string.
            entry.name = "Gem Collector";
            entry.texture = @"Awards/award-gem";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_GemCollector;
            }
            
            // Description lines are padded with spaces to roughly the same width; AwardsScreen
            // receives them as stored.
            entry.value = 15;
            entry.descriptionLine1 = "Collect 50 gems.";
            entry.descriptionLine2 = "                ";
            entry.descriptionLine3 = "                ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "Gold";
            entry.texture = @"Awards/award-gold";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Gold;
            }
            entry.value = 15;
            entry.descriptionLine1 = "Collect 100 yellow";
            entry.descriptionLine2 = "charges.        ";
            entry.descriptionLine3 = "                ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "Saphire";
            entry.texture = @"Awards/award-saphire";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Saphire;
            }
            entry.value = 15;
            entry.descriptionLine1 = "Collect 100 blue";
            entry.descriptionLine2 = "charges.        ";
            entry.descriptionLine3 = "                ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "Ruby";
            entry.texture = @"Awards/award-ruby";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Ruby;
            }
            entry.value = 15;
            entry.descriptionLine1 = "Collect 100 red ";
            entry.descriptionLine2 = "charges.        ";
            entry.descriptionLine3 = "                ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "Jade";
            entry.texture = @"Awards/award-jade";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Jade;
            }
            entry.value = 15;
            entry.descriptionLine1 = "Collect 100 green";
            entry.descriptionLine2 = "charges.         ";
            entry.descriptionLine3 = "                 ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            // Entry 5. Its display name differs in case from the one in ResetAwards, but both
            // lists are linked only by position.
            entry.name = "Screw you!";
            entry.texture = @"Awards/award-screw";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_ScrewYou;
            }
            entry.value = 5;
            entry.descriptionLine1 = "First correct use of the";
            entry.descriptionLine2 = "'negative charge' powerup ";
            entry.descriptionLine3 = "on an opponent. ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "Expert";
            entry.texture = @"Awards/award-expert";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Expert;
            }
            // Entry 6, worth 50, the highest value in the table. Update unlocks it when beat_Solo,
            // beat_Coop and beat_Battle are all true.
            entry.value = 50;
            entry.descriptionLine1 = "Complete single player,  ";
            entry.descriptionLine2 = "one mode on coop and one ";
            entry.descriptionLine3 = "mode on battle.          ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "Solo";
            entry.texture = @"Awards/award-solo";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Solo;
            }
            entry.value = 20;
            entry.descriptionLine1 = "Complete all stages";
            entry.descriptionLine2 = "in single player   ";
            entry.descriptionLine3 = "mode.              ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "Switch - a - roo";
            entry.texture = @"Awards/award-switch";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_SwitchARoo;
            }
            entry.value = 5;
            entry.descriptionLine1 = "Collect a 'color swap'";
            entry.descriptionLine2 = "powerup.              ";
            entry.descriptionLine3 = "                      ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "TriAthelete";
            entry.texture = @"Awards/award-TriAthelete";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_TriAthelete;
            }
            entry.value = 25;
            entry.descriptionLine1 = "Win 3 games in a row.";
            entry.descriptionLine2 = "(multiplayer only)   ";
            entry.descriptionLine3 = "                     ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "Explorer";
            entry.texture = @"Awards/award-explorer";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Explorer;
            }
            entry.value = 10;
            entry.descriptionLine1 = "Try out every game mode";
            entry.descriptionLine2 = "to unlock this award.  ";
            entry.descriptionLine3 = "                       ";
            _Awards.entries.Add(entry);

            entry = new AwardEntry();
            entry.name = "HighRoller";
            entry.texture = @"Awards/award-highroller";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_HighRoller;
            }
            // Entry 11. Update unlocks it only when Score is above 10000, so 10001 qualifies and
            // 10000 does not.
            entry.value = 10;
            entry.descriptionLine1 = "Get 10000 points to";
            entry.descriptionLine2 = "unlock this award.";
            entry.descriptionLine3 = "                ";
            _Awards.entries.Add(entry);

        }

        //link the awards to this player -- copies the awards set into the players awards.
        void SetPlayerAwards()
        {
            //first load should load the players actual awards
            int idx = -1;
            // idx follows the position in GameplayScreen.players so it can be compared with
            // playerName at the same slot.
            foreach (Player p in GameplayScreen.players)
            {
                idx++;
                // Only a player whose slot name equals the saved owner gets the set. If no name
                // matches, nothing changes, for example after a sign-out reset the names.
                if (_Awards.owner == playerName[idx])
                {
                    //logic awards
                    p.tried_SinglePlayer = _Awards.tried_SinglePlayer;
                    p.tried_MultiplayerCoopChooseColors = _Awards.tried_MultiplayerCoopChooseColors; 
                    p.tried_MultiplayerCoopAllOpen = _Awards.tried_MultiplayerCoopAllOpen;
                    p.tried_MultiplayerBattleEFT = _Awards.tried_MultiplayerBattleEFT;
                    p.tried_MultiplayerBattleTeams = _Awards.tried_MultiplayerBattleTeams;
                    p.beat_Solo = _Awards.beat_Solo;
                    p.beat_Coop = _Awards.beat_Coop;
                    p.beat_Battle = _Awards.beat_Battle;

                    //award set to player
                    //                              Gem Collector
                    p.Achievement_GemCollector      = _Awards.entries[0].unLocked;
                    //                              Gold
                    p.Achievement_Gold              = _Awards.entries[1].unLocked;
                    //                              Saphire
                    p.Achievement_Saphire           = _Awards.entries[2].unLocked;
                    //                              Ruby
                    p.Achievement_Ruby              = _Awards.entries[3].unLocked;
                    //                              Jade
                    p.Achievement_Jade              = _Awards.entries[4].unLocked;
                    //                              Screw you!
                    p.Achievement_ScrewYou          = _Awards.entries[5].unLocked;
                    //                              Expert
                    p.Achievement_Expert            = _Awards.entries[6].unLocked;
                    //                              Solo
                    p.Achievement_Solo              = _Awards.entries[7].unLocked;
                    //                              Switch - a - roo
                    p.Achievement_SwitchARoo        = _Awards.entries[8].unLocked;
                    //                              TriAthelete
                    p.Achievement_TriAthelete       = _Awards.entries[9].unLocked;
                    //                              Explorer
                    p.Achievement_Explorer          = _Awards.entries[10].unLocked;
                    //                              HighRoller
                    p.Achievement_HighRoller        = _Awards.entries[11].unLocked;
                    // After the first match the loop stops, so if two slots share a name only the
                    // earlier one is updated.
                    break;
                }
            }
        }

        /// <summary>
        /// checks if the file has been written
        /// </summary>
        /// <param name="container"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        bool FileExists(StorageContainer container, string filename)
        {
            // Returns true only when the file opens for reading and holds at least one byte.
            bool exists = false;

            // Build the total filename
            string filePath = Path.Combine(container.Path, filename);
            try
            {
                //open in read mode if we are using remote storage
                using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The length is read while the stream is still open, before it is closed.
                    long size = stream.Length;

                    //close the stream
                    stream.Close();

                    // A zero-length file counts as missing, so callers will seed it again instead
                    // of deserializing an empty stream.
                    if (size == 0)
                    {
                        exists = false;
                    }
                    else
                    {
                        exists = true;
                    }
                }
            }
            //catch so we do not crash on access errors.
            catch
            {
                // Any exception, such as a missing file or an access error, is reported as false,
                // so callers seed a new file.
                exists = false;
            }

            return exists;
        }


        /// <summary>
        /// Sets CurrentGameMode from the multiplayer globals as a side effect, then picks
        /// HighScoresFilename for that mode. For example, Battle with Teams gives Battle_Teams and
        /// then "MPt.score".
        /// </summary>
        void setFileName(StorageDevice device, StorageContainer container)
        {

            //determine filename
            if (CurrentMultiplayerType == multiplayertype_None)
            {
                // Single player ignores the coop and battle sub-modes.
                CurrentGameMode = GameModes.Single_Player;
            }
            else
            {
                // A sub-mode value other than 0 or 1 matches no case here, and CurrentGameMode
                // keeps its previous value.
                switch (CurrentMultiplayerType)
                {
                    case multiplayertype_Coop:
                        switch (CurrentCoopType)
                        {
                            case multiplayermode_ChooseColors:
                                CurrentGameMode = GameModes.Coop_Choose_Colors;
                                break;
                            case multiplayermode_AllOpen:
                                CurrentGameMode = GameModes.Coop_All_Open;
                                break;
                        }
                        break;
                    case multiplayertype_Battle:
                        switch (CurrentBattleType)
                        {
                            case multiplayermode_EveryoneForThemself:
                                CurrentGameMode = GameModes.Battle_EveryoneForThemself;
                                break;
                            case multiplayermode_Teams:
                                CurrentGameMode = GameModes.Battle_Teams;
                                break;
                        }
                        break;
                }
            }

            // Each of the five modes has its own score file, so a table for one mode never mixes
            // with the others.
            switch (CurrentGameMode)
            {
                //single player game modes
                case GameModes.Single_Player:
                    HighScoresFilename = "SP.score";
                    break;

                //coop game modes
                case GameModes.Coop_Choose_Colors:
                    HighScoresFilename = "MPcc.score";
                    break;
                case GameModes.Coop_All_Open:
                    HighScoresFilename = "MPao.score";
                    break;

                //multiplayer battle modes
                case GameModes.Battle_EveryoneForThemself:
                    HighScoresFilename = "MPeft.score";
                    break;
                case GameModes.Battle_Teams:
                    HighScoresFilename = "MPt.score";
                    break;
            }
        }

        /// <summary>
        /// The collection indexer gives null when no gamer is signed in on that controller, and
        /// that case returns false.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            SignedInGamer gamer = SignedInGamer.SignedInGamers[player];
            if (gamer == null)
            {
                return false;
            }

            return gamer.Privileges.AllowPurchaseContent;
        }
        
        /// <summary>
        /// Signing in is enough to count as able to save; no privilege is checked beyond that.
        /// </summary>
        public static bool CanPlayerSave(PlayerIndex player)
        {
            SignedInGamer gamer = SignedInGamer.SignedInGamers[player];
            if (gamer == null)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region text input
        //text input test
        public static bool gotText = false;
        /// <summary>
        /// Holds the slot for the prompt that is open, so GetText knows which name to replace; -1
        /// until a prompt has been started.
        /// </summary>
        int pIDX = -1;
        /// <summary>
        /// Passed as the async state to the keyboard prompt.
        /// </summary>
        private object stateObj;
        /// <summary>
        /// Opens the system keyboard prompt for slot 0's controller, filled with the current name
        /// of the chosen slot. GetText receives the result asynchronously.
        /// </summary>
        private void RequestText(int playerIDX)
        {
            gotText = false;
            pIDX = playerIDX;

            //setup our prompts and messages.
            string title = "You got a highscore!";
            string description = "Please enter your name:";
            // The slot's current name, either a gamertag or "PlayerN", is the default text so the
            // player can keep it.
            string defaultText = playerName[playerIDX];
            stateObj = "GetText for Input Players";
            // Start the keyboard prompt.
            Guide.BeginShowKeyboardInput(controllingPlayer[0],
                title, description, defaultText,
                new AsyncCallback(GetText), stateObj);
        }


        /// <summary>
        /// Ends the prompt started by RequestText and stores the typed text in the slot saved in
        /// pIDX.
        /// </summary>
        void GetText(IAsyncResult result)
        {
            string resultText = Guide.EndShowKeyboardInput(result);
            playerName[pIDX] = resultText;
            // gotText is the signal that the name is available; RequestText reset it to false
            // before the prompt opened.
            gotText = true;
        }
        #endregion

        //utility functions

        public static void UnlockAchievement(int idx)
        {
            // An index beyond the twelve awards registered in ResetAwards is ignored.
            if (idx < awards.Awards.Count)
            {
                awards.UnlockAward(awards.Awards[idx]);

                //check for saving awards.
                if (CanPlayerSave(controllingPlayer[0]))
                {
                    // The actual write happens in a later Update, which rebuilds the set from
                    // players[0] and saves it to slot 0's file.
                    AwardsSaveRequested = true;
                }
            }
        }
        #region Update
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Startup order: once the graphics device exists, the startup note and splash screens
            // are each added once. When both report done, the background and main menu are added
            // once.
            if (splashDone && saveNoteDone)
            {
                if (mainMenuShown == false)
                {
                    // Pauses the game thread for half a second one time, just before the main menu
                    // is built.
                    System.Threading.Thread.Sleep(500);

                    // Sign-in handlers are attached only here, so sign-in and sign-out events
                    // raised before the main menu appears are not handled by this class.
                    SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(this.SignedInGamer_SignedIn);
                    SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(this.SignedInGamer_SignedOut);

                    mainMenuShown = true;
                    // The background is added before the main menu, so the menu is added after it
                    // on the same screen manager.
                    BackgroundScreen backgroundScreen = new BackgroundScreen("MenuGraphics/background");
                    screenManager.AddScreen(backgroundScreen, controllingPlayer[0]);
                    MainMenuScreen s = new MainMenuScreen();
                    screenManager.AddScreen(s, controllingPlayer[0]);
                }
            }
            else
            {
                //hide the main menu until these screens are done.
                if (GraphicsDevice != null)
                {
                    //show save not
                    if (saveNoteShown == false)
                    {
                        // The flag is set before the screen is added, so later frames skip this
                        // block while the screen is still running.
                        saveNoteShown = true;

                        StartupScreen s = new StartupScreen();
                        screenManager.AddScreen(s, controllingPlayer[0]);
                    }

                    //show game splash screen
                    if (splashShown == false)
                    {
                        splashShown = true;
                        // The splash screen gets 3 as its first argument and the splash texture
                        // asset.
                        SplashScreen splash = new SplashScreen(3f, "MenuGraphics/SplashScreen");
                        screenManager.AddScreen(splash, controllingPlayer[0]);
                    }
                }
            }

            //update scale -- gooey wants any gui items to scale based on this value.
            scale = graphics.GraphicsDevice.Viewport.Height / 480; //this scale is for 480P.

            // Applies the selected bloom preset and makes bloom visible only on the frame the
            // index changes.
            if (bloomSettingsIndex != previousBloomSettingsIndex)
            {
                bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                bloom.Visible = true;
                previousBloomSettingsIndex = bloomSettingsIndex;
            }

            // Each branch below opens the "TheCollector" container, uses it and disposes it within
            // the same frame.
            StorageContainer container;

            //Init the high scores file.
            if (ScoreInitRequested)
            {
                // If storage is open but the device is not connected, the flag stays set. The save
                // and load branches below keep waiting because they require ScoreInitRequested to
                // be false.
                if (storageOpen)
                {
                    if (deviceManager.Device.IsConnected)
                    {
                        // Every storage branch opens a container named "TheCollector" on the
                        // current device.
                        container = deviceManager.Device.OpenContainer("TheCollector");
                        InitHighScoreTable(deviceManager.Device, container);
                        // InitHighScoreTable cleared ScoreInitRequested, and this load also clears
                        // ScoreLoadRequested.
                        _highScoreData = LoadHighScores(deviceManager.Device, container);
                        container.Dispose();
                    }
                }
                else
                {
                    // With storage closed the request is dropped.
                    if (ScoreInitRequested)
                    {
                        ScoreInitRequested = false;
                    }
                }
            }

            //Highscore save request.
            if (ScoreSaveRequested)
            {
                // A save waits until any pending table init has finished.
                if (storageOpen && ScoreInitRequested == false)
                {
                    if (deviceManager.Device.IsConnected)
                    {
                        container = deviceManager.Device.OpenContainer("TheCollector");

                        // scores and names record this game's results in player order for the
                        // results screen, separate from the stored table.
                        int idx = -1;
                        List<int> scores = new List<int>();
                        List<string> names = new List<string>();
                        foreach (Player p in GameplayScreen.players)
                        {
                            idx++;
                            scores.Add(p.Score);
                            names.Add(playerName[idx]);

                            // Each player is inserted in turn, so with two players the second
                            // insert sees the table after the first. The reload after each insert
                            // keeps _highScoreData current.
                            SaveHighScore(playerName[idx], p.Score, deviceManager.Device, container);
                            _highScoreData = LoadHighScores(deviceManager.Device, container);
                        }
                        container.Dispose();

                        // false is passed with this game's scores and names; the load branch below
                        // passes true with null lists.
                        screenManager.AddScreen(new HiScoreMenuScreen(_highScoreData, false, scores, names), controllingPlayer[0]);
                    }
                }
                else
                {
                    // While storage is open the request waits for the init to finish or the device
                    // to reconnect; it is dropped only when storage is closed.
                    if (!storageOpen)
                    {
                        ScoreSaveRequested = false;
                    }
                }
            }

            //High score load request.
            if (ScoreLoadRequested)
            {
                // A load also waits for any pending init, so it never reads a file that is about
                // to be replaced.
                if (storageOpen && ScoreInitRequested == false)
                {
                    if (deviceManager.Device.IsConnected)
                    {
                        container = deviceManager.Device.OpenContainer("TheCollector");
                        _highScoreData = LoadHighScores(deviceManager.Device, container);
                        
                        container.Dispose();
                        
                        // LoadHighScores has already cleared ScoreLoadRequested, so this screen is
                        // added once per request.
                        screenManager.AddScreen(new HiScoreMenuScreen(_highScoreData, true,null,null), controllingPlayer[0]);
                    }
                }
                else
                {
                    if (!storageOpen)
                    {
                        ScoreLoadRequested = false;
                    }
                }
            }
            
            //init the award stickers file
            if (AwardsInitRequested)
            {
                // Same pattern as the score init: the flag waits while the device is disconnected
                // and is dropped when storage is closed.
                if (storageOpen)
                {
                    if (deviceManager.Device.IsConnected)
                    {
                        container = deviceManager.Device.OpenContainer("TheCollector");
                        // InitAwards clears AwardsInitRequested, and the load that follows clears
                        // AwardsLoadRequested.
                        InitAwards(deviceManager.Device, container);
                        _Awards = LoadAwards(deviceManager.Device, container);
                        container.Dispose();
                    }
                }
                else
                {
                    if (AwardsInitRequested)
                    {
                        AwardsInitRequested = false;
                    }
                }
            }
            
            //save the award stickers
            if (AwardsSaveRequested)
            {
                // Saving waits for any pending award init. The connection check is the only guard
                // before InitSomeAwards(true) reads players[0].
                if (storageOpen && AwardsInitRequested == false)
                {
                    //only save if we have players.
                    if (deviceManager.Device.IsConnected)
                        {
                        container = deviceManager.Device.OpenContainer("TheCollector");
                        // Rebuilds the set from players[0]'s current state before writing, so
                        // unlocks made this frame are saved.
                        InitSomeAwards(true);
                        SaveAwards(_Awards, deviceManager.Device, container);
                        // The reload also clears AwardsLoadRequested as a side effect.
                        _Awards = LoadAwards(deviceManager.Device, container);
                        container.Dispose();
                        AwardsSaveRequested = false;
                    }
                }
                else
                {
                    if (!storageOpen)
                    {
                        AwardsSaveRequested = false;
                    }
                }
            }

            //load the award stickers and display menu
            if (AwardsLoadRequested)
            {
                // LoadAwards clears the flag when it finishes. While the device is disconnected
                // the flag stays set, which also holds back UpdatePlayerAwards.
                if (storageOpen && AwardsInitRequested == false)
                {
                    if (deviceManager.Device.IsConnected)
                    {
                        //get awards file
                        container = deviceManager.Device.OpenContainer("TheCollector");
                        _Awards = LoadAwards(deviceManager.Device, container);
                        container.Dispose();

                        // A load started by sign-in leaves ShowAwardsScreen false, so it only
                        // refreshes _Awards without opening a screen.
                        if (ShowAwardsScreen == true)
                        {
                            ShowAwardsScreen = false;
                            screenManager.AddScreen(new AwardsScreen(_Awards), controllingPlayer[0]);
                        }
                    }
                }
                else
                {
                    if (!storageOpen)
                    {
                        AwardsLoadRequested = false;
                    }
                }
            }

            //check if we should attempt to update the player awards.
            if (UpdatePlayerAwards == true && !AwardsLoadRequested && GameplayScreen.players.Count > 0)
            {
                // The copy runs only once the file has been read and players exist, then the flag
                // is cleared so it runs once per request.
                SetPlayerAwards();
                UpdatePlayerAwards = false;
            }

            //check for awards
            int pNum = -1;
            // Award checks are skipped in trial mode and when there are no players.
            if (GameplayScreen.players.Count > 0 && !Guide.IsTrialMode)
            {
                foreach (Player p in GameplayScreen.players)
                {
                    // pNum follows the list position so only the first player, pNum 0, triggers
                    // UnlockAchievement and award saving for the profile. Other players just get
                    // their flags set.
                    pNum++;

                    //fill awards when found.
                    if (p.Achievement_GemCollector == false && p.Gem_Count >= 50)
                    {
                        // The flag is set first, so this check passes only once per player even
                        // though Update runs every frame.
                        p.Achievement_GemCollector = true;

                        //unlock for player 0 only
                        if (pNum == 0)
                        {
                            UnlockAchievement(0);
                        }
                    }

                    // The gold, sapphire, ruby and jade awards each need 100 of one colour;
                    // indices 1 to 4 match ResetAwards.
                    if (p.Achievement_Gold == false && p.Yellow_Count >= 100)
                    {
                        p.Achievement_Gold = true;

                        //unlock for player 0 only
                        if (pNum == 0)
                        {
                            UnlockAchievement(1);
                        }
                    }

                    if (p.Achievement_Saphire == false && p.Blue_Count >= 100)
                    {
                        p.Achievement_Saphire = true;

                        //unlock for player 0 only
                        if (pNum == 0)
                        {
                            UnlockAchievement(2);
                        }
                    }

                    if (p.Achievement_Ruby == false && p.Red_Count >= 100)
                    {
                        p.Achievement_Ruby = true;

                        //unlock for player 0 only
                        if (pNum == 0)
                        {
                            UnlockAchievement(3);
                        }
                    }

                    if (p.Achievement_Jade == false && p.Green_Count >= 100)
                    {
                        p.Achievement_Jade = true;

                        //unlock for player 0 only
                        if (pNum == 0)
                        {
                            UnlockAchievement(4);
                        }
                    }

                    //check for the explorer award -- player has tried all game modes
                    if (p.Achievement_Explorer == false)
                    {
                        // Explorer unlocks once all five tried flags are true. Until then, each
                        // frame of unpaused play marks the current mode as tried.
                        if (p.tried_SinglePlayer == true && 
                            p.tried_MultiplayerCoopChooseColors == true && 
                            p.tried_MultiplayerCoopAllOpen == true && 
                            p.tried_MultiplayerBattleEFT == true && 
                            p.tried_MultiplayerBattleTeams == true)
                        {
                            p.Achievement_Explorer = true;

                            //unlock for player 0 only
                            if (pNum == 0)
                            {
                                UnlockAchievement(10);
                            }
                        }
                        else
                        {
                            //check award logic.
                            if (GamePaused == false)
                            {
                                //check single player
                                if (CurrentMultiplayerType == multiplayertype_None)
                                {
                                    // Only the first time a mode is tried does the award save get
                                    // requested, because the tried flag is already true on later
                                    // frames.
                                    if (p.tried_SinglePlayer == false)
                                    {
                                        p.tried_SinglePlayer = true;

                                        //enable player award saving
                                        if (CanPlayerSave(controllingPlayer[0]))
                                        {
                                            // The save request depends on slot 0's controller
                                            // being signed in, whichever player's flag just
                                            // changed.
                                            AwardsSaveRequested = true;
                                        }
                                    }
                                }

                                if (CurrentMultiplayerType == multiplayertype_Coop)
                                {
                                    //check coop choose colors
                                    if (CurrentCoopType == multiplayermode_ChooseColors)
                                    {
                                        if (p.tried_MultiplayerCoopChooseColors == false)
                                        {
                                            p.tried_MultiplayerCoopChooseColors = true;

                                            //enable player award saving
                                            if (CanPlayerSave(controllingPlayer[0]))
                                            {
                                                AwardsSaveRequested = true;
                                            }
                                        }
                                    }

                                    //check coop all open
                                    if (CurrentCoopType == multiplayermode_AllOpen)
                                    {
                                        if (p.tried_MultiplayerCoopAllOpen == false)
                                        {
                                            p.tried_MultiplayerCoopAllOpen = true;

                                            //enable player award saving
                                            if (CanPlayerSave(controllingPlayer[0]))
                                            {
                                                AwardsSaveRequested = true;
                                            }
                                        }
                                    }
                                }

                                if (CurrentMultiplayerType == multiplayertype_Battle)
                                {
                                    //check battle everyone for themself
                                    if (CurrentBattleType == multiplayermode_EveryoneForThemself)
                                    {
                                        if (p.tried_MultiplayerBattleEFT == false)
                                        {
                                            p.tried_MultiplayerBattleEFT = true;

                                            //enable player award saving
                                            if (CanPlayerSave(controllingPlayer[0]))
                                            {
                                                AwardsSaveRequested = true;
                                            }
                                        }
                                    }

                                    //check battle teams
                                    if (CurrentBattleType == multiplayermode_Teams)
                                    {
                                        if (p.tried_MultiplayerBattleTeams == false)
                                        {
                                            p.tried_MultiplayerBattleTeams = true;

                                            //enable player award saving
                                            if (CanPlayerSave(controllingPlayer[0]))
                                            {
                                                AwardsSaveRequested = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //determine if they have beaten each part of the game now
                    if (p.Achievement_Expert == false && p.beat_Solo && p.beat_Coop && p.beat_Battle)
                    {
                        // Expert needs all three beat flags. Those flags are set elsewhere or
                        // restored from the awards file by SetPlayerAwards.
                        p.Achievement_Expert = true;

                        //unlock for player 0 only
                        if (pNum == 0)
                        {
                            UnlockAchievement(6);
                        }
                    }

                    //check for triathlete award
                    if (p.Achievement_TriAthelete == false && p.Win_In_A_Row_Count > 2)
                    {
                        // Win_In_A_Row_Count must be above 2, so three wins in a row is the
                        // minimum.
                        p.Achievement_TriAthelete = true;

                        //unlock for player 0 only
                        if (pNum == 0)
                        {
                            UnlockAchievement(9);
                        }
                    }


                    //check for high roller award
                    if (p.Achievement_HighRoller == false && p.Score > 10000)
                    {
                        // Score must be strictly above 10000.
                        p.Achievement_HighRoller = true;

                        //unlock for player 0 only
                        if (pNum == 0)
                        {
                            UnlockAchievement(11);
                        }
                    }
                }

            }

            //check for music
            if (MusicReady && !MusicPlaying)
            {
                // MediaPlayer.Resume is called only on the frame where music becomes ready while
                // not marked playing.
                MediaPlayer.Resume();
                MusicPlaying = true;
            }

            // base.Update runs last, so components and screens see the requests and screens added
            // above on the same frame.
            base.Update(gameTime);
        }
        #endregion

        #region Draw
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Drawing is left entirely to the registered components: the screen manager, bloom and
            // awards.
            base.Draw(gameTime);
        }
        #endregion

        /// <summary>
        /// Shared controller state kept at class level so any screen can read or set it.
        /// </summary>
        public static bool disconnectDetected = false;
        /// <summary>
        /// Each of these arrays has four entries, one per controller slot, matching
        /// controllingPlayer.
        /// </summary>
        public static float[] Controller_LeftAmt = new float[4];
        public static float[] Controller_RightAmt = new float[4];
        public static float[] Controller_Counter = new float[4];
        public static bool rumbleON = true;

        public static float textscale = 1.6664063f;
    }
}
