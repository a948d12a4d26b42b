/*
 * Plays a standalone switch-items effect. On ShowAnimationSwitchItems it sets two sprites from the
 * item types, moves to the given world position, scales itself by the board's row count and plays
 * the switch clip from the start. The two layer helpers swap which image draws on top, and
 * HandleAfterAnimation returns the object to the position saved in Start.
 */
using UnityEngine;

namespace MisaVan
{
    public class AnimationSwitchItem : IEventListener
    {
        public Sprite[] SpriteItem;
        public SpriteRenderer ImgItem1;
        public SpriteRenderer ImgItem2;
        public Animator AnimatorSwitchItems;
        Vector3 positionInit;

        public override void Start()
        {
            base.Start();
            positionInit = gameObject.transform.position; 
        }
        public void SetLayerItem1HigherItem2()
        {
            ImgItem1.sortingOrder = 16;
            ImgItem2.sortingOrder = 15;
        }
        public void ResetLayer()
        {
            ImgItem1.sortingOrder = 15;
            ImgItem2.sortingOrder = 16;
        }
        public override void AddListener()
        {
            EventDispatcher.AddListener<Vector3, ItemType[]>(EventID.ShowAnimationSwitchItems, HandleSwitchItems);
        }
        public override void RemoveListener()
        {
            EventDispatcher.RemoveListener<Vector3, ItemType[]>(EventID.ShowAnimationSwitchItems, HandleSwitchItems);
        }
        void HandleSwitchItems(Vector3 position, ItemType[] itemsType)
        {
            // SpriteItem is indexed by the ItemType integer value, so its order must match the
            // enum. itemsType needs at least two entries.
            ImgItem1.sprite = SpriteItem[(int)itemsType[0]];
            ImgItem2.sprite = SpriteItem[(int)itemsType[1]];
            gameObject.transform.position = position;
            // The scale is 5 divided by GameRow: a 5-row board gives 1, and a 10-row board gives
            // 0.5.
            Vector3 scale = new Vector3(5f/GameLogic.Instance.GameRow, 5f/GameLogic.Instance.GameRow, 1);
            gameObject.transform.localScale = scale;
            AnimatorSwitchItems.Play(HashId.SwitchItems, 0, 0f);
        }
        void HandleAfterAnimation()
        {
            gameObject.transform.position = positionInit;
        }
    }
}
