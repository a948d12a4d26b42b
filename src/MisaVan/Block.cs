using UnityEngine;

namespace MisaVan
{
    /// <summary>
    /// A board cell or a slot piece: two gems, Items[0] at the bottom and Items[1] on top.
    /// </summary>
    public class Block : MonoBehaviour
    {
        public Item[] Items;

        public int Row { get; set; }
        public int Col { get; set; }

        /// <summary>
        /// Takes the gems of the piece placed on this cell.
        /// </summary>
        public void SetItems(Block source)
        {
            Items[0].Type = source.Items[0].Type;
            Items[1].Type = source.Items[1].Type;
        }
    }
}
