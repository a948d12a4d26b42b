using System.Collections.Generic;
using System.Linq;
using System.Text;
using MisaVan;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Prints what the screen shows: the board (the gems drawn in each cell and slot), the flag,
    /// the UI that is up with its texts and buttons, and the sounds playing.
    /// </summary>
    internal static class ScreenPrinter
    {
        /// <summary>
        /// With only set, prints just that object's subtree, inactive objects included. Otherwise
        /// it prints the board, the children of every active UI root, the playing sounds and the
        /// latest banner.
        /// </summary>
        public static string Print(GameObject only)
        {
            StringBuilder s = new StringBuilder();
            if (only != null)
            {
                Tree(only.transform, 0, s, true);
                return s.ToString();
            }
            Board(s);
            // Only scene roots with a RectTransform count as UI. The root itself is not printed,
            // so its children start at depth zero.
            foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null && o.transform is RectTransform && o.activeInHierarchy))
            {
                foreach (Transform child in root.transform)
                {
                    Tree(child, 0, s, false);
                }
            }
            if (SoundManager.Instance != null)
            {
                SoundManager sound = SoundManager.Instance;
                // Both background sources come first, then every effect source. Only the ones
                // playing are named, by clip.
                IEnumerable<AudioSource> sources = new[] { sound.BGAudioSource, sound.BGAudioSourceWaves }.Concat(sound.SfxAudioSource);
                s.AppendLine("sounds: " + string.Join(", ", sources.Where(a => a.isPlaying).Select(a => a.clip.name)));
            }
            // Only the most recent banner notice is shown.
            string banner = Engine.Notices.LastOrDefault(n => n.StartsWith("banner "));
            if (banner != null)
            {
                s.AppendLine(banner);
            }
            return s.ToString();
        }

        /// <summary>
        /// First throws when no object has a T, so Board relies on FlagAnimation and Bird existing
        /// whenever there are cells.
        /// </summary>
        private static T Find<T>() where T : Component
        {
            return Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);
        }

        public static IEnumerable<Block> BoardCells()
        {
            if (GameLogic.Instance == null)
            {
                return Enumerable.Empty<Block>();
            }
            // Only direct children of Map that carry a Block and are active count as cells.
            return GameLogic.Instance.Map.transform.Cast<Transform>().Select(t => t.GetComponent<Block>()).Where(b => b != null && b.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// A gem as drawn: the first letter of its sprite (Star, Green, Blue, Red, Yellow,
        /// Violet, White), or '.' where no gem shows.
        /// </summary>
        private static string Gem(Item item)
        {
            Sprite sprite = item.GetComponent<SpriteRenderer>().sprite;
            return item.gameObject.activeInHierarchy && sprite != null ? sprite.name.Substring(0, 1) : ".";
        }

        private static string Piece(Block block)
        {
            // Items[0] is the bottom gem and Items[1] the top one, so a cell always prints as two
            // characters.
            return Gem(block.Items[0]) + Gem(block.Items[1]);
        }

        private static void Board(StringBuilder s)
        {
            List<Block> cells = BoardCells().ToList();
            if (cells.Count == 0)
            {
                return;
            }
            // The board is taken as square from its highest row: rows 0 to 5 give 6x6. A position
            // with no cell prints as two spaces.
            int size = cells.Max(c => c.Row) + 1;
            string flag = Find<FlagAnimation>().FlagSpine.AnimationName ?? "-";
            // Only the part of the animation name after its last underscore is kept. A name
            // without an underscore is kept whole.
            s.AppendLine("board " + size + "x" + size + " (bottom and top gem per cell), flag " + flag.Substring(flag.LastIndexOf('_') + 1));
            // Each column heading is three characters wide, like each cell below (a space plus two
            // gems), so they line up while indices are single digits.
            s.AppendLine("    " + string.Concat(Enumerable.Range(0, size).Select(c => " " + c + " ")));
            for (int row = 0; row < size; row++)
            {
                s.Append("  " + row + " ");
                for (int col = 0; col < size; col++)
                {
                    Block cell = cells.FirstOrDefault(c => c.Row == row && c.Col == col);
                    s.Append(" " + (cell == null ? "  " : Piece(cell)));
                }
                s.AppendLine();
            }
            // A cell counts as highlighted when its background is drawn at order 12 or above, or
            // its bottom gem at 13 or above.
            List<string> raised = cells.Where(c => c.GetComponent<ShowBGBlock>().BGBlock.sortingOrder >= 12 || c.Items[0].GetComponent<SpriteRenderer>().sortingOrder >= 13)
                .OrderBy(c => c.Row * 10 + c.Col).Select(c => c.Row + "," + c.Col).ToList();
            if (raised.Count > 0)
            {
                s.AppendLine("highlighted: " + (raised.Count == cells.Count ? "the whole board" : string.Join(" ", raised)));
            }
            GameLogic logic = GameLogic.Instance;
            Block[] slots = { logic.Block1, logic.Block2, logic.Block3 };
            // The third slot is listed only while its background is shown. An inactive slot prints
            // as "--".
            s.AppendLine("slots:" + string.Concat(Enumerable.Range(0, 3).Where(i => i < 2 || logic.BGBlock3.activeInHierarchy)
                .Select(i => "  " + (i + 1) + ": " + (slots[i].gameObject.activeInHierarchy ? Piece(slots[i]) + Playing(slots[i].gameObject) : "--"))));
            ParticleSystem leaves = Find<FlagAnimation>().particleLeaf;
            if (leaves.gameObject.activeInHierarchy && leaves.isPlaying)
            {
                s.AppendLine("leaves are blowing in the wind");
            }
            if (Find<Bird>().BirdObj.activeInHierarchy)
            {
                s.AppendLine("the bird is flying over the board");
            }
        }

        /// <summary>
        /// An object's line: its texts, its button, its image, its animation.
        /// </summary>
        private static string Describe(GameObject go)
        {
            List<string> parts = new List<string>();
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                // A button that is disabled or not interactable is marked off.
                parts.Add("[button]" + (button.enabled && button.interactable ? string.Empty : " (off)"));
            }
            // Text is used first, then TextMeshPro, then an input field's text.
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<InputField>()?.text;
            if (!string.IsNullOrEmpty(text))
            {
                // Escaping newlines keeps each object on one line.
                parts.Add("\"" + text.Replace("\n", "\\n") + "\"");
            }
            else if (go.GetComponent<InputField>() != null)
            {
                parts.Add("[input]");
            }
            // The cast lets a Sprite and a Texture share one ?? chain. The name is shown only
            // while the Graphic is enabled.
            Object art = (Object)go.GetComponent<Image>()?.sprite ?? go.GetComponent<RawImage>()?.texture;
            if (art != null && go.GetComponent<Graphic>().enabled)
            {
                parts.Add("<" + art.name + ">");
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.fillAmount < 1)
            {
                // A partial fill shows as a percentage: 0.42 gives 42%.
                parts.Add("(filled " + Mathf.RoundToInt(image.fillAmount * 100) + "%)");
            }
            SkeletonGraphic spine = go.GetComponent<SkeletonGraphic>();
            if (spine != null && spine.AnimationState.GetCurrent(0) != null)
            {
                parts.Add("(animation " + spine.AnimationState.GetCurrent(0).Animation.Name + ")");
            }
            // Playing starts with a space for the slot line, so it is trimmed here. Empty parts
            // are dropped below.
            parts.Add(Playing(go).Trim());
            return string.Join(" ", parts.Where(p => p.Length > 0));
        }

        private static string Playing(GameObject go)
        {
            Animator animator = go.GetComponent<Animator>();
            return animator != null && animator.isActiveAndEnabled && animator.playingState != null
                ? " (playing " + animator.playingState + ")"
                : string.Empty;
        }

        /// <summary>
        /// Active objects with something to show, indented under the panels that hold them.
        /// </summary>
        private static bool Tree(Transform t, int depth, StringBuilder s, bool all)
        {
            // A masked object is skipped together with everything under it.
            if (!all && (!t.gameObject.activeInHierarchy || Masked(t)))
            {
                return false;
            }
            // Children are written to their own builder first. The parent's line then comes before
            // them, yet is written only when it or something below has content.
            StringBuilder below = new StringBuilder();
            bool any = false;
            foreach (Transform child in t)
            {
                any |= Tree(child, depth + 1, below, all);
            }
            string line = Describe(t.gameObject);
            // Only objects switched off themselves are marked. Objects hidden by a parent are not.
            if (all && !t.gameObject.activeSelf)
            {
                line = "(inactive) " + line;
            }
            if (line.Length == 0 && !any && !all)
            {
                return false;
            }
            s.Append(new string(' ', depth * 2)).Append(t.name);
            s.AppendLine(line.Length > 0 ? " " + line : string.Empty);
            s.Append(below);
            return true;
        }

        /// <summary>
        /// Outside the rectangle of a RectMask2D above it, an object is not drawn.
        /// </summary>
        private static bool Masked(Transform t)
        {
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                if (p.GetComponent<RectMask2D>() != null)
                {
                    // Only the nearest RectMask2D decides, and only for Text or Image objects.
                    // With a mask 200 wide, an object 120 from the mask's position is outside.
                    Vector2 size = ((RectTransform)p).sizeDelta;
                    Vector3 d = t.position - p.position;
                    return t.GetComponent<Text>() != null || t.GetComponent<Image>() != null
                        ? System.Math.Abs(d.x) > size.x / 2 || System.Math.Abs(d.y) > size.y / 2
                        : false;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a slash-separated path from the scene root, as "Canvas/Panel/Button".
        /// </summary>
        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }
    }
}
