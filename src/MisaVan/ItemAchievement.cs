/*
 * Holds the UI references for one achievement row: a star display, description text and a progress
 * image.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MisaVan
{
    public class ItemAchievement : MonoBehaviour
    {
        public SetStar StartScript;
        public Text TxtDescription;
        public Image PercentProcess;
    }
}
