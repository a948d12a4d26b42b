/*
 * Shows a Spine bird that takes an item off the board. MoveToTarget is reached through the
 * ShowAnimationBirdRemoveItem event. It stores the item type and cell, places the bird, starts its
 * one-shot animation, and disables UI interaction and every slot's collider. A Spine event during
 * the animation calls CatchGem, which shows the item's sprite, tweens it away and has GameLogic
 * remove the items at the stored cell. The Complete callback then re-enables input and hides the
 * bird and the gem.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
namespace MisaVan
{
    public class Bird : IEventListener
    {
        public GameObject BirdObj;
        public SkeletonAnimation BirdAnimation;
        public Sprite[] SpriteItems;
        public SpriteRenderer ImgGem;
        Tween tweenGem;

        ItemType itemTypeTemp;
        Cell cellTemp = new Cell(0,0);
        public override void Start()
        {
            base.Start();
            BirdObj.SetActive(false);
            ImgGem.gameObject.SetActive(false);
            // Both handlers are attached once in Start. CatchGem runs for every Spine event on
            // this state, because it does not check which event fired.
            BirdAnimation.AnimationState.Event += CatchGem;
            BirdAnimation.AnimationState.Complete += CompleteAnimation;

        }

        void CompleteAnimation(TrackEntry trackEntry)
        {
            Debug.Log("DONE!!!");
            EventBroadcast.Instance.EnableInteractUI(true);
            EventBroadcast.Instance.SetBlockInitCanClick(true, -1);
            // Killing the tween stops the gem if it is still moving when the animation completes.
            tweenGem.Kill();

            ImgGem.gameObject.SetActive(false);
            BirdObj.SetActive(false);
        }

        void CatchGem(TrackEntry trackEntry, Spine.Event e)
        {
            Debug.Log("CATCH!!!");
            // SpriteItems is indexed by the ItemType integer value stored by MoveToTarget.
            ImgGem.sprite = SpriteItems[(int)itemTypeTemp];
            ImgGem.gameObject.SetActive(true);
            
            // Moves the gem 25 units right and 6 units up from its current local position over 2.7
            // seconds. MoveToTarget resets that starting point to (-0.7, 0.6) for each run.
            tweenGem = ImgGem.transform.DOLocalMove(new Vector3(ImgGem.transform.localPosition.x+25, ImgGem.transform.localPosition.y+6, 0), 2.7f);

            GameLogic.Instance.HandleRemoveItems(cellTemp.row, cellTemp.col);

        }

        float GetTimeBirdDown(Cell cell)
        {
            float time = 2;

            return time - cell.col*0.1f;
        }
        float GetTimeBirdUp(Cell cell)
        {
            float time = 1.5f;
            return time + cell.col*0.1f;
        }

        public void MoveToTarget(Vector3 position, ItemType itemType, Cell cell)
        {
            BirdObj.SetActive(true);
            BirdAnimation.AnimationState.SetAnimation(0, "animation", false);
            EventBroadcast.Instance.EnableInteractUI(false);
            // Index -1 reaches every InitSlot, so no slot can be dragged while the bird is
            // running.
            EventBroadcast.Instance.SetBlockInitCanClick(false, -1);
            
            itemTypeTemp = itemType;
            cellTemp = cell;
            BirdObj.transform.position = position;
            ImgGem.transform.localPosition = new Vector3(-0.7f, 0.6f,0);
        }
        public override void AddListener()
        {
            EventDispatcher.AddListener<Vector3,ItemType,Cell>(EventID.ShowAnimationBirdRemoveItem, MoveToTarget);
        }
        public override void RemoveListener()
        {
            EventDispatcher.RemoveListener<Vector3,ItemType,Cell>(EventID.ShowAnimationBirdRemoveItem, MoveToTarget);
        }
    }
}
