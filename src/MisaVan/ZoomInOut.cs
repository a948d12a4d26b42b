/*
 * Runs a screen transition. A ZoomInOutStart event locks input, shows the mask and full-screen
 * cover, remembers the target screen and enables the animator. ChangeScreen broadcasts
 * ZoomInOutEnd with that screen, and ZoomInOutEnd restores input and hides the cover.
 */
using UnityEngine;

namespace MisaVan
{
    public class ZoomInOut : IEventListener
    {
        public GameObject MaskObj;
        public GameObject FullScreen;
        public Animator AnimatorZoomInOut;
        private ZoomInOutScreen currentScreen;

        public override void AddListener()
        {
            EventDispatcher.AddListener<ZoomInOutScreen>(EventID.ZoomInOutStart, ShowZoomInOut);
        }

        private void ShowZoomInOut(ZoomInOutScreen screen)
        {
            // Input is locked for the whole transition; -1 applies to every start slot.
            Singleton<EventBroadcast>.Instance.EnableInteractUI(false);
            // -1 applies the lock to every start slot.
            Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(false, -1);

            MaskObj.SetActive(true);
            FullScreen.SetActive(true);           
            currentScreen = screen;
            AnimatorZoomInOut.enabled = true;
        }

        public void ChangeScreen()
        {
            // currentScreen holds the value from the last ShowZoomInOut; before any call it is the
            // enum's default.
            Singleton<EventBroadcast>.Instance.ZoomInOutEnd(currentScreen);
        }

        public void ZoomInOutEnd()
        {
            Singleton<EventBroadcast>.Instance.EnableInteractUI(true);

            // In tutorial mode the start blocks stay unclickable after the transition, while the
            // UI is still re-enabled.
            if (! GameLogic.Instance.IsTutorial)
            {
                Singleton<EventBroadcast>.Instance.SetBlockInitCanClick(true, -1);
            }
            AnimatorZoomInOut.enabled = false;
            MaskObj.SetActive(false);
            FullScreen.SetActive(false);
        }

        public override void RemoveListener()
        {
            EventDispatcher.RemoveListener<ZoomInOutScreen>(EventID.ZoomInOutStart, ShowZoomInOut);
        }
    }
}
