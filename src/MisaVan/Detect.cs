/*
 * Tracks which board block lies under a dragged slot. While a trigger on physics layer 9 overlaps,
 * it moves the hint marker onto that block and records the block's row and column. ChooseBlock
 * then either places the slot there through GameLogic or plays the misplaced sound when nothing is
 * under it. Leaving the trigger clears the choice.
 */
using UnityEngine;

namespace MisaVan
{
    public class Detect : MonoBehaviour
    {
        public GameObject ObjHint;
        int currentRow;
        int currentCol;
        bool isNotChoosed = true;
        public bool IsNotChoosed
        {
            set
            {
                isNotChoosed = value;
            }
        }
        /// <summary>
        /// Runs on each physics step during the overlap, so the most recent overlapping block wins.
        /// The collider needs a Block component.
        /// </summary>
        void OnTriggerStay2D(Collider2D collision)
        {
            if (collision.gameObject.layer == 9)
            {
                ObjHint.SetActive(true);
                ObjHint.transform.localPosition = collision.transform.localPosition;
                currentRow = collision.GetComponent<Block>().Row;
                currentCol = collision.GetComponent<Block>().Col;
                isNotChoosed = false;
            }
        }
        /// <summary>
        /// InitSlot.OnMouseUp calls this with its own slot index when the drag is released.
        /// </summary>
        public void ChooseBlock(int indexSlot)
        {
            if(!isNotChoosed)
            {
                GameLogic.Instance.HandlePutBlockOnMap(currentRow, currentCol, indexSlot);
                ObjHint.SetActive(false);
            }
            else
            {
                SoundManager.Instance.PlaySfx(SoundManager.Instance.SfxMisplacedChecker);
            }
        }
        void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.layer == 9)
            {
                isNotChoosed = true;
                ObjHint.SetActive(false);
            }
        }
    }
}
