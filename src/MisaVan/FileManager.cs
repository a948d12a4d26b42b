/*
 * Loads and saves JSON files for UI text and for the board state of two game modes. UI text is
 * read from streamingAssets, while board and info files are written to and read from
 * persistentDataPath, one pair per mode. Start reads all of them once. SaveDataGameToFile flattens
 * the waiting blocks and the board into a list of BlockData and copies counters from GameLogic
 * into InfoSaveGame; LoadDataGameFromFile reads the same pair back into public fields for other
 * code to use.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

namespace MisaVan
{
    [Serializable]
    public class DataText
    {
        /// <summary>
        /// GetText matches on Type and returns Data; Description is not read in this class.
        /// </summary>
        public TypeTextData Type;
        public string Description;
        public string Data;
    }

    [Serializable]
    public class DataTextList
    {
        public List<DataText> ListData;
    }

    [Serializable]
    public class ListDataGame
    {
        /// <summary>
        /// Positional: the first two entries (three in ADVENTURE when a third block is passed) are
        /// the waiting blocks and the rest are board cells, in the order SaveDataGameToFile writes
        /// them.
        /// </summary>
        public List<BlockData> ListBlocks;
    }

    [Serializable]
    public class BlockData
    {
        public ItemType Item1Type;
        public ItemType Item2Type;
        public int Row;
        public int Col;
    }

    [Serializable]
    public class InfoSaveGame
    {
        /// <summary>
        /// Copied straight from GameLogic as an int; IsBoughtUndo and IsOnceMoreChance are also
        /// ints, 1 for true and 0 for false.
        /// </summary>
        public int IsMapEmpty;
        public int Score;
        public int UndoPosition;
        public int TimeUndo;
        public Direction CurrentDirection;
        public int CellUndoRow;
        public int CellUndoCol;
        public int CountPutBlock;
        public int IsBoughtUndo;
        public int IsOnceMoreChance;
        public StepBuyMoreBooster StepBuyMoreBooster1;
        public StepBuyMoreBooster StepBuyMoreBooster2;
        public StepBuyMoreBooster StepBuyMoreBooster3;
        public StepBuyMoreBooster StepBuyMoreBooster4;
        public int TimeBoosterChangeDirection;
        public int TimeBoosterSwitchItems;
        public int TimeBoosterRemoveItems;
        public int TimeBoosterRainbow;
    }

    public class FileManager : Singleton<FileManager>
    {
        [HideInInspector]
        public DataTextList ListTextUI;
        [HideInInspector]
        public ListDataGame DataGameLoad;
        [HideInInspector]
        public InfoSaveGame InfoSaveGame;

        [HideInInspector]
        public ListDataGame DataGameLoadAdvancedMode;
        [HideInInspector]
        public InfoSaveGame InfoSaveGameAdvancedMode;

        /// <summary>
        /// Resolved under streamingAssetsPath; the four game file names below are resolved under
        /// persistentDataPath.
        /// </summary>
        string filePathDataText = "dataTextJson.json";
        string filePathDataGame = "dataGameJson.json";
        string filePathInfoGame = "infoGameJson.json";

        string filePathDataGameAdvancedMode = "dataGameJsonAdvancedMode.json";
        string filePathInfoGameAdvancedMode = "infoGameJsonAdvancedMode.json";

        private void Start()
        {
            // Saves are read only here, once; later reads need another call to
            // LoadDataGameFromFile.
            LoadDataTextUIFromFile();
            LoadDataGameFromFile(GameMode.CLASSIC);
            LoadDataGameFromFile(GameMode.ADVENTURE);
        }

        public void LoadDataTextUIFromFile()
        {
            //Load Text Data
            string filePath = Path.Combine(Application.streamingAssetsPath, filePathDataText);
            if (File.Exists(filePath))
            {
                string dataAsJson = File.ReadAllText(filePath);
                // JsonUtility cannot parse a top-level JSON array, so the file's array is wrapped
                // into an object first.
                dataAsJson = FormatJsonList(dataAsJson);
                ListTextUI = JsonUtility.FromJson<DataTextList>(dataAsJson);
            }
            else
            {
                Debug.Log("File text UI is not exists!");
            }

           
        }

        public string FormatJsonList(string textContent)
        {
            // For example, [{...},{...}] becomes {"ListData":[{...},{...}]}, which matches the
            // ListData field of DataTextList.
            return "{" + "\"ListData\":" + textContent + "}";
        }

        public string GetText(TypeTextData Type)
        {
            // Returns empty when the text file was never loaded and also when no entry has the
            // given Type; with duplicate Types the first entry wins.
            if (ListTextUI == null)
            {
                return string.Empty;
            }

            for(int i = 0; i < ListTextUI.ListData.Count; i++)
            {
                if(ListTextUI.ListData[i].Type == Type)
                {
                    return ListTextUI.ListData[i].Data;
                }
            }
            return string.Empty;
        }

        public void SaveDataGameToFile(Block BlockInit1, Block BlockInit2, Block[,] blocks, Block BlockInit3 = null, GameMode gameMode = GameMode.CLASSIC)
        {
            // A null board skips both files, so nothing at all is saved.
            if (blocks == null)
            {
                return;
            }

            ListDataGame listDataGame = new ListDataGame();
            listDataGame.ListBlocks = new List<BlockData>();
            
            // A waiting block inactive in the hierarchy is saved with NONE for both items but
            // keeps its Row and Col; an active one needs at least two Items.
            listDataGame.ListBlocks.Add(new BlockData() {Item1Type = BlockInit1.gameObject.activeInHierarchy ? BlockInit1.Items[0].Type : ItemType.NONE, Item2Type = BlockInit1.gameObject.activeInHierarchy ?  BlockInit1.Items[1].Type : ItemType.NONE, Row = BlockInit1.Row,  Col = BlockInit1.Col });
            listDataGame.ListBlocks.Add(new BlockData() { Item1Type = BlockInit2.gameObject.activeInHierarchy ? BlockInit2.Items[0].Type : ItemType.NONE, Item2Type = BlockInit2.gameObject.activeInHierarchy ? BlockInit2.Items[1].Type : ItemType.NONE, Row = BlockInit2.Row, Col = BlockInit2.Col });
            // The third waiting block is saved only in ADVENTURE and only when passed; in CLASSIC
            // it is ignored even if given.
            if(gameMode == GameMode.ADVENTURE && BlockInit3 != null)
            {
                listDataGame.ListBlocks.Add(new BlockData() { Item1Type = BlockInit3.gameObject.activeInHierarchy ? BlockInit3.Items[0].Type : ItemType.NONE, Item2Type = BlockInit3.gameObject.activeInHierarchy ? BlockInit3.Items[1].Type : ItemType.NONE, Row = BlockInit3.Row, Col = BlockInit3.Col });
            }
                

            // The first index is the outer loop, so entries run blocks[0,0], blocks[0,1], and so
            // on. A 5x5 classic board gives 2 + 25 = 27 entries. Every board cell needs at least
            // two Items.
            for (int i = 0; i < blocks.GetLength(0); i++)
            {
                for(int j = 0; j < blocks.GetLength(1); j++)
                {
                    listDataGame.ListBlocks.Add(new BlockData() { Item1Type = blocks[i,j].Items[0].Type, Item2Type = blocks[i,j].Items[1].Type, Row = blocks[i, j].Row, Col = blocks[i, j].Col });
                }
            }    
            
            string saveStringDataAsJson = JsonUtility.ToJson(listDataGame);
            // Overwrites the previous save of the chosen mode; any mode other than CLASSIC uses
            // the AdvancedMode files.
            string filePath = Path.Combine(Application.persistentDataPath, gameMode == GameMode.CLASSIC ? filePathDataGame : filePathDataGameAdvancedMode);
            File.WriteAllText(filePath, saveStringDataAsJson);

            //Luu cac info khi choi game
            InfoSaveGame infoSaveGame = new InfoSaveGame();
            GameLogic gameLogic = GameLogic.Instance;
            infoSaveGame.IsMapEmpty = gameLogic.IsMapEmpty;
            infoSaveGame.IsBoughtUndo = gameLogic.IsBoughtUndo ? 1 : 0;
            infoSaveGame.StepBuyMoreBooster1 = gameLogic.StepBuyMoreBooster1;
            infoSaveGame.StepBuyMoreBooster2 = gameLogic.StepBuyMoreBooster2;
            infoSaveGame.StepBuyMoreBooster3 = gameLogic.StepBuyMoreBooster3;
            infoSaveGame.StepBuyMoreBooster4 = gameLogic.StepBuyMoreBooster4;
            infoSaveGame.IsOnceMoreChance = gameLogic.IsOneMoreChanceDone ? 1 : 0;

            infoSaveGame.Score = gameLogic.Score;
            infoSaveGame.TimeUndo = gameLogic.TimeUndo;
            infoSaveGame.UndoPosition = gameLogic.IndexUndo;
            infoSaveGame.CellUndoCol = gameLogic.UndoCell.col;
            infoSaveGame.CellUndoRow = gameLogic.UndoCell.row;
            // A non-negative DirectionSave wins and is cast to Direction, so 2 becomes
            // (Direction)2; a negative value falls back to CurrentDirection.
            infoSaveGame.CurrentDirection = gameLogic.DirectionSave >= 0 ? (Direction) gameLogic.DirectionSave : gameLogic.CurrentDirection;
            infoSaveGame.CountPutBlock = gameLogic.CountPutBlock;
            //Time su dung boostter
            infoSaveGame.TimeBoosterChangeDirection = gameLogic.TimeHelpChangeDirection;
            infoSaveGame.TimeBoosterSwitchItems = gameLogic.TimeHelpSwitchItems;
            infoSaveGame.TimeBoosterRemoveItems = gameLogic.TimeHelpRemoveItem;
            infoSaveGame.TimeBoosterRainbow = gameLogic.TimeHelpRainbow;

            saveStringDataAsJson = JsonUtility.ToJson(infoSaveGame);
            filePath = Path.Combine(Application.persistentDataPath, gameMode == GameMode.CLASSIC ? filePathInfoGame : filePathInfoGameAdvancedMode);
            File.WriteAllText(filePath, saveStringDataAsJson);

        }    

        public void LoadDataGameFromFile(GameMode gameMode)
        {
            if (gameMode == GameMode.CLASSIC)
            {
                // Replaced with an empty list first, so a missing file leaves an empty board
                // rather than the previous one.
                DataGameLoad = new ListDataGame();
                DataGameLoad.ListBlocks = new List<BlockData>();
            }
            else
            {
                DataGameLoadAdvancedMode = new ListDataGame();
                DataGameLoadAdvancedMode.ListBlocks = new List<BlockData>();
            }


            string filePath = Path.Combine(Application.persistentDataPath, gameMode == GameMode.CLASSIC ? filePathDataGame : filePathDataGameAdvancedMode);
            if (File.Exists(filePath))
            {
                string dataAsJson = File.ReadAllText(filePath);

                if (gameMode == GameMode.CLASSIC)
                {
                    DataGameLoad = JsonUtility.FromJson<ListDataGame>(dataAsJson);
                }
                else
                {
                    DataGameLoadAdvancedMode = JsonUtility.FromJson<ListDataGame>(dataAsJson);
                }
            }
            else
            {
                Debug.Log("File data game is not exists!");
            }

            //Load info game
            filePath = Path.Combine(Application.persistentDataPath, gameMode == GameMode.CLASSIC ? filePathInfoGame : filePathInfoGameAdvancedMode);
            // Unlike the board data, the info field is not reset beforehand, so a missing file
            // leaves whatever value it already had.
            if (File.Exists(filePath))
            {
                string dataAsJson = File.ReadAllText(filePath);
                if (gameMode == GameMode.CLASSIC)
                {
                    InfoSaveGame = JsonUtility.FromJson<InfoSaveGame>(dataAsJson);
                }
                else
                {
                    InfoSaveGameAdvancedMode = JsonUtility.FromJson<InfoSaveGame>(dataAsJson);
                }
            }
            else
            {
                Debug.Log("File info game is not exists!");
            }
           
        }    
       
    }
}
