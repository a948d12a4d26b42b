/*
 * Hides its GameObject either on a direct SetObjectDisable call or, when TimeDisable is positive,
 * that many seconds after each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MisaVan
{
    public class DisableObject : MonoBehaviour
    {
        public int TimeDisable;
        public void SetObjectDisable()
        {
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // A TimeDisable of zero or less starts no timer.
            if(TimeDisable > 0)
            {
                StartCoroutine(DisableObjectAfterTime());
            }
        }
        IEnumerator DisableObjectAfterTime()
        {
            yield return new WaitForSeconds(TimeDisable);
            gameObject.SetActive(false);
        }
    }
}
