/*
 * Controls one draggable slot that holds a two-item block for the player to place on the board.
 * Dragging disables the Animator and lifts the first item, and Update tweens the slot toward the
 * pointer, 1.35 units higher. Release tweens everything back to the positions saved in Start and
 * asks the linked Detect to place the block at this slot's index. SetBlockInitCanClick events
 * enable or disable the collider. Start deactivates the object, and PlayAnimationInitBlock plays
 * the appearing clip and clears the Detect choice.
 */
using UnityEngine;
using DG.Tweening;
namespace MisaVan
{
    public class InitSlot : IEventListener
    {
        public Animator animator;
        public Detect DetectObj;
        public SpriteRenderer Item1LayerOrder;
        public SpriteRenderer Item2LayerOrder;
        public int IndexSlotInit;
        Vector3 positionInit;
        float positionInitItem1Y;
        Vector3 positionInitItem2;
        bool isMove;
        float offset = 1.35f;
        BoxCollider2D boxCollider2D;

        public override void Start()
        {
            base.Start();
            positionInit = gameObject.transform.localPosition;
            positionInitItem1Y = Item1LayerOrder.gameObject.transform.localPosition.y;
            positionInitItem2 = Item2LayerOrder.gameObject.transform.localPosition;
            boxCollider2D = GetComponent<BoxCollider2D>();
            // The positions are captured before deactivation and are the targets every later
            // release returns to.
            this.gameObject.SetActive(false);
        }
        void Update()
        {
            if(isMove)
            {
                // Depth 100 sets the distance from the camera at which the pointer is projected. A
                // new 0.2-second DOMove starts on each frame while dragging.
                Vector3 targetPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100));
                targetPosition += new Vector3(0, offset, 0);
                gameObject.transform.DOMove(targetPosition, 0.2f);
            }
        }
        void OnMouseDrag()
        {
            if(!isMove)
            {
                // On the first drag after a clip, this disables the Animator and puts the second
                // item back to unit scale and its saved local position.
                if(animator.enabled)
                {
                    animator.enabled = false;
                    Item2LayerOrder.transform.localScale = Vector3.one;
                    Item2LayerOrder.transform.localPosition = positionInitItem2;
                }
                isMove = true;
                Item1LayerOrder.gameObject.transform.DOLocalMoveY(positionInitItem1Y-0.3f, 0.2f);
                // Orders 15 and 16 lift both items well above the 3 to 7 range this class uses at
                // rest.
                Item1LayerOrder.sortingOrder = 15;
                Item2LayerOrder.sortingOrder = 16;
            }
        }
        public void OnMouseUp()
        {
            isMove = false;
            Item1LayerOrder.gameObject.transform.DOLocalMoveY(positionInitItem1Y, 0.2f);
            gameObject.transform.DOLocalMove(positionInit, 0.3f)
            .OnComplete(()=>{
                // The resting orders 4 and 7 are restored after the return tween, but only outside
                // the tutorial and when the step is not STEP2.
                if(!GameLogic.Instance.IsTutorial && GameLogic.Instance.StepTutorial != StepTutorial.STEP2)
                {
                    Item1LayerOrder.sortingOrder = 4;
                    Item2LayerOrder.sortingOrder = 7;
                }
            });

            // Placement is requested immediately, without waiting for the return tween to finish.
            DetectObj.ChooseBlock(IndexSlotInit);
        }
        public override void AddListener()
        {
            EventDispatcher.AddListener<bool, int>(EventID.SetBlockInitCanClick, HandleBlockCanClick);
        }
        public override void RemoveListener()
        {
            EventDispatcher.RemoveListener<bool, int>(EventID.SetBlockInitCanClick, HandleBlockCanClick);
        }
        void HandleBlockCanClick(bool isCanClick, int indexSlot)
        {
            // A negative index applies to every slot. A non-negative index changes only the slot
            // whose IndexSlotInit equals it and is above zero.
            if(indexSlot < 0)
            {
                boxCollider2D.enabled = isCanClick;
            }
            else
            {
                if(indexSlot > 0 && IndexSlotInit == indexSlot)
                {
                    boxCollider2D.enabled = isCanClick;
                }
            }
        }
        public void PlayAnimationInitBlock()
        {
            animator.enabled = true;
            animator.Play(HashId.InitBlock, 0, 0f);
            // In the tutorial the items use orders 3 and 6 instead of 4 and 7.
            if(GameLogic.Instance.IsTutorial)
                {
                    Item1LayerOrder.sortingOrder = 3;
                    Item2LayerOrder.sortingOrder = 6;
                }
            DetectObj.IsNotChoosed = true;
        }
        public void EnableDetect(bool isEnable)
        {
            DetectObj.gameObject.SetActive(isEnable);
        }
        public void ResetAnimation()
        {
            animator.enabled = false;
        }
    }
}
