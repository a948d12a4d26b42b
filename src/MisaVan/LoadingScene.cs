/*
 * Shows a loading screen while the GamePlay scene loads in the background. Start logs a screen
 * view, records the first launch once, starts the load and slides the boat toward the island over
 * 30 seconds. At 0.9 progress the boat is hurried over, the island scales up, and only then may
 * the scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MisaVan
{
    public class LoadingScene : MonoBehaviour
    {
        Tweener fillLoading;
        public Transform PositionBoat;
        public Transform PositionIsland;

        private bool isTrackingStart;

        void Start()
        {
            Screen.fullScreen = false;

            var properties = new Dictionary<string, object>();
            properties[ParameterTrackingName.SCREEN_ID] = ScreenView.Scr_Loading.ToString();
            TrackingManager.TrackEvent(EventTrackingType.SCREEN_VIEW, properties);

            StartCoroutine(LoadScene());

            PositionBoat.DOLocalMoveX(PositionIsland.localPosition.x, 30f);

            // GetInt returns 0 for a missing key, so this branch runs only until the flag is first
            // stored.
            if(PlayerPrefs.GetInt("FirstTimePlayGame") <= 0)
            {
                PlayerPrefs.SetInt("FirstTimePlayGame", 1);
                PlayerPrefs.SetString("FirstDatePlay", System.DateTime.Now.ToString());
                TrackingManager.TrackEvent(EventTrackingType.FIRST_LAUNCH);
            }
        }

        IEnumerator LoadScene()
        {
            AsyncOperation async = SceneManager.LoadSceneAsync("GamePlay");
            // With activation held back, progress stops at 0.9 and isDone stays false until
            // HandleLoadDone sets allowSceneActivation.
            async.allowSceneActivation = false;

            while (!async.isDone)
            {
                // This condition holds every frame from then until activation completes, so
                // HandleLoadDone can run more than once, and each run kills and restarts the boat
                // tween.
                if (async.progress >= 0.9f)
                {
                    HandleLoadDone(async);
                }

                yield return null;
            }
        }
        public void HandleLoadDone(AsyncOperation async)
        {
            PositionBoat.DOKill();
            PositionBoat.DOLocalMoveX(PositionIsland.localPosition.x, 0.6f);
            // Scene activation waits for this scale tween to finish.
            PositionIsland.DOScale(Vector3.one, 0.8f).OnComplete(()=>
            {
                PositionIsland.localPosition = new Vector3(PositionIsland.localPosition.x, PositionIsland.localPosition.y, PositionIsland.localPosition.z);
                Debug.Log("HandleLoadDone ");
                PositionBoat.DOKill();
                async.allowSceneActivation = true;
            });
        }
    }
}
