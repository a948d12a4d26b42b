/*
 * Gives each board block a checkerboard background and manages sorting orders for its background
 * and two item sprites. Start caches the Block and the background's initial order, then picks the
 * sprite. During a tutorial, the block matching the chosen cell is lifted above the board, reports
 * its position and has its collider enabled. SetupHighestLayer and ResetLayerBG let other code
 * raise or restore these layers directly.
 */
using UnityEngine;

namespace MisaVan
{
    public class ShowBGBlock : IEventListener
    {
        public Sprite[] ImageBG;
        public SpriteRenderer BGBlock;
        private Block blockData;
        /// <summary>
        /// Saved so ResetLayerBG can restore the background; the items instead return to fixed
        /// orders 3 and 6.
        /// </summary>
        private int orderLayerBGInit;

        public override void Start()
        {
            base.Start();
            blockData = GetComponent<Block>();
            orderLayerBGInit = BGBlock.sortingOrder;
            HandleShowBGBlock();
        }

        private void HandleShowBGBlock()
        {
            // An even Row+Col uses the first sprite, so neighbours always differ; (2,3) sums to 5
            // and gets ImageBG[1].
            if ((blockData.Row + blockData.Col) % 2 == 0)
            {
                BGBlock.sprite = ImageBG[0];
            }
            else
            {
                BGBlock.sprite = ImageBG[1];
            }
        }

        public override void AddListener()
        {
            // Re-running on SetupTypeBGBlock refreshes the pattern once InitMap gives a pooled
            // cell new Row and Col values.
            EventDispatcher.AddListener(EventID.SetupTypeBGBlock, HandleShowBGBlock);
            EventDispatcher.AddListener<Cell>(EventID.TutorialChooseCell, HandleTutorialChooseCell);
        }

        public override void RemoveListener()
        {
            EventDispatcher.RemoveListener(EventID.SetupTypeBGBlock, HandleShowBGBlock);
            EventDispatcher.RemoveListener<Cell>(EventID.TutorialChooseCell, HandleTutorialChooseCell);
        }

        public void HandleTutorialChooseCell(Cell cell)
        {
            // Only the matching block is changed; the others keep their layers and collider state.
            if (blockData.Row == cell.row && blockData.Col == cell.col)
            {
                // 12, 13 and 14 keep the background under both items while all three sit above the
                // board.
                BGBlock.sortingOrder = 12;

                Singleton<EventBroadcast>.Instance.TutorialGetPositionCellChoose(gameObject.transform.position);
                blockData.GetComponent<Collider2D>().enabled = true;
                blockData.Items[0].GetComponent<SpriteRenderer>().sortingOrder = 13;
                blockData.Items[1].GetComponent<SpriteRenderer>().sortingOrder = 14;
            }
        }

        public void SetupHighestLayer()
        {
            BGBlock.sortingOrder = 12;
            blockData.Items[0].GetComponent<SpriteRenderer>().sortingOrder = 13;
            blockData.Items[1].GetComponent<SpriteRenderer>().sortingOrder = 14;
        }

        public void ResetLayerBG()
        {
            BGBlock.sortingOrder = orderLayerBGInit;
            blockData.Items[0].GetComponent<SpriteRenderer>().sortingOrder = 3;
            blockData.Items[1].GetComponent<SpriteRenderer>().sortingOrder = 6;
        }
    }
}
