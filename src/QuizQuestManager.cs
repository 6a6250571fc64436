using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using QuizQuest.Content;
using QuizQuest.Core;
using QuizQuest.Game;
using QuizQuest.Game.Quests;
using QuizQuest.Menu.FrontEnd;
using QuizQuest.Menu.Game;
using QuizQuest.Players;

namespace QuizQuest
{
    /// <summary>
    /// Top-level game: runs a GameState machine that routes Update and Draw to the active screen
    /// and wires the screens' events.
    /// </summary>
    public class QuizQuestManager : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Track that plays when the game over screen is displayed
        /// </summary>
        private const Track GameOverTrack = Track.Bronzed;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        private GameManager gameManager;
        
        #region Menus

        /// <summary>
        /// Displayed at the start
        /// </summary>
        private StartMenu startMenu;

        /// <summary>
        /// Actual Front End menu
        /// </summary>
        private MainMenu mainMenu;

        private Help helpMenu;

        /// <summary>
        /// Used to select the quest to play
        /// </summary>
        private GameSelect gameSelect;

        /// <summary>
        /// End of game summary screen
        /// </summary>
        private GameEnded gameEnded;

        /// <summary>
        /// Controller selection screen
        /// </summary>
        private ControllerSelect controllerSelect;

        #endregion

        /// <summary>
        /// Current Game State
        /// </summary>
        private GameState state = GameState.Initialising;

        /// <summary>
        /// Handles players logging in and out
        /// </summary>
        private ProfileManager playerManager;

        /// <summary>
        /// The current quest selected
        /// </summary>
        private Quest currentQuest;

        /// <summary>
        /// Loading screen - displays the current data being loaded
        /// </summary>
        private LoadingScreen loadingScreen = new LoadingScreen();

        /// <summary>
        /// Text showing current state information
        /// </summary>
        private string stateDescription = "Nowt";

        /// <summary>
        /// If a round has been provided for the game to start at use that
        /// </summary>
        private int startingRound = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        public QuizQuestManager()
        {
            graphics = new GraphicsDeviceManager(this);
            // Content is loaded relative to this folder.
            Content.RootDirectory = "Content";

            // Normally we'd have to hook this up ourselves but using this component does it for us
            Components.Add(new GamerServicesComponent(this));
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Loading runs after base.Initialize so the graphics device and services already
            // exist.
            LoadAndInitialise(true);
        }

        protected override void LoadContent() 
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void UnloadContent() {}

