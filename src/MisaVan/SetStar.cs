/*
 * Shows a star count by activating the first number entries of listActiveStar and deactivating the
 * rest.
 */
using UnityEngine;

namespace MisaVan
{
    public class SetStar : MonoBehaviour
    {
        public GameObject[] listActiveStar;

        public void SetNumberStar(int number)
        {
            // Counts above the array length are clamped; zero or negative hides every star, and 2
            // with three stars shows the first two.
            if (number > listActiveStar.Length)
            {
                number = listActiveStar.Length;
            }

            for (int i=0; i<listActiveStar.Length; i++)
            {
                if (i < number)
                {
                    listActiveStar[i].SetActive(true);
                }
                else
                {
                    listActiveStar[i].SetActive(false);
                }
            }
        }
    }
}
