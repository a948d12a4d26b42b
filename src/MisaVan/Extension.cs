/*
 * Two extension helpers: one hides every object in a pool without removing any, the other adds a
 * cell to a list unless a cell with the same row and column is already there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MisaVan
{
    public static class Extension
    {
        public static void ResetBlock(this PoolObject blockPool)
        {
            for (int i = 0; i < blockPool.ListObject.Count; i++)
            {
                blockPool.ListObject[i].SetActive(false);
            }
        }

        public static void AddCell(this List<Cell> listCell,Cell cell)
        {
            bool isExist = false;
            for(int i = 0; i < listCell.Count; i++)
            {
                if(listCell[i].col == cell.col && listCell[i].row == cell.row)
                {
                    isExist = true;
                    break;
                }
            }
            if(!isExist)
            {
                listCell.Add(cell);
            }
            else
            {
                // A repeat, such as adding (2,3) twice, goes to GameLogic's ListNodeCross instead.
                GameLogic.Instance.ListNodeCross.Add(cell);
            }
        }
    }
}
