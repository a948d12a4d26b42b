/*
 * Adjusts the layout once at start from the main camera's width-to-height aspect. The checks run
 * from widest down, so the first threshold met wins. Every band from 0.56 upward only logs its
 * ratio, only aspects above 0.46 and below 0.56 move and resize elements, and anything at 0.46 or
 * narrower changes nothing. For example, 1125x2436 gives about 0.462, which lands in the last
 * band.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
    public class SetRatioIphoneX : MonoBehaviour
    {
        public Sprite ImgPauseTop;
        public GameObject[] StepTutorial;
        public Transform InitSlotPosition;
        public GameObject ButtonPause;
        public GameObject PanelGuide;
        public GameObject Treasure;
        public GameObject BtnGamePlay;
        public GameObject Leaderboard;

        public void Start()
        {
            SetupRatio();
        }

        private void SetupRatio()
        {
            float _aspectRatio = Camera.main.aspect;

            if (_aspectRatio >= 0.75f)    //3:4 - iPad2,..,5
            {
                Debug.Log("3:4");
            }

            else if (_aspectRatio >= 0.66f) //2:3 - iPad6,..
            {
                Debug.Log("2:3");
            }

            else if (_aspectRatio >= 0.62f) //10:16f - Galaxy S3, Galaxy S4, HD Tablet(Nexus 7)
            {
                Debug.Log("10:16");
            }

            else if (_aspectRatio >= 0.56f) //9:16 - most device
            {
                Debug.Log("9:16");
            }

            else if (_aspectRatio > 0.46f) //24:53 - iPhone X
            {
                // Offsets are added to the current local positions, so the shift holds only
                // because SetupRatio runs once, from Start.
                InitSlotPosition.localPosition -= new Vector3(1f, 0, 0f);
                
                PanelGuide.gameObject.transform.localPosition += new Vector3(150f, 0, 0);
                Treasure.gameObject.transform.localPosition += new Vector3(70f, 0, 0);

                ButtonPause.GetComponent<Image>().sprite = ImgPauseTop;
                // SetNativeSize after the sprite swap resizes the button to the new sprite.
                ButtonPause.GetComponent<Image>().SetNativeSize();
                ButtonPause.transform.localPosition += new Vector3(30f, 1570f , 0);

                for (int i = 0; i < StepTutorial.Length; i++)
                {
                    // Scale is set outright rather than added, unlike the position offsets.
                    StepTutorial[i].transform.localScale = new Vector3(0.85f, 0.85f, 1);
                }
            }
        }
    }

}
