/*
 * Runs a match-three board game on a grid of Block cells. Each cell has a bottom item in Items[0]
 * and a top item in Items[1]. HandlePutBlockOnMap places two-item pieces from two or three slots
 * and counts them. Once the round's quota is reached, PrepareNextRound shifts top items one cell
 * in the current direction, and CalResultGame scans rows, columns and, in adventure mode,
 * diagonals for runs of three or more. GameWin scores a pass and rescans until nothing matches,
 * then CheckCondictionNewRound either ends the game or calls GenerateNextRound to deal new pieces
 * and pick a new direction. Coroutines share the lists ListBlockWin, ListBlockMove, ListBlockNew
 * and ListItemTypeNew and the counters totalLine, totalColor, maxNumGemWin and WinTimes, so their
 * clear and reset points matter. Boosters, save and load, tutorial hooks, PlayerPrefs statistics
 * and session tracking all work on the same static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MisaVan;

namespace MisaVan
{
    public class GameLogic : IEventListener
    {
        /// <summary>
        /// Board cell holding the most recent undoable piece, where (-1, -1) means none has been
        /// recorded. HandleUndoCell and AnimationUndo index Blocks with it directly, so it must
        /// point at a real cell before an undo is triggered.
        /// </summary>
        [HideInInspector]
        public Cell UndoCell = new Cell(-1, -1);

        /// <summary>
        /// Slot number (1, 2 or 3) that the undoable piece came from. AnimationUndo switches on it,
        /// so -1 or any other value moves no slot back.
        /// </summary>
        [HideInInspector]
        public int IndexUndo = -1;

        /// <summary>
        /// Pieces placed in the current round. GetDataInit resets it to 0 when a round is dealt,
        /// HandleUndoCell takes one off, and it is compared with TimePutBlockDone to decide when
        /// the round is resolved.
        /// </summary>
        [HideInInspector]
        public int CountPutBlock = 0;

        /// <summary>
        /// Undo uses left in the game. HandleUndoCell subtracts one and ResetGame restores 3; the
        /// count itself is not checked against zero in this class.
        /// </summary>
        [HideInInspector]
        public int TimeUndo = 3;

        /// <summary>
        /// Board grid indexed [row, col], built by InitMap. A cell counts as empty when Items[0] is
        /// NONE, and its visible type is Items[1] when set, otherwise Items[0].
        /// </summary>
        private Block[,] Blocks;
        /// <summary>
        /// Cells matched by the current scan pass, filled through AddCell by the row, column and
        /// diagonal scans. CalScore and GameWin read it, and GameWin clears it before the next
        /// pass.
        /// </summary>
        private List<Cell> ListBlockWin = new List<Cell>();
        /// <summary>
        /// Cells a booster may target, rebuilt by GetListItemsBlock before each selection is
        /// broadcast.
        /// </summary>
        private List<Cell> ListBlockItemsChoosed = new List<Cell>();
        /// <summary>
        /// Source cells of top items pushed by the wind. The list is kept index-aligned with
        /// ListBlockNew and ListItemTypeNew.
        /// </summary>
        private List<Cell> ListBlockMove = new List<Cell>();
        /// <summary>
        /// Destination cells for the pushed items, at the same index as their source in
        /// ListBlockMove.
        /// </summary>
        private List<Cell> ListBlockNew = new List<Cell>();
        /// <summary>
        /// Item types being moved, at the same index as the two cell lists.
        /// SetDataAfterShowAnimation applies all three, and PrepareNextRound clears them only after
        /// the scan that follows.
        /// </summary>
        private List<ItemType> ListItemTypeNew = new List<ItemType>();

        /// <summary>
        /// Backing field for CurrentDirection. Code that should show the flag animation assigns the
        /// property instead.
        /// </summary>
        private Direction currentDirection = Direction.LEFT;

        /// <summary>
        /// Pieces that must be placed before the wind blows: 2 from SetupClassicMode, 3 from
        /// InitAdventureMode.
        /// </summary>
        private int TimePutBlockDone = 2;
        public List<Cell> ListNodeCross = new List<Cell>();
        /// <summary>
        /// Cells where a run reached five, holding the middle cell of those five.
        /// SetDataBlockAfterWin spawns a rainbow there when that cell is cleared.
        /// </summary>
        private List<Cell> itemsRainbownWin = new List<Cell>();
        /// <summary>
        /// Local position of cell (0, 0). Columns step right from it and rows step down, so row 0
        /// is the top row.
        /// </summary>
        private Vector3 PositionInit = new Vector3(-3.4f, 4.151f, 0f);

        // score
        private Dictionary<ItemType, int> scorePerType = new Dictionary<ItemType, int>();
        /// <summary>
        /// Chain counter. It starts at 1, GameWin adds one after each scoring pass, and
        /// GenerateNextRound logs it and sets it back to 1. CalScore builds its base score from it.
        /// </summary>
        private int WinTimes = 1;

        // variable
        public bool IsTutorial;
        /// <summary>
        /// Integer copy of the direction, written whenever a round is dealt, a save is loaded or
        /// booster 1 is used.
        /// </summary>
        public int DirectionSave = -1;
        /// <summary>
        /// Current tutorial step. HandlePutBlockOnMap and PrepareNextRound branch on STEP2, STEP3
        /// and STEP4.
        /// </summary>
        public StepTutorial StepTutorial;
        /// <summary>
        /// Counter appended to the tutorial-step tracking event and increased after each one is
        /// sent.
        /// </summary>
        public int StepTutorialTracking = 0;

        /// <summary>
        /// Board rows: 5 in classic, 6 in adventure. Both sizes must be set before InitMap builds
        /// the grid.
        /// </summary>
        private int gameRow = 0;
        private int gameCol = 0;

        /// <summary>
        /// Games started. SetupStartGame adds one, pause stores it under "TimePlayGame", and the
        /// tracking events report it.
        /// </summary>
        private int timePlayGame;
        /// <summary>
        /// Backing fields for the four booster counts. Code that should notify the UI writes the
        /// TimeHelp* properties instead.
        /// </summary>
        private int timeHelpChangeDirection;
        private int timeHelpSwitchItems;
        private int timeHelpRemoveItem;
        private int timeHelpRainbow;

        /// <summary>
        /// Number of distinct runs found in the current pass. Each run adds one when it first
        /// reaches length three, however long it grows afterwards.
        /// </summary>
        private int totalLine;
        /// <summary>
        /// Distinct visible types among the matched cells, set by CalScore from scorePerType.
        /// </summary>
        private int totalColor;
        /// <summary>
        /// Longest run longer than three in the current pass, or 0 when no run exceeds three.
        /// </summary>
        private int maxNumGemWin;
        private int score = 0;
        private int highestScoreClassic;
        private int highestScoreAdventure;
        /// <summary>
        /// True until the classic save has been loaded once. SetupClassicMode reads the file only
        /// on that first entry or after returning home.
        /// </summary>
        private bool isFirstTimeLogin = true;
        /// <summary>
        /// Same role as isFirstTimeLogin, for the adventure save.
        /// </summary>
        private bool isFirstTimeLoginAdvancedMode = true;
        /// <summary>
        /// Set when the score first passes the stored best, so the high-score sound and event
        /// happen at most once per game. ResetGame clears it.
        /// </summary>
        private bool isReplaceHighestScore = false;

        // Object
        public GameObject Map;
        /// <summary>
        /// Prefab pooled by BlockPool for the board cells.
        /// </summary>
        public GameObject BlockTemp;

        /// <summary>
        /// Pool of board cells, created in Awake from BlockTemp. RemoveMap resets it through
        /// ResetBlock.
        /// </summary>
        private PoolObject BlockPool;
        /// <summary>
        /// Rainbow effect template, deactivated in Awake before it is handed to RainbowPool.
        /// </summary>
        public GameObject Rainbow;
        private PoolObject RainbowPool;
        /// <summary>
        /// Piece slots 1 to 3. Block3 is dealt and shown only in adventure mode, and
        /// HandlePutBlockOnMap maps any slot index other than 1 or 2 to it.
        /// </summary>
        public Block Block1;
        public Block Block2;
        public Block Block3;
        /// <summary>
        /// Background of the third slot, shown by InitAdventureMode and hidden by SetupClassicMode.
        /// </summary>
        public GameObject BGBlock3;

        //static variable
        public static GameLogic Instance;

        // Event variable
        [HideInInspector]
        public ScreenView CurrentScreenView = ScreenView.Scr_Home;

        // Notification
        public bool IsFirstTimeShowNotification;

        /// <summary>
        /// Set when a booster unlock animation starts. While it is true, CheckCondictionNewRound
        /// waits 8 seconds before deciding on game over or the next round.
        /// </summary>
        public bool IsShowAnimationUnlockBooster;

        public GameMode CurrentGameMode { get; set; }
        public int GameRow { get { return gameRow; } }
        public int GameCol { get { return gameCol; } }

        /// <summary>
        /// Every assignment, including loads, boosters and tutorial steps, passes through this
        /// setter and so sends the flag animation for the new direction.
        /// </summary>
        public Direction CurrentDirection
        {
            get => currentDirection;
            set
            {
                currentDirection = value;
                Singleton<EventBroadcast>.Instance.ShowAnimtionFlag(currentDirection);
            }
        }
        /// <summary>
        /// 1 after RemoveMap and 0 from SetupStartGame. When a save holds 1, the loaders restore
        /// only the counters and skip the board.
        /// </summary>
        public int IsMapEmpty { get; set; }
        public bool IsOneMoreChanceDone { get; set; }

        private bool isShowNotification = false;
        public bool IsShowNotification { get => isShowNotification; set => isShowNotification = value; }

        /// <summary>
        /// The setter pushes each new value to the UI, so Score += in GameWin shows the gain at
        /// once.
        /// </summary>
        public int Score
        {
            get => score;
            set
            {
                score = value;
                Singleton<EventBroadcast>.Instance.ShowScore(score);
            }
        }

        /// <summary>
        /// The setter also writes PlayerPrefs and the UI. Loading the value from PlayerPrefs in
        /// SetupClassicMode therefore writes the same value back and refreshes the display.
        /// </summary>
        public int HighestScoreClassic
        {
            get => highestScoreClassic;
            set
            {
                highestScoreClassic = value;
                PlayerPrefs.SetInt("HighestScoreClassic", highestScoreClassic);
                Singleton<EventBroadcast>.Instance.ShowHighestScore(highestScoreClassic);
            }
        }

        public int HighestScoreAdventure
        {
            get
            {
                return highestScoreAdventure;
            }
            set
            {
                highestScoreAdventure = value;
                PlayerPrefs.SetInt("HighestScoreAdventure", highestScoreAdventure);
                Singleton<EventBroadcast>.Instance.ShowHighestScore(highestScoreAdventure);
            }
        }

        /// <summary>
        /// Counted up by TrackingSessionStart for each tracked session and stored when the app
        /// pauses.
        /// </summary>
        public int NumberSession { get; set; }
        public bool IsClassicReturnHome;
        public bool IsAdvancedReturnHome;
        public int NumberClickBanner { get; set; }
        public int NumberClickInterstitial { get; set; }
        /// <summary>
        /// Whole minutes of earlier sessions, added by TrackingSessionStart when a gap of more than
        /// 5 minutes closes the previous session.
        /// </summary>
        public float TimePlayGameMinutes { get; set; }

        // Insight tracking
        private bool isCountTimePlayGame;
        /// <summary>
        /// Whether each minute-mark event has already been sent. GetDataTracking loads them,
        /// TrackingAllMinMark sets each at most once, and pause stores them while counting.
        /// </summary>
        private bool isTracking15MinMark;
        private bool isTracking10MinMark;
        private bool isTracking7MinMark;
        private bool isTracking5MinMark;
        private bool isTracking3MinMark;
        private bool isTracking2MinMark;
        private bool isTracking1MinMark;
        /// <summary>
        /// Seconds of play counted by Update during the first-day window, restored from and saved
        /// to "TOTAL_TIME_DAY0_COUNT".
        /// </summary>
        private float timeCountInGameDay0;

        /// <summary>
        /// Picks a random new direction for the next round through the property, so the flag
        /// animation follows.
        /// </summary>
        private void ChangeDirection()
        {
            var direction = Random.Range(0, 4);
            // Random.Range with int bounds excludes the upper bound, giving 0 to 3. Redrawing
            // until the value differs from the current one means two rounds in a row never share a
            // direction, and the cast treats values 0 to 3 as Direction members.
            while (direction == (int)CurrentDirection)
            {
                direction = Random.Range(0, 4);
            }
            CurrentDirection = (Direction)direction;
        }

        /// <summary>
        /// Cells are scaled so the board is as wide as five full-size cells. Example: 5x5 gives
        /// scale 1 and a step of 1.7. 6x6 gives scale 0.833 and a step of about 1.417.
        /// </summary>
        private void InitMap()
        {
            // The grid is rebuilt on every game setup. Cells come from BlockPool and are parented
            // to Map.
            Blocks = new Block[gameRow, gameCol];
            float widthScale = 5f / gameRow;
            float heightScale = 5f / gameCol;
            for (int row = 0; row < Blocks.GetLength(0); row++)
            {
                for (int col = 0; col < Blocks.GetLength(1); col++)
                {
                    // X grows with the column and y shrinks with the row. On a 6x6 board, cell (1,
                    // 2) lands at x = -3.4 + 2 * 1.7 * 0.833 ≈ -0.567 and y = 4.151 - 1 * 1.417 ≈
                    // 2.734.
                    Vector3 pos = new Vector3(PositionInit.x + col * 1.7f * widthScale, PositionInit.y - row * 1.7f * heightScale, 0);
                    Vector3 scale = new Vector3(widthScale, heightScale, 1f);
                    // The position passed to CreateObject is replaced by localPosition once the
                    // cell is parented, so pos is effectively local to Map.
                    var newBlock = BlockPool.CreateObject(pos, default);
                    newBlock.transform.SetParent(Map.transform);
                    newBlock.transform.localPosition = pos;
                    newBlock.transform.localScale = scale;
                    // Each cell keeps its own row and column so its components can report board
                    // coordinates.
                    Blocks[row, col] = newBlock.GetComponent<Block>();
                    Blocks[row, col].Row = row;
                    Blocks[row, col].Col = col;
                }
            }

            // Sent only after every cell exists, so background styling reaches the whole board.
            Singleton<EventBroadcast>.Instance.ShowTypeBGBlock();
        }

        /// <summary>
        /// Restores a classic save into the counters, the two slots and the board.
        /// FileManager.LoadDataGameFromFile(GameMode.CLASSIC) has to run first, as SetupClassicMode
        /// does. If either loaded object is null, the method returns and the freshly dealt state
        /// stays.
        /// </summary>
        private void LoadDataGameFromFile()
        {
            if (Singleton<FileManager>.Instance.InfoSaveGame == null)
            {
                return;
            }
            if (Singleton<FileManager>.Instance.DataGameLoad == null)
            {
                return;
            }

            var infoSaveGame = Singleton<FileManager>.Instance.InfoSaveGame;

            // Score, CurrentDirection and the TimeHelp* values are assigned through their
            // properties, so the UI follows each restored value.
            UndoCell.row = infoSaveGame.CellUndoRow;
            UndoCell.col = infoSaveGame.CellUndoCol;
            Score = infoSaveGame.Score;
            IndexUndo = infoSaveGame.UndoPosition;
            CurrentDirection = infoSaveGame.CurrentDirection;
            DirectionSave = (int)CurrentDirection;
            TimeUndo = infoSaveGame.TimeUndo;
            CountPutBlock = infoSaveGame.CountPutBlock;
            IsBoughtUndo = infoSaveGame.IsBoughtUndo > 0 ? true : false;
            StepBuyMoreBooster1 = infoSaveGame.StepBuyMoreBooster1;
            StepBuyMoreBooster2 = infoSaveGame.StepBuyMoreBooster2;
            StepBuyMoreBooster3 = infoSaveGame.StepBuyMoreBooster3;
            StepBuyMoreBooster4 = infoSaveGame.StepBuyMoreBooster4;
            IsOneMoreChanceDone = infoSaveGame.IsOnceMoreChance > 0 ? true : false;
            TimeHelpChangeDirection = infoSaveGame.TimeBoosterChangeDirection;
            TimeHelpSwitchItems = infoSaveGame.TimeBoosterSwitchItems;
            TimeHelpRemoveItem = infoSaveGame.TimeBoosterRemoveItems;
            TimeHelpRainbow = infoSaveGame.TimeBoosterRainbow;

            // A save taken from an emptied map keeps the counters above but holds no pieces or
            // cells to restore.
            if (infoSaveGame.IsMapEmpty == 1)
            { // Map empty
                return;
            }

            // Saved list layout: entry 0 is slot 1, entry 1 is slot 2, and every later entry is a
            // board cell carrying its own Row and Col.
            var listDataBlock = Singleton<FileManager>.Instance.DataGameLoad.ListBlocks;
            if (listDataBlock.Count <= 0)
            {
                return;
            }

            // A slot whose first item is NONE had already been placed, so only slots that still
            // hold a piece are activated and animated. Empty slots keep their current active state
            // here.
            Block1.Items[0].Type = listDataBlock[0].Item1Type;
            Block1.Items[1].Type = listDataBlock[0].Item2Type;
            if (listDataBlock[0].Item1Type != ItemType.NONE)
            {
                Block1.gameObject.SetActive(true);
                Block1.GetComponent<InitSlot>().PlayAnimationInitBlock();
            }
            Block2.Items[0].Type = listDataBlock[1].Item1Type;
            Block2.Items[1].Type = listDataBlock[1].Item2Type;
            if (listDataBlock[1].Item1Type != ItemType.NONE)
            {
                Block2.gameObject.SetActive(true);
                Block2.GetComponent<InitSlot>().PlayAnimationInitBlock();
            }

            // Every piece of the round had been placed before saving, so undo is hidden and the
            // wind is applied now.
            if (CountPutBlock == TimePutBlockDone)
            {
                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, false);
                // StartCoroutine runs PrepareNextRound only up to its first wait, so the board
                // entries copied in the loop below are in place before the wind is applied.
                StartCoroutine(PrepareNextRound());
            }
            else if (CountPutBlock == 1)
            { // put 1 block only 2B
                // One piece placed: undo stays offered for the saved slot. If slot 1 is empty it
                // is hidden; otherwise slot 2 is hidden.
                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, true);
                if (Block1.Items[0].Type == ItemType.NONE)
                {
                    Block1.gameObject.SetActive(false);
                }
                else
                {
                    Block2.gameObject.SetActive(false);
                }
            }

            // Entries from index 2 onward are board cells. Both layers are written, so stacked
            // items come back as they were.
            for (int index = 2; index < listDataBlock.Count; index++)
            {
                Blocks[listDataBlock[index].Row, listDataBlock[index].Col].Items[0].Type = listDataBlock[index].Item1Type;
                Blocks[listDataBlock[index].Row, listDataBlock[index].Col].Items[1].Type = listDataBlock[index].Item2Type;
            }

            // A restored board with every bottom layer filled is treated as finished. Score is
            // zeroed, the map is cleared and the mode is set up again. isFirstTimeLogin and
            // IsClassicReturnHome are cleared first, so the new setup does not read the file
            // again.
            if (IsGameOver())
            {
                Score = 0;
                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, false);
                isFirstTimeLogin = false;
                IsClassicReturnHome = false;
                Instance.RemoveMap();
                switch (Instance.CurrentGameMode)
                {
                    case GameMode.CLASSIC:
                        {
                            Instance.SetupClassicMode();
                        }
                        break;
                    case GameMode.ADVENTURE:
                        {
                            Instance.SetupAdventureMode();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Marks the map empty, returns the pooled cells and hides the first two slots, then runs
        /// ResetGame, which also clears the board data and stops this object's coroutines.
        /// </summary>
        public void RemoveMap()
        {
            IsMapEmpty = 1;
            // Returns the pooled board cells through BlockPool.
            BlockPool.ResetBlock();
            Block1.gameObject.SetActive(false);
            Block2.gameObject.SetActive(false);
            ResetGame();
        }

        /// <summary>
        /// After a 1 second pause, stores the score as the mode's best if it is higher, broadcasts
        /// game over, counts the finished game and saves the statistics to PlayerPrefs.
        /// </summary>
        private IEnumerator SetupGameOver()
        {
            yield return new WaitForSeconds(1);
            // Adventure and classic bests are kept apart; every mode other than ADVENTURE goes to
            // the classic best.
            if (CurrentGameMode == GameMode.ADVENTURE)
            {
                if (Score > HighestScoreAdventure)
                {
                    HighestScoreAdventure = Score;
                    Singleton<EventBroadcast>.Instance.ShowHighestScore(HighestScoreAdventure);
                }
            }
            else
            {
                if (Score > HighestScoreClassic)
                {
                    HighestScoreClassic = Score;
                    Singleton<EventBroadcast>.Instance.ShowHighestScore(HighestScoreClassic);
                }
            }
            Singleton<EventBroadcast>.Instance.GameOver();
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxEndGame);
            TotalGameDone++;
            SaveValueNotification();
        }

        /// <summary>
        /// Places the piece from the given slot onto (row, col) and handles undo bookkeeping and
        /// the end of the round.
        /// </summary>
        public void HandlePutBlockOnMap(int row, int col, int indexSlot)
        {
            // Slot 1 maps to Block1, slot 2 to Block2, and any other value to Block3.
            Block currentBlock = indexSlot == 1 ? Block1 : indexSlot == 2 ? Block2 : Block3;
            bool isPlaced = SetDataBlock(row, col, currentBlock);
            // Placement fails when the cell's bottom layer is already filled. Only the error sound
            // plays, and neither counters nor undo state change.
            if (!isPlaced)
            {
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxMisplacedChecker);
                return;
            }

            // In tutorial step 2, CountPutBlock has not been increased yet. A value of 0 therefore
            // means the first piece, which repeats STEP2; the second piece moves classic to STEP3
            // and adventure to STEP4.
            if (IsTutorial && StepTutorial == StepTutorial.STEP2)
            {
                TrackingManager.TrackingGameEvent(EventTrackingType.TUTO_STEP, ParameterTrackingName.STEP_INDEX, Instance.CurrentGameMode + "_STEP_" + Instance.StepTutorialTracking);
                Instance.StepTutorialTracking++;

                // Zero here means this is the first piece of the tutorial round.
                if (CountPutBlock == 0)
                {
                    Singleton<EventBroadcast>.Instance.TutorialNextStep(StepTutorial.STEP2);
                }
                else if (CurrentGameMode == GameMode.CLASSIC)
                {
                    Instance.SetLayerBlock(false);
                    Singleton<EventBroadcast>.Instance.TutorialNextStep(StepTutorial.STEP3);
                }
                else
                {
                    Singleton<EventBroadcast>.Instance.TutorialNextStep(StepTutorial.STEP4);
                }
            }
            else
            {
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxPutBlockOnBoard);
            }

            // The count and the slot hide come after the tutorial branch, which relies on the
            // count before this piece.
            CountPutBlock++;
            currentBlock.gameObject.SetActive(false);
            // Classic keeps undo for the first piece only; adventure keeps it for the first two.
            // In classic, piece 1 gives count 1 ≤ 1 and undo is shown for that slot, while piece 2
            // gives 2 > 1, so undo is hidden and the quota of 2 ends the round.
            var numCountUndo = CurrentGameMode == GameMode.CLASSIC ? 1 : 2;

            if (CountPutBlock <= numCountUndo)
            {
                UndoCell.col = col;
                UndoCell.row = row;
                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(indexSlot, true);
                IndexUndo = indexSlot;
                // The adventure tutorial still records the undo cell but keeps the button hidden.
                if (IsTutorial && CurrentGameMode == GameMode.ADVENTURE)
                {
                    Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(indexSlot, false);
                }
            }
            else
            {
                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(indexSlot, false);
            }

            // The round also ends early on a full board, since no cell is left to place on. Input
            // stays disabled until GenerateNextRound enables it again.
            if (CountPutBlock >= TimePutBlockDone || IsFullMap())
            {
                // With no free cell, every slot is hidden.
                if (IsFullMap())
                {
                    Block1.gameObject.SetActive(false);
                    Block2.gameObject.SetActive(false);
                    Block3.gameObject.SetActive(false);
                }
                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(indexSlot, false);
                // Stops interaction while the wind, matching and dealing run.
                Singleton<EventBroadcast>.Instance.EnableInteractUI(false);
                // At tutorial step 3 the wind waits for TutorialNextRoundAfterWind instead of
                // starting here.
                if (IsTutorial && StepTutorial == StepTutorial.STEP3)
                {
                    return;
                }
                StartCoroutine(PrepareNextRound());
            }
        }

        /// <summary>
        /// True when every cell's bottom layer holds an item; this is the same test IsGameOver
        /// uses.
        /// </summary>
        private bool IsFullMap()
        {
            for (int i = 0; i < Blocks.GetLength(0); i++)
            {
                for (int j = 0; j < Blocks.GetLength(1); j++)
                {
                    if (Blocks[i, j].Items[0].Type == ItemType.NONE)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the direction, waits 0.5 seconds, then pushes top items. When anything moved, it
        /// waits 1 second so that SetDataAfterShowAnimation, which writes after 0.5 seconds, has
        /// updated the board before CalResultGame scans it.
        /// </summary>
        private IEnumerator PrepareNextRound()
        {
            Singleton<EventBroadcast>.Instance.ShowAnimationDirection(currentDirection);
            yield return new WaitForSeconds(0.5f);
            // Moves are only queued here. The board changes later, in SetDataAfterShowAnimation.
            SetDataBlocksAfterWindy();

            // The move lists are cleared only after the scan, and after SetDataAfterShowAnimation
            // has finished reading them.
            if (ListItemTypeNew.Count > 0)
            {
                yield return new WaitForSeconds(1f);
                CalResultGame();
                ListBlockNew.Clear();
                ListBlockMove.Clear();
                ListItemTypeNew.Clear();
            }
            else
            {
                CalResultGame();
            }

            // In tutorial step 4, waits 0.8 seconds, or 1.0 second in adventure, after the scan
            // before advancing the tutorial.
            if (IsTutorial && StepTutorial == StepTutorial.STEP4)
            {
                yield return new WaitForSeconds(0.8f);
                if (CurrentGameMode == GameMode.ADVENTURE)
                {
                    yield return new WaitForSeconds(0.2f);
                }
                Singleton<EventBroadcast>.Instance.TutorialNextStep(StepTutorial.STEP4);
            }
        }

        /// <summary>
        /// Deals the next pieces and picks a new direction. It then enables input, records how long
        /// the last chain was, and resets WinTimes.
        /// </summary>
        public void GenerateNextRound(bool isFirstTimeEnterGame = false)
        {
            // The tutorial always deals at once, with no delays.
            if (IsTutorial)
            {
                ChangeDirection();
                InitData(isFirstTimeEnterGame);
            }
            else
            {
                if (isFirstTimeEnterGame)
                {
                    // On first entry, a mode reopened from home keeps its board and pieces for the
                    // loader to restore, so nothing is dealt here.
                    bool isReturnHome = CurrentGameMode == GameMode.ADVENTURE ? IsAdvancedReturnHome : IsClassicReturnHome;
                    if (!isReturnHome)
                    {
                        // Init New game
                        ChangeDirection();
                        InitData(isFirstTimeEnterGame);
                    }
                }
                else
                {
                    // Later rounds change the direction after 0.5 seconds and deal after 1.75
                    // seconds. Both are coroutines, so ResetGame's StopAllCoroutines cancels them
                    // if they have not run yet.
                    StartCoroutine(WaitToChangeDirection(0.5f));
                    StartCoroutine(WaitToInitData(1.75f, isFirstTimeEnterGame));
                }
            }

            Singleton<EventBroadcast>.Instance.EnableInteractUI(true);

            // WinTimes is the number of scoring passes plus one. A value of 3 means two chained
            // clears, 4 means three, and more than 4 goes to the last bucket.
            if (WinTimes == 3)
            {
                Multi_times_2++;
            }
            else if (WinTimes == 4)
            {
                Multi_times_3++;
            }
            else if (WinTimes > 4)
            {
                Multi_times_above++;
            }
            // The next round's chain starts again at the first-clear base score.
            WinTimes = 1;
        }

        /// <summary>
        /// Deals new pieces; the appear sound plays for every deal except the first of a game.
        /// </summary>
        private void InitData(bool isFirstTimeEnterGame)
        {
            GetDataInit();
            if (!isFirstTimeEnterGame)
            {
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxInitBlockAppear);
            }
        }

        /// <summary>
        /// Delays the random direction change so it follows the round's animations.
        /// </summary>
        private IEnumerator WaitToChangeDirection(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            ChangeDirection();
        }

        private IEnumerator WaitToInitData(float waitTime, bool isFirstTimeEnterGame)
        {
            yield return new WaitForSeconds(waitTime);
            InitData(isFirstTimeEnterGame);
        }

        /// <summary>
        /// Copies the slot's items into the board cell only when its bottom layer is free, and
        /// reports whether it did.
        /// </summary>
        private bool SetDataBlock(int row, int col, Block block)
        {
            if (Blocks[row, col].Items[0].Type == ItemType.NONE)
            {
                Blocks[row, col].SetItems(block);
                Blocks[row, col].GetComponent<AnimationBlock>().ShowAnimationPutBlock();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks each top item in row-major order and queues a one-cell move for those whose
        /// neighbour in the wind direction has an empty bottom. Decisions read the board before any
        /// move is applied, so each item moves at most one cell per round.
        /// </summary>
        private void SetDataBlocksAfterWindy()
        {
            for (int row = 0; row < Blocks.GetLength(0); row++)
            {
                for (int col = 0; col < Blocks.GetLength(1); col++)
                {
                    // Only top layers move; bottom items stay where they are.
                    if (Blocks[row, col].Items[1].Type != ItemType.NONE)
                    {
                        SetDataNextBlock(row, col, Blocks[row, col].Items[1].Type);
                    }
                }
            }

            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxCheckerLanding);
            // The landing sound plays even when nothing moved. The delayed write starts only when
            // at least one move was queued.
            if (ListItemTypeNew.Count > 0)
            {
                StartCoroutine(SetDataAfterShowAnimation());
            }
        }

        /// <summary>
        /// Works out where one top item would land and queues the move. On a 5x5 board with the
        /// direction RIGHT, cell (2, 4) has col + 1 = 5, which is not &lt; 5, so it stays; cell (2,
        /// 1) moves to (2, 2) if that cell's bottom is empty.
        /// </summary>
        private void SetDataNextBlock(int row, int col, ItemType type)
        {
            int posRowNew = -1, posColNew = -1;

            // A target must lie on the board and have an empty bottom layer; otherwise both
            // coordinates stay -1.
            switch (CurrentDirection)
            {
                case Direction.RIGHT:
                    {
                        if (col + 1 < gameCol && Blocks[row, col + 1].Items[0].Type == ItemType.NONE)
                        {
                            posRowNew = row;
                            posColNew = col + 1;
                        }
                    }
                    break;
                case Direction.LEFT:
                    {
                        if (col - 1 >= 0 && Blocks[row, col - 1].Items[0].Type == ItemType.NONE)
                        {
                            posRowNew = row;
                            posColNew = col - 1;
                        }
                    }
                    break;
                case Direction.DOWN:
                    {
                        if (row + 1 < gameRow && Blocks[row + 1, col].Items[0].Type == ItemType.NONE)
                        {
                            posRowNew = row + 1;
                            posColNew = col;
                        }
                    }
                    break;
                case Direction.UP:
                    {
                        if (row - 1 >= 0 && Blocks[row - 1, col].Items[0].Type == ItemType.NONE)
                        {
                            posRowNew = row - 1;
                            posColNew = col;
                        }
                    }
                    break;
            }

            // The -1 markers mean no move, so nothing is queued for this cell.
            if (posColNew >= 0 && posRowNew >= 0)
            {
                ListBlockMove.Add(new Cell(row, col));
                ListBlockNew.Add(new Cell(posRowNew, posColNew));
                ListItemTypeNew.Add(type);

                // The jump animation starts now; the data change follows 0.5 seconds later.
                var animBlock = (Blocks[row, col].gameObject).GetComponent<AnimationBlock>();
                if (animBlock != null)
                {
                    animBlock.HandleShowAnimationItemJump(CurrentDirection);
                }
            }
        }

        /// <summary>
        /// After the jump animation, each moved type becomes the bottom item of its destination and
        /// the source loses its top item. The source keeps its own bottom item.
        /// </summary>
        private IEnumerator SetDataAfterShowAnimation()
        {
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < ListItemTypeNew.Count; i++)
            {
                // Same index in the three lists, so source, destination and type stay matched.
                Blocks[ListBlockNew[i].row, ListBlockNew[i].col].Items[0].Type = ListItemTypeNew[i];
                Blocks[ListBlockMove[i].row, ListBlockMove[i].col].Items[1].Type = ItemType.NONE;
            }
        }

        // Tính toán kết quả
        private void CalResultGame()
        {
            // Scans rows left to right, then columns top to bottom, comparing each cell's visible
            // type with the previous one; FULL_ITEM matches any type. numCheckResult is the run
            // length. It needs no reset between lines because the first cell of each line has
            // lastItemCheck NONE and falls back to 1.
            int numCheckResult = 1;
            ItemType lastItemCheck = ItemType.NONE;
            ItemType lastLastItemCheck = ItemType.NONE;
            for (int row = 0; row < Blocks.GetLength(0); row++)
            {
                for (int col = 0; col < Blocks.GetLength(1); col++)
                {
                    ItemType currentType = ItemType.NONE;
                    if (Blocks[row, col].Items[1].Type != ItemType.NONE)
                    {
                        currentType = Blocks[row, col].Items[1].Type;
                    }
                    else
                    {
                        currentType = Blocks[row, col].Items[0].Type;
                    }

                    // Type two cells back, used only by the wildcard rule below. It stays NONE for
                    // the first two cells of each row.
                    if (col - 2 >= 0)
                    {
                        lastLastItemCheck = Blocks[row, col - 2].Items[1].Type != ItemType.NONE ? Blocks[row, col - 2].Items[1].Type : Blocks[row, col - 2].Items[0].Type;
                    }

                    if (currentType != ItemType.NONE && lastItemCheck != ItemType.NONE)
                    {
                        if (lastItemCheck == currentType || currentType == ItemType.FULL_ITEM || lastItemCheck == ItemType.FULL_ITEM)
                        {
                            // Case rainbow
                            if (lastItemCheck == ItemType.FULL_ITEM && lastLastItemCheck != ItemType.NONE && lastLastItemCheck != currentType && lastLastItemCheck != ItemType.FULL_ITEM
                                && currentType != ItemType.FULL_ITEM)
                            {
                                // A wildcard cannot join two different colours. For red, wild,
                                // blue: red gives 1, wild gives 2, and at blue the previous cell
                                // is wild and the one before is red ≠ blue, so the run restarts at
                                // 2 (wild plus blue) instead of reaching 3.
                                numCheckResult = 2; // [==false] [X] [x]
                            }
                            else
                            {
                                // At length 3 all three cells are recorded and one line is
                                // counted. Each longer step adds only the newest cell and may
                                // raise maxNumGemWin.
                                numCheckResult++;
                                if (numCheckResult == 3)
                                {
                                    ListBlockWin.AddCell(new Cell(row, col));
                                    ListBlockWin.AddCell(new Cell(row, col - 1));
                                    ListBlockWin.AddCell(new Cell(row, col - 2));
                                    totalLine++;
                                }
                                else if (numCheckResult > 3)
                                {
                                    if (maxNumGemWin < numCheckResult)
                                    {
                                        maxNumGemWin = numCheckResult;
                                    }
                                    // At length 5, the cell two back is the middle of the five,
                                    // and it is marked for a rainbow.
                                    if (numCheckResult == 5)
                                    {
                                        itemsRainbownWin.AddCell(new Cell(row, col - 2));
                                    }
                                    ListBlockWin.AddCell(new Cell(row, col));
                                }
                            }
                        }
                        else
                        {
                            // Different real types restart the run with the current cell.
                            numCheckResult = 1;
                        }
                    }
                    else
                    {
                        numCheckResult = 1;
                    }

                    // The type is carried forward even when it is NONE, so an empty cell breaks
                    // the next comparison.
                    lastItemCheck = currentType;
                }
                // Reset at the end of each row so a run cannot continue onto the next row.
                lastItemCheck = ItemType.NONE;
                lastLastItemCheck = ItemType.NONE;
            }

            // Column pass with the same rules, stepping down rows instead of along columns.
            lastItemCheck = ItemType.NONE;
            for (int col = 0; col < Blocks.GetLength(1); col++)
            {
                for (int row = 0; row < Blocks.GetLength(0); row++)
                {
                    ItemType currentType = ItemType.NONE;
                    if (Blocks[row, col].Items[1].Type != ItemType.NONE)
                    {
                        currentType = Blocks[row, col].Items[1].Type;
                    }
                    else
                    {
                        currentType = Blocks[row, col].Items[0].Type;
                    }

                    if (row - 2 >= 0)
                    {
                        lastLastItemCheck = Blocks[row - 2, col].Items[1].Type != ItemType.NONE ? Blocks[row - 2, col].Items[1].Type : Blocks[row - 2, col].Items[0].Type;
                    }

                    if (currentType != ItemType.NONE && lastItemCheck != ItemType.NONE)
                    {
                        if (lastItemCheck == currentType || currentType == ItemType.FULL_ITEM || lastItemCheck == ItemType.FULL_ITEM)
                        {
                            // Case rainbow
                            if (lastItemCheck == ItemType.FULL_ITEM && lastLastItemCheck != ItemType.NONE && lastLastItemCheck != currentType && lastLastItemCheck != ItemType.FULL_ITEM
                                && currentType != ItemType.FULL_ITEM)
                            {
                                numCheckResult = 2; // [==false] [X] [x]
                            }
                            else
                            {
                                numCheckResult++;
                                if (numCheckResult == 3)
                                {
                                    ListBlockWin.AddCell(new Cell(row, col));
                                    ListBlockWin.AddCell(new Cell(row - 1, col));
                                    ListBlockWin.AddCell(new Cell(row - 2, col));
                                    totalLine++;
                                }
                                else if (numCheckResult > 3)
                                {
                                    if (maxNumGemWin < numCheckResult)
                                    {
                                        maxNumGemWin = numCheckResult;
                                    }
                                    if (numCheckResult == 5)
                                    {
                                        itemsRainbownWin.AddCell(new Cell(row - 2, col));
                                    }
                                    ListBlockWin.AddCell(new Cell(row, col));
                                }
                            }
                        }
                        else
                        {
                            numCheckResult = 1;
                        }
                    }
                    else
                    {
                        numCheckResult = 1;
                    }

                    lastItemCheck = currentType;
                }
                lastItemCheck = ItemType.NONE;
                lastLastItemCheck = ItemType.NONE;
            }

            // Adventure adds diagonal runs to the same lists before the outcome is decided.
            if (CurrentGameMode == GameMode.ADVENTURE)
            {
                GameWinAdventure();
            }

            // Any match starts GameWin, which scores and scans again. With no match, the unlock
            // check and the round check start together.
            if (ListBlockWin.Count > 0)
            {
                StartCoroutine(GameWin());
            }
            else
            {
                // CheckUnlockBoosterByScore sets IsShowAnimationUnlockBooster before its first
                // wait. Because it starts first, CheckCondictionNewRound already sees the flag and
                // holds back for the animation.
                StartCoroutine(CheckUnlockBoosterByScore());
                StartCoroutine(CheckCondictionNewRound());
            }
        }

        /// <summary>
        /// Decides, after a pass with no match, between game over and the next round.
        /// </summary>
        private IEnumerator CheckCondictionNewRound()
        {
            // Gives a booster unlock animation time to finish before the board moves on.
            if (IsShowAnimationUnlockBooster)
            {
                yield return new WaitForSeconds(8f);
            }

            if (IsGameOver())
            {
                StartCoroutine(SetupGameOver());
            }
            else
            {
                // In the tutorial the next round is not dealt from here; tutorial steps drive it.
                if (IsTutorial == false)
                {
                    // A chain of two or more clears shows "Relentless" with the clear count, then
                    // delays the next round by 1.5 s. Example: WinTimes 3 shows "Relentless 2".
                    if (WinTimes > 2)
                    {
                        Singleton<EventBroadcast>.Instance.ShowScoreContent("Relentless " + (WinTimes - 1), ScoreType.MULTI_TIMES, WinTimes - 2);
                        StartCoroutine(StartAfterShowWinTimes());
                    }
                    else
                    {
                        GenerateNextRound();
                    }
                }
            }
        }

        private IEnumerator StartAfterShowWinTimes()
        {
            yield return new WaitForSeconds(1.5f);
            GenerateNextRound();
        }

        /// <summary>
        /// After 0.2 seconds, plays the win animation on the layer holding each matched cell's
        /// visible item and adds the pass's score. It waits 0.7 seconds, plus 1 second when a
        /// rainbow is pending, then clears the per-pass state, raises WinTimes and scans again. The
        /// chain ends when a scan finds no run.
        /// </summary>
        private IEnumerator GameWin()
        {
            yield return new WaitForSeconds(.2f);
            for (int i = 0; i < ListBlockWin.Count; i++)
            {
                // Layer 1 is animated when the cell has a top item, otherwise layer 0.
                if (Blocks[ListBlockWin[i].row, ListBlockWin[i].col].Items[1].Type != ItemType.NONE)
                {
                    Blocks[ListBlockWin[i].row, ListBlockWin[i].col].gameObject.GetComponent<AnimationBlock>().ShowAnimationItemWin(1);
                }
                else
                {
                    Blocks[ListBlockWin[i].row, ListBlockWin[i].col].gameObject.GetComponent<AnimationBlock>().ShowAnimationItemWin(0);
                }
            }

            // CalScore reads ListBlockWin, totalLine and maxNumGemWin, so it has to run before
            // they are cleared below.
            Score += CalScore();
            CheckHighestScore();

            // The extra second covers the rainbow creation in SetDataBlockAfterWin.
            if (itemsRainbownWin.Count > 0)
            {
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForSeconds(.7f);

            // Per-pass state is reset so the next scan counts only its own runs.
            ListNodeCross.Clear();
            ListBlockWin.Clear();
            totalLine = 0;
            totalColor = 0;
            maxNumGemWin = 0;
            WinTimes++;
            CalResultGame();
        }

        /// <summary>
        /// Unlocks at most one booster per call, the lowest locked one whose threshold is met: 500,
        /// 1500, 4000 and 8000 points. A score of 2000 with nothing unlocked opens booster 1 only;
        /// booster 2 waits for a later call.
        /// </summary>
        private IEnumerator CheckUnlockBoosterByScore()
        {
            var typeBooster = BoosterType.BOOSTER1;
            bool isUnlock = false;
            // The flag is set at once, so the same booster cannot be unlocked again by a later
            // call.
            if (Score >= 500 && IsUnlockBoosterChangeDirection == false)
            {
                isUnlock = true;
                typeBooster = BoosterType.BOOSTER1;
                IsUnlockBoosterChangeDirection = true;
            }
            else if (Score >= 1500 && IsUnlockBoosterSwitchItems == false)
            {
                isUnlock = true;
                typeBooster = BoosterType.BOOSTER2;
                IsUnlockBoosterSwitchItems = true;
            }
            else if (Score >= 4000 && IsUnlockBoosterRemoveItem == false)
            {
                isUnlock = true;
                typeBooster = BoosterType.BOOSTER3;
                IsUnlockBoosterRemoveItem = true;
            }
            else if (Score >= 8000 && IsUnlockBoosterRainbow == false)
            {
                isUnlock = true;
                typeBooster = BoosterType.BOOSTER4;
                IsUnlockBoosterRainbow = true;
            }

            // Blocks slot clicks and UI input, then announces the unlock after 1 second.
            if (isUnlock)
            {
                IsShowAnimationUnlockBooster = true;
                Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);
                Singleton<EventBroadcast>.Instance.EnableInteractUI(false);
                yield return new WaitForSeconds(1f);
                Singleton<EventBroadcast>.Instance.UnlockBooster(typeBooster);
                Singleton<EventBroadcast>.Instance.UnlockBoosterByScore(typeBooster);
            }
        }

        /// <summary>
        /// Starts the new-high-score display the first time the score passes the mode's stored best
        /// in a game.
        /// </summary>
        private void CheckHighestScore()
        {
            // Once set, the flag skips the check until ResetGame clears it.
            if (!isReplaceHighestScore)
            {
                switch (CurrentGameMode)
                {
                    case GameMode.CLASSIC:
                        {
                            if (score > HighestScoreClassic)
                            {
                                // The sound is skipped when the previous best is 0, so a
                                // first-ever score is silent.
                                if (HighestScoreClassic > 0)
                                {
                                    Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxHighScore);
                                }
                                isReplaceHighestScore = true;
                                Singleton<EventBroadcast>.Instance.SetupReplaceHighestScore();
                            }
                        }
                        break;
                    case GameMode.ADVENTURE:
                        {
                            if (score > HighestScoreAdventure)
                            {
                                if (HighestScoreAdventure > 0)
                                {
                                    Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxHighScore);
                                }
                                isReplaceHighestScore = true;
                                Singleton<EventBroadcast>.Instance.SetupReplaceHighestScore();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Clears one layer of a matched cell. If the cell is marked for a rainbow, it also spawns
        /// the effect there, plays its sound and animation, drops the mark and counts a rainbow.
        /// </summary>
        public void SetDataBlockAfterWin(int row, int col, int index)
        {
            Blocks[row, col].Items[index].Type = ItemType.NONE;

            // Entries are removed while the loop runs, and the count is read again on each step.
            for (int i = 0; i < itemsRainbownWin.Count; i++)
            {
                if (itemsRainbownWin[i].row == row && itemsRainbownWin[i].col == col)
                {
                    var newItem = RainbowPool.CreateObject(Vector3.zero, default);
                    newItem.transform.SetParent(Blocks[row, col].transform);
                    newItem.transform.localPosition = Vector3.zero;
                    newItem.SetActive(true);
                    Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxCreate1Rainbow);
                    Blocks[row, col].GetComponent<AnimationBlock>().ShowAnimationCreateRainbow();
                    itemsRainbownWin.RemoveAt(i);
                    TotalRainbowCreated++;
                }
            }
        }

        /// <summary>
        /// The game is over when every cell's bottom layer is filled.
        /// </summary>
        private bool IsGameOver()
        {
            for (int row = 0; row < Blocks.GetLength(0); row++)
            {
                for (int col = 0; col < Blocks.GetLength(1); col++)
                {
                    if (Blocks[row, col].Items[0].Type == ItemType.NONE)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Clears both layers of every board cell. The piece slots are left alone.
        /// </summary>
        private void ResetBlocks()
        {
            for (int row = 0; row < Blocks.GetLength(0); row++)
            {
                for (int col = 0; col < Blocks.GetLength(1); col++)
                {
                    Blocks[row, col].Items[0].Type = ItemType.NONE;
                    Blocks[row, col].Items[1].Type = ItemType.NONE;
                }
            }
        }

        /// <summary>
        /// Resets per-game state. Booster counts are topped up only when the mode is not being
        /// reopened from home. It ends by stopping this object's coroutines and invokes, so any
        /// pending wind, scan or deal is cancelled.
        /// </summary>
        public void ResetGame()
        {
            // Lets CheckHighestScore announce a new best again.
            isReplaceHighestScore = false;
            Score = 0;
            TimeUndo = 3;
            IsBoughtUndo = false;
            StepBuyMoreBooster1 = StepBuyMoreBooster.NONE;
            StepBuyMoreBooster2 = StepBuyMoreBooster.NONE;
            StepBuyMoreBooster3 = StepBuyMoreBooster.NONE;
            StepBuyMoreBooster4 = StepBuyMoreBooster.NONE;
            UndoCell = new Cell(-1, -1);
            // A mode reopened from home keeps its saved booster counts.
            if ( (CurrentGameMode == GameMode.CLASSIC && !IsClassicReturnHome)  || (CurrentGameMode == GameMode.ADVENTURE && !IsAdvancedReturnHome))
            {
                ResetTimesHelp();
            }
            ResetBlocks();
            Singleton<EventBroadcast>.Instance.ResetGame();
            // SetupStartGame deals before calling this, and the first deal runs without
            // coroutines, so it survives the stop.
            StopAllCoroutines();
            CancelInvoke();
        }

        public bool IsBoughtUndo { get; set; }
        public bool IsUnlockBoosterChangeDirection { get; set; }
        public bool IsUnlockBoosterSwitchItems { get; set; }
        public bool IsUnlockBoosterRemoveItem { get; set; }
        public bool IsUnlockBoosterRainbow { get; set; }

        #region Save/Load datagame from file

        // Buy more booster bonus after watch video
        public StepBuyMoreBooster StepBuyMoreBooster1 { get; set; }
        public StepBuyMoreBooster StepBuyMoreBooster2 { get; set; }
        public StepBuyMoreBooster StepBuyMoreBooster3 { get; set; }
        public StepBuyMoreBooster StepBuyMoreBooster4 { get; set; }

        #endregion

        #region Booster

        /// <summary>
        /// Booster counts start at 3. Unlock flags come from PlayerPrefs, where any positive value
        /// means unlocked and a missing key reads as 0, meaning locked.
        /// </summary>
        private void GetConfigBooster()
        {
            TimeHelpChangeDirection = 3;
            TimeHelpSwitchItems = 3;
            TimeHelpRemoveItem = 3;
            TimeHelpRainbow = 3;
            // The destroy-items key backs the remove booster.
            IsUnlockBoosterChangeDirection = PlayerPrefs.GetInt("UnlockChangeDirection") > 0 ? true : false;
            IsUnlockBoosterSwitchItems = PlayerPrefs.GetInt("UnlockSwitchItems") > 0 ? true : false;
            IsUnlockBoosterRemoveItem = PlayerPrefs.GetInt("UnlockDestroyItems") > 0 ? true : false;
            IsUnlockBoosterRainbow = PlayerPrefs.GetInt("UnlockRainbow") > 0 ? true : false;
        }

        /// <summary>
        /// Each booster count setter broadcasts its new value to the UI, so loads and uses refresh
        /// the display.
        /// </summary>
        public int TimeHelpChangeDirection
        {
            get => timeHelpChangeDirection;
            set
            {
                timeHelpChangeDirection = value;
                Singleton<EventBroadcast>.Instance.SetTimeHelpChangeDirection(timeHelpChangeDirection);
            }
        }

        public int TimeHelpSwitchItems
        {
            get
            {
                return timeHelpSwitchItems;
            }
            set
            {
                timeHelpSwitchItems = value;
                Singleton<EventBroadcast>.Instance.SetTimeHelpSwitchItems(timeHelpSwitchItems);
            }
        }

        public int TimeHelpRemoveItem
        {
            get
            {
                return timeHelpRemoveItem;
            }
            set
            {
                timeHelpRemoveItem = value;
                Singleton<EventBroadcast>.Instance.SetTimeHelpRemoveItems(timeHelpRemoveItem);
            }
        }

        public int TimeHelpRainbow
        {
            get
            {
                return timeHelpRainbow;
            }
            set
            {
                timeHelpRainbow = value;
                Singleton<EventBroadcast>.Instance.SetTimeHelpRainbow(timeHelpRainbow);
            }
        }

        /// <summary>
        /// True when no cell has a bottom item; top layers are not checked.
        /// </summary>
        public bool IsNoGemsOnBoard()
        {
            for (int i = 0; i < Blocks.GetLength(0); i++)
            {
                for (int j = 0; j < Blocks.GetLength(1); j++)
                {
                    if (Blocks[i, j].Items[0].Type != ItemType.NONE)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Raises any booster count below 3 up to 3 and keeps larger counts: 1 becomes 3, while 5
        /// stays 5.
        /// </summary>
        private void ResetTimesHelp()
        {
            if (TimeHelpChangeDirection <= 3)
            {
                TimeHelpChangeDirection = 3;
            }
            if (TimeHelpRemoveItem <= 3)
            {
                TimeHelpRemoveItem = 3;
            }
            if (TimeHelpSwitchItems <= 3)
            {
                TimeHelpSwitchItems = 3;
            }
            if (TimeHelpRainbow <= 3)
            {
                TimeHelpRainbow = 3;
            }
        }

        // 2.1 [booster1]
        public void ChangeDirection(Direction direction)
        {
            // Booster 1: spends one use, then sets the chosen direction through the property so
            // the flag animation follows.
            TimeHelpChangeDirection--;
            CurrentDirection = direction;
            DirectionSave = (int)direction;
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxBooster1_ChangeDirection);

            // Tutorial uses are not tracked.
            if (Instance.IsTutorial) return;

            // Each spend sends two events: an item-spend event and a resource-update event with an
            // amount of 1 and the current mode.
            TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_SPEND, ParameterTrackingName.CONTENT_ID, BoosterType.BOOSTER1.ToString(), ParameterTrackingName.MODE, CurrentGameMode.ToString());
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters[ParameterTrackingName.FLOW] = ResourcesAction.Spend.ToString();
            parameters[ParameterTrackingName.ITEM_CATEGORY] = ResourcesUpdate.BOOSTER.ToString();
            parameters[ParameterTrackingName.ITEM_NAME] = BoosterType.BOOSTER1.ToString();
            parameters[ParameterTrackingName.AMOUNT] = 1;
            parameters[ParameterTrackingName.MODE] = Instance.CurrentGameMode.ToString();
            TrackingManager.TrackEvent(EventTrackingType.RESOURCE_UPDATE, parameters);
        }

        // 2.2 [booster2]
        public void ChooseBlockToChangeIndexItems()
        {
            // Booster 2 targets only cells with a top item. If there are none, nothing is
            // broadcast and nothing is spent.
            GetListItemsBlock(BlockAction.SWITCH_ITEM);
            if (ListBlockItemsChoosed.Count > 0)
            {
                Singleton<EventBroadcast>.Instance.ChangeItemsInBlock(ListBlockItemsChoosed, BlockAction.SWITCH_ITEM);
            }
        }

        public void HandleChangeIndexItems(int row, int col)
        {
            // A use is spent and the layers swapped only when the cell has a top item; the
            // tracking below is sent either way.
            if (Blocks[row, col].Items[1].Type != ItemType.NONE)
            {
                TimeHelpSwitchItems--;
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxBooster2_SwitchItems);
                var currentType = Blocks[row, col].Items[0].Type;
                Blocks[row, col].Items[0].Type = Blocks[row, col].Items[1].Type;
                Blocks[row, col].Items[1].Type = currentType;
            }

            // Same two spend events as booster 1.
            TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_SPEND, ParameterTrackingName.CONTENT_ID, BoosterType.BOOSTER2.ToString(), ParameterTrackingName.MODE, CurrentGameMode.ToString());
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters[ParameterTrackingName.FLOW] = ResourcesAction.Spend.ToString();
            parameters[ParameterTrackingName.ITEM_CATEGORY] = ResourcesUpdate.BOOSTER.ToString();
            parameters[ParameterTrackingName.ITEM_NAME] = BoosterType.BOOSTER2.ToString();
            parameters[ParameterTrackingName.AMOUNT] = 1;
            parameters[ParameterTrackingName.MODE] = Instance.CurrentGameMode.ToString();
            TrackingManager.TrackEvent(EventTrackingType.RESOURCE_UPDATE, parameters);
        }


        /// <summary>
        /// Rebuilds ListBlockItemsChoosed with the cells the given booster may target.
        /// </summary>
        private void GetListItemsBlock(BlockAction blockAction)
        {
            ListBlockItemsChoosed.Clear();

            for (int i = 0; i < Blocks.GetLength(0); i++)
            {
                for (int j = 0; j < Blocks.GetLength(1); j++)
                {
                    switch (blockAction)
                    {
                        // Switching needs two layers, so a top item is required.
                        case BlockAction.SWITCH_ITEM:
                            {
                                if (Blocks[i, j].Items[1].Type != ItemType.NONE)
                                {
                                    ListBlockItemsChoosed.Add(new Cell(i, j));
                                }
                            }
                            break;
                        // Remove and rainbow accept any cell holding an item in either layer.
                        case BlockAction.RAINBOW_ITEM:
                        case BlockAction.REMOVE_ITEM:
                            {
                                if (Blocks[i, j].Items[0].Type != ItemType.NONE || Blocks[i, j].Items[1].Type != ItemType.NONE)
                                {
                                    ListBlockItemsChoosed.Add(new Cell(i, j));
                                }
                            }
                            break;
                    }
                }
            }
        }
        // 2.3 [booster3]
        public void ChooseBlockToRemovetems()
        {
            // Booster 3 selection is broadcast only when at least one cell holds an item.
            GetListItemsBlock(BlockAction.REMOVE_ITEM);
            if (ListBlockItemsChoosed.Count > 0)
            {
                Singleton<EventBroadcast>.Instance.ChangeItemsInBlock(ListBlockItemsChoosed, BlockAction.REMOVE_ITEM);
            }
        }

        /// <summary>
        /// Booster 3: spends one use, then removes the top item if there is one, otherwise the
        /// bottom item. A stacked cell therefore keeps its bottom item.
        /// </summary>
        public void HandleRemoveItems(int row, int col)
        {
            TimeHelpRemoveItem--;
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxBooster3_DestroyItems);
            // The top layer goes first.
            if (Blocks[row, col].Items[1].Type != ItemType.NONE)
            {
                Blocks[row, col].Items[1].Type = ItemType.NONE;
            }
            else
            {
                Blocks[row, col].Items[0].Type = ItemType.NONE;
            }

            TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_SPEND, ParameterTrackingName.CONTENT_ID, BoosterType.BOOSTER3.ToString(), ParameterTrackingName.MODE, CurrentGameMode.ToString());
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters[ParameterTrackingName.FLOW] = ResourcesAction.Spend.ToString();
            parameters[ParameterTrackingName.ITEM_CATEGORY] = ResourcesUpdate.BOOSTER.ToString();
            parameters[ParameterTrackingName.ITEM_NAME] = BoosterType.BOOSTER3.ToString();
            parameters[ParameterTrackingName.AMOUNT] = 1;
            parameters[ParameterTrackingName.MODE] = Instance.CurrentGameMode.ToString();
            TrackingManager.TrackEvent(EventTrackingType.RESOURCE_UPDATE, parameters);
        }

        // 2.4 [booster4]
        public void ChooseBlockToCreateRainbow()
        {
            GetListItemsBlock(BlockAction.RAINBOW_ITEM);
            if (ListBlockItemsChoosed.Count > 0)
            {
                Singleton<EventBroadcast>.Instance.ChangeItemsInBlock(ListBlockItemsChoosed, BlockAction.RAINBOW_ITEM);
            }
        }

        /// <summary>
        /// Turns the cell's visible item into the FULL_ITEM wildcard. The rainbow count is taken in
        /// Choose3ItemToRainbow, not here.
        /// </summary>
        public void HandleCreateRainbowItems(int row, int col)
        {
            if (Blocks[row, col].Items[1].Type != ItemType.NONE)
            {
                Blocks[row, col].Items[1].Type = ItemType.FULL_ITEM;
            }
            else
            {
                Blocks[row, col].Items[0].Type = ItemType.FULL_ITEM;
            }

            TrackingManager.TrackingGameEvent(EventTrackingType.ITEM_SPEND, ParameterTrackingName.CONTENT_ID, BoosterType.BOOSTER4.ToString(), ParameterTrackingName.MODE, CurrentGameMode.ToString());
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters[ParameterTrackingName.FLOW] = ResourcesAction.Spend.ToString();
            parameters[ParameterTrackingName.ITEM_CATEGORY] = ResourcesUpdate.BOOSTER.ToString();
            parameters[ParameterTrackingName.ITEM_NAME] = BoosterType.BOOSTER4.ToString();
            parameters[ParameterTrackingName.AMOUNT] = 1;
            parameters[ParameterTrackingName.MODE] = Instance.CurrentGameMode.ToString();
            TrackingManager.TrackEvent(EventTrackingType.RESOURCE_UPDATE, parameters);
        }

        /// <summary>
        /// Plays the rainbow effect on the chosen cell and on up to three other cells of the same
        /// visible type, then spends one rainbow use. Cell types are not changed here.
        /// </summary>
        public void Choose3ItemToRainbow(int row, int col)
        {
            List<Cell> cells = new List<Cell>(); // Random 3 item exception item user choose
            ItemType typeItemChoose = ItemType.NONE;

            // The chosen type is the cell's visible item: the top layer if present, otherwise the
            // bottom.
            if (Blocks[row, col].Items[1].Type != ItemType.NONE)
            {
                typeItemChoose = Blocks[row, col].Items[1].Type;
            }
            else
            {
                typeItemChoose = Blocks[row, col].Items[0].Type;
            }

            // Collects every other cell whose visible type matches the chosen one.
            for (int i = 0; i < Blocks.GetLength(0); i++)
            {
                for (int j = 0; j < Blocks.GetLength(1); j++)
                {
                    if (i == row && j == col)
                    {
                        continue;
                    }

                    // A bottom item counts only when no top item covers it.
                    if (Blocks[i, j].Items[1].Type == typeItemChoose)
                    {
                        cells.Add(new Cell(i, j));
                    }
                    else if (Blocks[i, j].Items[0].Type == typeItemChoose && Blocks[i, j].Items[1].Type == ItemType.NONE)
                    {
                        cells.Add(new Cell(i, j));
                    }
                }
            }
            // Random cells are removed until at most three remain. With six matches, three are
            // removed, so four cells including the chosen one get the effect.
            while (cells.Count > 3)
            {
                cells.RemoveAt(Random.Range(0, cells.Count));
            }
            // The chosen cell is added after trimming, so it is never dropped.
            cells.Add(new Cell(row, col));

            // Effects come from RainbowPool and are parented to each cell at its local origin.
            for (int i = 0; i < cells.Count; i++)
            {
                var newItem = RainbowPool.CreateObject(Vector3.zero, default);
                newItem.transform.SetParent(Blocks[cells[i].row, cells[i].col].transform);
                newItem.transform.localPosition = Vector3.zero;
                newItem.SetActive(true);
                Blocks[cells[i].row, cells[i].col].GetComponent<AnimationBlock>().ShowAnimationCreateRainbow();
            }
            // The use is spent after the effects, even when no other cell matched.
            TimeHelpRainbow--;
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxBooster4_Rainbow);
        }

        // 2.5 [booster5]
        public void HandleUndoCell()
        {
            // Booster 5: AnimationUndo runs before the cell is cleared because it copies the
            // cell's item types back into the slot.
            TimeUndo--;
            AnimationUndo();
            Blocks[UndoCell.row, UndoCell.col].Items[0].Type = ItemType.NONE;
            Blocks[UndoCell.row, UndoCell.col].Items[1].Type = ItemType.NONE;
            // One fewer piece counts as placed, so another placement is needed to finish the
            // round.
            CountPutBlock--;
        }

        /// <summary>
        /// Puts the undone piece back into its slot. The slot is moved to the board cell's world
        /// position and tweened back to where it was. Clicks are off during the flight, and
        /// detection returns when the tween completes.
        /// </summary>
        private void AnimationUndo()
        {
            Vector3 slotPosition = Vector3.zero;

            // An IndexUndo outside 1 to 3 matches no case, and nothing is restored.
            switch (IndexUndo)
            {
                case 1:
                    {
                        slotPosition = Block1.transform.position;
                        Block1.Items[0].Type = Blocks[UndoCell.row, UndoCell.col].Items[0].Type;
                        Block1.Items[1].Type = Blocks[UndoCell.row, UndoCell.col].Items[1].Type;
                        Block1.gameObject.SetActive(true);
                        // Starting from the cell makes the piece fly visibly from the board to its
                        // slot.
                        Block1.transform.position = Blocks[UndoCell.row, UndoCell.col].transform.position;
                        Block1.GetComponent<InitSlot>().EnableDetect(false);
                        // Slot 1 flies for 0.4 seconds; slots 2 and 3 fly for 0.5 seconds.
                        Block1.transform.DOMove(slotPosition, 0.4f).OnComplete(() =>
                        {
                            Block1.DOKill();
                            Block1.transform.position = slotPosition;
                            Block1.GetComponent<InitSlot>().EnableDetect(true);
                            Block1.GetComponent<InitSlot>().DetectObj.IsNotChoosed = true;
                        });
                    }
                    break;
                case 2:
                    {
                        slotPosition = Block2.transform.position;
                        Block2.Items[0].Type = Blocks[UndoCell.row, UndoCell.col].Items[0].Type;
                        Block2.Items[1].Type = Blocks[UndoCell.row, UndoCell.col].Items[1].Type;
                        Block2.gameObject.SetActive(true);
                        Block2.transform.position = Blocks[UndoCell.row, UndoCell.col].transform.position;
                        Block2.GetComponent<InitSlot>().EnableDetect(false);
                        // Same restore as slot 1, with a 0.5 second tween.
                        Block2.transform.DOMove(slotPosition, 0.5f).OnComplete(() =>
                        {
                            Block2.DOKill();
                            Block2.transform.position = slotPosition;
                            Block2.GetComponent<InitSlot>().EnableDetect(true);
                            Block2.GetComponent<InitSlot>().DetectObj.IsNotChoosed = true;
                        });
                    }
                    break;
                case 3:
                    {
                        slotPosition = Block3.transform.position;
                        Block3.Items[0].Type = Blocks[UndoCell.row, UndoCell.col].Items[0].Type;
                        Block3.Items[1].Type = Blocks[UndoCell.row, UndoCell.col].Items[1].Type;
                        Block3.gameObject.SetActive(true);
                        Block3.transform.position = Blocks[UndoCell.row, UndoCell.col].transform.position;
                        Block3.GetComponent<InitSlot>().EnableDetect(false);
                        Block3.transform.DOMove(slotPosition, 0.5f).OnComplete(() =>
                        {
                            Block3.DOKill();
                            Block3.transform.position = slotPosition;
                            Block3.GetComponent<InitSlot>().EnableDetect(true);
                            Block3.GetComponent<InitSlot>().DetectObj.IsNotChoosed = true;
                        });
                    }
                    break;
            }
        }

        // 2.6 [booster5]
        public void SetupOneMoreChance(int number = 1)
        {
            // Clears both layers of every cell at least number cells from the edge, keeping an
            // outer border. With number 1, a 5x5 board clears rows and columns 1 to 3 (9 cells)
            // and a 6x6 board clears 1 to 4 (16 cells).
            for (int i = number; i < Blocks.GetLength(0) - number; i++)
            {
                for (int j = number; j < Blocks.GetLength(1) - number; j++)
                {
                    Blocks[i, j].Items[0].Type = ItemType.NONE;
                    Blocks[i, j].Items[1].Type = ItemType.NONE;
                }
            }

            // Play continues with a normally delayed new round.
            GenerateNextRound();
        }

        #endregion

        /// <summary>
        /// Starts a new round: resets the placement count, records the direction and deals pieces
        /// for the mode.
        /// </summary>
        private void GetDataInit()
        {
            CountPutBlock = 0;
            // Recorded here because ChangeDirection has already run for this round.
            DirectionSave = (int)CurrentDirection;
            switch (CurrentGameMode)
            {
                case GameMode.CLASSIC:
                    {
                        InitDataClassic();
                    }
                    break;
                case GameMode.ADVENTURE:
                    {
                        InitDataAdvanced();
                    }
                    break;
            }
        }

        /// <summary>
        /// Top difficulty deal. Within each piece the two items differ, slot 2's first item differs
        /// from slot 1's first, and in adventure slot 3's first differs from both.
        /// </summary>
        private void InitDataHardest()
        {
            // Random.Range excludes the upper bound, so classic draws 1 to 4 and adventure draws 1
            // to 6, cast to ItemType.
            int randTo = 0;
            if (CurrentGameMode == GameMode.CLASSIC)
            {
                randTo = 5;
            }
            else
            {
                randTo = 7;
            }
            // Each do-while redraws until its rule holds. Because at least four values are in
            // play, a valid value always exists.
            int rand = Random.Range(1, randTo);

            Block1.Items[0].Type = (ItemType)rand;
            do
            {
                rand = Random.Range(1, randTo);
            }
            while (rand == (int)Block1.Items[0].Type);
            Block1.Items[1].Type = (ItemType)rand;

            // Slot 2's first item is compared with slot 1's first item.
            do
            {
                rand = Random.Range(1, randTo);
            }
            while (rand == (int)Block1.Items[0].Type);
            Block2.Items[0].Type = (ItemType)rand;

            do
            {
                rand = Random.Range(1, randTo);
            }
            while (rand == (int)Block2.Items[0].Type);
            Block2.Items[1].Type = (ItemType)rand;

            Block1.gameObject.SetActive(true);
            Block2.gameObject.SetActive(true);
            Block1.GetComponent<InitSlot>().PlayAnimationInitBlock();
            Block2.GetComponent<InitSlot>().PlayAnimationInitBlock();

            // The third slot is dealt only in adventure.
            if (CurrentGameMode == GameMode.ADVENTURE)
            {
                do
                {
                    rand = Random.Range(1, randTo);
                }
                while (rand == (int)Block1.Items[0].Type || rand == (int)Block2.Items[0].Type);
                Block3.Items[0].Type = (ItemType)rand;

                do
                {
                    rand = Random.Range(1, randTo);
                }
                while (rand == (int)Block3.Items[0].Type);
                Block3.Items[1].Type = (ItemType)rand;

                Block3.gameObject.SetActive(true);
                Block3.GetComponent<InitSlot>().PlayAnimationInitBlock();
            }
        }

        /// <summary>
        /// Picks the classic deal by score. Below 380 draws types 1 to 2, below 760 types 1 to 3,
        /// below 1140 types 1 to 4, and from 1140 the constrained hardest deal. A score of 500
        /// gives RandomData(1, 4), so types 1 to 3.
        /// </summary>
        private void InitDataClassic()
        {
            // The check reads the score field directly.
            if (score < 380)
            {
                RandomData(1, 3);
            }
            else if (score < 760)
            {
                RandomData(1, 4);
            }
            else if (score < 1140)
            {
                RandomData(1, 5);
            }
            else
            {
                InitDataHardest();
            }
        }

        /// <summary>
        /// Adventure adds one type at each tier: 1 to 3, then 1 to 4, 1 to 5 and 1 to 6 below 380,
        /// 760, 1140 and 1520, and from 1520 the hardest deal with types 1 to 6.
        /// </summary>
        private void InitDataAdvanced()
        {
            if (score < 380)
            {
                RandomData(1, 4);
            }
            else if (score < 760)
            {
                RandomData(1, 5);
            }
            else if (score < 1140)
            {
                RandomData(1, 6);
            }
            else if (score < 1520)
            {
                RandomData(1, 7);
            }
            else
            {
                InitDataHardest();
            }
        }

        /// <summary>
        /// Draws every item independently in [randFrom, randTo), so a piece can carry two of the
        /// same type and different slots can match.
        /// </summary>
        private void RandomData(int randFrom, int randTo)
        {
            int rand = 0;
            rand = Random.Range(randFrom, randTo);
            Block1.Items[0].Type = (ItemType)rand;
            rand = Random.Range(randFrom, randTo);
            Block1.Items[1].Type = (ItemType)rand;
            rand = Random.Range(randFrom, randTo);
            Block2.Items[0].Type = (ItemType)rand;
            rand = Random.Range(randFrom, randTo);
            Block2.Items[1].Type = (ItemType)rand;
            Block1.gameObject.SetActive(true);
            Block2.gameObject.SetActive(true);
            Block1.GetComponent<InitSlot>().PlayAnimationInitBlock();
            Block2.GetComponent<InitSlot>().PlayAnimationInitBlock();

            // The third piece is added only in adventure.
            if (CurrentGameMode == GameMode.ADVENTURE)
            {
                rand = Random.Range(randFrom, randTo);
                Block3.Items[0].Type = (ItemType)rand;
                rand = Random.Range(randFrom, randTo);
                Block3.Items[1].Type = (ItemType)rand;

                Block3.gameObject.SetActive(true);
                Block3.GetComponent<InitSlot>().PlayAnimationInitBlock();
            }
        }

        private void InitAdventureMode()
        {
            // Fixed at level 1, which gives a 6x6 board, a quota of three pieces and a visible
            // third slot.
            int lvl = 1;
            gameCol = 5 + lvl;
            gameRow = 5 + lvl;
            TimePutBlockDone = 3;
            Block3.gameObject.SetActive(true);
            BGBlock3.gameObject.SetActive(true);
        }

        /// <summary>
        /// Adds diagonal runs. Down-right lines start at each top-row cell and at each left-column
        /// cell below row 0; down-left lines start at each top-row cell and at each right-column
        /// cell below row 0. A 6x6 board has 11 lines each way, and lines shorter than three cells
        /// cannot score.
        /// </summary>
        private void GameWinAdventure()
        {
            // The first argument is the row, so these calls start from the top row, one per
            // column.
            for (int i = 0; i < Blocks.GetLength(0); i++)
            {
                CheckCrossItemsLeftToRight(0, i);
            }
            for (int i = 1; i < Blocks.GetLength(1); i++)
            {
                CheckCrossItemsLeftToRight(i, 0);
            }
            // Down-left lines begin on the top row as well and move toward column 0.
            for (int i = 0; i < Blocks.GetLength(1); i++)
            {
                CheckCrossItemsRightToLeft(0, i);
            }
            for (int i = 1; i < Blocks.GetLength(0); i++)
            {
                CheckCrossItemsRightToLeft(i, Blocks.GetLength(1) - 1);
            }
        }

        /// <summary>
        /// Walks one diagonal down and to the right using the same run rules as the row and column
        /// scans.
        /// </summary>
        private void CheckCrossItemsLeftToRight(int row, int col)
        {
            ItemType lastItemCheck = ItemType.NONE;
            ItemType lastLastItemCheck = ItemType.NONE;
            int numCheckResult = 1;
            while (row < Blocks.GetLength(0) && col < Blocks.GetLength(1))
            {
                ItemType currentType = ItemType.NONE;
                if (Blocks[row, col].Items[1].Type != ItemType.NONE)
                {
                    currentType = Blocks[row, col].Items[1].Type;
                }
                else
                {
                    currentType = Blocks[row, col].Items[0].Type;
                }

                // The cell two steps back on the diagonal exists from the third cell onward.
                if (row - 2 >= 0 && col - 2 >= 0)
                {
                    lastLastItemCheck = Blocks[row - 2, col - 2].Items[1].Type != ItemType.NONE ? Blocks[row - 2, col - 2].Items[1].Type : Blocks[row - 2, col - 2].Items[0].Type;
                }

                if (currentType != ItemType.NONE && lastItemCheck != ItemType.NONE)
                {
                    if (lastItemCheck == currentType || currentType == ItemType.FULL_ITEM || lastItemCheck == ItemType.FULL_ITEM)
                    {
                        // The length is raised before the wildcard test, but that branch
                        // overwrites it with 2, so results match the row and column scans.
                        numCheckResult++;
                        {
                            if (lastItemCheck == ItemType.FULL_ITEM && lastLastItemCheck != ItemType.NONE && lastLastItemCheck != currentType && lastLastItemCheck != ItemType.FULL_ITEM
                                && currentType != ItemType.FULL_ITEM)
                            {
                                numCheckResult = 2; // bbr X x
                            }
                            else
                            {
                                if (numCheckResult == 3)
                                {
                                    ListBlockWin.AddCell(new Cell(row, col));
                                    ListBlockWin.AddCell(new Cell(row - 1, col - 1));
                                    ListBlockWin.AddCell(new Cell(row - 2, col - 2));
                                    totalLine++;
                                }
                                else if (numCheckResult > 3)
                                {
                                    if (maxNumGemWin < numCheckResult)
                                    {
                                        maxNumGemWin = numCheckResult;
                                    }
                                    if (numCheckResult == 5)
                                    {
                                        itemsRainbownWin.AddCell(new Cell(row - 2, col - 2));
                                    }
                                    ListBlockWin.AddCell(new Cell(row, col));
                                }
                            }
                        }
                    }
                    else
                    {
                        numCheckResult = 1;
                    }
                }
                else
                {
                    numCheckResult = 1;
                }
                row++;
                col++;
                lastItemCheck = currentType;
            }

            lastItemCheck = ItemType.NONE;
            lastLastItemCheck = ItemType.NONE;
        }

        /// <summary>
        /// Walks one diagonal down and to the left. The cell two steps back is (row - 2, col + 2),
        /// and a run of five marks that cell for a rainbow.
        /// </summary>
        private void CheckCrossItemsRightToLeft(int row, int col)
        {
            ItemType lastItemCheck = ItemType.NONE;
            ItemType lastLastItemCheck = ItemType.NONE;
            int numCheckResult = 1;
            while (row < Blocks.GetLength(0) && col >= 0)
            {
                ItemType currentType = ItemType.NONE;
                if (Blocks[row, col].Items[1].Type != ItemType.NONE)
                {
                    currentType = Blocks[row, col].Items[1].Type;
                }
                else
                {
                    currentType = Blocks[row, col].Items[0].Type;
                }

                // That cell exists only when two rows up and two columns right are both inside the
                // board.
                if (row - 2 >= 0 && col + 2 < Blocks.GetLength(1))
                {
                    lastLastItemCheck = Blocks[row - 2, col + 2].Items[1].Type != ItemType.NONE ? Blocks[row - 2, col + 2].Items[1].Type : Blocks[row - 2, col + 2].Items[0].Type;
                }

                if (currentType != ItemType.NONE && lastItemCheck != ItemType.NONE)
                {
                    if (lastItemCheck == currentType || currentType == ItemType.FULL_ITEM || lastItemCheck == ItemType.FULL_ITEM)
                    {
                        numCheckResult++;
                        {
                            if (lastItemCheck == ItemType.FULL_ITEM && lastLastItemCheck != ItemType.NONE && lastLastItemCheck != currentType && lastLastItemCheck != ItemType.FULL_ITEM
                                && currentType != ItemType.FULL_ITEM)
                            {
                                numCheckResult = 2; // bbr X x
                            }
                            else
                            {
                                if (numCheckResult == 3)
                                {
                                    ListBlockWin.AddCell(new Cell(row, col));
                                    ListBlockWin.AddCell(new Cell(row - 1, col + 1));
                                    ListBlockWin.AddCell(new Cell(row - 2, col + 2));
                                    totalLine++;
                                }
                                else if (numCheckResult > 3)
                                {
                                    if (maxNumGemWin < numCheckResult)
                                    {
                                        maxNumGemWin = numCheckResult;
                                    }
                                    if (numCheckResult == 5)
                                    {
                                        itemsRainbownWin.AddCell(new Cell(row - 2, col + 2));
                                    }
                                    ListBlockWin.AddCell(new Cell(row, col));
                                }
                            }
                        }
                    }
                    else
                    {
                        numCheckResult = 1;
                    }
                }
                else
                {
                    numCheckResult = 1;
                }
                row++;
                col--;
                lastItemCheck = currentType;
            }

            lastItemCheck = ItemType.NONE;
            lastLastItemCheck = ItemType.NONE;
        }

        /// <summary>
        /// Adventure version of the loader. Slots are entries 0 to 2 and board cells start at entry
        /// 3. FileManager.LoadDataGameFromFile(GameMode.ADVENTURE) must have run first, as
        /// SetupAdventureMode does.
        /// </summary>
        private void LoadDataGameAdvancedModeFromFile()
        {
            if (Singleton<FileManager>.Instance.InfoSaveGameAdvancedMode == null)
            {
                return;
            }
            if (Singleton<FileManager>.Instance.DataGameLoadAdvancedMode == null)
            {
                return;
            }

            var infoSaveGame = Singleton<FileManager>.Instance.InfoSaveGameAdvancedMode;

            UndoCell.row = infoSaveGame.CellUndoRow;
            UndoCell.col = infoSaveGame.CellUndoCol;
            Score = infoSaveGame.Score;
            IndexUndo = infoSaveGame.UndoPosition;
            CurrentDirection = infoSaveGame.CurrentDirection;
            DirectionSave = (int)CurrentDirection;
            TimeUndo = infoSaveGame.TimeUndo;
            CountPutBlock = infoSaveGame.CountPutBlock;
            IsBoughtUndo = infoSaveGame.IsBoughtUndo > 0 ? true : false;
            StepBuyMoreBooster1 = infoSaveGame.StepBuyMoreBooster1;
            StepBuyMoreBooster2 = infoSaveGame.StepBuyMoreBooster2;
            StepBuyMoreBooster3 = infoSaveGame.StepBuyMoreBooster3;
            StepBuyMoreBooster4 = infoSaveGame.StepBuyMoreBooster4;
            IsOneMoreChanceDone = infoSaveGame.IsOnceMoreChance > 0 ? true : false;
            TimeHelpChangeDirection = infoSaveGame.TimeBoosterChangeDirection;
            TimeHelpSwitchItems = infoSaveGame.TimeBoosterSwitchItems;
            TimeHelpRemoveItem = infoSaveGame.TimeBoosterRemoveItems;
            TimeHelpRainbow = infoSaveGame.TimeBoosterRainbow;

            if (infoSaveGame.IsMapEmpty == 1)
            { // Map empty
                return;
            }

            var listDataBlock = Singleton<FileManager>.Instance.DataGameLoadAdvancedMode.ListBlocks;

            if (listDataBlock.Count <= 0)
            {
                return;
            }

            // Each slot is shown exactly when its first saved item is not NONE.
            Block1.Items[0].Type = listDataBlock[0].Item1Type;
            Block1.Items[1].Type = listDataBlock[0].Item2Type;
            Block1.gameObject.SetActive(listDataBlock[0].Item1Type != ItemType.NONE);
            if (listDataBlock[0].Item1Type != ItemType.NONE)
            {
                Block1.GetComponent<InitSlot>().PlayAnimationInitBlock();
            }

            Block2.Items[0].Type = listDataBlock[1].Item1Type;
            Block2.Items[1].Type = listDataBlock[1].Item2Type;
            Block2.gameObject.SetActive(listDataBlock[1].Item1Type != ItemType.NONE);
            if (listDataBlock[1].Item1Type != ItemType.NONE)
            {
                Block2.GetComponent<InitSlot>().PlayAnimationInitBlock();
            }

            // The third slot is restored from entry 2.
            Block3.Items[0].Type = listDataBlock[2].Item1Type;
            Block3.Items[1].Type = listDataBlock[2].Item2Type;
            Block3.gameObject.SetActive(listDataBlock[2].Item1Type != ItemType.NONE);
            if (listDataBlock[2].Item1Type != ItemType.NONE)
            {
                Block3.GetComponent<InitSlot>().PlayAnimationInitBlock();
            }

            // At the quota of three, the wind runs now. The board loop below still finishes first
            // because the coroutine stops at its first wait.
            if (CountPutBlock == TimePutBlockDone)
            {
                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, false);
                StartCoroutine(PrepareNextRound());
            }
            else if (CountPutBlock <= 2)
            {
                // Below the quota, an empty undo slot means its piece is on the board and can be
                // taken back, so undo is shown and the slot hidden. A filled slot hides undo.
                switch (IndexUndo)
                {
                    case 1:
                        {
                            if (Block1.Items[0].Type != ItemType.NONE)
                            {
                                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, false);
                            }
                            else
                            {
                                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, true);
                                Block1.gameObject.SetActive(false);
                            }
                        }
                        break;
                    case 2:
                        {
                            if (Block2.Items[0].Type != ItemType.NONE)
                            {
                                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, false);
                            }
                            else
                            {
                                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, true);
                                Block2.gameObject.SetActive(false);
                            }
                        }
                        break;
                    case 3:
                        {
                            if (Block3.Items[0].Type != ItemType.NONE)
                            {
                                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, false);
                            }
                            else
                            {
                                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, true);
                                Block3.gameObject.SetActive(false);
                            }
                        }
                        break;
                }
            }

            // Board entries start at index 3, after the three slots.
            for (int index = 3; index < listDataBlock.Count; index++)
            {
                Blocks[listDataBlock[index].Row, listDataBlock[index].Col].Items[0].Type = listDataBlock[index].Item1Type;
                Blocks[listDataBlock[index].Row, listDataBlock[index].Col].Items[1].Type = listDataBlock[index].Item2Type;
            }

            // A full restored board restarts the mode as in the classic loader, clearing the
            // adventure load flags first.
            if (IsGameOver())
            {
                Score = 0;
                Singleton<EventBroadcast>.Instance.ShowUndoInitSlot(IndexUndo, false);
                isFirstTimeLoginAdvancedMode = false;
                IsAdvancedReturnHome = false;
                Instance.RemoveMap();
                switch (Instance.CurrentGameMode)
                {
                    case GameMode.CLASSIC:
                        {
                            Instance.SetupClassicMode();
                        }
                        break;
                    case GameMode.ADVENTURE:
                        {
                            Instance.SetupAdventureMode();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Lifetime statistics. GetValueNotification loads them in Start and SaveValueNotification
        /// stores them at game over.
        /// </summary>
        public int TotalRainbowCreated { get; set; }
        public int TotalMultiColorMade { get; set; }
        public int TotalAchievementGot { get; set; }
        public int TotalGameDone { get; set; }
        public int TotalGemCleared { get; set; }
        public int TotalCombo2 { get; set; }
        public int TotalCombo3 { get; set; }
        public int TotalCombo4 { get; set; }
        public int TotalCombo5 { get; set; }
        public int TotalComboMega { get; set; }
        public int TotalMultiLines { get; set; }
        public int TotalGems1Cleared { get; set; }
        public int TotalGems2Cleared { get; set; }
        public int TotalGems3Cleared { get; set; }
        public int TotalGems4Cleared { get; set; }
        public int TotalGems5Cleared { get; set; }
        public int TotalGems6Cleared { get; set; }

        /// <summary>
        /// Missing keys read as 0.
        /// </summary>
        private void GetValueNotification()
        {
            TotalRainbowCreated = PlayerPrefs.GetInt("TotalRainbowCreated");
            // Several keys differ from their property names, such as TotalMultiColorMade stored as
            // "TotalMultiColorCreated" and TotalCombo2 as "TotalComboX2", so load and save must
            // use the same strings.
            TotalMultiColorMade = PlayerPrefs.GetInt("TotalMultiColorCreated");
            TotalAchievementGot = PlayerPrefs.GetInt("TotalAchievementGot");
            TotalGameDone = PlayerPrefs.GetInt("TotalGameDone");
            TotalGemCleared = PlayerPrefs.GetInt("TotalGemCleared");
            TotalCombo2 = PlayerPrefs.GetInt("TotalComboX2");
            TotalCombo3 = PlayerPrefs.GetInt("TotalComboX3");
            TotalCombo4 = PlayerPrefs.GetInt("TotalComboX4");
            TotalCombo5 = PlayerPrefs.GetInt("TotalComboX5");
            TotalComboMega = PlayerPrefs.GetInt("TotalComboMega");
            TotalMultiLines = PlayerPrefs.GetInt("TotalMultiLines");
            TotalGems1Cleared = PlayerPrefs.GetInt("TotalGem1Cleared");
            TotalGems2Cleared = PlayerPrefs.GetInt("TotalGem2Cleared");
            TotalGems3Cleared = PlayerPrefs.GetInt("TotalGem3Cleared");
            TotalGems4Cleared = PlayerPrefs.GetInt("TotalGem4Cleared");
            TotalGems5Cleared = PlayerPrefs.GetInt("TotalGem5Cleared");
            TotalGems6Cleared = PlayerPrefs.GetInt("TotalGem6Cleared");
        }

        /// <summary>
        /// Writes the statistics with the same keys GetValueNotification reads.
        /// </summary>
        private void SaveValueNotification()
        {
            PlayerPrefs.SetInt("TotalRainbowCreated", TotalRainbowCreated);
            PlayerPrefs.SetInt("TotalMultiColorCreated", TotalMultiColorMade);
            PlayerPrefs.SetInt("TotalAchievementGot", TotalAchievementGot);
            PlayerPrefs.SetInt("TotalGameDone", TotalGameDone);
            PlayerPrefs.SetInt("TotalGemCleared", TotalGemCleared);
            PlayerPrefs.SetInt("TotalComboX2", TotalCombo2);
            PlayerPrefs.SetInt("TotalComboX3", TotalCombo3);
            PlayerPrefs.SetInt("TotalComboX4", TotalCombo4);
            PlayerPrefs.SetInt("TotalComboX5", TotalCombo5);
            PlayerPrefs.SetInt("TotalComboMega", TotalComboMega);
            PlayerPrefs.SetInt("TotalMultiLines", TotalMultiLines);
            PlayerPrefs.SetInt("TotalGem1Cleared", TotalGems1Cleared);
            PlayerPrefs.SetInt("TotalGem2Cleared", TotalGems2Cleared);
            PlayerPrefs.SetInt("TotalGem3Cleared", TotalGems3Cleared);
            PlayerPrefs.SetInt("TotalGem4Cleared", TotalGems4Cleared);
            PlayerPrefs.SetInt("TotalGem5Cleared", TotalGems5Cleared);
            PlayerPrefs.SetInt("TotalGem6Cleared", TotalGems6Cleared);
        }

        /// <summary>
        /// Per-session counters, raised by CalScore and GenerateNextRound. This class does not
        /// write them to PlayerPrefs.
        /// </summary>
        public int Multi_lines_2 { get; set; }
        public int Multi_lines_3 { get; set; }
        public int Multi_lines_4 { get; set; }
        public int Multi_lines_above { get; set; }

        public int Multi_colors_2 { get; set; }
        public int Multi_colors_3 { get; set; }
        public int Multi_colors_4 { get; set; }
        public int Multi_colors_above { get; set; }

        /// <summary>
        /// Chain-length buckets from WinTimes: 3, 4 and above 4.
        /// </summary>
        public int Multi_times_2 { get; set; }
        public int Multi_times_3 { get; set; }
        public int Multi_times_above { get; set; }

        public int Multi_gems_3 { get; set; }
        public int Multi_gems_4 { get; set; }
        public int Multi_gems_above { get; set; }

        /// <summary>
        /// Adds one to the count for the given type, creating the entry on first sight.
        /// </summary>
        private void CheckAndAddToScoreType(ItemType itemType)
        {
            if (scorePerType.ContainsKey(itemType))
            {
                scorePerType[itemType]++;
            }
            else
            {
                scorePerType.Add(itemType, 1);
            }
        }

        /// <summary>
        /// Counts matched cells by visible type. FULL_ITEM is counted as a type of its own, so red,
        /// red, wild gives red 2 and FULL_ITEM 1, which is two colours.
        /// </summary>
        private void CheckType()
        {
            scorePerType.Clear();
            for (int i = 0; i < ListBlockWin.Count; i++)
            {
                // The top item is counted when present, and the bottom item only otherwise.
                if (Blocks[ListBlockWin[i].row, ListBlockWin[i].col].Items[1].Type != ItemType.NONE)
                {
                    CheckAndAddToScoreType(Blocks[ListBlockWin[i].row, ListBlockWin[i].col].Items[1].Type);
                    continue;
                }
                if (Blocks[ListBlockWin[i].row, ListBlockWin[i].col].Items[0].Type != ItemType.NONE)
                {
                    CheckAndAddToScoreType(Blocks[ListBlockWin[i].row, ListBlockWin[i].col].Items[0].Type);
                }
            }
        }

        /// <summary>
        /// Running score toward an adventure unlock. Start caps the stored value at 100, and
        /// CalScore adds every pass's points.
        /// </summary>
        public int ScoreUnlockAdvanced { get; set; }

        /// <summary>
        /// Scores one pass, updates statistics, shows the banners and returns the points gained.
        /// Each matched cell earns the base plus combo score, plus 5 for each cell beyond three of
        /// its own type among all matched cells.
        /// </summary>
        public int CalScore()
        {
            CheckType();
            // The base grows with the chain: 10 for a first clear, 40 for the second pass and 70
            // for the third.
            int baseScore = (30 * WinTimes) - 20;
            // Relies on CheckType having just rebuilt scorePerType.
            totalColor = scorePerType.Count;

            // Stores the most colours ever seen in one pass, not a count of passes.
            if (totalColor > TotalMultiColorMade)
            {
                TotalMultiColorMade = totalColor;
            }

            if (totalColor == 2)
            {
                Multi_colors_2++;
            }
            else if (totalColor == 3)
            {
                Multi_colors_3++;
            }
            else if (totalColor == 4)
            {
                Multi_colors_4++;
            }
            else if (totalColor > 4)
            {
                Multi_colors_above++;
            }

            // Each extra colour adds 5 and each extra line adds 10. One line of three reds at
            // WinTimes 1 gives base 10 and combo 0, so each cell earns 10 and the pass earns 30.
            int compoScore = 5 * (totalColor - 1) + 10 * (totalLine - 1);
            int gemScore = baseScore + compoScore;
            // The per-cell bonus below always starts from this value, so bonuses do not pile up
            // across cells.
            int baseGemScore = gemScore;
            int scoreAdd = 0;

            if (scorePerType.ContainsKey(ItemType.ITEM1))
            {
                TotalGems1Cleared += scorePerType[ItemType.ITEM1];
            }
            if (scorePerType.ContainsKey(ItemType.ITEM2))
            {
                TotalGems2Cleared += scorePerType[ItemType.ITEM2];
            }
            if (scorePerType.ContainsKey(ItemType.ITEM3))
            {
                TotalGems3Cleared += scorePerType[ItemType.ITEM3];
            }
            if (scorePerType.ContainsKey(ItemType.ITEM4))
            {
                TotalGems4Cleared += scorePerType[ItemType.ITEM4];
            }
            if (scorePerType.ContainsKey(ItemType.ITEM5))
            {
                TotalGems5Cleared += scorePerType[ItemType.ITEM5];
            }
            if (scorePerType.ContainsKey(ItemType.ITEM6))
            {
                TotalGems6Cleared += scorePerType[ItemType.ITEM6];
            }

            // Buckets each type by how many of its cells were matched: 3, 4 or more.
            foreach (var item in scorePerType)
            {
                if (item.Value == 3)
                {
                    Multi_gems_3++;
                }
                else if (item.Value == 4)
                {
                    Multi_gems_4++;
                }
                else if (item.Value > 4)
                {
                    Multi_gems_above++;
                }
            }
            // Four reds in one run, at WinTimes 1, have a red count of 4 > 3. Each cell then earns
            // 10 + 5 * (4 - 3) = 15, so the pass earns 60.
            for (int i = 0; i < ListBlockWin.Count; i++)
            {
                var currentBlock = Blocks[ListBlockWin[i].row, ListBlockWin[i].col];
                int index = currentBlock.Items[1].Type != ItemType.NONE ? 1 : 0;
                var typeItem = currentBlock.Items[index].Type;
                if (typeItem != ItemType.NONE && scorePerType.ContainsKey(typeItem))
                {
                    // The bonus follows the type's total across all matched cells, not the length
                    // of the run the cell was in.
                    if (scorePerType[typeItem] > 3)
                    {
                        gemScore = baseGemScore + (5 * (scorePerType[typeItem] - 3));
                    }
                    else
                    {
                        gemScore = baseGemScore;
                    }
                }
                Blocks[ListBlockWin[i].row, ListBlockWin[i].col].GetComponent<AnimationBlock>().ShowScore(gemScore, typeItem);
                scoreAdd += gemScore;
            }

            // Adds to the lifetime cleared count and plays the win sound once per pass.
            if (ListBlockWin.Count > 0)
            {
                TotalGemCleared += ListBlockWin.Count;
                Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxItem1Win);
            }

            // GemCLeared
            int multiGemLevel = -1;
            // multiGemLevel picks the banner level from whichever is larger, the longest run
            // beyond 4 or the number of extra colours. Example: 2 colours with no run over 3 gives
            // max(0-4, 0) = 0, "Clever!". A run of 6 in one colour gives 2, "Awesome!".
            if (totalColor >= 2 || maxNumGemWin >= 4)
            {
                multiGemLevel = maxNumGemWin - 4;
                if ((totalColor - 2) > multiGemLevel)
                {
                    multiGemLevel = totalColor - 2;
                }

                string multiSubject = string.Empty;
                switch (multiGemLevel)
                {
                    case 0:
                        multiSubject = "Clever!";
                        break;
                    case 1:
                        multiSubject = "Witty!";
                        break;
                    case 2:
                        multiSubject = "Awesome!";
                        break;
                    case 3:
                        multiSubject = "Fantastic!";
                        break;
                    case 4:
                        multiSubject = "Outstanding!";
                        break;
                    case 5:
                        multiSubject = "Outstanding!";
                        break;
                }

                Singleton<EventBroadcast>.Instance.ShowScoreContent(multiSubject, ScoreType.MULTI_GEM_COLOR, multiGemLevel);
            }

            // Two or more lines in one pass show a line banner, add to TotalMultiLines and raise
            // the matching combo counters.
            if (totalLine >= 2)
            {
                TotalMultiLines += totalLine;
                string mutiLineSubject = string.Empty;
                // Three or more lines add the stronger combo sound; exactly two plays the x2 sound
                // in its case below.
                if (totalLine > 2)
                {
                    Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxCombox3);
                }

                switch (totalLine)
                {
                    case 2:
                        {
                            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxCombox2);
                            mutiLineSubject = "Double Lines";
                            TotalCombo2++;
                            Multi_lines_2++;
                        }
                        break;
                    case 3:
                        {
                            mutiLineSubject = "Triple Lines";
                            TotalCombo3++;
                            Multi_lines_3++;
                        }
                        break;
                    case 4:
                        {
                            mutiLineSubject = "Quadra Lines";
                            TotalCombo4++;
                            Multi_lines_4++;
                        }
                        break;
                    case 5:
                        {
                            mutiLineSubject = "Penta Lines";
                            TotalCombo5++;
                            Multi_lines_above++;
                        }
                        break;
                }

                // Above five lines, the banner is "Mega Lines" instead of one from the switch.
                if (totalLine > 5)
                {
                    mutiLineSubject = "Mega Lines";
                    TotalComboMega++;
                    Multi_lines_above++;
                }

                // When a gem banner was also shown, the line banner level is one higher. Three
                // lines give level 2 with a gem banner and 1 without.
                if (multiGemLevel >= 0)
                {
                    Singleton<EventBroadcast>.Instance.ShowScoreContent(mutiLineSubject, ScoreType.MULTI_LINE, totalLine - 1);
                }
                else
                {
                    Singleton<EventBroadcast>.Instance.ShowScoreContent(mutiLineSubject, ScoreType.MULTI_LINE, totalLine - 2);
                }
            }
            
            // Every point of the pass also counts toward the adventure unlock total.
            ScoreUnlockAdvanced += scoreAdd;
            return scoreAdd;
        }

        #region Tutorial
        /// <summary>
        /// Tutorial helper that puts a single bottom item on a cell and clears its top layer.
        /// </summary>
        public void TutorialSetDataBlock(int row, int col, ItemType itemType)
        {
            // Calls made before InitMap has built the board are ignored.
            if (Blocks != null)
            {
                Blocks[row, col].Items[0].Type = itemType;
                Blocks[row, col].Items[1].Type = ItemType.NONE;
            }
        }

        /// <summary>
        /// Deals fixed tutorial pieces into slots 1 and 2; each array must hold at least two types.
        /// </summary>
        public void TutorialSetDataInitBlock(ItemType[] itemType1, ItemType[] itemType2)
        {
            Block1.Items[0].Type = itemType1[0];
            Block1.Items[1].Type = itemType1[1];
            Block2.Items[0].Type = itemType2[0];
            Block2.Items[1].Type = itemType2[1];

            Block1.gameObject.SetActive(true);
            Block2.gameObject.SetActive(true);
            Block1.GetComponent<InitSlot>().PlayAnimationInitBlock();
            Block2.GetComponent<InitSlot>().PlayAnimationInitBlock();

            // The adventure tutorial hides the third slot so only the two scripted pieces show.
            if (CurrentGameMode == GameMode.ADVENTURE)
            {
                Block3.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Lets the tutorial start the wind that HandlePutBlockOnMap held back at step 3.
        /// </summary>
        public void TutorialNextRoundAfterWind()
        {
            StartCoroutine(PrepareNextRound());
        }

        /// <summary>
        /// Sets the tutorial direction, resets the chain, and moves to step 5 after 1.1 seconds.
        /// </summary>
        public void SetDirectionTutorial(Direction direction)
        {
            CurrentDirection = direction;
            // Later scoring starts again from the first-clear base.
            WinTimes = 1;

            StartCoroutine(WaitFlagChangeDirection());
        }

        private IEnumerator WaitFlagChangeDirection()
        {
            yield return new WaitForSeconds(1.1f);
            Singleton<EventBroadcast>.Instance.TutorialNextStep(StepTutorial.STEP5);
        }

        /// <summary>
        /// Raises occupied cells to the tutorial highlight layer, or returns them to normal; empty
        /// cells are left alone.
        /// </summary>
        public void SetLayerBlock(bool isHighest)
        {
            for (int i = 0; i < gameRow; i++)
            {
                for (int j = 0; j < gameCol; j++)
                {
                    if (Blocks[i, j].Items[0].Type != ItemType.NONE || Blocks[i, j].Items[1].Type != ItemType.NONE)
                    {
                        if (isHighest)
                        {
                            Blocks[i, j].GetComponent<ShowBGBlock>().HandleTutorialChooseCell(new Cell(i, j));
                        }
                        else
                        {
                            Blocks[i, j].GetComponent<ShowBGBlock>().ResetLayerBG();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as SetLayerBlock but for every cell, occupied or not.
        /// </summary>
        public void HighlightAllBoard(bool isHighest)
        {
            for (int i = 0; i < gameRow; i++)
            {
                for (int j = 0; j < gameCol; j++)
                {
                    if (isHighest)
                    {
                        Blocks[i, j].GetComponent<ShowBGBlock>().SetupHighestLayer();
                    }
                    else
                    {
                        Blocks[i, j].GetComponent<ShowBGBlock>().ResetLayerBG();
                    }
                }
            }
        }

        /// <summary>
        /// Turns every cell's 2D collider on or off, so the tutorial can stop taps on the board.
        /// </summary>
        public void TutorialEnableColliderAllBlock(bool isEnable)
        {
            for (int row = 0; row < Blocks.GetLength(0); row++)
            {
                for (int col = 0; col < Blocks.GetLength(1); col++)
                {
                    Blocks[row, col].GetComponent<Collider2D>().enabled = isEnable;
                }
            }
        }

        /// <summary>
        /// Highlights the undo cell for the tutorial; UndoCell must already point at a placed
        /// piece.
        /// </summary>
        public void TutorialSetupUndo()
        {
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false);
            Blocks[UndoCell.row, UndoCell.col].GetComponent<ItemsBlockAction>().SetItemsLayerHighest();
            Singleton<EventBroadcast>.Instance.TutorialNextStep(StepTutorial.STEP5);
        }

        #endregion

        #region Tracking

        /// <summary>
        /// Loads session statistics and minute-mark flags. Missing keys read as 0, which means not
        /// yet sent.
        /// </summary>
        private void GetDataTracking()
        {
            NumberSession = PlayerPrefs.GetInt("NUMBER_SESSION");
            NumberClickBanner = PlayerPrefs.GetInt("NUMBER_CLICK_BANNER");
            NumberClickInterstitial = PlayerPrefs.GetInt("NUMBER_CLICK_INTERSTITIAL");
            TimePlayGameMinutes = PlayerPrefs.GetFloat("TOTAL_TIME_PLAYGAME_MINUTES");

            // Any non-zero stored value counts as sent.
            isTracking15MinMark = PlayerPrefs.GetInt("IS_TRACKING_MIN_15_MARK", 0) == 0 ? false : true;
            isTracking10MinMark = PlayerPrefs.GetInt("IS_TRACKING_MIN_10_MARK", 0) == 0 ? false : true;
            isTracking7MinMark = PlayerPrefs.GetInt("IS_TRACKING_MIN_7_MARK", 0) == 0 ? false : true;
            isTracking5MinMark = PlayerPrefs.GetInt("IS_TRACKING_MIN_5_MARK", 0) == 0 ? false : true;
            isTracking3MinMark = PlayerPrefs.GetInt("IS_TRACKING_MIN_3_MARK", 0) == 0 ? false : true;
            isTracking2MinMark = PlayerPrefs.GetInt("IS_TRACKING_MIN_2_MARK", 0) == 0 ? false : true;
            isTracking1MinMark = PlayerPrefs.GetInt("IS_TRACKING_MIN_1_MARK", 0) == 0 ? false : true;
        }

        private void CheatUnlock()
        {
            PlayerPrefs.SetInt("UnlockChangeDirection", 0);
            PlayerPrefs.SetInt("UnlockSwitchItems", 0);
            PlayerPrefs.SetInt("UnlockDestroyItems", 1);
            PlayerPrefs.SetInt("UnlockRainbow", 1);
            PlayerPrefs.SetInt("ShowTutorial", 0);
            PlayerPrefs.SetInt("ShowTutorialAdvanced", 0);
            PlayerPrefs.SetInt("TotalScoreUnloclAdvancedMode", 100000);
        }

        #endregion

        #region GAME

        /// <summary>
        /// Limits input to one touch and sets the static Instance. It also creates the cell and
        /// rainbow pools before any setup method uses them.
        /// </summary>
        private void Awake()
        {
            // Single touch keeps a second finger from dragging another piece at the same time.
            Input.multiTouchEnabled = false;
            Instance = this;
            Rainbow.SetActive(false);
            // The rainbow template is already inactive when the pool is created.
            RainbowPool = new PoolObject(Rainbow, -1, -1);
            BlockPool = new PoolObject(BlockTemp, -1, -1);
        }

        /// <summary>
        /// Loads persistent settings and statistics, then starts session tracking and records the
        /// first home screen view.
        /// </summary>
        public override void Start()
        {
            base.Start();
            GetValueNotification();

            // The tutorial runs when "ShowTutorial" is 0, which includes the key being missing.
            if (PlayerPrefs.GetInt("ShowTutorial") == 0)
            {
                IsTutorial = true;
            }

            // The one-more-chance offer is open at launch; loaders may restore it from a save.
            IsOneMoreChanceDone = false;

            timePlayGame = PlayerPrefs.GetInt("TimePlayGame");
            // The first-time notification flag is true until "FirstTimeNotification" is stored as
            // positive.
            IsFirstTimeShowNotification = PlayerPrefs.GetInt("FirstTimeNotification") > 0 ? false : true;
            IsShowNotification = PlayerPrefs.GetInt("IsShowNotification") > 0 ? true : false;
            ScoreUnlockAdvanced = PlayerPrefs.GetInt("TotalScoreUnloclAdvancedMode");
            GetDataTracking();

            // The stored unlock score is capped at 100, so 250 loads as 100.
            if (ScoreUnlockAdvanced > 100)
            {
                ScoreUnlockAdvanced = 100;
            }

            // Booster configuration comes before session tracking.
            GetConfigBooster();
            TrackingSessionStart();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters[ParameterTrackingName.SCREEN_ID] = ScreenView.Scr_FirstComeHome.ToString();
            TrackingManager.TrackEvent(EventTrackingType.SCREEN_VIEW, parameters);
        }

        // 1.1 SetupClassicMode
        public void SetupClassicMode()
        {
            // Quota, slot visibility, mode and board size are set before SetupStartGame because
            // InitMap and the first deal read them.
            TimePutBlockDone = 2;
            Block3.gameObject.SetActive(false);
            BGBlock3.gameObject.SetActive(false);
            CurrentGameMode = GameMode.CLASSIC;
            gameRow = 5;
            gameCol = 5;
            SetupStartGame();
            // The best is read after setup; its setter refreshes the display.
            HighestScoreClassic = PlayerPrefs.GetInt("HighestScoreClassic");
            PlayerPrefs.SetString("TIME_START_GAME_CLASSIC", System.DateTime.Now.ToString());
            // The save is loaded on the first entry outside the tutorial, or when returning from
            // home. Both flags are then cleared, so later entries start new games.
            if ((isFirstTimeLogin && !IsTutorial) || IsClassicReturnHome)
            {
                Singleton<FileManager>.Instance.LoadDataGameFromFile(GameMode.CLASSIC);
                LoadDataGameFromFile();
                IsClassicReturnHome = false;
                isFirstTimeLogin = false;
            }
        }

        // 1.2 SetupAdventureMode
        public void SetupAdventureMode()
        {
            // The mode is set first because InitAdventureMode, the deal and ResetGame all branch
            // on it.
            CurrentGameMode = GameMode.ADVENTURE;
            HighestScoreAdventure = PlayerPrefs.GetInt("HighestScoreAdventure");
            InitAdventureMode();
            SetupStartGame();

            PlayerPrefs.SetString("TIME_START_GAME_ADVANCED", System.DateTime.Now.ToString());

            // A stored value of 0 or less starts the adventure tutorial with fresh booster counts
            // and the board locked.
            if (PlayerPrefs.GetInt("ShowTutorialAdvanced") <= 0)
            {
                IsTutorial = true;
                Singleton<EventBroadcast>.Instance.TutorialNextStep(StepTutorial.STEP1);
                TutorialEnableColliderAllBlock(false);
                TimeHelpChangeDirection = 3;
                TimeHelpRemoveItem = 3;
                TimeHelpSwitchItems = 3;
                TimeHelpRainbow = 3;
            }
            else if (isFirstTimeLoginAdvancedMode || IsAdvancedReturnHome)
            {
                // Otherwise the adventure save is loaded on the first entry or on return from
                // home, and both flags are cleared.
                Singleton<FileManager>.Instance.LoadDataGameFromFile(GameMode.ADVENTURE);
                LoadDataGameAdvancedModeFromFile();
                IsAdvancedReturnHome = false;
                isFirstTimeLoginAdvancedMode = false;
            }
        }

        /// <summary>
        /// Order matters here. InitMap builds the grid that the deal and ResetBlocks use, and
        /// ResetGame runs after the first deal, which uses no coroutines, so StopAllCoroutines does
        /// not cancel it.
        /// </summary>
        private void SetupStartGame()
        {
            // Counts one started game for tracking.
            timePlayGame++;
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.SfxStartGame);
            IsMapEmpty = 0;
            // The grid is built from the gameRow and gameCol just set by the mode setup.
            InitMap();
            GenerateNextRound(true);
            // Clears the board data, score and undo state after dealing. The slots keep their new
            // pieces.
            ResetGame();
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true);
            if (IsTutorial)
            {
                Singleton<EventBroadcast>.Instance.TutorialNextStep(StepTutorial.STEP1);
                TutorialEnableColliderAllBlock(false);
            }

            // The rating prompt check runs each time a game is set up.
            CheckShowRating();
        }

        /// <summary>
        /// Shows the rating prompt until "IsRating" is positive. It appears once when
        /// "TimePlayRating" is exactly 4 and a classic best exists, which also raises the count to
        /// 5, and after that at most once every 7 days.
        /// </summary>
        private void CheckShowRating()
        {
            try
            {
                int totalRate = PlayerPrefs.GetInt("IsRating");
                // A positive value means the player has rated, so no prompt is shown.
                if (totalRate <= 0)
                {
                    int timePlay = PlayerPrefs.GetInt("TimePlayRating");
                    // The prompt needs a positive classic best, and moving the count to 5 sends
                    // later checks to the weekly branch.
                    if (timePlay == 4 && HighestScoreClassic > 0)
                    {
                        PlayerPrefs.SetInt("TimePlayRating", timePlay + 1);
                        Singleton<EventBroadcast>.Instance.ShowRateForUsPopup();
                        PlayerPrefs.SetString("DateStartCountRating", System.DateTime.UtcNow.ToString());
                    }
                    else if (timePlay > 4)
                    {
                        // The weekly timer runs from the last time the prompt was shown. Any parse
                        // or storage exception is caught below and simply skips the prompt.
                        System.DateTime dateStartCountRate = System.DateTime.Parse(PlayerPrefs.GetString("DateStartCountRating"));
                        System.DateTime dateCurrent = System.DateTime.UtcNow;
                        if ((dateCurrent - dateStartCountRate).TotalDays >= 7)
                        {
                            Singleton<EventBroadcast>.Instance.ShowRateForUsPopup();
                            PlayerPrefs.SetString("DateStartCountRating", System.DateTime.UtcNow.ToString());
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Saves the current mode's game, unless that mode is marked as reopened from home. Classic
        /// passes null for the third slot.
        /// </summary>
        public void SaveDataGameToFile()
        {
            // Any mode other than CLASSIC is saved as adventure with all three slots.
            if (CurrentGameMode == GameMode.CLASSIC)
            {
                if (!IsClassicReturnHome)
                {
                    // Only the two classic slots and the board are saved.
                    Singleton<FileManager>.Instance.SaveDataGameToFile(Block1, Block2, Blocks, null, GameMode.CLASSIC);
                }
            }
            else
            {
                if (!IsAdvancedReturnHome)
                {
                    Singleton<FileManager>.Instance.SaveDataGameToFile(Block1, Block2, Blocks, Block3, GameMode.ADVENTURE);
                }
            }
        }

        /// <summary>
        /// Pausing saves the game and session counters. Resuming runs the session-start check.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // The game and the session end time are saved before the tracking writes.
                SaveDataGameToFile();
                TrackingSessionEnd();
                // The tracking writes sit in a try block so a bad stored date is logged instead of
                // thrown.
                try
                {
                    // Save data tracking first day
                    PlayerPrefs.SetInt("NUMBER_SESSION", NumberSession);
                    PlayerPrefs.SetInt("NUMBER_CLICK_BANNER", NumberClickBanner);
                    PlayerPrefs.SetInt("NUMBER_CLICK_INTERSTITIAL", NumberClickInterstitial);
                    PlayerPrefs.SetFloat("TOTAL_TIME_PLAYGAME_MINUTES", TimePlayGameMinutes);
                    PlayerPrefs.SetInt("TimePlayGame", timePlayGame);

                    // Minute-mark flags and first-day seconds are stored only while first-day
                    // counting is active.
                    if (isCountTimePlayGame)
                    {
                        PlayerPrefs.SetInt("IS_TRACKING_MIN_1_MARK", isTracking1MinMark ? 1 : 0);
                        PlayerPrefs.SetInt("IS_TRACKING_MIN_2_MARK", isTracking2MinMark ? 1 : 0);
                        PlayerPrefs.SetInt("IS_TRACKING_MIN_3_MARK", isTracking3MinMark ? 1 : 0);
                        PlayerPrefs.SetInt("IS_TRACKING_MIN_5_MARK", isTracking5MinMark ? 1 : 0);
                        PlayerPrefs.SetInt("IS_TRACKING_MIN_7_MARK", isTracking7MinMark ? 1 : 0);
                        PlayerPrefs.SetInt("IS_TRACKING_MIN_10_MARK", isTracking10MinMark ? 1 : 0);
                        PlayerPrefs.SetInt("IS_TRACKING_MIN_15_MARK", isTracking15MinMark ? 1 : 0);

                        PlayerPrefs.SetFloat("TOTAL_TIME_DAY0_COUNT", timeCountInGameDay0);
                    }

                    // When the stored callback flag is positive, sends the gap between two stored
                    // dates in seconds, together with the session statistics.
                    if (PlayerPrefs.GetInt("AppsflyerCallBack") > 0)
                    {
                        // Both dates are parsed from stored strings; a parse failure ends up in
                        // the catch below.
                        System.TimeSpan timeDelay = System.DateTime.Parse(PlayerPrefs.GetString("FirstDatePlay")) - System.DateTime.Parse(PlayerPrefs.GetString("MediasourceDateTime"));
                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        parameters["delay_duration"] = timeDelay.TotalSeconds;
                        parameters["play_duration"] = TimePlayGameMinutes;
                        parameters["number_of_sessions"] = NumberSession;
                        parameters["number_of_clicks_banner"] = NumberClickBanner;
                        parameters["number_of_clicks_interstitial"] = NumberClickInterstitial;
                        TrackingManager.TrackEvent(EventTrackingType.get_appsflyer_mediasource, parameters);
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.Log("Appsflyer callback: " + ex.Message);
                }
            }
            else
            {
                TrackingSessionStart();
            }
        }

        /// <summary>
        /// Starts a tracked session unless the app is only resuming soon after the last pause.
        /// </summary>
        private void TrackingSessionStart()
        {
            // Defaults to no new session until the checks below decide otherwise.
            bool isTrackingSession = false;

            // Handle display case 3
            if(PlayerPrefs.GetString("TIME_TEMP_END_SESSION") != string.Empty)
            {
                System.DateTime now = System.DateTime.Now;
                System.DateTime lastSessionEnd = System.DateTime.Parse(PlayerPrefs.GetString("TIME_TEMP_END_SESSION"));
                double timeSpend = (now - lastSessionEnd).TotalSeconds;
                float minutes = (float)timeSpend / 60f;
                minutes = Utilities.FloatToInt(minutes);

                // More than 5 minutes since the last pause ends the old session. Its length, from
                // the stored start to the stored end, is added to the play minutes and tracked,
                // and a new session begins. A pause of 3 minutes counts as the same session.
                if (minutes > 5)
                {
                    // The stored start time comes from the previous tracked session start.
                    System.DateTime startTimePlay = System.DateTime.Parse(PlayerPrefs.GetString("TimeStartSession"));
                    timeSpend = (lastSessionEnd - startTimePlay).TotalSeconds;
                    minutes = (float)timeSpend / 60f;
                    minutes = Utilities.FloatToInt(minutes);

                    TimePlayGameMinutes += minutes;
                    isTrackingSession = true;
                    TrackingManager.TrackingGameEvent(EventTrackingType.SESSION_END, ParameterTrackingName.DURATION, timeSpend, ParameterTrackingName.DURATION_IN_MINUTES, minutes);
                }
                else
                {
                    isTrackingSession = false;
                }
            }
            else
            {
                // With no stored end time the session is always tracked.
                isTrackingSession = true;
            }
            // End handle display case 3

            if (isTrackingSession)
            {
                Debug.Log("Call here Session Start ");

                System.DateTime date;
                // A missing or unreadable day marker starts a new day.
                var parseResult = System.DateTime.TryParse(PlayerPrefs.GetString("TODAY_PLAY_GAME"), out date);
                if (!parseResult)
                {
                    PlayerPrefs.SetInt("IS_NEW_DAY", 1);
                    PlayerPrefs.SetString("TODAY_PLAY_GAME", System.DateTime.Now.ToString());
                }
                else
                {
                    double numHour = (System.DateTime.Now - date).TotalHours;
                    // More than 24 hours after the stored day start begins a new day and resets
                    // the daily session count. This is a rolling window, not a calendar day.
                    if (numHour > 24)
                    {
                        PlayerPrefs.SetInt("IS_NEW_DAY", 1);
                        PlayerPrefs.SetInt("TIMES_OF_DAY", 0);
                        PlayerPrefs.SetString("TODAY_PLAY_GAME", System.DateTime.Now.ToString());
                    }
                    else
                    {
                        PlayerPrefs.SetInt("IS_NEW_DAY", 0);
                    }
                }
                // The daily session number and the hour of day are sent with the start event.
                int times = PlayerPrefs.GetInt("TIMES_OF_DAY");
                times++;
                NumberSession++;
                PlayerPrefs.SetInt("TIMES_OF_DAY", times);
                // Hour of day, 0 to 23, in local time.
                int time = System.DateTime.Now.Hour;
                TrackingManager.TrackingGameEvent(EventTrackingType.SESSION_START, ParameterTrackingName.SESSION_OF_DAY, times.ToString(), ParameterTrackingName.TIME_OF_DAY, time.ToString());
                PlayerPrefs.SetString("TimeStartSession", System.DateTime.Now.ToString());

                // Tracking user apps ver 2 
                if (times == 2)
                {
                    TrackingManager.TrackAppsflyer(EventTrackingType.OPEN_2ND_SESSION_D1);
                }
                else if (times == 3)
                {
                    TrackingManager.TrackEvent(EventTrackingType.OPEN_3RD_SESSION_D2);
                }
            }
        }

        /// <summary>
        /// Stores the pause time that the next TrackingSessionStart uses to measure the gap.
        /// </summary>
        public void TrackingSessionEnd()
        {
            PlayerPrefs.SetString("TIME_TEMP_END_SESSION", System.DateTime.Now.ToString());
        }

        #endregion

        #region Extension Function

        /// <summary>
        /// No event listeners are registered by this class.
        /// </summary>
        public override void AddListener()
        {
        }

        public override void RemoveListener()
        {
        }

        #endregion

        /// <summary>
        /// Returns false and logs when Unity reports no network reachability, and true otherwise.
        /// </summary>
        public bool IsInternetConnection()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Error. Check network internet connection!");
                return false;
            }
            else
            {
                Debug.Log("Network available");
                return true;
            }
        }

        /// <summary>
        /// Decides whether first-day play time is counted, and sends the day-one return event once.
        /// A first play after 23:45 extends day 0 into the next calendar day. A missing first-play
        /// date defaults to now, which gives day 0.
        /// </summary>
        public void CheckTrackingMinMark()
        {
            var now = System.DateTime.Now;
            System.DateTime start = System.DateTime.Parse(PlayerPrefs.GetString("FirstDatePlay", System.DateTime.Now.ToString()));
            // Whole calendar days since the first play date.
            int days = (now.Date - start.Date).Days;

            // Day 0, or day 1 after a late first play, keeps counting and restores the saved
            // seconds.
            if (days == 0 || ((days == 1) && (start.Hour == 23 && start.Minute > 45)))
            {
                isCountTimePlayGame = true;
                timeCountInGameDay0 = PlayerPrefs.GetFloat("TOTAL_TIME_DAY0_COUNT", timeCountInGameDay0);
            }
            else if ((days == 1 && !(start.Hour == 23 && start.Minute > 45)) || ((days == 2) && (start.Hour == 23 && start.Minute > 45)))
            {
                // On the return day counting stops. From day 2 on, after a normal first play, the
                // counting flag keeps whatever value it had.
                isCountTimePlayGame = false;

                // The "DAY_1_RETURN" flag limits the return event to one send.
                if (PlayerPrefs.GetInt("DAY_1_RETURN", 0) == 0)
                {
                    PlayerPrefs.SetInt("DAY_1_RETURN", 1);

                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters[ParameterTrackingName.DAY_0_TIME_SPEND] = PlayerPrefs.GetFloat("TOTAL_TIME_DAY0_COUNT", timeCountInGameDay0);
                    parameters[ParameterTrackingName.NUM_GAME] = timePlayGame;
                    parameters[ParameterTrackingName.HIGH_SCORE] = PlayerPrefs.GetInt("HighestScoreClassic");
                    TrackingManager.TrackEvent(EventTrackingType.DAY_1_RETURN, parameters);
                }
            }
        }

        /// <summary>
        /// Sends one minute-mark event with the screen, games started and classic best.
        /// </summary>
        private void TrackingMinMark(EventTrackingType typeTracking, string keySetIsTracking)
        {
            // The sent flag is stored at once so the mark is not sent again after a restart.
            PlayerPrefs.SetInt(keySetIsTracking, 1);
            var parameters = new Dictionary<string, object>();
            parameters[ParameterTrackingName.SCREEN_ID] = CurrentScreenView.ToString();
            parameters[ParameterTrackingName.NUM_GAME] = timePlayGame;
            parameters[ParameterTrackingName.HIGH_SCORE] = HighestScoreClassic;
            TrackingManager.TrackEvent(typeTracking, parameters);
        }

        /// <summary>
        /// Sends at most one mark per call, the highest unsent mark reached. At 12 minutes with
        /// none sent, successive frames send 10, 7, 5, 3, 2 and 1, and 15 follows later.
        /// </summary>
        private void TrackingAllMinMark()
        {
            // The counter is in seconds, so 90 seconds is 1.5 minutes.
            float timePlayMinute = timeCountInGameDay0 / 60;
            // Each branch needs its mark unsent, so marks already sent fall through to lower ones.
            if (timePlayMinute >= 15 && !isTracking15MinMark)
            {
                isTracking15MinMark = true;
                TrackingMinMark(EventTrackingType.MIN_15_MARK, "IS_TRACKING_MIN_15_MARK");
            }
            else if (timePlayMinute >= 10 && !isTracking10MinMark)
            {
                isTracking10MinMark = true;
                TrackingMinMark(EventTrackingType.MIN_10_MARK, "IS_TRACKING_MIN_10_MARK");
            }
            else if (timePlayMinute >= 7 && !isTracking7MinMark)
            {
                isTracking7MinMark = true;
                TrackingMinMark(EventTrackingType.MIN_7_MARK, "IS_TRACKING_MIN_7_MARK");
            }
            else if (timePlayMinute >= 5 && !isTracking5MinMark)
            {
                isTracking5MinMark = true;
                TrackingMinMark(EventTrackingType.MIN_5_MARK, "IS_TRACKING_MIN_5_MARK");
            }
            else if (timePlayMinute >= 3 && !isTracking3MinMark)
            {
                isTracking3MinMark = true;
                TrackingMinMark(EventTrackingType.MIN_3_MARK, "IS_TRACKING_MIN_3_MARK");
            }
            else if (timePlayMinute >= 2 && !isTracking2MinMark)
            {
                isTracking2MinMark = true;
                TrackingMinMark(EventTrackingType.MIN_2_MARK, "IS_TRACKING_MIN_2_MARK");
            }
            else if (timePlayMinute >= 1 && !isTracking1MinMark)
            {
                isTracking1MinMark = true;
                TrackingMinMark(EventTrackingType.MIN_1_MARK, "IS_TRACKING_MIN_1_MARK");
            }
        }

        /// <summary>
        /// Adds frame time to the first-day counter and checks the minute marks, only while
        /// counting is on.
        /// </summary>
        private void Update()
        {
            // CheckTrackingMinMark turns counting on or off.
            if (isCountTimePlayGame)
            {
                timeCountInGameDay0 += Time.deltaTime;
                TrackingAllMinMark();
            }
        }
    }
}
