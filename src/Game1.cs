/*
 * Runs a lights-out puzzle game as one state machine on the XNA framework. Update and Draw each
 * switch on gameState and call one update or draw method per screen. setNextState runs that
 * screen's init method before it stores the new state. Standard mode loads fixed boards from the
 * Levels tables at 5, 6 or 7 cells a side, while time attack fills random boards until a Solver
 * reports one solvable. checkKeys must run once per frame before any isKeyPressed call, because
 * press and repeat detection compares prevState with curState. Progress, best scores and volumes
 * live in per-difficulty arrays that LoadData and SaveData move to and from an XML file in a
 * storage container, except in trial mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace LightsOff
{
    /// <summary>
    /// Holds every piece of game state in fields that the screens share; methods pass almost
    /// nothing to each other and read or write these fields instead.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Bounds every level index: the saved arrays are sized by it, level selection and Next
        /// Level wrap at it, and the Levels tables are read with indices up to NUM_LEVELS - 1.
        /// </summary>
        public const int NUM_LEVELS = 250;

        /// <summary>
        /// Set by updateSplash to the first pad that pressed something. checkKeys reads only this
        /// pad from then on, and the purchase checks use the gamer signed in on it.
        /// </summary>
        private PlayerIndex controllingPlayer;
        private GamerServicesComponent services;
        /// <summary>
        /// Supplies the storage device that LoadData and SaveData open. updateSplash leaves the
        /// splash screen once its Device becomes non-null.
        /// </summary>
        StorageDeviceManager manager;

        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;
        /// <summary>
        /// The XACT category whose volume setSoundVolume changes, so it scales every cue played
        /// from soundBank.
        /// </summary>
        AudioCategory soundCategory;

        Song menuMusic;
        Song standardMusic;
        Song attackModeMusic;
        /// <summary>
        /// True while the menu song is the one playing. It lets menu screens skip restarting it on
        /// each transition, and every method that starts another song clears it.
        /// </summary>
        bool menuMusicPlaying;

        /// <summary>
        /// Caption state for drawTrackName: whether to draw it, where it is now, which song it
        /// names and how many frames it has been drawn.
        /// </summary>
        bool displayTrack;
        Vector2 trackPosition;
        Song currentTrack;
        int trackDisplayTime;

        /// <summary>
        /// Volumes in the 0 to 100 range, changed in steps of 5 by the options and pause menus and
        /// scaled by setMusicVolume and setSoundVolume.
        /// </summary>
        int soundVolume;
        int musicVolume;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        SpriteFont font;

        /// <summary>
        /// Pad snapshots for the previous and the current frame; checkKeys shifts them and
        /// isKeyPressed compares them.
        /// </summary>
        GamePadState prevState;
        GamePadState curState;

        /// <summary>
        /// Cached from the viewport's TitleSafeArea in Initialize; all layout is placed relative to
        /// these values.
        /// </summary>
        int screenX;
        int screenY;
        int screenWidth;
        int screenHeight;
        int halfScreenWidth;
        int halfScreenHeight;

        /// <summary>
        /// Middle of the TitleSafeArea; menus, the pause frame and the level list are centred on
        /// it.
        /// </summary>
        Vector2 centerScreen;

        /// <summary>
        /// Textures loaded once in LoadContent; the tile size of the board is taken from lightOn
        /// for every tile.
        /// </summary>
        Texture2D upsellBackground;
        Texture2D menuBackground;
        Texture2D lightOn;
        Texture2D lightOff;
        Texture2D selector;
        Texture2D pauseframe;
        Texture2D buttonA;
        Texture2D buttonB;
        Texture2D buttonX;
        Texture2D buttonY;
        Texture2D leftThumbstick;

        /// <summary>
        /// The screen currently updated and drawn. Change it through setNextState so that the
        /// matching init method runs.
        /// </summary>
        GameState gameState;

        /// <summary>
        /// One Menu per Menus value. Each keeps its own curMenuItem, so going back to a menu leaves
        /// its cursor where it was.
        /// </summary>
        Menu[] menus;
        /// <summary>
        /// Index of the menu whose curMenuItem the update methods read when A is pressed; the init
        /// methods set it.
        /// </summary>
        int curMenu;

        /// <summary>
        /// Set just before entering a game state when the board must be rebuilt. initStandardGame
        /// and initTimeAttackGame clear it, so resuming from pause, which re-enters the same state,
        /// keeps the board.
        /// </summary>
        bool newGame;

        /// <summary>
        /// The board, indexed [x, y], where true means lit. loadLevel and loadRandomLevel replace
        /// it with a new array sized for the difficulty.
        /// </summary>
        bool[,] lightsOn;
        /// <summary>
        /// Copy of the random time attack board as first generated; resetRandomLevel copies it back
        /// into lightsOn.
        /// </summary>
        bool[,] originalLevel;
        /// <summary>
        /// Cursor column and row on the board; handleGameInput wraps them within the board's size.
        /// </summary>
        int cursorX;
        int cursorY;
        /// <summary>
        /// Index of the standard level being played or highlighted; it indexes the second dimension
        /// of the Levels tables and the saved arrays.
        /// </summary>
        int currentLevel;
        /// <summary>
        /// Chosen on the difficulty screen. Cast to int, it picks the board size, the level table
        /// and the row of each saved array.
        /// </summary>
        Difficulty difficulty;
        /// <summary>
        /// Decides which game the pause, resume and overlay screens return to or draw behind.
        /// </summary>
        GameMode gameMode;
        /// <summary>
        /// Move counter shown on screen; undo lowers it, and timeBonus compares it with the
        /// solver's minimum.
        /// </summary>
        int moves;
        /// <summary>
        /// Cells flipped so far, in order. Undo pops the last one and flips it again, which
        /// restores the board because a cross flip is its own inverse.
        /// </summary>
        List<Point> moveList;
        /// <summary>
        /// Real time when the current time attack run started; callers set it before entering the
        /// time attack state, because the init method gets no GameTime.
        /// </summary>
        TimeSpan gameStartTime;
        /// <summary>
        /// Seconds earned by solving boards, less 10 for each skip; added to the five minute base.
        /// </summary>
        TimeSpan totalTimeBonus;
        /// <summary>
        /// Recomputed every time attack frame from gameStartTime and totalTimeBonus; the run ends
        /// when it reaches zero.
        /// </summary>
        TimeSpan timeRemaining;
        /// <summary>
        /// Boards solved in the current time attack run. It is the run's score and also drives
        /// baseTime.
        /// </summary>
        int levelsCompleted;

        /// <summary>
        /// Solver for the current random board; timeBonus asks it for the minimum number of moves.
        /// </summary>
        Solver attackSolver;

        /// <summary>
        /// The current random board's minimum number of moves, cached by loadRandomLevel for the
        /// time attack display.
        /// </summary>
        int timeAttackMinMoves;

        /// <summary>
        /// Per-input timing for auto-repeat: pressStartTime is the last time the input fired and
        /// buttonRepeat marks that the repeat phase began. Both use the 25 slots assigned in
        /// isKeyPressed.
        /// </summary>
        long[] pressStartTime;
        bool[] buttonRepeat;

        // Save the level completion status per difficulty level
        bool[,] levelCompleted;

        // Save best score per level: n x NUM_LEVELS
        int[,] bestNumberOfMoves;

        // Save best score for time attack mode
        long[] bestTimeAttackScore;

        /// <summary>
        /// True after each splash screen, so the next main menu loads the save file once and then
        /// clears it.
        /// </summary>
        bool firstLoad;

        /// <summary>
        /// Registers the gamer services and storage device components so that they update with the
        /// game, then subscribes to the storage manager's events.
        /// </summary>
        public Game1()
            : base()
        {
            // Has to be created in the constructor so that Initialize can set and apply the back
            // buffer size.
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Gamer services are needed for Guide and SignedInGamers, which the trial and purchase
            // checks use.
            services = new GamerServicesComponent(this);
            Components.Add(services);

            manager = new StorageDeviceManager(this);
            Components.Add(manager);

            // manager event handler
            manager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(deviceSelectorCancelled);
            // Only the prompt-closed event changes anything; the other three handlers do nothing.
            manager.DeviceSelected += new EventHandler(deviceSelected);
            manager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(deviceDisconnected);
            manager.DevicePromptClosed += new EventHandler<StorageDevicePromptEventArgs>(devicePromptClosed);
        }

        /// <summary>
        /// Empty handlers for cancel, select and disconnect. Selecting a device is picked up in
        /// updateSplash by polling manager.Device instead.
        /// </summary>
        public void deviceSelectorCancelled(Object sender, EventArgs e) { }
        public void deviceSelected(Object sender, EventArgs e) { }
        public void deviceDisconnected(Object sender, EventArgs e) { }
        /// <summary>
        /// When the storage prompt closes without asking for a device, the game goes back to the
        /// splash screen, which stops music and sets firstLoad again.
        /// </summary>
        public void devicePromptClosed(Object sender, StorageDevicePromptEventArgs e) 
        {
            if (!e.PromptForDevice)
            {
                setNextState(GameState.GAMESTATE_SPLASH);
            }
        }

        /// <summary>
        /// Runs before LoadContent, which base.Initialize calls. The back buffer size is applied
        /// first because the TitleSafeArea read next depends on it.
        /// </summary>
        protected override void Initialize()
        {
            firstLoad = true;

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            // Without this call the viewport would still have its old size when the TitleSafeArea
            // is read below.
            graphics.ApplyChanges();

            // Integer halves are taken next; for example a width of 1152 gives halfScreenWidth
            // 576, and with X at 64 the centre X is 640.
            screenX = GraphicsDevice.Viewport.TitleSafeArea.X;
            screenY = GraphicsDevice.Viewport.TitleSafeArea.Y;
            screenWidth = GraphicsDevice.Viewport.TitleSafeArea.Width;
            screenHeight = GraphicsDevice.Viewport.TitleSafeArea.Height;
            halfScreenWidth = screenWidth / 2;
            halfScreenHeight = screenHeight / 2;

            centerScreen = new Vector2(screenX + halfScreenWidth, screenY + halfScreenHeight);

            // Default volumes used until LoadData replaces them from a save file.
            soundVolume = 50;
            musicVolume = 50;
            menuMusicPlaying = false;

            // 25 slots, matching arrayLocation values 0 to 24 in isKeyPressed.
            pressStartTime = new long[25];
            buttonRepeat = new bool[25];
            // Placeholder board until loadLevel or loadRandomLevel replaces it with one of the
            // right size.
            lightsOn = new bool[6, 6];
            currentLevel = 0;

            // Rows 0, 1 and 2 hold easy, normal and hard, matching the order LoadData and SaveData
            // use. A bestNumberOfMoves value of 0 means no recorded solve.
            levelCompleted = new bool[3, NUM_LEVELS];
            bestNumberOfMoves = new int[3, NUM_LEVELS];
            // One time attack high score per difficulty, compared with levelsCompleted when a run
            // ends.
            bestTimeAttackScore = new long[3];
            
            // Calls LoadContent, so the menus and audio exist before the first Update.
            base.Initialize();
        }
        
        /// <summary>
        /// Loads audio from XACT project files by path, and songs, the font and textures through
        /// the content manager. It then builds every menu and starts on the splash screen.
        /// </summary>
        protected override void LoadContent()
        {
            // The single SpriteBatch that Draw begins and ends once per frame.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            audioEngine = new AudioEngine("Content\\audio\\LightsOutAudio.xgs");
            waveBank = new WaveBank(audioEngine, "Content\\audio\\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content\\audio\\Sound Bank.xsb");
            soundCategory = audioEngine.GetCategory("Default");
            // soundCategory must be set on the line before; this applies the default volume before
            // any save is loaded.
            setSoundVolume(soundVolume);
            // Songs are loaded once; drawTrackName later tells them apart by comparing these
            // references.
            menuMusic = Content.Load<Song>("audio\\TeaRoots");
            standardMusic = Content.Load<Song>("audio\\OneSlyMove");
            attackModeMusic = Content.Load<Song>("audio\\KickShock");

            font = Content.Load<SpriteFont>("Fonts\\Kootenay");

            lightOn = Content.Load<Texture2D>("gfx\\lightson");
            lightOff = Content.Load<Texture2D>("gfx\\lightsoff");
            selector = Content.Load<Texture2D>("gfx\\selector");
            pauseframe = Content.Load<Texture2D>("gfx\\pauseframe");

            menuBackground = Content.Load<Texture2D>("gfx\\lightsoffmenu");
            upsellBackground = Content.Load<Texture2D>("gfx\\lightsoffupsell");

            buttonA = Content.Load<Texture2D>("gfx\\xboxControllerButtonA");
            buttonB = Content.Load<Texture2D>("gfx\\xboxControllerButtonB");
            buttonX = Content.Load<Texture2D>("gfx\\xboxControllerButtonX");
            buttonY = Content.Load<Texture2D>("gfx\\xboxControllerButtonY");
            leftThumbstick = Content.Load<Texture2D>("gfx\\xboxControllerLeftThumbstick");

            // The menu array is sized by NUM_MENUS. Each items array is sized by its own enum's
            // NUM_ITEMS and filled by enum value, so drawMenu shows items in enum order, not in
            // the order of these lines.
            menus = new Menu[(int)Menus.NUM_MENUS];

            menus[(int)Menus.MENU_MAIN] = new Menu();
            menus[(int)Menus.MENU_MAIN].items = new MenuItem[(int)MainMenuItems.NUM_ITEMS];
            menus[(int)Menus.MENU_MAIN].items[(int)MainMenuItems.MAINMENU_STANDARD] = new MenuItem("Standard Game");
            menus[(int)Menus.MENU_MAIN].items[(int)MainMenuItems.MAINMENU_TIMEATTACK] = new MenuItem("Time Attack Mode");
            menus[(int)Menus.MENU_MAIN].items[(int)MainMenuItems.MAINMENU_OPTIONS] = new MenuItem("Options");
            menus[(int)Menus.MENU_MAIN].items[(int)MainMenuItems.MAINMENU_HELP] = new MenuItem("Help");
            menus[(int)Menus.MENU_MAIN].items[(int)MainMenuItems.MAINMENU_EXIT] = new MenuItem("Exit");

            menus[(int)Menus.MENU_OPTIONS] = new Menu();
            menus[(int)Menus.MENU_OPTIONS].items = new MenuItem[(int)OptionsMenuItems.NUM_ITEMS];
            // These two labels are placeholders: drawOptions rewrites them every frame with the
            // current values.
            menus[(int)Menus.MENU_OPTIONS].items[(int)OptionsMenuItems.OPTIONSMENU_SOUNDVOLUME] = new MenuItem("Sound Volume:");
            menus[(int)Menus.MENU_OPTIONS].items[(int)OptionsMenuItems.OPTIONSMENU_MUSICVOLUME] = new MenuItem("Music Volume:");

            menus[(int)Menus.MENU_HELP] = new Menu();
            menus[(int)Menus.MENU_HELP].items = new MenuItem[(int)HelpMenuItems.NUM_ITEMS];
            menus[(int)Menus.MENU_HELP].items[(int)HelpMenuItems.HELPMENU_NORMAL] = new MenuItem("Standard");
            menus[(int)Menus.MENU_HELP].items[(int)HelpMenuItems.HELPMENU_TIMEATTACK] = new MenuItem("Time Attack");

            menus[(int)Menus.MENU_DIFFICULTYSELECT] = new Menu();
            menus[(int)Menus.MENU_DIFFICULTYSELECT].items = new MenuItem[(int)DifficultySelectMenuItems.NUM_ITEMS];
            menus[(int)Menus.MENU_DIFFICULTYSELECT].items[(int)DifficultySelectMenuItems.DIFFICULTYSELECTMENU_EASY] = new MenuItem("Easy");
            menus[(int)Menus.MENU_DIFFICULTYSELECT].items[(int)DifficultySelectMenuItems.DIFFICULTYSELECTMENU_NORMAL] = new MenuItem("Normal");
            menus[(int)Menus.MENU_DIFFICULTYSELECT].items[(int)DifficultySelectMenuItems.DIFFICULTYSELECTMENU_HARD] = new MenuItem("Hard");
            
            menus[(int)Menus.MENU_POSTGAMESCREEN] = new Menu();
            menus[(int)Menus.MENU_POSTGAMESCREEN].items = new MenuItem[(int)PostGameScreenMenuItems.NUM_ITEMS];
            menus[(int)Menus.MENU_POSTGAMESCREEN].items[(int)PostGameScreenMenuItems.POSTGAMESCREENMENU_NEXTLEVEL] = new MenuItem("Next Level");
            menus[(int)Menus.MENU_POSTGAMESCREEN].items[(int)PostGameScreenMenuItems.POSTGAMESCREENMENU_RETRY] = new MenuItem("Retry");

            menus[(int)Menus.MENU_POSTTIMEATTACKSCREEN] = new Menu();
            menus[(int)Menus.MENU_POSTTIMEATTACKSCREEN].items = new MenuItem[(int)PostTimeAttackScreenMenuItems.NUM_ITEMS];
            menus[(int)Menus.MENU_POSTTIMEATTACKSCREEN].items[(int)PostTimeAttackScreenMenuItems.POSTTIMEATTACKSCREENMENU_PLAYAGAIN] = new MenuItem("Play Again");
            menus[(int)Menus.MENU_POSTTIMEATTACKSCREEN].items[(int)PostTimeAttackScreenMenuItems.POSTTIMEATTACKSCREENMENU_BACKTOMAIN] = new MenuItem("Back to Main");

            menus[(int)Menus.MENU_PAUSE] = new Menu();
            menus[(int)Menus.MENU_PAUSE].items = new MenuItem[(int)PauseMenuItems.NUM_ITEMS];
            menus[(int)Menus.MENU_PAUSE].items[(int)PauseMenuItems.PAUSEMENU_RESUME] = new MenuItem("Resume");
            // updateMenuCursor skips this item and drawMenu leaves it out while gameMode is time
            // attack.
            menus[(int)Menus.MENU_PAUSE].items[(int)PauseMenuItems.PAUSEMENU_DIFFICULTY_SELECT] = new MenuItem("Change Difficulty");
            menus[(int)Menus.MENU_PAUSE].items[(int)PauseMenuItems.PAUSEMENU_LEVELSELECT] = new MenuItem("Change Level");
            menus[(int)Menus.MENU_PAUSE].items[(int)PauseMenuItems.PAUSEMENU_SOUNDVOLUME] = new MenuItem("Sound Volume:");
            menus[(int)Menus.MENU_PAUSE].items[(int)PauseMenuItems.PAUSEMENU_MUSICVOLUME] = new MenuItem("Music Volume:");
            menus[(int)Menus.MENU_PAUSE].items[(int)PauseMenuItems.PAUSEMENU_QUIT] = new MenuItem("Quit");
 
            menus[(int)Menus.MENU_CONFIRMBACKTOMAIN] = new Menu();
            menus[(int)Menus.MENU_CONFIRMBACKTOMAIN].items = new MenuItem[(int)ConfirmBackToMainMenuItems.NUM_ITEMS];
            menus[(int)Menus.MENU_CONFIRMBACKTOMAIN].items[(int)ConfirmBackToMainMenuItems.CONFIRMBACKTOMAINMENU_YES] = new MenuItem("Yes");
            menus[(int)Menus.MENU_CONFIRMBACKTOMAIN].items[(int)ConfirmBackToMainMenuItems.CONFIRMBACKTOMAINMENU_NO] = new MenuItem("No");
 
            menus[(int)Menus.MENU_CONFIRMEXIT] = new Menu();
            menus[(int)Menus.MENU_CONFIRMEXIT].items = new MenuItem[(int)ConfirmExitMenuItems.NUM_ITEMS];
            menus[(int)Menus.MENU_CONFIRMEXIT].items[(int)ConfirmExitMenuItems.CONFIRMEXITMENU_YES] = new MenuItem("Yes");
            menus[(int)Menus.MENU_CONFIRMEXIT].items[(int)ConfirmExitMenuItems.CONFIRMEXITMENU_NO] = new MenuItem("No");

            // Set directly rather than through setNextState, so initSplash does not run; firstLoad
            // is already true from Initialize.
            curMenu = (int)Menus.MENU_MAIN;
            gameState = GameState.GAMESTATE_SPLASH;
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Returns false when no gamer is signed in on that pad or the gamer is not signed in to
        /// Live; otherwise it returns the gamer's purchase privilege.
        /// </summary>
        public static bool CanBuyGame(PlayerIndex player)
        {
            SignedInGamer pGamer = Gamer.SignedInGamers[player];

            if (pGamer == null || !pGamer.IsSignedInToLive)
            {
                return false;
            }

            return pGamer.Privileges.AllowPurchaseContent;
        }

        /// <summary>
        /// Linear scan from level 0 for the given difficulty. Returns 0 when every level is done,
        /// so level select then starts at the top; with levels 0 to 2 done it returns 3.
        /// </summary>
        public int firstUnfinishedLevel(Difficulty difficulty)
        {
            for (int i = 0; i < NUM_LEVELS; i++)
            {
                if (!levelCompleted[(int)difficulty, i])
                    return i;
            }

            return 0;
        }
        
        /// <summary>
        /// Turns row-major bytes into a grid indexed [y, x], where only a byte of exactly 1 counts
        /// as lit. data must hold at least dimensionSize squared bytes; with size 5, byte 7 lands
        /// at y 1, x 2.
        /// </summary>
        public bool[,] convertLevelDataTo2DBoolArray(byte[] data, int dimensionSize)
        {
            bool[,] converted = new bool[dimensionSize, dimensionSize];

            for (int y = 0; y < dimensionSize; y++)
            {
                for (int x = 0; x < dimensionSize; x++)
                {
                    converted[y, x] = (data[(y * dimensionSize) + x] == 1);
                }
            }

            return converted;
        }

        /// <summary>
        /// Reads the XML save, copies it into the level, score and volume fields and applies the
        /// volumes. When no file exists, every field keeps its current value. Outside trial mode
        /// the main menu is reached only after manager.Device is set.
        /// </summary>
        private void LoadData()
        {
            // Don't load or save when in trial mode
            if (Guide.IsTrialMode)
                return;

            SaveGameData data;

            // Open a storage container.
            StorageDevice device = manager.Device;
            // The container and the file name have to match SaveData so that both methods see the
            // same file.
            using (StorageContainer container = device.OpenContainer("LightsOff"))
            {
                // Get the path of the save game
                string filename = Path.Combine(container.Path, "lightsoff.xml");

                // Check to see whether the save exists.
                if (File.Exists(filename))
                {
                    // Open the existing file.
                    using FileStream fileStream = File.Open(filename, FileMode.Open);
                    
                    // Read the data from the xml file
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                    // The deserialized arrays are indexed up to NUM_LEVELS - 1 and 2 below, so a
                    // save with shorter arrays would throw here.
                    data = (SaveGameData)serializer.Deserialize(fileStream);

                    // Index 0, 1 and 2 of each field pair up with the easy, normal and hard
                    // arrays.
                    for (int i = 0; i < NUM_LEVELS; i++)
                    {
                        levelCompleted[0, i] = data.easyLevelCompleted[i];
                        levelCompleted[1, i] = data.normalLevelCompleted[i];
                        levelCompleted[2, i] = data.hardLevelCompleted[i];

                        bestNumberOfMoves[0, i] = data.easyBestNumberOfMoves[i];
                        bestNumberOfMoves[1, i] = data.normalBestNumberOfMoves[i];
                        bestNumberOfMoves[2, i] = data.hardBestNumberOfMoves[i];
                    }

                    bestTimeAttackScore[0] = data.bestTimeAttackScore[0];
                    bestTimeAttackScore[1] = data.bestTimeAttackScore[1];
                    bestTimeAttackScore[2] = data.bestTimeAttackScore[2];

                    // Volumes are applied at once so that music already playing takes the saved
                    // level.
                    soundVolume = data.soundVolume;
                    musicVolume = data.musicVolume;
                    setMusicVolume(musicVolume);
                    setSoundVolume(soundVolume);

                    // Close the file.
                    fileStream.Close();
                }

                // Dispose the container, to commit changes.
                container.Dispose();
            }
        }

        /// <summary>
        /// Copies every saved field into a new SaveGameData and writes it as XML. FileMode.Create
        /// truncates any existing file, so each call rewrites the whole save.
        /// </summary>
        private void SaveData()
        {
            // Don't load or save when in trial mode
            if (Guide.IsTrialMode)
                return;

            // The loops below index this object's arrays directly, so its constructor must
            // allocate them at full size.
            SaveGameData data = new SaveGameData();
            
            // Save the data to a file
            for (int i = 0; i < NUM_LEVELS; i++)
            {
                data.easyLevelCompleted[i] = levelCompleted[0, i];
                data.normalLevelCompleted[i] = levelCompleted[1, i];
                data.hardLevelCompleted[i] = levelCompleted[2, i];

                data.easyBestNumberOfMoves[i] = bestNumberOfMoves[0, i];
                data.normalBestNumberOfMoves[i] = bestNumberOfMoves[1, i];
                data.hardBestNumberOfMoves[i] = bestNumberOfMoves[2, i];
            }

            data.bestTimeAttackScore[0] = bestTimeAttackScore[0];
            data.bestTimeAttackScore[1] = bestTimeAttackScore[1];
            data.bestTimeAttackScore[2] = bestTimeAttackScore[2];

            data.soundVolume = soundVolume;
            data.musicVolume = musicVolume;

            // Opens the same container and file name that LoadData reads.
            StorageDevice device = manager.Device;
            using (StorageContainer container = device.OpenContainer("LightsOff"))
            {
                // Get the path of the save game
                string filename = Path.Combine(container.Path, "lightsoff.xml");

                // Open the file, creating it if necessary
                using FileStream fileStream = File.Open(filename, FileMode.Create);
                
                // Convert the object to XML data and put it in the stream
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                // The XmlSerializer writes public fields and properties of SaveGameData, so those
                // members make up the file format.
                serializer.Serialize(fileStream, data);

                // Close the file.
                fileStream.Close();

                // Dispose the container, to commit changes.
                container.Dispose();
            }
        }

        /// <summary>
        /// Runs the init method for the target state, then stores it. Init methods therefore still
        /// see the old gameState, and they run again each time a state is re-entered, such as on
        /// resume. States without a case here, like the help pages and credits, just switch.
        /// </summary>
        public void setNextState(GameState state)
        {
            switch (state)
            {
                case GameState.GAMESTATE_SPLASH:
                    initSplash();
                    break;
                case GameState.GAMESTATE_MAINMENU:
                    initMainMenu();
                    break;
                case GameState.GAMESTATE_OPTIONS:
                    initOptions();
                    break;
                case GameState.GAMESTATE_HELP:
                    initHelp();
                    break;
                case GameState.GAMESTATE_DIFFICULTYSELECT:
                    initDifficultySelect();
                    break;
                case GameState.GAMESTATE_LEVELSELECT:
                    initLevelSelect();
                    break;
                case GameState.GAMESTATE_POSTGAMESCREEN:
                    initPostGameScreen();
                    break;
                case GameState.GAMESTATE_POSTTIMEATTACKSCREEN:
                    initPostTimeAttackScreen();
                    break;
                case GameState.GAMESTATE_STANDARDGAME:
                    initStandardGame();
                    break;
                case GameState.GAMESTATE_TIMEATTACKGAME:
                    initTimeAttackGame();
                    break;
                case GameState.GAMESTATE_PAUSED:
                    initPaused();
                    break;
                case GameState.GAMESTATE_CONFIRMBACKTOMAIN:
                    initConfirmBackToMain();
                    break;
                case GameState.GAMESTATE_CONFIRMEXIT:
                    initConfirmExit();
                    break;
                case GameState.GAMESTATE_UPSELL:
                    initUpsell();
                    break;
            }

            // Assigned after init so an init method cannot have its own state overwritten by this
            // call's target.
            gameState = state;
        }

        /// <summary>
        /// Stops any song and marks that the next main menu must reload the save, as after a
        /// purchase or a closed storage prompt.
        /// </summary>
        public void initSplash()
        {
            MediaPlayer.Stop();

            firstLoad = true;
        }

        /// <summary>
        /// Loads and then rewrites the save once per splash visit, points the cursor at the main
        /// menu and starts the menu song if another one is playing.
        /// </summary>
        public void initMainMenu()
        {
            if (firstLoad)
            {
                LoadData();
                // Writing straight after loading creates the file on a first run and writes back
                // the values just loaded.
                SaveData();
                firstLoad = false;
            }

            // curMenuItem is not reset, so the main menu keeps its previous selection.
            curMenu = (int)Menus.MENU_MAIN;

            if (!menuMusicPlaying)
            {
                playMusic(menuMusic);
                menuMusicPlaying = true;
            }
        }

        public void initOptions()
        {
            curMenu = (int)Menus.MENU_OPTIONS;
        }

        public void initHelp()
        {
            curMenu = (int)Menus.MENU_HELP;
        }

        /// <summary>
        /// Difficulty select is reached from the main menu and from pause, so it restarts the menu
        /// song when a game song was playing.
        /// </summary>
        public void initDifficultySelect()
        {
            curMenu = (int)Menus.MENU_DIFFICULTYSELECT;

            if (!menuMusicPlaying)
            {
                playMusic(menuMusic);
                menuMusicPlaying = true;
            }
        }

        /// <summary>
        /// Level select draws its own list instead of a Menu, so curMenu is left alone. The
        /// highlight jumps to the first unfinished level of the chosen difficulty.
        /// </summary>
        public void initLevelSelect()
        {
            currentLevel = firstUnfinishedLevel(difficulty);

            if (!menuMusicPlaying)
            {
                playMusic(menuMusic);
                menuMusicPlaying = true;
            }
        }

        /// <summary>
        /// Stops the game song and plays a completion cue; Next Level and Retry start the song
        /// again.
        /// </summary>
        public void initPostGameScreen()
        {
            curMenu = (int)Menus.MENU_POSTGAMESCREEN;

            MediaPlayer.Stop();
            soundBank.PlayCue("sound106");
        }

        public void initPostTimeAttackScreen()
        {
            curMenu = (int)Menus.MENU_POSTTIMEATTACKSCREEN;
        }
        
        /// <summary>
        /// Builds a new standard game only when newGame is set; resuming from pause passes through
        /// here with newGame false and keeps the board, moves and cursor. difficulty and
        /// currentLevel must already be chosen.
        /// </summary>
        public void initStandardGame()
        {
            if (newGame)
            {
                moveList = new List<Point>();
                gameMode = GameMode.GAMEMODE_STANDARD;
                moves = 0;
                // Replaces lightsOn, so the board size follows the difficulty.
                loadLevel((int)difficulty, currentLevel);
                cursorX = 0;
                cursorY = 0;
                newGame = false;
                // Starting the game song hands the music over, so the flag lets the next menu
                // screen restart the menu song.
                playMusic(standardMusic);
                menuMusicPlaying = false;
            }
        }

        /// <summary>
        /// Starts a fresh time attack run when newGame is set. gameStartTime must already be set by
        /// the caller, because the remaining time is measured from it.
        /// </summary>
        public void initTimeAttackGame()
        {
            if (newGame)
            {
                moveList = new List<Point>();

                moves = 0;
                levelsCompleted = 0;

                // No bonus yet, and five minutes on the clock, the same base that
                // updateTimeAttackGame uses.
                totalTimeBonus = new TimeSpan(0);
                timeRemaining = TimeSpan.FromMinutes(5);

                // Also fills lightsOn and originalLevel and sets timeAttackMinMoves.
                attackSolver = loadRandomLevel((int)difficulty);

                cursorX = 0;
                cursorY = 0;

                newGame = false;
                playMusic(attackModeMusic);
                menuMusicPlaying = false;
            }
        }

        /// <summary>
        /// Pause shows its menu over the game; the game state itself is kept for resumeGame.
        /// </summary>
        public void initPaused()
        {
            curMenu = (int)Menus.MENU_PAUSE;
        }

        public void initConfirmBackToMain()
        {
            curMenu = (int)Menus.MENU_CONFIRMBACKTOMAIN;
        }

        public void initConfirmExit()
        {
            curMenu = (int)Menus.MENU_CONFIRMEXIT;
        }

        /// <summary>
        /// The upsell screen plays the time attack song and clears the menu flag so a later menu
        /// restarts the menu song.
        /// </summary>
        public void initUpsell()
        {
            playMusic(attackModeMusic);
            menuMusicPlaying = false;
        }

        /// <summary>
        /// Reads one row of the difficulty's level table: row levelNum holds dimensionSize squared
        /// bytes in row-major order, and only a byte of 1 is lit. The grid is indexed [x, y]; on
        /// hard, x 3 and y 2 reads column 7 * 2 + 3 = 17.
        /// </summary>
        private void loadLevel(int difficulty, int levelNum)
        {
            int dimensionSize;
            byte[,] levelSet;

            switch (difficulty)
            {
                case (int)Difficulty.DIFFICULTY_EASY:
                    dimensionSize = 5;
                    levelSet = Levels.easyLevels;
                    break;
                case (int)Difficulty.DIFFICULTY_NORMAL:
                    dimensionSize = 6;
                    levelSet = Levels.normalLevels;
                    break;
                case (int)Difficulty.DIFFICULTY_HARD:
                    dimensionSize = 7;
                    levelSet = Levels.hardLevels;
                    break;
                // An unknown difficulty value falls back to the easy size and table.
                default:
                    dimensionSize = 5;
                    levelSet = Levels.easyLevels;
                    break;
            }

            // A new array on every call, so drawing, the cursor wrap and the win check all follow
            // its GetLength values.
            lightsOn = new bool[dimensionSize, dimensionSize];

            for (int y = 0; y < dimensionSize; y++)
            {
                for (int x = 0; x < dimensionSize; x++)
                {
                    lightsOn[x, y] = (levelSet[levelNum, (dimensionSize * y) + x] == 1);
                }
            }
        }

        /// <summary>
        /// Fills lightsOn with random lights again and again until the Solver built on it reports
        /// the board solvable. Each try also copies the lights into originalLevel. Returns that
        /// solver and caches its minimum number of moves.
        /// </summary>
        private Solver loadRandomLevel(int difficulty)
        {
            bool solvable = false;
            // A new Random on each call is seeded from the clock.
            Random rand = new Random();

            int dimensionSize;
            Solver finalSolver = null;

            switch (difficulty)
            {
                case (int)Difficulty.DIFFICULTY_EASY:
                    dimensionSize = 5;
                    break;
                case (int)Difficulty.DIFFICULTY_NORMAL:
                    dimensionSize = 6;
                    break;
                case (int)Difficulty.DIFFICULTY_HARD:
                    dimensionSize = 7;
                    break;
                default:
                    dimensionSize = 5;
                    break;
            }

            // Both arrays are allocated once, outside the retry loop, and overwritten cell by cell
            // on each try.
            lightsOn = new bool[dimensionSize, dimensionSize];
            originalLevel = new bool[dimensionSize, dimensionSize];

            while (!solvable)
            {
                for (int y = 0; y < dimensionSize; y++)
                {
                    for (int x = 0; x < dimensionSize; x++)
                    {
                        // The low bit of Next gives each light about an even chance of starting
                        // lit.
                        lightsOn[x, y] = ((rand.Next() % 2) == 1);
                        originalLevel[x, y] = lightsOn[x, y];
                    }
                }

                finalSolver = new Solver(lightsOn);
                // The loop only ends on a solvable board, so finalSolver is never null after it.
                solvable = finalSolver.solve();
            }

            // Read after a successful solve; the time attack screen shows this value as Minimum.
            timeAttackMinMoves = finalSolver.getMinimumMoves();
            return finalSolver;
        }

        /// <summary>
        /// Copies the saved random board back into lightsOn. Both arrays come from the same
        /// loadRandomLevel call, so their sizes match.
        /// </summary>
        public void resetRandomLevel()
        {
            for (int y = 0; y < lightsOn.GetLength(1); y++)
            {
                for (int x = 0; x < lightsOn.GetLength(0); x++)
                {
                    lightsOn[x, y] = originalLevel[x, y];
                }
            }
        }

        /// <summary>
        /// True only when no cell is lit; a grid with no cells counts as won.
        /// </summary>
        public bool winCondition(bool[,] grid)
        {
            for (int y = 0; y < grid.GetLength(1); y++)
            {
                for (int x = 0; x < grid.GetLength(0); x++)
                {
                    if (grid[x, y])
                        return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// checkKeys runs first so that every isKeyPressed call in this frame compares the same two
        /// snapshots. The state's update method may call setNextState, which takes effect for the
        /// next frame's dispatch.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            checkKeys();

            switch (gameState)
            {
                case GameState.GAMESTATE_SPLASH:
                    updateSplash(gameTime);
                    break;
                case GameState.GAMESTATE_MAINMENU:
                    updateMainMenu(gameTime);
                    break;
                case GameState.GAMESTATE_OPTIONS:
                    updateOptions(gameTime);
                    break;
                case GameState.GAMESTATE_HELP:
                    updateHelp(gameTime);
                    break;
                case GameState.GAMESTATE_HELPNORMAL:
                    updateHelpNormal(gameTime);
                    break;
                case GameState.GAMESTATE_HELPTIMEATTACK:
                    updateHelpTimeAttack(gameTime);
                    break;
                case GameState.GAMESTATE_CREDITS:
                    updateCredits(gameTime);
                    break;
                case GameState.GAMESTATE_DIFFICULTYSELECT:
                    updateDifficultySelect(gameTime);
                    break;
                case GameState.GAMESTATE_LEVELSELECT:
                    updateLevelSelect(gameTime);
                    break;
                case GameState.GAMESTATE_POSTGAMESCREEN:
                    updatePostGameScreen(gameTime);
                    break;
                case GameState.GAMESTATE_POSTTIMEATTACKSCREEN:
                    updatePostTimeAttackScreen(gameTime);
                    break;
                case GameState.GAMESTATE_STANDARDGAME:
                    updateStandardGame(gameTime);
                    break;
                case GameState.GAMESTATE_TIMEATTACKGAME:
                    updateTimeAttackGame(gameTime);
                    break;
                case GameState.GAMESTATE_PAUSED:
                    updatePaused(gameTime);
                    break;
                case GameState.GAMESTATE_CONFIRMBACKTOMAIN:
                    updateConfirmBackToMain(gameTime);
                    break;
                case GameState.GAMESTATE_CONFIRMEXIT:
                    updateConfirmExit(gameTime);
                    break;
                case GameState.GAMESTATE_UPSELL:
                    updateUpsell(gameTime);
                    break;
            }

            // XACT needs this once per frame for the cues played from soundBank and their volume
            // changes to take effect.
            audioEngine.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// Wraps the whole frame in one SpriteBatch Begin and End, so draw methods only queue
        /// sprites. The batch is drawn at End, so the Clear calls made inside draw methods happen
        /// before this frame's sprites reach the screen.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            switch (gameState)
            {
                case GameState.GAMESTATE_SPLASH:
                    drawSplash(gameTime);
                    break;
                case GameState.GAMESTATE_MAINMENU:
                    drawMainMenu(gameTime);
                    break;
                case GameState.GAMESTATE_OPTIONS:
                    drawOptions(gameTime);
                    break;
                case GameState.GAMESTATE_HELP:
                    drawHelp(gameTime);
                    break;
                case GameState.GAMESTATE_HELPNORMAL:
                    drawHelpNormal(gameTime);
                    break;
                case GameState.GAMESTATE_HELPTIMEATTACK:
                    drawHelpTimeAttack(gameTime);
                    break;
                case GameState.GAMESTATE_CREDITS:
                    drawCredits(gameTime);
                    break;
                case GameState.GAMESTATE_DIFFICULTYSELECT:
                    drawDifficultySelect(gameTime);
                    break;
                case GameState.GAMESTATE_LEVELSELECT:
                    drawLevelSelect(gameTime);
                    break;
                case GameState.GAMESTATE_POSTGAMESCREEN:
                    drawPostGameScreen(gameTime);
                    break;
                case GameState.GAMESTATE_POSTTIMEATTACKSCREEN:
                    drawPostTimeAttackScreen(gameTime);
                    break;
                case GameState.GAMESTATE_STANDARDGAME:
                    drawStandardGame(gameTime);
                    break;
                case GameState.GAMESTATE_TIMEATTACKGAME:
                    drawTimeAttackGame(gameTime);
                    break;
                case GameState.GAMESTATE_PAUSED:
                    drawPaused(gameTime);
                    break;
                case GameState.GAMESTATE_CONFIRMBACKTOMAIN:
                    drawConfirmBackToMain(gameTime);
                    break;
                case GameState.GAMESTATE_CONFIRMEXIT:
                    drawConfirmExit(gameTime);
                    break;
                case GameState.GAMESTATE_UPSELL:
                    drawUpsell(gameTime);
                    break;
            }

            // Drawn after the screen's own content so the track caption sits on top.
            if (displayTrack)
                drawTrackName(currentTrack);

            spriteBatch.End();
            base.Draw(gameTime);
        }

        // ***** UPDATE *****
        public void updateSplash(GameTime gameTime)
        {
            // Polls all four pads directly, because checkKeys only reads controllingPlayer and
            // that pad is not known yet. Any button or either trigger counts as a press.
            foreach (PlayerIndex player in Enum.GetValues(typeof(PlayerIndex)))
            {
                if (GamePad.GetState(player).Buttons.A == ButtonState.Pressed ||
                    GamePad.GetState(player).Buttons.B == ButtonState.Pressed ||

                    GamePad.GetState(player).Buttons.X == ButtonState.Pressed ||
                    GamePad.GetState(player).Buttons.Y == ButtonState.Pressed ||

                    GamePad.GetState(player).Buttons.Back == ButtonState.Pressed ||
                    GamePad.GetState(player).Buttons.Start == ButtonState.Pressed ||

                    GamePad.GetState(player).Buttons.LeftShoulder == ButtonState.Pressed ||
                    GamePad.GetState(player).Buttons.RightShoulder == ButtonState.Pressed ||

                    GamePad.GetState(player).Buttons.LeftStick == ButtonState.Pressed ||
                    GamePad.GetState(player).Buttons.RightStick == ButtonState.Pressed ||

                    GamePad.GetState(player).Triggers.Left > 0 ||
                    GamePad.GetState(player).Triggers.Right > 0)
                {
                    // The pad that pressed becomes the one for all later input and for the storage
                    // prompt.
                    controllingPlayer = player;
                    manager.PlayerToPrompt = controllingPlayer;

                    // Outside trial mode a storage device is needed first; the main menu is
                    // entered only once manager.Device is set. Trial mode never loads or saves, so
                    // it goes straight on.
                    if (!Guide.IsTrialMode)
                    {
                        manager.PromptForDevice();
                    }
                    else
                    {
                        setNextState(GameState.GAMESTATE_MAINMENU);
                    }
                    
                    // Stops at the first pad found, so the lowest PlayerIndex pressing wins.
                    break;
                }
            }

            // Checked every splash frame, so it also leaves the splash without a press whenever a
            // device is already selected.
            if (manager.Device != null)
            {
                setNextState(GameState.GAMESTATE_MAINMENU);
            }
        }

        /// <summary>
        /// Standard and time attack both go to difficulty select; the gameMode set here decides
        /// where difficulty select leads.
        /// </summary>
        public void updateMainMenu(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_MAIN, gameTime);

            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)MainMenuItems.MAINMENU_STANDARD:
                        newGame = true;
                        gameMode = GameMode.GAMEMODE_STANDARD;
                        setNextState(GameState.GAMESTATE_DIFFICULTYSELECT);
                        break;
                    case (int)MainMenuItems.MAINMENU_TIMEATTACK:
                        newGame = true;
                        gameMode = GameMode.GAMEMODE_TIMEATTACK;
                        setNextState(GameState.GAMESTATE_DIFFICULTYSELECT);
                        break;
                    case (int)MainMenuItems.MAINMENU_OPTIONS:
                        setNextState(GameState.GAMESTATE_OPTIONS);
                        break;
                    case (int)MainMenuItems.MAINMENU_HELP:
                        setNextState(GameState.GAMESTATE_HELP);
                        break;
                    case (int)MainMenuItems.MAINMENU_EXIT:
                        setNextState(GameState.GAMESTATE_CONFIRMEXIT);
                        break;
                }
            }

            // Y button purchases the game
            if (isKeyPressed(Buttons.Y, gameTime))
            {
                // Y does nothing unless the game is in trial mode and the controlling gamer may
                // buy content.
                if (Guide.IsTrialMode && CanBuyGame(controllingPlayer))
                {
                    setNextState(GameState.GAMESTATE_UPSELL);
                }
            }
        }

        /// <summary>
        /// B saves and leaves; volume changes take effect at once but reach the file only through
        /// that save. A and right raise the selected volume by 5, left lowers it, and both are
        /// clamped, so 100 + 5 stays 100 and 0 - 5 stays 0.
        /// </summary>
        public void updateOptions(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_OPTIONS, gameTime);

            if (isKeyPressed(Buttons.B, gameTime))
            {
                SaveData();
                setNextState(GameState.GAMESTATE_MAINMENU);
            }

            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)OptionsMenuItems.OPTIONSMENU_SOUNDVOLUME: // sound volume
                        soundVolume = soundVolume + 5;
                        if (soundVolume > 100)
                        {
                            soundVolume = 100;
                        }
                        setSoundVolume(soundVolume);
                        break;
                    case (int)OptionsMenuItems.OPTIONSMENU_MUSICVOLUME: // music volume
                        musicVolume = musicVolume + 5;
                        if (musicVolume > 100)
                        {
                            musicVolume = 100;
                        }
                        setMusicVolume(musicVolume);
                        break;
                }
            }

            if (isKeyPressed(Buttons.LeftThumbstickRight, gameTime) || isKeyPressed(Buttons.DPadRight, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)OptionsMenuItems.OPTIONSMENU_SOUNDVOLUME: // sound volume
                        soundVolume = soundVolume + 5;
                        if (soundVolume > 100)
                        {
                            soundVolume = 100;
                        }
                        setSoundVolume(soundVolume);
                        break;
                    case (int)OptionsMenuItems.OPTIONSMENU_MUSICVOLUME: // music volume
                        musicVolume = musicVolume + 5;
                        if (musicVolume > 100)
                        {
                            musicVolume = 100;
                        }
                        setMusicVolume(musicVolume);
                        break;
                }
            }

            if (isKeyPressed(Buttons.LeftThumbstickLeft, gameTime) || isKeyPressed(Buttons.DPadLeft, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)OptionsMenuItems.OPTIONSMENU_SOUNDVOLUME: // sound volume
                        soundVolume = soundVolume - 5;
                        if (soundVolume < 0)
                        {
                            soundVolume = 0;
                        }
                        setSoundVolume(soundVolume);
                        break;
                    case (int)OptionsMenuItems.OPTIONSMENU_MUSICVOLUME: // music volume
                        musicVolume = musicVolume - 5;
                        if (musicVolume < 0)
                        {
                            musicVolume = 0;
                        }
                        setMusicVolume(musicVolume);
                        break;
                }
            }
        }

        /// <summary>
        /// B goes back to the main menu; A opens the help page for the selected mode.
        /// </summary>
        public void updateHelp(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_HELP, gameTime);

            if (isKeyPressed(Buttons.B, gameTime))
            {
                setNextState(GameState.GAMESTATE_MAINMENU);
            }

            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)HelpMenuItems.HELPMENU_NORMAL: // Normal Game
                        setNextState(GameState.GAMESTATE_HELPNORMAL);
                        break;
                    case (int)HelpMenuItems.HELPMENU_TIMEATTACK: // Time Attack
                        setNextState(GameState.GAMESTATE_HELPTIMEATTACK);
                        break;
                }
            }
        }

        /// <summary>
        /// Help pages only react to B, which returns to the help menu.
        /// </summary>
        public void updateHelpNormal(GameTime gameTime)
        {
            if (isKeyPressed(Buttons.B, gameTime))
            {
                setNextState(GameState.GAMESTATE_HELP);
            }
        }

        public void updateHelpTimeAttack(GameTime gameTime)
        {
            if (isKeyPressed(Buttons.B, gameTime))
            {
                setNextState(GameState.GAMESTATE_HELP);
            }
        }

        /// <summary>
        /// The credits screen only reacts to B, which returns to the main menu.
        /// </summary>
        public void updateCredits(GameTime gameTime)
        {
            if (isKeyPressed(Buttons.B, gameTime))
            {
                setNextState(GameState.GAMESTATE_MAINMENU);
            }
        }

        /// <summary>
        /// Stores the chosen Difficulty, then levelSelectOrGame routes by gameMode; B returns to
        /// the main menu.
        /// </summary>
        public void updateDifficultySelect(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_DIFFICULTYSELECT, gameTime);

            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)DifficultySelectMenuItems.DIFFICULTYSELECTMENU_EASY:
                        difficulty = Difficulty.DIFFICULTY_EASY;
                        levelSelectOrGame(gameTime);
                        break;
                    case (int)DifficultySelectMenuItems.DIFFICULTYSELECTMENU_NORMAL:
                        difficulty = Difficulty.DIFFICULTY_NORMAL;
                        levelSelectOrGame(gameTime);
                        break;
                    case (int)DifficultySelectMenuItems.DIFFICULTYSELECTMENU_HARD:
                        difficulty = Difficulty.DIFFICULTY_HARD;
                        levelSelectOrGame(gameTime);
                        break;
                }
            }

            if (isKeyPressed(Buttons.B, gameTime))
            {
                setNextState(GameState.GAMESTATE_MAINMENU);
            }
        }

        /// <summary>
        /// Standard mode goes to level select. Time attack records the start time here, because
        /// initTimeAttackGame gets no GameTime, and sets newGame so the run is rebuilt.
        /// </summary>
        public void levelSelectOrGame(GameTime gameTime)
        {
            switch (gameMode)
            {
                case GameMode.GAMEMODE_STANDARD:
                    setNextState(GameState.GAMESTATE_LEVELSELECT);
                    break;
                case GameMode.GAMEMODE_TIMEATTACK:
                    gameStartTime = gameTime.TotalRealTime;
                    newGame = true;
                    setNextState(GameState.GAMESTATE_TIMEATTACKGAME);
                    break;
            }
        }

        /// <summary>
        /// Up and down move one level and wrap around. The triggers move five but jump to the
        /// opposite end rather than wrapping by remainder: from 2 the left trigger gives -3, so
        /// 249, and from 247 the right trigger gives 252, so 0.
        /// </summary>
        public void updateLevelSelect(GameTime gameTime)
        {
            if (isKeyPressed(Buttons.LeftThumbstickDown, gameTime) || isKeyPressed(Buttons.DPadDown, gameTime))
            {
                currentLevel++;

                if (currentLevel >= NUM_LEVELS)
                {
                    currentLevel = 0;
                }
            }
            else if (isKeyPressed(Buttons.LeftThumbstickUp, gameTime) || isKeyPressed(Buttons.DPadUp, gameTime))
            {
                currentLevel--;

                if (currentLevel < 0)
                {
                    currentLevel = NUM_LEVELS - 1;
                }
            }

            if (isKeyPressed(Buttons.LeftTrigger, gameTime))
            {
                currentLevel -= 5;

                if (currentLevel < 0)
                {
                    currentLevel = NUM_LEVELS - 1;
                }
            }

            if (isKeyPressed(Buttons.RightTrigger, gameTime))
            {
                currentLevel += 5;
                
                if (currentLevel >= NUM_LEVELS)
                {
                    currentLevel = 0;
                }
            }

            // A starts the highlighted level with newGame set, so initStandardGame loads it.
            if (isKeyPressed(Buttons.A, gameTime))
            {
                // If not in full game, only levels 0-4 are playable
                if (Guide.IsTrialMode && currentLevel >= 5)
                {
                    setNextState(GameState.GAMESTATE_UPSELL);
                }
                else
                {
                    newGame = true;
                    setNextState(GameState.GAMESTATE_STANDARDGAME);
                }
            }

            if (isKeyPressed(Buttons.B, gameTime))
            {
                setNextState(GameState.GAMESTATE_DIFFICULTYSELECT);
            }
        }

        /// <summary>
        /// Checks for a win before handling this frame's input, so a winning flip is noticed on the
        /// next frame. The best score is replaced when there is none (0) or when fewer moves were
        /// used.
        /// </summary>
        public void updateStandardGame(GameTime gameTime)
        {
            if (winCondition(lightsOn))
            {
                if (bestNumberOfMoves[(int)difficulty, currentLevel] == 0 || moves < bestNumberOfMoves[(int)difficulty, currentLevel])
                {
                    bestNumberOfMoves[(int)difficulty, currentLevel] = moves;
                }

                // Level is complete, no longer go back to this level automatically
                levelCompleted[(int)difficulty, currentLevel] = true;

                // Changes the state before saving; the save records the new best score and
                // completion.
                setNextState(GameState.GAMESTATE_POSTGAMESCREEN);

                SaveData();
            }
            
            // Input is still handled in the frame the win is detected.
            handleGameInput(gameTime);
        }

        public void updateTimeAttackGame(GameTime gameTime)
        {
            // Remaining time is five minutes, minus real time since the start, plus bonuses; after
            // 2 minutes with 45 s of bonus it is 3:45. It uses real time, so time spent paused is
            // counted too.
            timeRemaining = (TimeSpan.FromMinutes(5) - (gameTime.TotalRealTime - gameStartTime)) + totalTimeBonus;

            if (winCondition(lightsOn))
            {
                // Both bonuses are added before moves and the board are replaced, because
                // timeBonus reads the solved board's moves and solver, and baseTime reads the
                // count before it goes up.
                totalTimeBonus += baseTime();
                totalTimeBonus += timeBonus();

                moves = 0;
                moveList = new List<Point>();
                attackSolver = loadRandomLevel((int)difficulty);
                levelsCompleted++;

                // Trial version only has 5 levels
                if (levelsCompleted >= 5 && Guide.IsTrialMode)
                {
                    setNextState(GameState.GAMESTATE_UPSELL);
                }
            }

            // The run ends once no time remains; the high score is saved only when this run beats
            // it.
            if (timeRemaining.CompareTo(TimeSpan.FromSeconds(0)) <= 0)
            {
                if (levelsCompleted > bestTimeAttackScore[(int)difficulty])
                {
                    bestTimeAttackScore[(int)difficulty] = levelsCompleted;
                    SaveData();
                }

                setNextState(GameState.GAMESTATE_POSTTIMEATTACKSCREEN);
            }

            handleGameInput(gameTime);
        }

        /// <summary>
        /// Gives 30 seconds, minus 5 for each full group of five solved boards, with a floor of 5.
        /// With 0 to 4 solved it gives 30, with 5 to 9 it gives 25, and with 25 or more it gives 5.
        /// </summary>
        private TimeSpan baseTime()
        {
            int baseSeconds = 30 - ((levelsCompleted / 5) * 5);

            if (baseSeconds < 5)
            {
                baseSeconds = 5;
            }

            return TimeSpan.FromSeconds(baseSeconds);
        }

        /// <summary>
        /// Gives 5 seconds for each move under the limit of the solver's minimum plus six. With a
        /// minimum of 4, 4 moves give 30 s, 6 give 20 s, 9 give 5 s, and 10 or more give nothing
        /// through the early return.
        /// </summary>
        private TimeSpan timeBonus()
        {
            int minimum = attackSolver.getMinimumMoves();

            if (moves > (minimum + 5))
            {
                return TimeSpan.FromSeconds(0);
            }

            return TimeSpan.FromSeconds(5 * (6 - (moves - minimum)));
        }

        /// <summary>
        /// Handles the in-game controls for both modes: Start pauses, Y resets, X skips in time
        /// attack, A flips, B undoes, and the stick or d-pad moves the cursor. All of them act on
        /// the shared board fields.
        /// </summary>
        public void handleGameInput(GameTime gameTime)
        {
            if (isKeyPressed(Buttons.Start, gameTime))
            {
                setNextState(GameState.GAMESTATE_PAUSED);
            }

            // Reset level
            if (isKeyPressed(Buttons.Y, gameTime))
            {
                // Reset clears the history too, so undo cannot reach past it.
                moves = 0;
                moveList = new List<Point>();
                
                switch (gameMode)
                {
                    case GameMode.GAMEMODE_STANDARD:
                        loadLevel((int)difficulty, currentLevel);
                        break;
                    case GameMode.GAMEMODE_TIMEATTACK:
                        resetRandomLevel();
                        break;
                }
            }

            // Skip level (TIMEATTACK only)
            if (isKeyPressed(Buttons.X, gameTime) && gameMode == GameMode.GAMEMODE_TIMEATTACK)
            {
                // Skipping builds a new random board and costs 10 seconds from the bonus total,
                // which can make it negative.
                moves = 0;
                moveList = new List<Point>();
                attackSolver = loadRandomLevel((int)difficulty);
                totalTimeBonus -= TimeSpan.FromSeconds(10);
            }

            // Flip
            if (isKeyPressed(Buttons.A, gameTime))
            {
                // Flipping is counted, applied and recorded in that order, so the undo list lines
                // up with moves.
                moves++;
                flipCross(lightsOn, cursorX, cursorY);
                moveList.Add(new Point(cursorX, cursorY));

                // The cue follows the new state of the cursor cell after the flip.
                if (lightsOn[cursorX, cursorY])
                {
                    soundBank.PlayCue("button-22-rev");
                }
                else
                {
                    soundBank.PlayCue("button-22");
                }
            }

            // Undo
            if (isKeyPressed(Buttons.B, gameTime))
            {
                // Undo moves the cursor to the last flipped cell and flips it again, which
                // restores the board because flipCross is its own inverse. It does nothing on an
                // empty history.
                if (moveList.Count > 0)
                {
                    moves--;
                    cursorX = moveList.ElementAt(moveList.Count - 1).X;
                    cursorY = moveList.ElementAt(moveList.Count - 1).Y;
                    moveList.RemoveAt(moveList.Count - 1);
                    flipCross(lightsOn, cursorX, cursorY);
                    soundBank.PlayCue("button-22-rev");
                }
            }

            // The vertical and horizontal checks are separate, so a diagonal press moves both axes
            // in one frame. Each axis wraps using its own GetLength dimension.
            if (isKeyPressed(Buttons.LeftThumbstickDown, gameTime) || isKeyPressed(Buttons.DPadDown, gameTime))
            {
                cursorY++;

                if (cursorY >= lightsOn.GetLength(1))
                {
                    cursorY = 0;
                }
            }
            else if (isKeyPressed(Buttons.LeftThumbstickUp, gameTime) || isKeyPressed(Buttons.DPadUp, gameTime))
            {
                cursorY--;

                if (cursorY < 0)
                {
                    cursorY = lightsOn.GetLength(1) - 1;
                }
            }

            if (isKeyPressed(Buttons.LeftThumbstickRight, gameTime) || isKeyPressed(Buttons.DPadRight, gameTime))
            {
                cursorX++;

                if (cursorX >= lightsOn.GetLength(0))
                {
                    cursorX = 0;
                }
            }
            else if (isKeyPressed(Buttons.LeftThumbstickLeft, gameTime) || isKeyPressed(Buttons.DPadLeft, gameTime))
            {
                cursorX--;

                if (cursorX < 0)
                {
                    cursorX = lightsOn.GetLength(0) - 1;
                }
            }
        }

        /// <summary>
        /// B, Start and Resume save and then return to the game. Change Level only acts in standard
        /// mode. The volume items behave as in the options menu. Quit saves and asks for
        /// confirmation.
        /// </summary>
        public void updatePaused(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_PAUSE, gameTime);

            // Resume
            if (isKeyPressed(Buttons.B, gameTime) || isKeyPressed(Buttons.Start, gameTime))
            {
                SaveData();
                resumeGame();
            }

            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)PauseMenuItems.PAUSEMENU_RESUME:
                        SaveData();
                        resumeGame();
                        break;
                    // Going to difficulty select keeps gameMode, so choosing a difficulty there
                    // starts the same kind of game again.
                    case (int)PauseMenuItems.PAUSEMENU_DIFFICULTY_SELECT:
                        SaveData();
                        setNextState(GameState.GAMESTATE_DIFFICULTYSELECT);
                        break;
                    case (int)PauseMenuItems.PAUSEMENU_LEVELSELECT:
                        // In time attack this item is hidden and skipped by the cursor; this check
                        // also ignores it there.
                        if (gameMode == GameMode.GAMEMODE_STANDARD)
                        {
                            SaveData();
                            setNextState(GameState.GAMESTATE_LEVELSELECT);
                        }
                        break;
                    case (int)PauseMenuItems.PAUSEMENU_SOUNDVOLUME: // sound volume
                        soundVolume = soundVolume + 5;
                        if (soundVolume > 100)
                        {
                            soundVolume = 100;
                        }
                        setSoundVolume(soundVolume);
                        break;
                    case (int)PauseMenuItems.PAUSEMENU_MUSICVOLUME: // music volume
                        musicVolume = musicVolume + 5;
                        if (musicVolume > 100)
                        {
                            musicVolume = 100;
                        }
                        setMusicVolume(musicVolume);
                        break;
                    case (int)PauseMenuItems.PAUSEMENU_QUIT:
                        SaveData();
                        setNextState(GameState.GAMESTATE_CONFIRMBACKTOMAIN);
                        break;
                }
            }

            // Left and right change the selected volume by 5, clamped to 0 to 100, as in
            // updateOptions.
            if (isKeyPressed(Buttons.LeftThumbstickRight, gameTime) || isKeyPressed(Buttons.DPadRight, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)PauseMenuItems.PAUSEMENU_SOUNDVOLUME: // sound volume
                        soundVolume = soundVolume + 5;
                        if (soundVolume > 100)
                        {
                            soundVolume = 100;
                        }
                        setSoundVolume(soundVolume);
                        break;
                    case (int)PauseMenuItems.PAUSEMENU_MUSICVOLUME: // music volume
                        musicVolume = musicVolume + 5;
                        if (musicVolume > 100)
                        {
                            musicVolume = 100;
                        }
                        setMusicVolume(musicVolume);
                        break;
                }
            }

            if (isKeyPressed(Buttons.LeftThumbstickLeft, gameTime) || isKeyPressed(Buttons.DPadLeft, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)PauseMenuItems.PAUSEMENU_SOUNDVOLUME: // sound volume
                        soundVolume = soundVolume - 5;
                        if (soundVolume < 0)
                        {
                            soundVolume = 0;
                        }
                        setSoundVolume(soundVolume);
                        break;
                    case (int)PauseMenuItems.PAUSEMENU_MUSICVOLUME: // music volume
                        musicVolume = musicVolume - 5;
                        if (musicVolume < 0)
                        {
                            musicVolume = 0;
                        }
                        setMusicVolume(musicVolume);
                        break;
                }
            }
        }

        /// <summary>
        /// Next Level and Retry clear the move history and load a board themselves. Both restart
        /// the song that initPostGameScreen stopped.
        /// </summary>
        public void updatePostGameScreen(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_POSTGAMESCREEN, gameTime);
            
            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)PostGameScreenMenuItems.POSTGAMESCREENMENU_NEXTLEVEL:
                        moves = 0;
                        moveList = new List<Point>();

                        // In trial mode, moving past level 4 resets the index to 0 and opens the
                        // upsell screen instead.
                        currentLevel++;

                        // Trial version only plays levels 0-4
                        if (Guide.IsTrialMode && currentLevel >= 5)
                        {
                            currentLevel = 0;
                            setNextState(GameState.GAMESTATE_UPSELL);
                        }
                        else
                        {
                            if (currentLevel >= NUM_LEVELS)
                            {
                                // Player beat all levels
                                currentLevel = 0;
                                setNextState(GameState.GAMESTATE_LEVELSELECT);
                            }
                            else
                            {
                                // The level is loaded here because newGame is false after
                                // initStandardGame, so entering the standard game state again
                                // would not load it.
                                loadLevel((int)difficulty, currentLevel);
                                playMusic(standardMusic);
                                menuMusicPlaying = false;
                                setNextState(GameState.GAMESTATE_STANDARDGAME);
                            }
                        }
                        break;
                    // Retry reloads the same level directly, for the same reason, and starts the
                    // music again as Next Level does: it was stopped when the post-game screen opened.
                    case (int)PostGameScreenMenuItems.POSTGAMESCREENMENU_RETRY:
                        moves = 0;
                        moveList = new List<Point>();
                        loadLevel((int)difficulty, currentLevel);
                        playMusic(standardMusic);
                        menuMusicPlaying = false;
                        setNextState(GameState.GAMESTATE_STANDARDGAME);
                        break;
                }
            }
        }

        /// <summary>
        /// Play Again records a new start time and sets newGame so initTimeAttackGame builds a
        /// fresh run; the other choice returns to the main menu.
        /// </summary>
        public void updatePostTimeAttackScreen(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_POSTTIMEATTACKSCREEN, gameTime);

            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)PostTimeAttackScreenMenuItems.POSTTIMEATTACKSCREENMENU_PLAYAGAIN:
                        gameStartTime = gameTime.TotalRealTime;
                        newGame = true;
                        setNextState(GameState.GAMESTATE_TIMEATTACKGAME);
                        break;
                    case (int)PostTimeAttackScreenMenuItems.POSTTIMEATTACKSCREENMENU_BACKTOMAIN:
                        setNextState(GameState.GAMESTATE_MAINMENU);
                        break;
                }
            }
        }

        /// <summary>
        /// Goes back to the game state for gameMode. newGame is false at this point, so the init
        /// method keeps the board.
        /// </summary>
        public void resumeGame()
        {
            switch (gameMode)
            {
                case GameMode.GAMEMODE_STANDARD:
                    setNextState(GameState.GAMESTATE_STANDARDGAME);
                    break;
                case GameMode.GAMEMODE_TIMEATTACK:
                    setNextState(GameState.GAMESTATE_TIMEATTACKGAME);
                    break;
            }
        }

        /// <summary>
        /// B, Start or No go back to pause. Yes sets newGame and returns to the main menu, which
        /// restarts the menu song because the game song cleared menuMusicPlaying.
        /// </summary>
        public void updateConfirmBackToMain(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_CONFIRMBACKTOMAIN, gameTime);

            if (isKeyPressed(Buttons.B, gameTime) || isKeyPressed(Buttons.Start, gameTime))
            {
                setNextState(GameState.GAMESTATE_PAUSED);
            }

            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)ConfirmBackToMainMenuItems.CONFIRMBACKTOMAINMENU_YES:
                        newGame = true;
                        setNextState(GameState.GAMESTATE_MAINMENU);
                        break;
                    case (int)ConfirmBackToMainMenuItems.CONFIRMBACKTOMAINMENU_NO:
                        setNextState(GameState.GAMESTATE_PAUSED);
                        break;
                }
            }
        }

        /// <summary>
        /// B, Start or No go back to the main menu. Yes exits the game, except in trial mode, where
        /// it opens the upsell screen first.
        /// </summary>
        public void updateConfirmExit(GameTime gameTime)
        {
            updateMenuCursor(Menus.MENU_CONFIRMEXIT, gameTime);

            if (isKeyPressed(Buttons.B, gameTime) || isKeyPressed(Buttons.Start, gameTime))
            {
                setNextState(GameState.GAMESTATE_MAINMENU);
            }

            if (isKeyPressed(Buttons.A, gameTime))
            {
                switch (menus[curMenu].curMenuItem)
                {
                    case (int)ConfirmExitMenuItems.CONFIRMEXITMENU_YES:
                        if (Guide.IsTrialMode)
                        {
                            setNextState(GameState.GAMESTATE_UPSELL);
                        }
                        else
                        {
                            Exit();
                        }
                        break;
                    case (int)ConfirmExitMenuItems.CONFIRMEXITMENU_NO:
                        setNextState(GameState.GAMESTATE_MAINMENU);
                        break;
                }
            }
        }

        /// <summary>
        /// Once a purchase ends trial mode, returns to the splash screen so that the storage prompt
        /// and the save load happen. In trial mode, X opens the marketplace if purchases are
        /// allowed, B returns to the menu and A exits.
        /// </summary>
        public void updateUpsell(GameTime gameTime)
        {
            // The button checks below still run in the same frame after this state change.
            if (!Guide.IsTrialMode)
            {
                setNextState(GameState.GAMESTATE_SPLASH);
            }

            // X Button purchases game
            if (isKeyPressed(Buttons.X, gameTime) && CanBuyGame(controllingPlayer))
            {
                // Checked first in the chain, so a frame with X and another button pressed
                // together opens the marketplace only.
                Guide.ShowMarketplace(controllingPlayer);
            }
            // B Button continues
            else if (isKeyPressed(Buttons.B, gameTime))
            {
                setNextState(GameState.GAMESTATE_MAINMENU);
            }
            // A Button exits
            else if (isKeyPressed(Buttons.A, gameTime))
            {
                Exit();
            }
        }

        /// <summary>
        /// Moves the given menu's selection one step and wraps at both ends. In the time attack
        /// pause menu the hidden Change Level item is stepped over in either direction.
        /// </summary>
        public void updateMenuCursor(Menus menuName, GameTime gameTime)
        {
            int menuIndex = (int)menuName;

            if (isKeyPressed(Buttons.LeftThumbstickDown, gameTime) || isKeyPressed(Buttons.DPadDown, gameTime))
            {
                // The skip below applies only to the pause menu in time attack; after it, the wrap
                // check still applies.
                menus[menuIndex].curMenuItem++;

                // Skip "Change Level" 
                if (gameMode == GameMode.GAMEMODE_TIMEATTACK && menuName == Menus.MENU_PAUSE && menus[menuIndex].curMenuItem == (int)PauseMenuItems.PAUSEMENU_LEVELSELECT)
                {
                    menus[menuIndex].curMenuItem++;
                }

                if (menus[menuIndex].curMenuItem >= menus[menuIndex].items.Length)
                {
                    menus[menuIndex].curMenuItem = 0;
                }
            }
            else if (isKeyPressed(Buttons.LeftThumbstickUp, gameTime) || isKeyPressed(Buttons.DPadUp, gameTime))
            {
                menus[menuIndex].curMenuItem--;

                // Skip "Change Level"
                if (gameMode == GameMode.GAMEMODE_TIMEATTACK && menuName == Menus.MENU_PAUSE && menus[menuIndex].curMenuItem == (int)PauseMenuItems.PAUSEMENU_LEVELSELECT)
                {
                    menus[menuIndex].curMenuItem--;
                }

                if (menus[menuIndex].curMenuItem < 0)
                {
                    menus[menuIndex].curMenuItem = menus[menuIndex].items.Length - 1;
                }
            }
        }

        /// <summary>
        /// Toggles one cell; the caller must pass coordinates inside the grid.
        /// </summary>
        public static void flipLight(bool[,] grid, int x, int y)
        {
            grid[x, y] = !grid[x, y];
        }

        /// <summary>
        /// Toggles the cell and each of its up to four orthogonal neighbours that lie on the grid.
        /// A corner flips three cells and a middle cell flips five. Doing it twice on the same cell
        /// restores the grid, which undo relies on.
        /// </summary>
        public static void flipCross(bool[,] grid, int x, int y)
        {
            flipLight(grid, x, y);

            if (x > 0)
            {
                flipLight(grid, (x - 1), y);
            }
            if (x < (grid.GetLength(0) - 1))
            {
                flipLight(grid, (x + 1), y);
            }
            if (y > 0)
            {
                flipLight(grid, x, (y - 1));
            }
            if (y < (grid.GetLength(1) - 1))
            {
                flipLight(grid, x, (y + 1));
            }
        }

        // ***** DRAW *****
        public void drawSplash(GameTime gameTime)
        {
            // Every draw method runs inside the batch that Draw began, so it only adds sprites.
            drawBackground();

            // The prompt is centred horizontally by subtracting half its measured width from the
            // centre X.
            spriteBatch.DrawString(
                font,
                "[Press any button to begin]",
                new Vector2(screenX + halfScreenWidth - font.MeasureString("[Press any button to begin]").X / 2,
                screenY + halfScreenHeight),
                Color.White);
        }

        public void drawMainMenu(GameTime gameTime)
        {
            drawBackground();

            drawMenu(Menus.MENU_MAIN);

            // The Y hint appears only when the Y action in updateMainMenu would do something.
            if (Guide.IsTrialMode && CanBuyGame(controllingPlayer))
            {
                drawButtons("Select", null, null, "Unlock Full Game");
            }
            else
            {
                drawButtons("Select", null, null, null);
            }
        }

        public void drawOptions(GameTime gameTime)
        {
            drawBackground();

            // The labels are rebuilt every frame, so they show the live volumes.
            menus[(int)Menus.MENU_OPTIONS].items[(int)OptionsMenuItems.OPTIONSMENU_SOUNDVOLUME].text = "Sound Volume: " + soundVolume;
            menus[(int)Menus.MENU_OPTIONS].items[(int)OptionsMenuItems.OPTIONSMENU_MUSICVOLUME].text = "Music Volume: " + musicVolume;
            drawMenu(Menus.MENU_OPTIONS);

            drawButtons("Select", "Back", null, null);
        }

        public void drawHelp(GameTime gameTime)
        {
            drawBackground();

            drawMenu(Menus.MENU_HELP);

            drawButtons("Select", "Back", null, null);
        }

        public void drawHelpNormal(GameTime gameTime)
        {
            drawBackground();

            string[] helpText = {
                                    "Goal: Try to turn all of the lights off in the fewest moves.",
                                    "Flipping a light will also flip the lights directly above, below and to both sides."
                                };

            // Lines are centred horizontally. The (i - 1) offset puts the first line one line
            // height above the screen centre.
            for (int i = 0; i < helpText.Length; ++i)
            {
                spriteBatch.DrawString(font, helpText[i], new Vector2(screenX + halfScreenWidth - font.MeasureString(helpText[i]).X / 2, screenY + halfScreenHeight + (font.LineSpacing * (i - 1))), Color.White);
            }

            drawButtons(null, "Back", null, null);
        }

        public void drawHelpTimeAttack(GameTime gameTime)
        {
            drawBackground();

            string[] helpText = {
                                    "Goal: See how many puzzles you can solve in the time limit. See help on Standard",
                                    "for how to solve puzzles.",
                                    "",
                                    "You start with 5 minutes on the clock. Solving a level will give you a time bonus.",
                                    "Solving the level in fewer moves will result in a larger time bonus. The time bonus",
                                    "for solving a level is decreased as you progress, so solving in the least number of",
                                    "moves becomes much more important!",
                                    "",
                                    "You can skip a level, but you will be penalized 10 seconds."
                                };

            for (int i = 0; i < helpText.Length; ++i)
            {
                spriteBatch.DrawString(font, helpText[i], new Vector2(screenX + halfScreenWidth - font.MeasureString(helpText[i]).X / 2, screenY + halfScreenHeight + (font.LineSpacing * (i - 1))), Color.White);
            }

            drawButtons(null, "Back", null, null);
        }

        /// <summary>
        /// Lines start at the screen centre and go down one line height each, centred horizontally.
        /// </summary>
        public void drawCredits(GameTime gameTime)
        {
            drawBackground();

            string[] creditsText = {
                                    "Credits",
                                    "Music: Kevin MacLeod",
                                };

            for (int i = 0; i < creditsText.Length; ++i)
            {
                spriteBatch.DrawString(font, creditsText[i], new Vector2(screenX + halfScreenWidth - font.MeasureString(creditsText[i]).X / 2, screenY + halfScreenHeight + (font.LineSpacing * i)), Color.White);
            }

            drawButtons(null, "Back", null, null);
        }

        public void drawDifficultySelect(GameTime gameTime)
        {
            drawBackground();

            drawMenu(Menus.MENU_DIFFICULTYSELECT);

            drawButtons("Select", "Back", null, null);
        }

        /// <summary>
        /// Shows a window of seven levels that keeps the current one in the middle where it can.
        /// Indices 0 to 2 show 0 to 6, indices of 246 or more show 243 to 249, and 100 shows 97 to
        /// 103.
        /// </summary>
        public void drawLevelSelect(GameTime gameTime)
        {
            drawBackground();

            int firstLevelToDisplay;

            if (currentLevel <= 2)
            {
                firstLevelToDisplay = 0;
            }
            else if (currentLevel >= NUM_LEVELS - 4)
            {
                firstLevelToDisplay = NUM_LEVELS - 7;
            }
            else
            {
                firstLevelToDisplay = currentLevel - 3;
            }

            for (int i = firstLevelToDisplay; i < (firstLevelToDisplay + 7); i++)
            {
                string level_text = "Level " + System.Convert.ToString(i);

                level_text += "  Best: ";

                // A best of 0 means never solved and is shown as dashes.
                if (bestNumberOfMoves[(int)difficulty, i] == 0)
                {
                    level_text += "--";
                }
                else
                {
                    level_text += System.Convert.ToString(bestNumberOfMoves[(int)difficulty, i]);
                }

                level_text += "  Min: " + Levels.minMoves[(int)difficulty, i];

                if (i == currentLevel)
                {
                    level_text = "-" + level_text + "-";
                }

                Color colorToDisplay;

                // Colour priority: dark green when solved in at most the table's minimum, grey
                // when solved otherwise or locked in trial, red for the current level, else white.
                // A green or grey current level keeps its colour and is marked only by the dashes.
                if (levelCompleted[(int)difficulty, i] && (bestNumberOfMoves[(int)difficulty, i] <= Levels.minMoves[(int)difficulty, i]))
                {
                    colorToDisplay = Color.DarkGreen;
                }
                else if (levelCompleted[(int)difficulty, i] || (i >= 5 && Guide.IsTrialMode))
                {
                    colorToDisplay = Color.DimGray;
                }
                else if (i == currentLevel)
                {
                    colorToDisplay = Color.Red;
                }
                else
                {
                    colorToDisplay = Color.White;
                }

                // Each line is centred horizontally at the screen centre and placed below it by
                // its position in the window.
                spriteBatch.DrawString(
                    font,
                    level_text,
                    centerScreen + new Vector2(-font.MeasureString(level_text).X / 2, (i - firstLevelToDisplay) * font.LineSpacing),
                    colorToDisplay);
            }

            drawButtons("Select", "Back", null, null);
        }

        /// <summary>
        /// Draws the finished game underneath, then the frame, then four lines stacked from 10
        /// pixels below the frame's top edge, then the menu at the screen centre.
        /// </summary>
        public void drawPostGameScreen(GameTime gameTime)
        {
            drawGame(gameTime);
            drawPauseBox();
            
            spriteBatch.DrawString(
                font,
                "Congratulations!",
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("Congratulations!").X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + 10),
                Color.White);

            spriteBatch.DrawString(
                font,
                "You beat level " + currentLevel,
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("You beat level " + currentLevel).X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + font.LineSpacing + 10),
                Color.White);

            spriteBatch.DrawString(
                font,
                "Moves: " + moves,
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("Moves: " + moves).X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + (font.LineSpacing * 2) + 10),
                Color.White);

            spriteBatch.DrawString(
                font,
                "Minimum: " + Levels.minMoves[(int)difficulty, currentLevel],
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("Minimum: " + Levels.minMoves[(int)difficulty, currentLevel]).X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + (font.LineSpacing * 3) + 10),
                Color.White);

            drawMenu(Menus.MENU_POSTGAMESCREEN);
        }

        /// <summary>
        /// Same layout as the post-game screen: this run's score and the stored high score for the
        /// difficulty.
        /// </summary>
        public void drawPostTimeAttackScreen(GameTime gameTime)
        {
            drawGame(gameTime);
            drawPauseBox();

            spriteBatch.DrawString(
                font,
                "Score: " + levelsCompleted,
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("Score: " + levelsCompleted).X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + 10),
                Color.White);

            spriteBatch.DrawString(
                font,
                "High Score: " + bestTimeAttackScore[(int)difficulty],
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("High Score: " + bestTimeAttackScore[(int)difficulty]).X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + font.LineSpacing + 10),
                Color.White);

            drawMenu(Menus.MENU_POSTTIMEATTACKSCREEN);
        }

        /// <summary>
        /// Draws the board and then a stats column one tile to the right of the board, at screenX +
        /// 220 + (columns + 1) * tile width, which follows the board's width.
        /// </summary>
        public void drawStandardGame(GameTime gameTime)
        {
            drawBackground();
            
            drawGameBoard(gameTime);

            spriteBatch.DrawString(
                font,
                "Level: " + currentLevel,
                new Vector2(screenX + 220 + (lightsOn.GetLength(0) + 1) * lightOn.Width, halfScreenHeight),
                Color.White);

            spriteBatch.DrawString(
                font,
                "Moves: " + moves,
                new Vector2(screenX + 220 + (lightsOn.GetLength(0) + 1) * lightOn.Width, halfScreenHeight + font.LineSpacing),
                Color.White);

            spriteBatch.DrawString(
                font,
                "Minimum: " + Levels.minMoves[(int)difficulty, currentLevel],
                new Vector2(screenX + 220 + (lightsOn.GetLength(0) + 1) * lightOn.Width, halfScreenHeight + (font.LineSpacing * 2)),
                Color.White);

            drawButtons("Flip", "Undo", null, "Reset");
        }

        public void drawTimeAttackGame(GameTime gameTime)
        {
            drawBackground();

            drawGameBoard(gameTime);

            spriteBatch.DrawString(
                font,
                "Level: " + levelsCompleted,
                new Vector2(screenX + 220 + (lightsOn.GetLength(0) + 1) * lightOn.Width, halfScreenHeight),
                Color.White);

            spriteBatch.DrawString(
                font,
                "Moves: " + moves,
                new Vector2(screenX + 220 + (lightsOn.GetLength(0) + 1) * lightOn.Width, halfScreenHeight + font.LineSpacing),
                Color.White);

            spriteBatch.DrawString(
                font,
                "Minimum: " + timeAttackMinMoves,
                new Vector2(screenX + 220 + (lightsOn.GetLength(0) + 1) * lightOn.Width, halfScreenHeight + (font.LineSpacing * 2)),
                Color.White);

            // Seconds are padded to two digits, so 3 minutes 7 seconds shows as 3:07.
            spriteBatch.DrawString(
                font,
                "Time: " + timeRemaining.Minutes + ":" + ((timeRemaining.Seconds < 10) ? "0" + timeRemaining.Seconds : "" + timeRemaining.Seconds),
                new Vector2(screenX + 220 + (lightsOn.GetLength(0) + 1) * lightOn.Width, halfScreenHeight + (font.LineSpacing * 3)),
                Color.White);

            spriteBatch.DrawString(
                font,
                "High Score: " + bestTimeAttackScore[(int)difficulty],
                new Vector2(screenX + 220 + (lightsOn.GetLength(0) + 1) * lightOn.Width, halfScreenHeight + (font.LineSpacing * 4)),
                Color.White);

            drawButtons("Flip", "Undo", "Skip", "Reset");
        }

        /// <summary>
        /// Board tiles start 220 pixels right of the left TitleSafeArea edge and 176 pixels above
        /// the vertical centre, one tile per cell at the lightOn texture's size. The selector is
        /// drawn after the cursor's tile so it lies on top.
        /// </summary>
        public void drawGameBoard(GameTime gameTime)
        {
            for (int x = 0; x < lightsOn.GetLength(0); x++)
            {
                for (int y = 0; y < lightsOn.GetLength(1); y++)
                {
                    if (lightsOn[x, y])
                    {
                        spriteBatch.Draw(lightOn, new Vector2(screenX + 220 + (x * lightOn.Width), screenY + halfScreenHeight - 176 + (y * lightOn.Height)), Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(lightOff, new Vector2(screenX + 220 + (x * lightOn.Width), screenY + halfScreenHeight - 176 + (y * lightOn.Height)), Color.White);
                    }

                    if (cursorX == x && cursorY == y)
                    {
                        spriteBatch.Draw(selector, new Vector2(screenX + 220 + (x * lightOn.Width), screenY + halfScreenHeight - 176 + (y * lightOn.Height)), Color.White);
                    }
                }
            }
        }

        public void drawPaused(GameTime gameTime)
        {
            drawGame(gameTime);
            drawPauseBox();
            
            spriteBatch.DrawString(
                font,
                "Paused",
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("Paused").X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + 10),
                Color.White);

            // Labels refreshed every frame so the pause menu shows the live volumes.
            menus[(int)Menus.MENU_PAUSE].items[(int)PauseMenuItems.PAUSEMENU_SOUNDVOLUME].text = "Sound Volume: " + soundVolume;
            menus[(int)Menus.MENU_PAUSE].items[(int)PauseMenuItems.PAUSEMENU_MUSICVOLUME].text = "Music Volume: " + musicVolume;
            // The pause menu starts three line heights above the centre instead of at it.
            drawMenu(Menus.MENU_PAUSE, centerScreen - new Vector2(0, font.LineSpacing * 3));
        }

        public void drawConfirmBackToMain(GameTime gameTime)
        {
            drawGame(gameTime);
            drawPauseBox();

            spriteBatch.DrawString(
                font,
                "Your progress in this level",
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("Your progress in this level").X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + 10),
                Color.White);

            spriteBatch.DrawString(
                font,
                "will be lost. Are you sure",
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("will be lost. Are you sure").X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + font.LineSpacing + 10),
                Color.White);

            spriteBatch.DrawString(
                font,
                "you want to continue?",
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("you want to continue?").X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + (font.LineSpacing * 2) + 10),
                Color.White);

            drawMenu(Menus.MENU_CONFIRMBACKTOMAIN);
        }

        /// <summary>
        /// Overlay screens call this to draw whichever game gameMode names behind them.
        /// </summary>
        public void drawGame(GameTime gameTime)
        {
            switch (gameMode)
            {
                case GameMode.GAMEMODE_STANDARD:
                    drawStandardGame(gameTime);
                    break;
                case GameMode.GAMEMODE_TIMEATTACK:
                    drawTimeAttackGame(gameTime);
                    break;
            }
        }

        /// <summary>
        /// Unlike the in-game overlays, this one draws the plain menu background behind the frame,
        /// because it is reached from the main menu.
        /// </summary>
        public void drawConfirmExit(GameTime gameTime)
        {
            drawBackground();
            drawPauseBox();

            spriteBatch.DrawString(
                font,
                "Are you sure you",
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("Are you sure you").X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + 10),
                Color.White);

            spriteBatch.DrawString(
                font,
                "want to exit?",
                new Vector2(screenX + halfScreenWidth - ((int)font.MeasureString("want to exit?").X / 2),
                screenY + halfScreenHeight - (pauseframe.Height / 2) + font.LineSpacing + 10),
                Color.White);

            drawMenu(Menus.MENU_CONFIRMEXIT);

            drawButtons("Select", "Back", null, null);
        }

        /// <summary>
        /// The upsell screen clears and draws its own full-screen image instead of the menu
        /// background.
        /// </summary>
        public void drawUpsell(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Draw(upsellBackground, new Vector2(0, 0), Color.White);

            drawButtons("Exit", "Back", "Unlock Full Game", null);
        }

        /// <summary>
        /// Clears the frame to black and draws the menu background at the top-left of the screen.
        /// </summary>
        public void drawBackground()
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Draw(menuBackground, new Vector2(0, 0), Color.White);
        }

        /// <summary>
        /// Centres the pause frame on centerScreen; the overlay text is placed relative to the
        /// frame's height.
        /// </summary>
        public void drawPauseBox()
        {
            spriteBatch.Draw(pauseframe, centerScreen + new Vector2(-pauseframe.Width / 2, -pauseframe.Height / 2), Color.White);
        }

        /// <summary>
        /// Draws a menu centred on the screen.
        /// </summary>
        public void drawMenu(Menus menuName)
        {
            drawMenu(menuName, centerScreen);
        }

        /// <summary>
        /// Draws each item centred on startPosition's X, one line height apart, with the selected
        /// item red and wrapped in dashes. The hidden Change Level item skips the offset increase,
        /// so it leaves no gap.
        /// </summary>
        public void drawMenu(Menus menuName, Vector2 startPosition)
        {
            int menuIndex = (int)menuName;
            string curText;
            Vector2 textPosition;
            float offset = 0f;
            Color color;

            for (int i = 0; i < menus[menuIndex].items.Length; i++)
            {
                // Don't draw Change Level menu if Time Attack
                if (gameMode == GameMode.GAMEMODE_TIMEATTACK && menuName == Menus.MENU_PAUSE && i == (int)PauseMenuItems.PAUSEMENU_LEVELSELECT)
                {
                    continue;
                }
                else if (i == menus[menuIndex].curMenuItem)
                {
                    curText = "-" + menus[menuIndex].items[i].text + "-";
                    color = Color.Red;
                }
                else
                {
                    color = Color.White;
                    curText = menus[menuIndex].items[i].text;
                }

                textPosition = startPosition + new Vector2(-font.MeasureString(curText).X / 2, offset);

                spriteBatch.DrawString(font, curText, textPosition, color);

                offset += font.LineSpacing;
            }
        }

        /// <summary>
        /// Draws button hints upward from the bottom-right corner of the TitleSafeArea, in A, B, X,
        /// Y order. A null label is left out and takes no row, so ("Flip", "Undo", null, "Reset")
        /// puts A at the bottom, B above it and Y third.
        /// </summary>
        public void drawButtons(string buttonAText, string buttonBText, string buttonXText, string buttonYText)
        {
            int yOffset = 1;

            if (buttonAText != null)
            {
                // The text is right-aligned to end 60 pixels left of the edge. The icon, drawn at
                // 0.4 scale, starts half its full width left of the edge.
                spriteBatch.DrawString(font, buttonAText, new Vector2(screenX + screenWidth - font.MeasureString(buttonAText).X - 60, screenY + screenHeight - font.LineSpacing * yOffset), Color.White);
                spriteBatch.Draw(buttonA, new Vector2(screenX + screenWidth - buttonA.Width / 2, screenY + screenHeight - font.LineSpacing * yOffset), null, Color.White, 0f, new Vector2(0f, 0f), 0.4f, SpriteEffects.None, 1f);
                yOffset++;
            }

            if (buttonBText != null)
            {
                spriteBatch.DrawString(font, buttonBText, new Vector2(screenX + screenWidth - font.MeasureString(buttonBText).X - 60, screenY + screenHeight - font.LineSpacing * yOffset), Color.White);
                spriteBatch.Draw(buttonB, new Vector2(screenX + screenWidth - buttonB.Width / 2, screenY + screenHeight - font.LineSpacing * yOffset), null, Color.White, 0f, new Vector2(0f, 0f), 0.4f, SpriteEffects.None, 1f);
                yOffset++;
            }

            if (buttonXText != null)
            {
                spriteBatch.DrawString(font, buttonXText, new Vector2(screenX + screenWidth - font.MeasureString(buttonXText).X - 60, screenY + screenHeight - font.LineSpacing * yOffset), Color.White);
                spriteBatch.Draw(buttonX, new Vector2(screenX + screenWidth - buttonX.Width / 2, screenY + screenHeight - font.LineSpacing * yOffset), null, Color.White, 0f, new Vector2(0f, 0f), 0.4f, SpriteEffects.None, 1f);
                yOffset++;
            }

            if (buttonYText != null)
            {
                spriteBatch.DrawString(font, buttonYText, new Vector2(screenX + screenWidth - font.MeasureString(buttonYText).X - 60, screenY + screenHeight - font.LineSpacing * yOffset), Color.White);
                spriteBatch.Draw(buttonY, new Vector2(screenX + screenWidth - buttonY.Width / 2, screenY + screenHeight - font.LineSpacing * yOffset), null, Color.White, 0f, new Vector2(0f, 0f), 0.4f, SpriteEffects.None, 1f);
            }
        }

        /// <summary>
        /// Raw held state for any pad, with no press detection or repeat.
        /// </summary>
        public bool isKeyPressed(Buttons button, PlayerIndex player)
        {
            return (GamePad.GetState(player).IsButtonDown(button));
        }

        /// <summary>
        /// Reports a press on the frame the input goes down, again once it has been held for more
        /// than 500 ms, then every 200 ms after that. It uses the snapshots from checkKeys and a
        /// timing slot per input. For A pressed at 0 ms, it is true at once, at the first frame
        /// past 500 ms, and then after each further 200 ms.
        /// </summary>
        public bool isKeyPressed(Buttons button, GameTime gameTime)
        {
            int arrayLocation = -1;
            long currTime = getTimeInMillis(gameTime);
            float previousState = 0;
            float currentState = 0;
            float direction = 0;

            // Slots 0 to 14 are digital buttons. Slots 15 to 24 are stick directions and triggers,
            // which also record the analog axis and a threshold whose sign gives the direction.
            switch (button)
            {
                case Buttons.A:
                    arrayLocation = 0;
                    break;
                case Buttons.B:
                    arrayLocation = 1;
                    break;
                case Buttons.X:
                    arrayLocation = 2;
                    break;
                case Buttons.Y:
                    arrayLocation = 3;
                    break;
                case Buttons.Start:
                    arrayLocation = 4;
                    break;
                case Buttons.Back:
                    arrayLocation = 5;
                    break;
                case Buttons.BigButton:
                    arrayLocation = 6;
                    break;
                case Buttons.LeftShoulder:
                    arrayLocation = 7;
                    break;
                case Buttons.RightShoulder:
                    arrayLocation = 8;
                    break;
                case Buttons.LeftStick:
                    arrayLocation = 9;
                    break;
                case Buttons.RightStick:
                    arrayLocation = 10;
                    break;
                case Buttons.DPadLeft:
                    arrayLocation = 11;
                    break;
                case Buttons.DPadRight:
                    arrayLocation = 12;
                    break;
                case Buttons.DPadUp:
                    arrayLocation = 13;
                    break;
                case Buttons.DPadDown:
                    arrayLocation = 14;
                    break;
                case Buttons.LeftThumbstickDown:
                    arrayLocation = 15;
                    previousState = prevState.ThumbSticks.Left.Y;
                    currentState = curState.ThumbSticks.Left.Y;
                    direction = -0.5f;
                    break;
                case Buttons.LeftThumbstickUp:
                    arrayLocation = 16;
                    previousState = prevState.ThumbSticks.Left.Y;
                    currentState = curState.ThumbSticks.Left.Y;
                    direction = 0.5f;
                    break;
                case Buttons.LeftThumbstickLeft:
                    arrayLocation = 17;
                    previousState = prevState.ThumbSticks.Left.X;
                    currentState = curState.ThumbSticks.Left.X;
                    direction = -0.5f;
                    break;
                case Buttons.LeftThumbstickRight:
                    arrayLocation = 18;
                    previousState = prevState.ThumbSticks.Left.X;
                    currentState = curState.ThumbSticks.Left.X;
                    direction = 0.5f;
                    break;
                case Buttons.RightThumbstickDown:
                    arrayLocation = 19;
                    previousState = prevState.ThumbSticks.Right.Y;
                    currentState = curState.ThumbSticks.Right.Y;
                    direction = -0.5f;
                    break;
                case Buttons.RightThumbstickUp:
                    arrayLocation = 20;
                    previousState = prevState.ThumbSticks.Right.Y;
                    currentState = curState.ThumbSticks.Right.Y;
                    direction = 0.5f;
                    break;
                case Buttons.RightThumbstickLeft:
                    arrayLocation = 21;
                    previousState = prevState.ThumbSticks.Right.X;
                    currentState = curState.ThumbSticks.Right.X;
                    direction = -0.5f;
                    break;
                case Buttons.RightThumbstickRight:
                    arrayLocation = 22;
                    previousState = prevState.ThumbSticks.Right.X;
                    currentState = curState.ThumbSticks.Right.X;
                    direction = 0.5f;
                    break;
                case Buttons.LeftTrigger:
                    arrayLocation = 23;
                    previousState = prevState.Triggers.Left;
                    currentState = curState.Triggers.Left;
                    direction = 0.5f;
                    break;
                case Buttons.RightTrigger:
                    arrayLocation = 24;
                    previousState = prevState.Triggers.Right;
                    currentState = curState.Triggers.Right;
                    direction = 0.5f;
                    break;
            }

            // Buttons not listed above are never reported pressed.
            if (arrayLocation == -1)
            {
                return false;
            }
            else if (arrayLocation >= 0 && arrayLocation <= 14)
            {
                // A new press resets the repeat flag, so the 200 ms phase starts only after a
                // fresh 500 ms hold.
                if (prevState.IsButtonUp(button) && curState.IsButtonDown(button))
                {
                    buttonRepeat[arrayLocation] = false;
                    pressStartTime[arrayLocation] = currTime;
                    return true;
                }
                else if (prevState.IsButtonDown(button) && curState.IsButtonDown(button) && (currTime - pressStartTime[arrayLocation]) > 500)
                {
                    buttonRepeat[arrayLocation] = true;
                    pressStartTime[arrayLocation] = currTime;
                    return true;
                }
                else if (prevState.IsButtonDown(button) && curState.IsButtonDown(button) && buttonRepeat[arrayLocation] && (currTime - pressStartTime[arrayLocation]) > 200)
                {
                    pressStartTime[arrayLocation] = currTime;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (arrayLocation >= 15)
            {
                // Analog inputs count as down past a threshold of 0.5 in the given direction.
                // Moving stick Y from -0.2 to -0.6 crosses -0.5 and fires LeftThumbstickDown; the
                // triggers, which rest at 0, fire at 0.5.
                if (direction < 0)
                {
                    if (previousState > direction && currentState <= direction)
                    {
                        buttonRepeat[arrayLocation] = false;
                        pressStartTime[arrayLocation] = currTime;
                        return true;
                    }
                    else if (previousState <= direction && currentState <= direction && (currTime - pressStartTime[arrayLocation]) > 500)
                    {
                        buttonRepeat[arrayLocation] = true;
                        pressStartTime[arrayLocation] = currTime;
                        return true;
                    }
                    else if (previousState <= direction && currentState <= direction && buttonRepeat[arrayLocation] && (currTime - pressStartTime[arrayLocation]) > 200)
                    {
                        pressStartTime[arrayLocation] = currTime;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // The same three cases as the negative branch, with the comparisons mirrored
                    // for a positive threshold.
                    if (previousState < direction && currentState >= direction)
                    {
                        buttonRepeat[arrayLocation] = false;
                        pressStartTime[arrayLocation] = currTime;
                        return true;
                    }
                    else if (previousState >= direction && currentState >= direction && (currTime - pressStartTime[arrayLocation]) > 500)
                    {
                        buttonRepeat[arrayLocation] = true;
                        pressStartTime[arrayLocation] = currTime;
                        return true;
                    }
                    else if (previousState >= direction && currentState >= direction && buttonRepeat[arrayLocation] && (currTime - pressStartTime[arrayLocation]) > 200)
                    {
                        pressStartTime[arrayLocation] = currTime;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Must run exactly once per frame before input is read. A second call would make both
        /// snapshots equal and lose every press edge.
        /// </summary>
        public void checkKeys()
        {
            prevState = curState;
            curState = GamePad.GetState(controllingPlayer);
        }

        /// <summary>
        /// Ticks are 100 ns units, so 12,345,678 ticks give 1234 ms, with integer division dropping
        /// the rest.
        /// </summary>
        public long getTimeInMillis(GameTime gameTime)
        {
            return gameTime.TotalRealTime.Ticks / TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// Applies the stored music volume, starts the song on loop, and resets the track caption
        /// to the bottom-left of the TitleSafeArea with its timer at zero.
        /// </summary>
        public void playMusic(Song song)
        {
            setMusicVolume(musicVolume);
            MediaPlayer.Play(song);
            MediaPlayer.IsRepeating = true;

            displayTrack = true;
            currentTrack = song;
            trackPosition = new Vector2(screenX, screenY + screenHeight - font.LineSpacing);
            trackDisplayTime = 0;
        }

        /// <summary>
        /// 100 maps to 0.5 and 50 to 0.25, so the setting spans half of MediaPlayer's 0 to 1 range.
        /// </summary>
        public void setMusicVolume(int volume)
        {
            MediaPlayer.Volume = volume * 0.005f;
        }

        /// <summary>
        /// The same 0.005 scaling as music, applied to the sound bank category.
        /// </summary>
        public void setSoundVolume(int volume)
        {
            soundCategory.SetVolume(volume * 0.005f);
        }

        /// <summary>
        /// Picks the caption by comparing the song reference with the three loaded songs, holds it
        /// still for 200 draw calls, then slides it left one pixel per frame. Once the text's right
        /// edge passes X 0 it hides itself: text 300 pixels wide starting at X 64 disappears 365
        /// frames after it starts moving.
        /// </summary>
        public void drawTrackName(Song currentTrack)
        {
            string trackString = "";

            if (currentTrack == menuMusic)
            {
                trackString = "Tea Roots - Kevin MacLeod";
            }
            else if (currentTrack == standardMusic)
            {
                trackString = "One Sly Move - Kevin MacLeod";
            }
            else if (currentTrack == attackModeMusic)
            {
                trackString = "Kick Shock - Kevin MacLeod";
            }

            // Counted per draw call, not per unit of time, so the hold time depends on the frame
            // rate.
            trackDisplayTime += 1;

            if (trackDisplayTime > 200)
            {
                trackPosition -= new Vector2(1.0f, 0);
            }

            spriteBatch.DrawString(font, "Track: " + trackString, trackPosition, Color.White);

            if ((trackPosition.X + font.MeasureString("Track: " + trackString).X) < 0)
            {
                displayTrack = false;
            }
        }
    }
}
