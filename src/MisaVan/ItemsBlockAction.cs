/*
 * Lets a board block take part in a chosen-block action. When a ChoosedBlockChangeItems event
 * lists this block's row and column, the block becomes clickable and raises its two item sprites
 * above the board. A click then clears that state and runs the effect for the stored action.
 * Cancellation, from this click or from a CancelChangeItems event, clears the clickable flag and
 * restores the normal sorting orders. The handlers rely on the sprite renderers cached in Start.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

namespace MisaVan
{
    public class ItemsBlockAction : IEventListener
    {
        private Block blockData;
        private bool isCanClick;
        private SpriteRenderer orderLayerItem1;
        private SpriteRenderer orderLayerItem2;
        private BlockAction currentBlockAction;
        private AnimationBlock animationBlock;

        public override void Start()
        {
            base.Start();
            blockData = GetComponent<Block>();
            // Start assumes Items holds at least two entries, each carrying a SpriteRenderer.
            orderLayerItem1 = blockData.Items[0].GetComponent<SpriteRenderer>();
            orderLayerItem2 = blockData.Items[1].GetComponent<SpriteRenderer>();
            isCanClick = false;
            animationBlock = blockData.GetComponent<AnimationBlock>();
        }
    
        private void OnMouseDown()
        {       
            // Clicks do nothing unless this block was among the chosen cells of the last matching
            // broadcast.
            if (isCanClick)
            {
                HandleCancelChangeItems();
                Singleton<EventBroadcast>.Instance.CancelChangeItems();

                // Without an AnimationBlock the click only cancels, and no action runs, including
                // RAINBOW_ITEM, which never touches the animation.
                if (animationBlock != null)
                {
                    switch (currentBlockAction)
                    {
                        case BlockAction.SWITCH_ITEM:
                            animationBlock.ShowAnimationChangeItems();
                            // The world position and both item types go out with the broadcast, so
                            // listeners know where and what was switched.
                            Singleton<EventBroadcast>.Instance.ShowAnimationSwitchItems(gameObject.transform.position, new ItemType[] { blockData.Items[0].Type, blockData.Items[1].Type });
                            break;
                        case BlockAction.REMOVE_ITEM:
                            animationBlock.ShowAnimationRemoveItem();
                            break;
                        case BlockAction.RAINBOW_ITEM:
                            // UI input is disabled before Choose3ItemToRainbow gets this block's
                            // row and column.
                            Singleton<EventBroadcast>.Instance.EnableInteractUI(false);
                            GameLogic.Instance.Choose3ItemToRainbow(blockData.Row, blockData.Col);
                            break;
                    }
                }                
            }           
        }
    
        public override void AddListener()
        {
            EventDispatcher.AddListener<List<Cell>, BlockAction>(EventID.ChoosedBlockChangeItems, HandleChoosedBlock);
            EventDispatcher.AddListener(EventID.CancelChangeItems, HandleCancelChangeItems);
        }
    
        public override void RemoveListener()
        {
            EventDispatcher.RemoveListener<List<Cell>, BlockAction>(EventID.ChoosedBlockChangeItems, HandleChoosedBlock);
            EventDispatcher.RemoveListener(EventID.CancelChangeItems, HandleCancelChangeItems);
        }

        private void HandleChoosedBlock(List<Cell> listBlocksChoosed, BlockAction blockAction)
        {
            // The action is stored even when this block is not listed, so a block still clickable
            // from an earlier choice runs whichever action was broadcast last.
            currentBlockAction = blockAction;
            for (int i = 0; i < listBlocksChoosed.Count; i++)
            {
                // Cells match on row and column, and the first match ends the loop; an empty list
                // leaves the block unchanged.
                if (blockData.Row == listBlocksChoosed[i].row && blockData.Col == listBlocksChoosed[i].col)
                {
                    ChoosedBlock();
                    return;
                }
            } 
        }

        private void ChoosedBlock()
        {
            isCanClick = true;
            SetItemsLayerHighest();
        }

        public void SetItemsLayerHighest()
        {
            // 15 and 16 keep item 2 above item 1, as the normal orders 3 and 6 do.
            orderLayerItem1.sortingOrder = 15;
            orderLayerItem2.sortingOrder = 16;
        }

        private void HandleCancelChangeItems()
        {
            isCanClick = false;
            SetLayerItemsNormal();
        }

        public void SetLayerItemsNormal()
        {
            orderLayerItem1.sortingOrder = 3;
            orderLayerItem2.sortingOrder = 6;
        }
    }
}
