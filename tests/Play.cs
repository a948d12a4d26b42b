using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MisaVan;
using Player;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the game, as the player starts it, in a data folder of its own, driven by the
    /// player's commands.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly string Data;
        public readonly Game Game;

        public Play(string data = null, int seed = 1, string cloud = null, string remoteConfig = null, int width = 1080, int height = 1920)
        {
            Data = data ?? NewFolder();
            Game = new Game(Output, Data, seed, cloud, remoteConfig, width, height);
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "misavan-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A data folder of a player who started the game today, has seen the story video and
        /// done both tutorials, with these prefs too.
        /// </summary>
        public static string ReturningData(params (string, int)[] prefs)
        {
            string dir = NewFolder();
            JsonObject all = new JsonObject();
            foreach ((string key, int value) in new[] { ("FirstTimePlayGame", 1), ("ShowVideoStory", 1), ("ShowTutorial", 1), ("ShowTutorialAdvanced", 1) }.Concat(prefs))
            {
                all[key] = new JsonObject { ["int"] = value };
            }
            all["FirstDatePlay"] = new JsonObject { ["string"] = DateTime.Now.ToString() };
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), all.ToJsonString());
            return dir;
        }

        /// <summary>
        /// Such a player, started and on the home screen.
        /// </summary>
        public static Play Returning(params (string, int)[] prefs)
        {
            return new Play(ReturningData(prefs)).Do("wait 2");
        }

        public Play Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Game.Execute(command);
            }
            return this;
        }

        /// <summary>
        /// What `show` prints now.
        /// </summary>
        public string Screen(string name = null)
        {
            Output.GetStringBuilder().Clear();
            Do(name == null ? "show" : "show " + name);
            return Output.ToString();
        }

        public GameLogic Logic
        {
            get { return GameLogic.Instance; }
        }

        public Block Cell(int row, int col)
        {
            return Game.Cell(row, col);
        }

        public Block Slot(int index)
        {
            return Game.Slot(index);
        }

        /// <summary>
        /// Puts gems on a board cell or a slot piece, as the game's own code does (through Item.Type).
        /// </summary>
        public static void Set(Block block, ItemType bottom, ItemType top = ItemType.NONE)
        {
            Engine.Invoke(() =>
            {
                block.Items[0].Type = bottom;
                block.Items[1].Type = top;
            });
        }

        /// <summary>
        /// Fills the board so that no two neighbours (across, down or diagonal) share a colour,
        /// leaving the given cells empty.
        /// </summary>
        public void FillBoard(params (int, int)[] empty)
        {
            for (int row = 0; row < Logic.GameRow; row++)
            {
                for (int col = 0; col < Logic.GameCol; col++)
                {
                    Set(Cell(row, col), empty.Contains((row, col)) ? ItemType.NONE : (ItemType)(1 + (row + 2 * col) % 4));
                }
            }
        }

        /// <summary>
        /// Fills the board but for the cells the pieces then take, so that the round ends on a
        /// full board with no line.
        /// </summary>
        public Play FillUp()
        {
            bool adventure = Logic.CurrentGameMode == GameMode.ADVENTURE;
            FillBoard((0, 0), (0, 1), (0, 2));
            Set(Slot(1), ItemType.ITEM5);
            Set(Slot(2), ItemType.ITEM6);
            Do("drag 1 0 0", "drag 2 0 1");
            if (adventure)
            {
                Set(Slot(3), ItemType.ITEM5);
                Do("drag 3 0 2");
            }
            else
            {
                Set(Cell(0, 2), ItemType.ITEM2);
            }
            return this;
        }

        /// <summary>
        /// Player.log as written so far.
        /// </summary>
        public string Log()
        {
            Do("wait 0.02");
            using (FileStream f = new FileStream(Path.Combine(Data, "Player.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new StreamReader(f).ReadToEnd();
            }
        }

        /// <summary>
        /// The game threw nothing on the way (the engine logs what it throws, as Unity does).
        /// </summary>
        public void Dispose()
        {
            string[] errors = Engine.Errors.ToArray();
            Game.Dispose();
            Xunit.Assert.Empty(errors);
        }
    }
}
