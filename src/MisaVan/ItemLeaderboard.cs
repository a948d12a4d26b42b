/*
 * Fills one leaderboard row from a DataLeaderboard entry. Ranks 1 to 3 get their own sprite at the
 * special position, and every other rank uses the fourth sprite at the normal position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MisaVan
{
    public class ItemLeaderboard : BaseCell<DataLeaderboard>
    {
        public Transform PositionSpecial;
        public Transform PositionNormal;
        public Image ImgRank;
        public Sprite[] SpriteRank;
        public Text TxtRank;
        public Text TxtName;
        public Text TxtScore;
        public override void UpdateContent(DataLeaderboard item)
        {
            int rank = 0;

            // Rank arrives as text. A value that fails to parse becomes 0 and gets the normal
            // sprite, while TxtRank still shows the raw string after "#".
            if(int.TryParse(item.Rank, out rank))
            {
                Debug.Log("Try parse ok: " + item.Rank);
            }
            else
            {
                rank = 0;
                Debug.Log("Error try parse: " + item.Rank);
            }
            switch (rank)
            {
                case 1:
                    ImgRank.sprite = SpriteRank[0];
                    ImgRank.transform.localPosition = PositionSpecial.localPosition;
                    break;
                case 2:
                    ImgRank.sprite = SpriteRank[1];
                    ImgRank.transform.localPosition = PositionSpecial.localPosition;
                    break;
                case 3:
                    ImgRank.sprite = SpriteRank[2];
                    ImgRank.transform.localPosition = PositionSpecial.localPosition;
                    break;
                default:
                    ImgRank.sprite = SpriteRank[3];
                    ImgRank.transform.localPosition = PositionNormal.localPosition;
                    break;
            }
            // Resizes the image to the chosen sprite's own pixel size.
            ImgRank.SetNativeSize();
            TxtRank.text = "#" + item.Rank;
            TxtName.text = item.Name;
            TxtScore.text = item.Score; 
        }
    }
}
