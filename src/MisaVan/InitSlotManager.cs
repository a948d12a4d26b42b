/*
 * Plays an idle "relax" hint on the slots when the player is inactive. Releasing the mouse starts
 * a timer, and pressing it resets the timer. After 10 seconds the manager plays InitBlockRelax on
 * the next slot in rotation and starts counting again.
 */
using UnityEngine;

namespace MisaVan
{
    public class InitSlotManager : MonoBehaviour
    {
        public InitSlot[] InitSlotScript;
        float timeStartShowAnimationRelax;
        bool isCountTime;
        float timeCount;
        int indexShowAnimation;
        void Start()
        {
            timeStartShowAnimationRelax = 10;
            Reset();
        }
        void ShowParticle()
        {
            EventBroadcast.Instance.ShowParticleLeafRelax();
        }
        void Update()
        {
            if(Input.GetMouseButtonUp(0))
            {
                isCountTime = true;
            }
            if(Input.GetMouseButtonDown(0))
            {
                Reset();
            }
            if(isCountTime)
            {
                timeCount+= Time.deltaTime;
                // From 9.5 seconds until the timer resets at 10, this holds on every frame, so the
                // leaf request is raised on each of those frames.
                if(timeCount>=(timeStartShowAnimationRelax-0.5f))
                {
                    ShowParticle();
                }
                if(timeCount>=timeStartShowAnimationRelax)
                {
                    timeCount = 0;
                    ShowAnimationRelax();
                }
            }
        }
        void Reset()
        {
            timeCount = 0;
            isCountTime = false;
            indexShowAnimation = 0;
        }
        void ShowAnimationRelax()
        {
            // Adventure rotates over three slots and Classic over two. The index advances before
            // use, so the first relax after Reset plays slot 1. An inactive slot is skipped once:
            // with two slots and slot 1 hidden, slot 0 plays.
            int numberBlockActive = 0;
            if(GameLogic.Instance.CurrentGameMode == GameMode.ADVENTURE)
            {
                numberBlockActive = 3;
            }
            else if(GameLogic.Instance.CurrentGameMode == GameMode.CLASSIC)
            {
                numberBlockActive = 2;
            }
            indexShowAnimation++;
            if(indexShowAnimation >= numberBlockActive)
            {
                indexShowAnimation = 0;
            }
            if(!InitSlotScript[indexShowAnimation].gameObject.activeInHierarchy)
            {
                indexShowAnimation++;
                if(indexShowAnimation >= numberBlockActive)
                {
                    indexShowAnimation = 0;
                }
            }
            InitSlotScript[indexShowAnimation].animator.enabled = true;
            InitSlotScript[indexShowAnimation].animator.Play(HashId.InitBlockRelax, 0, 0f);
        }
    }
}
