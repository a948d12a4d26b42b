/*
 * Hides its object ten seconds after the app resumes from a pause, if the object was active at
 * that moment. The resume starts a timer that Update advances by frame time. OnDisable clears both
 * the flag and the timer, so re-enabling the object alone never restarts the countdown.
 */
using UnityEngine;

namespace MisaVan
{
    public class LoadingCheck : MonoBehaviour
    {
        private bool isObjectEnable;
        private float time;

        void OnDisable()
        {
            isObjectEnable = false;
            time = 0;
        }

        private void OnApplicationPause(bool pause)
        {
            if (! pause)
            {
                Debug.Log("Un pause");
                if (gameObject.activeInHierarchy)
                {
                    isObjectEnable = true;
                    time = 0;
                }
            }
        }

        void Update()
        {
            if (isObjectEnable)
            {
                time += Time.deltaTime;
                // Hides the object once it has stayed active for more than 10 seconds.
                if (time > 10)
                {
                    gameObject.SetActive(false);
                    time = 0;
                }
            }
        }
    }
}
