/*
 * Represents one item on a block. Setting Type stores the value and updates the visuals: NONE
 * hides the item and its shadow, and any other type shows both with the matching sprite. ImgItem
 * is fetched in Awake, so Type should only be set after Awake has run.
 */
using UnityEngine;

namespace MisaVan
{
    public class Item : MonoBehaviour
    {
        SpriteRenderer ImgItem;
        public GameObject Shadow;
        public Sprite[] Sprite;
        ItemType type;

        void Awake()
        {
            ImgItem = gameObject.GetComponent<SpriteRenderer>();
        }
        public ItemType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                SetImgItem();
            }
        }

        void SetImgItem()
        {
            if (type == ItemType.NONE)
            {
                gameObject.SetActive(false);
                Shadow.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
                Shadow.SetActive(true);
            }
            // Sprite index 0 is FULL_ITEM and indices 1 to 6 are ITEM1 to ITEM6, so the array
            // needs seven entries. Other types keep the current sprite.
            switch (type)
            {
                case ItemType.ITEM1:
                    ImgItem.sprite = Sprite[1];
                    break;
                case ItemType.ITEM2:
                    ImgItem.sprite = Sprite[2];
                    break;
                case ItemType.ITEM3:
                    ImgItem.sprite = Sprite[3];
                    break;
                case ItemType.ITEM4:
                    ImgItem.sprite = Sprite[4];
                    break;
                case ItemType.ITEM5:
                    ImgItem.sprite = Sprite[5];
                    break;
                case ItemType.ITEM6:
                    ImgItem.sprite = Sprite[6];
                    break;
                case ItemType.FULL_ITEM:
                    ImgItem.sprite = Sprite[0];
                    break;
                default:
                    break;
            }
        }
    }
}
