// Stand-in for TextMesh Pro (TMPro): world and UI texts.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        /// <summary>
        /// Text, size and outline are only stored in this stub; nothing is laid out or drawn.
        /// </summary>
        [SerializeField]
        private string content = string.Empty;

        [SerializeField]
        private float size = 36;

        [SerializeField]
        private Color32 outline;

        public virtual string text
        {
            get { return content; }
            set { content = value ?? string.Empty; }
        }

        public float fontSize
        {
            get { return size; }
            set { size = value; }
        }

        public Color32 outlineColor
        {
            get { return outline; }
            set { outline = value; }
        }

        public void SetText(string text)
        {
            this.text = text;
        }
    }

    public class TextMeshPro : TMP_Text
    {
        [SerializeField]
        private int order;

        public int sortingOrder
        {
            get { return order; }
            set { order = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