        protected override void Update(GameTime gameTime)
        {
            // Update player login as long as we are fully initialised
            if (this.state != GameState.StartMenu && this.state != GameState.Loading && this.state != GameState.Initialising)
            {
                this.playerManager.Update(gameTime);
            }
            
            switch (this.state)
            {
                case GameState.StartMenu:
                    this.startMenu.Update(gameTime);
                    break;
                case GameState.MainMenu:
                    mainMenu.Update(gameTime);
                    break;
                case GameState.Initialising:
                case GameState.Loading:
                case GameState.Quitting:
                    // Nothing to do here, the stateDescription string has
                    // probably just changed
                    break;
                case GameState.ControllerSelect:
                    this.controllerSelect.Update(gameTime);
                    break;
                case GameState.GameSelect:
                    this.gameSelect.Update(gameTime);
                    break;
                case GameState.GameResult:
                    this.gameEnded.Update(gameTime);
                    break;
                case GameState.GameQuestion:
                    this.gameManager.Update(gameTime);
                    break;
                case GameState.Help:
                    this.helpMenu.Update(gameTime);
                    break;
                default:
                    // An unhandled state throws here, while Draw just shows a message, so each new
                    // state needs a case in both.
                    throw new Exception("Unknown GameState: " + this.state.ToString());
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            switch (this.state)
            {
                case GameState.Initialising:
                case GameState.Loading:
                    this.loadingScreen.Draw(spriteBatch, this.stateDescription);
                    break;
                case GameState.StartMenu:
                    startMenu.Draw(spriteBatch);
                    break;
                case GameState.MainMenu:
                    mainMenu.Draw(spriteBatch);
                    break;
                case GameState.Help:
                    helpMenu.Draw(spriteBatch);
                    break;
                case GameState.ControllerSelect:
                    controllerSelect.Draw(spriteBatch);
                    break;
                case GameState.GameSelect:
                    gameSelect.Draw(spriteBatch);
                    break;
                case GameState.GameResult:
                    gameEnded.Draw(spriteBatch);
                    break;
                case GameState.GameQuestion:
                    gameManager.Draw(spriteBatch);
                    break;
                default:
                    this.loadingScreen.Draw(spriteBatch, "Unknown Game State: " + this.state.ToString());
                    break;
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Performs the loading and initialisation for the game
        /// </summary>
        private void LoadAndInitialise(bool full)
        {
            // Run the load code in a different thread
            Thread loadAssets;
            if (full)
            {
                // Loading runs on a worker thread; state and stateDescription are written from it
                // while Update and Draw read them on the main thread.
                loadAssets = new Thread(() =>
                {
                    this.LoadAssets();
                    this.SetupObjects();

                    // All done, show the login screen (regardless of a successful login
                    // we will be able to get to the front end next
                    this.OnNewGameState(GameState.StartMenu);
                });
            }
            else
            {
                // A partial reload rebuilds objects but keeps the loaded assets.
                loadAssets = new Thread(() =>
                {
                    this.SetupObjects();

                    // All done, show the login screen (regardless of a successful login
                    // we will be able to get to the front end next
                    this.OnNewGameState(GameState.StartMenu);
                });
            }
            loadAssets.Start();
        }

        /// <summary>
        /// Loads required assets
        /// </summary>
        private void LoadAssets()
        {
            // Each description is set before its step so the loading screen names what is still in
            // progress.
            this.state = GameState.Loading;
            this.stateDescription = "Loading backgrounds";
            BackgroundManager.LoadBackgrounds(this);

            this.stateDescription = "Loading fonts";
            FontManager.LoadFonts(this);

            this.stateDescription = "Loading SFX";
            SfxManager.LoadSfx(this);

            this.stateDescription = "Loading Music";
            MusicManager.LoadMusic(this);

            this.stateDescription = "Loading sprites";
            SpriteManager.LoadSprites(this);
        }

        /// <summary>
        /// Performs the general data object setup
        /// </summary>
        private void SetupObjects()
        {
            // Setup game classes
            this.state = GameState.Initialising;
            this.stateDescription = "Initialising game data";
            this.gameManager = new GameManager(this);
            // Menus and managers are rebuilt on each reload, so handlers are attached to the new
            // instances every time.
            this.gameManager.OnQuestComplete += this.OnGameEnded;

            this.playerManager = new ProfileManager(this);
            this.playerManager.OnMainPlayerLogOut += this.OnMainPlayerLogOut;

            this.stateDescription = "Initialising menus";

            // Start Menu
            this.startMenu = new StartMenu();
            this.startMenu.OnMainPlayerSelected += this.OnMainPlayerSelected;
            this.startMenu.OnQuit += this.OnPlayerQuit;

            // Help Menu
            this.helpMenu = new Help();
            this.helpMenu.OnNewGameState += this.OnNewGameState;

            // Main Menu
            this.mainMenu = new MainMenu();
            this.mainMenu.OnNewGameState += this.OnNewGameState;

            // Game Selection
            this.gameSelect = new GameSelect();
            this.gameSelect.OnNewGameState += this.OnNewGameState;
            this.gameSelect.OnQuestSelected += this.OnQuestSelected;

            // Player Controller Selection
            this.controllerSelect = new ControllerSelect();
            this.controllerSelect.OnGameStart += this.OnGameStart;
            this.controllerSelect.OnNewGameState += this.OnNewGameState;

            // Game over
            this.gameEnded = new GameEnded();
            this.gameEnded.OnNewGameState += this.OnNewGameState;
        }

        /// <summary>
        /// Called when the main player signs out on the xbox
        /// </summary>
        private void OnMainPlayerLogOut()
        {
            // State is set before the reload starts so Update stops using the old menus straight
            // away.
            this.state = GameState.Initialising;
            this.LoadAndInitialise(false);
        }

        /// <summary>
        /// When a main player has been selected we can show the main menu
        /// </summary>
        private void OnMainPlayerSelected(PlayerIndex player)
        {
			this.playerManager.MainPlayerIndex = player;
            this.OnNewGameState(GameState.MainMenu);
        }

        private void OnPlayerQuit()
        {
            this.state = GameState.Quitting;
            this.Exit();
        }

        /// <summary>
        /// A Game State class has requested that the game changes screen
        /// </summary>
        private void OnNewGameState(GameState newState)
        {
            // Menu music is started for every state change, including the start menu after a
            // reload.
            MusicManager.PlayMenuTrack();
            switch (newState)
            {
                case GameState.ControllerSelect:
                    // MainPlayerIndex.Value throws if it has no value, so these states need a main
                    // player chosen on the start menu first.
                    this.controllerSelect.Initialise(this.playerManager.MainPlayerIndex.Value);
                    this.state = newState;
                    break;
                case GameState.GameSelect:
                    // Switch to menu music if we have returned from the manual
                    MusicManager.PlayMenuTrack();

                    // Make sure our quests are loaded
                    this.gameSelect.Initialise(this.playerManager.MainPlayerIndex.Value, this.gameManager.LoadedQuests);
                    this.state = newState;
                    break;
                case GameState.Initialising:
                    // State is set before the reload starts, so the worker thread's StartMenu comes
                    // last.
                    this.state = newState;
                    this.LoadAndInitialise(false);
                    break;
                case GameState.MainMenu:
                    // Just in case a sign out has occurred we need to reset the main player before showing the main menu
                    this.mainMenu.Initialise(this.playerManager.MainPlayerIndex.Value);
                    this.state = newState;
                    break;
                case GameState.Help:
                    this.helpMenu.Initialise(this.playerManager.MainPlayerIndex.Value);
                    this.state = newState;
                    break;
                case GameState.Quitting:
                    this.OnPlayerQuit();
                    this.state = newState;
                    break;
                case GameState.StartMenu:
                    this.state = newState;
                    break;
                default:
                    throw new Exception("Unexpected new state");
            }
        }

        /// <summary>
        /// When the game is selected from the main menu the data is handed straight to the Manager 
        /// </summary>
        private void OnQuestSelected(Quest quest, int selectedStart)
        {
            // The quest is stored first because ControllerSelect leads to OnGameStart, which reads
            // it.
            this.currentQuest = quest;

            // Now select the controllers to play the game
            this.OnNewGameState(GameState.ControllerSelect);
            // Set after the screen change; this works because OnGameStart runs later, from
            // controller select input.
            this.startingRound = selectedStart;
        }

        /// <summary>
        /// Called when the main controller approves a game start
        /// </summary>
        private void OnGameStart(System.Collections.Generic.List<PlayerIndex> players)
        {
            // Switch music for the quest
            MusicManager.PlayMenuTrack();            

            // The state changes before StartQuest runs.
            this.state = GameState.GameQuestion;
            this.gameManager.StartQuest(this.currentQuest, players, this.playerManager.MainPlayerIndex.Value, this.startingRound);
        }

        /// <summary>
        /// Called when the Game has completed and the results are to be shown
        /// </summary>
        private void OnGameEnded(QuestResults results)
        {
            // Play "Game Over" Music
            MusicManager.Play(GameOverTrack);

            // The results screen is initialised here because the quest has ended.
            this.state = GameState.GameResult;
            this.gameEnded.Initialise(this.playerManager.MainPlayerIndex.Value, results);
        }
    }
}
