/*
 * Drives one board block's visuals: an Animator on the same object plays jump, switch, win,
 * rainbow and place clips, and a TextMeshPro label shows a score whose outline color follows the
 * item type. Start caches the Animator, the Block data and the second item's renderer, so every
 * other method depends on Start having run first. Several methods work in pairs around a clip.
 * ShowAnimationChangeItems turns UI interaction off, and HandleAfterSwitchItems turns it back on
 * and has GameLogic swap the items. The jump lowers the second item's sorting order, and
 * HandleAfterWind restores it. Item removal is handed to the bird through EventBroadcast with the
 * block's row, column and item type.
 */
using UnityEngine;
using TMPro;
namespace MisaVan
{
    public class AnimationBlock : IEventListener
    {
        Block blockData;
        Animator animatorBlock;
        SpriteRenderer orderLayerItem2;
        public TextMeshPro Score;
        Color32 colorYellow = new Color32(242,198,17,255);
        Color32 colorGreen = new Color32(145,205,55,255);
        Color32 colorRed = new Color32(252,81,102,255);
        Color32 colorSilver = new Color32(147,170,173,255);
        Color32 colorFull = new Color32(25,78,137,255);
        Color32 colorViolet = new Color32(182,119,198,255);
        Color32 colorBlue = new Color32(106,195,198,255);
        /// <summary>
        /// Sets the outline color from the item type, then sets the font size and shows the label.
        /// Types outside the seven listed keep the previous outline color. Scores above 99 get the
        /// smaller font: 120 gets size 7, while 99 gets size 9.
        /// </summary>
        public void ShowScore(int score, ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.FULL_ITEM:
                    Score.outlineColor = colorFull;
                    break;
                case ItemType.ITEM1:
                    Score.outlineColor = colorGreen;
                    break;
                case ItemType.ITEM2:
                    Score.outlineColor = colorBlue;
                    break;
                case ItemType.ITEM3:
                    Score.outlineColor = colorRed;
                    break;
                case ItemType.ITEM4:
                    Score.outlineColor = colorYellow;
                    break;
                case ItemType.ITEM5:
                    Score.outlineColor = colorViolet;
                    break;
                case ItemType.ITEM6:
                    Score.outlineColor = colorSilver;
                    break;
                default:
                    break;
            }
            if(score > 99)
            {
                 Score.fontSize = 7;
            }
            else
            {
                 Score.fontSize = 9;
            }
            Score.SetText(score.ToString());
            Score.gameObject.SetActive(true);
        }
        public override void Start()
        {
            base.Start();
            animatorBlock = GetComponent<Animator>();
            blockData = GetComponent<Block>();
            // Caches the second item's renderer so jump and wind handling can lower and restore
            // its sorting order. Items needs at least two entries.
            orderLayerItem2 = blockData.Items[1].GetComponent<SpriteRenderer>();
            // Order 9 is higher than the 5 and 6 this class gives the second item's renderer.
            Score.sortingOrder = 9;
        }
        /// <summary>
        /// Subscribes to nothing, because the block is driven only by direct calls to its public
        /// methods.
        /// </summary>
        public override void AddListener()
        {
            
        }
        public override void RemoveListener()
        {
            
        }
        /// <summary>
        /// Lowers the second item to order 5 for the jump. HandleAfterWind puts it back to 6.
        /// </summary>
        public void HandleShowAnimationItemJump(Direction direction)
        {
            orderLayerItem2.sortingOrder = 5;
            // Each direction plays its own jump clip from time 0 on layer 0. Any other Direction
            // value plays nothing but still leaves the order lowered at 5.
            switch (direction)
            {
                case Direction.DOWN:
                    animatorBlock.Play(HashId.ItemJumpDown, 0, 0f);
                    break;
                case Direction.UP:
                    animatorBlock.Play(HashId.ItemJumpUp, 0, 0f);
                    break;
                case Direction.LEFT:
                    animatorBlock.Play(HashId.ItemJumpLeft, 0, 0f);
                    break;
                case Direction.RIGHT:
                    animatorBlock.Play(HashId.ItemJumpRight, 0, 0f);
                    break;
                default:
                break;
            }
        }
        public void ShowAnimationChangeItems()
        {
            // Interaction stays off until HandleAfterSwitchItems turns it back on, so that method
            // has to run once the clip ends.
            EventBroadcast.Instance.EnableInteractUI(false);
            animatorBlock.Play(HashId.SwitchItems, 0, 0f);
        }
        public void ShowAnimationItemWin(int indexItem)
        {
            // Index 0 selects the first item's win clip, and any other index selects the second
            // item's.
            animatorBlock.Play(indexItem == 0? HashId.Item1Win: HashId.Item2Win);
        }
        public void ShowAnimationCreateRainbow()
        {
            // Chooses the rainbow clip by whether the block holds a second item.
            animatorBlock.Play(blockData.Items[1].Type != ItemType.NONE? HashId.CreateRainbowItem1: HashId.CreateRainbowItem0);
        }
        public void ShowAnimationRemoveItem()
        {
            // Removes the second item's type when it is not NONE and the first item's otherwise.
            // The bird is sent to this block's world position and cell.
            ItemType itemType = ItemType.NONE;
            if (blockData.Items[1].Type != ItemType.NONE)
            {
                itemType = blockData.Items[1].Type;
            }
            else
            {
                itemType = blockData.Items[0].Type;
            }
            EventBroadcast.Instance.ShowAnimationBirdRemoveItem(gameObject.transform.position, itemType, new Cell(blockData.Row, blockData.Col));
        }
        public void SetTypeAfterWin(int index)
        {
            // Returns the Animator to the None state before GameLogic rewrites this block's data
            // for the winning index.
            animatorBlock.Play(HashId.None, 0, 0f);
            GameLogic.Instance.SetDataBlockAfterWin(blockData.Row, blockData.Col, index);
        }
        public void HandleAfterSwitchItems()
        {
            // Re-enables the interaction that ShowAnimationChangeItems disabled, lets GameLogic
            // swap the item order for this cell, and returns the Animator to None.
            EventBroadcast.Instance.EnableInteractUI(true);
            GameLogic.Instance.HandleChangeIndexItems(blockData.Row, blockData.Col);
            ResetAnimation();
        }
        public void HandleAfterCreateRainbowItem()
        {
            // Unlike the switch path, this path does not reset the Animator.
            EventBroadcast.Instance.EnableInteractUI(true);
            GameLogic.Instance.HandleCreateRainbowItems(blockData.Row, blockData.Col);
        }
        public void ResetAnimation()
        {
            animatorBlock.Play(HashId.None, 0, 0f);
        }
        /// <summary>
        /// Restores the second item's sorting order to 6 after the jump lowered it to 5.
        /// </summary>
        public void HandleAfterWind()
        {
            ResetAnimation();
            orderLayerItem2.sortingOrder = 6;
        }
        public void ShowAnimationPutBlock()
        {
            // Restarts the placement clip from time 0, so placing again replays it from the
            // beginning.
            animatorBlock.Play(HashId.PutBlock, 0, 0f);
        }
    }
}
