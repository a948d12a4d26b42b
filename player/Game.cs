/*
 * Drives the game from text commands. The constructor resets Engine with the data folder, seed and
 * screen size, registers the scene builders and loads Loading. Each Execute call then parses one
 * line and turns it into pointer presses, button clicks, key presses, text entry or frame steps
 * through Engine. Board and slot targets come from Cell and Slot, and UI targets are found by name
 * through Find, which all UI commands share. Each input method steps frames itself after changing
 * input, so a command's effect is in place before the next one runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cloud;
using Firebase.RemoteConfig;
using MisaVan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The Unity player's part: it starts the game in the Loading scene, turns the player's
    /// commands into input on the frame loop and prints the screen.
    /// </summary>
    public sealed class Game : IDisposable
    {
        /// <summary>
        /// Receives notices, usage errors and show output; Program passes the console here.
        /// </summary>
        private readonly TextWriter output;

        public Game(TextWriter output, string dataPath, int seed = 1, string cloud = null, string remoteConfig = null, int width = 1080, int height = 1920)
        {
            this.output = output;
            // Reset runs before anything else is set on Engine. A relative data path is resolved
            // against the current working directory.
            Engine.Reset(Path.GetFullPath(dataPath), seed);
            Engine.ScreenWidth = width;
            Engine.ScreenHeight = height;
            // Engine notices go to output, indented and marked with an asterisk.
            Engine.NoticeShown += notice => output.WriteLine("  * " + notice);
            // A missing cloud URL becomes the empty string, not null.
            CloudController.ServerUrl = cloud ?? string.Empty;
            FirebaseRemoteConfig.PublishedValuesFile = remoteConfig;
            // Register must come before LoadScene, because Register is what puts the Loading
            // builder into Engine.Scenes.
            Scenes.Register();
            Engine.LoadScene("Loading");
        }

        public bool Quit
        {
            get { return Engine.QuitRequested; }
        }

        /// <summary>
        /// Runs one command line; false once the game has quit.
        /// </summary>
        public bool Execute(string line)
        {
            // Words are split on single spaces and empty entries are dropped, so runs of spaces
            // count as one: "tap  3   4" gives tap, 3, 4.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing and only report whether the game is
            // still running.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return !Quit;
            }
            try
            {
                switch (words[0])
                {
                    case "click":
                        Click(words[1]);
                        break;
                    case "drag":
                        // drag SLOT ROW COL; for example, drag 2 3 4 moves slot piece 2 onto board
                        // cell 3,4.
                        Drag(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]));
                        break;
                    case "tap":
                        Tap(int.Parse(words[1]), int.Parse(words[2]));
                        break;
                    case "swipe":
                        // Numbers with a fraction are read with the invariant culture, so the
                        // decimal separator is always a dot.
                        Swipe(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                        break;
                    case "type":
                        // Everything after the field name is joined back with single spaces, so
                        // "type Name hello   world" enters "hello world".
                        Type(words[1], string.Join(" ", words.Skip(2)));
                        break;
                    case "wait":
                        Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "show":
                        // With a name, show looks the object up without activeOnly, so an inactive
                        // panel can still be printed; without a name, ScreenPrinter.Print gets
                        // null.
                        output.Write(ScreenPrinter.Print(words.Length > 1 ? Find(words[1], false) : null));
                        break;
                    case "pause":
                        Engine.SetPaused(true);
                        break;
                    case "resume":
                        Engine.SetPaused(false);
                        // resume and back step one frame at once, so the next command sees the
                        // change; pause steps no frame.
                        Engine.Frame();
                        break;
                    case "back":
                        Engine.PressKey(KeyCode.Escape);
                        Engine.Frame();
                        break;
                    case "offline":
                        Engine.Online = false;
                        break;
                    case "online":
                        Engine.Online = true;
                        break;
                    case "quit":
                        // quit ends the session at once without consulting Engine.QuitRequested.
                        return false;
                    default:
                        output.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // A missing word surfaces as IndexOutOfRangeException and a bad number as
                // FormatException; both print the usage hint with the line. An ArgumentException,
                // as thrown by Find, Cell, Click and the other commands here, prints its own
                // message. Any other exception passes on to the caller.
                output.WriteLine(e is ArgumentException ? e.Message : "usage: see README (" + line.Trim() + ")");
            }
            return !Quit;
        }

        public void Wait(float seconds)
        {
            // While paused, game time does not advance: the wait is refused and nothing runs.
            if (Engine.Paused)
            {
                output.WriteLine("(the game is in the background)");
                return;
            }
            Engine.Run(seconds);
        }

        /// <summary>
        /// Taps a UI button; it reacts only when active, enabled and interactable.
        /// </summary>
        public void Click(string name)
        {
            // Only active objects are searched, so hidden buttons are never found; a visible
            // button that fails the check below is reported rather than clicked.
            Button button = Find(name, true).GetComponent<Button>() ?? throw new ArgumentException(name + " is not a button");
            if (!button.isActiveAndEnabled || !button.IsInteractable())
            {
                output.WriteLine(name + " does not react");
            }
            else
            {
                // The onClick handlers run through Engine.Invoke rather than being called
                // directly.
                Engine.Invoke(() => button.onClick.Invoke());
            }
            // A frame is stepped whether or not the button reacted.
            Engine.Frame();
        }

        /// <summary>
        /// Presses on slot piece 1, 2 or 3, moves the pointer until the piece is over the board
        /// cell, and lets go; a piece that does not land is back in its slot by the end.
        /// </summary>
        public void Drag(int slot, int row, int col)
        {
            Block piece = Slot(slot);
            // A slot object that is inactive in the hierarchy counts as an empty slot.
            if (!piece.gameObject.activeInHierarchy)
            {
                throw new ArgumentException("slot " + slot + " holds no piece");
            }
            Block cell = Cell(row, col);
            Vector3 last;
            // Frames are stepped until the piece moves less than 0.001 units between two frames,
            // so the press starts from where the piece has come to rest and not from
            // mid-animation.
            do
            {
                last = piece.transform.position;
                Engine.Frame();
            }
            while (Distance(last, piece.transform.position) > 0.001f);
            Camera cam = Camera.main;
            Vector3 from = cam.WorldToScreenPoint(piece.transform.position);
            // The pointer's end point is 1.35 world units below the cell's centre. Whether the
            // piece itself reached the cell is checked by the loop after the move.
            Vector3 to = cam.WorldToScreenPoint(cell.transform.position - new Vector3(0, 1.35f, 0));
            Engine.SetPointer(from, true);
            Engine.Frame();
            // Ten moves of one frame each: i = 1 puts the pointer 10% of the way, and i = 10 puts
            // it exactly on the target.
            for (int i = 1; i <= 10; i++)
            {
                Engine.SetPointer(Vector3.Lerp(from, to, i / 10f), true);
                Engine.Frame();
            }
            // Up to 100 more frames are stepped while the piece is more than 0.05 units from the
            // cell in x and y; after that the pointer is released regardless.
            for (int i = 0; i < 100 && Distance(piece.transform.position, cell.transform.position) > 0.05f; i++)
            {
                Engine.Frame();
            }
            Engine.Frame();
            Engine.SetPointer(to, false);
            // 0.3 seconds of game time let the drop, or the return to the slot, finish before the
            // next command.
            Engine.Run(0.3f);
        }

        public void Tap(int row, int col)
        {
            // The press and the release each take one frame at the cell's screen point.
            Vector3 at = Camera.main.WorldToScreenPoint(Cell(row, col).transform.position);
            Engine.SetPointer(at, true);
            Engine.Frame();
            Engine.SetPointer(at, false);
            Engine.Frame();
        }

        /// <summary>
        /// Drags the pointer across a UI object: pointer down there, a move of dx pixels over some
        /// frames, pointer up.
        /// </summary>
        public void Swipe(string name, float dx)
        {
            EventTrigger trigger = Find(name, true).GetComponent<EventTrigger>() ?? throw new ArgumentException(name + " takes no swipe");
            // The pointer starts at the screen centre, not over the object. The object's trigger
            // gets PointerDown and PointerUp directly, and the pointer moves between them with its
            // pressed flag left false.
            Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Engine.SetPointer(start, false);
            Engine.Frame();
            Engine.Invoke(() => trigger.Raise(EventTriggerType.PointerDown));
            for (int i = 1; i <= 10; i++)
            {
                // With dx = 200 the pointer moves 20 pixels a frame and ends 200 pixels right of
                // centre; a negative dx moves it left.
                Engine.SetPointer(new Vector2(start.x + dx * i / 10, start.y), false);
                Engine.Frame();
            }
            Engine.Invoke(() => trigger.Raise(EventTriggerType.PointerUp));
            Engine.Frame();
        }

        public void Type(string name, string text)
        {
            InputField field = Find(name, true).GetComponent<InputField>() ?? throw new ArgumentException(name + " is not an input field");
            // The text is set through Engine.Invoke, and no frame is stepped.
            Engine.Invoke(() => field.text = text);
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            // Only x and y count; any z difference is ignored.
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static Block Cell(int row, int col)
        {
            // Returns the first board cell from ScreenPrinter.BoardCells whose Row and Col both
            // match.
            return ScreenPrinter.BoardCells().FirstOrDefault(b => b.Row == row && b.Col == col)
                ?? throw new ArgumentException("no board cell " + row + "," + col);
        }

        /// <summary>
        /// Slot piece 1, 2 or 3.
        /// </summary>
        public static Block Slot(int index)
        {
            // An index of 0 or 4 falls outside the array and throws IndexOutOfRangeException,
            // which Execute reports as a usage error.
            return new[] { GameLogic.Instance.Block1, GameLogic.Instance.Block2, GameLogic.Instance.Block3 }[index - 1];
        }

        /// <summary>
        /// The object named NAME, or Parent/Child where the name alone is not unique (the parent
        /// may be any ancestor). With activeOnly, only objects active in the hierarchy count.
        /// </summary>
        public static GameObject Find(string path, bool activeOnly)
        {
            string[] parts = path.Split('/');
            // The last path part is the object's name, and the parts before it are matched against
            // its ancestors by Below. For example, PanelSetting/BtnX finds objects named BtnX that
            // have an ancestor named PanelSetting.
            List<GameObject> found = Engine.Objects.Where(o => o.name == parts[parts.Length - 1] && Below(o.transform.parent, parts, parts.Length - 2)).ToList();
            List<GameObject> active = found.Where(o => o.activeInHierarchy).ToList();
            // Active matches win over inactive ones. Without activeOnly, inactive matches are kept
            // only when none of the matches is active.
            if (active.Count > 0 || activeOnly)
            {
                found = active;
            }
            if (found.Count == 0)
            {
                throw new ArgumentException("no " + (activeOnly ? "active " : string.Empty) + "object " + path);
            }
            if (found.Count > 1)
            {
                // An ambiguous name is an error that lists every candidate's path, so the command
                // can be retried with a parent prefix.
                throw new ArgumentException(path + " is not unique: " + string.Join(", ", found.Select(ScreenPrinter.PathOf)));
            }
            return found[0];
        }

        private static bool Below(Transform t, string[] parts, int index)
        {
            // All parts have been used, so every required ancestor was found.
            if (index < 0)
            {
                return true;
            }
            // Walks up from t to the nearest ancestor named parts[index], then looks for the
            // earlier parts above that one. For A/B/C, C's nearest ancestor named B must itself
            // sit below an ancestor named A.
            for (; t != null; t = t.parent)
            {
                if (t.name == parts[index])
                {
                    return Below(t.parent, parts, index - 1);
                }
            }
            return false;
        }

        public void Dispose()
        {
            Engine.Shutdown();
        }
    }
}
