// Stand-in for the ReuseScroller list view (global BaseController<T>, BaseCell<T>): one row per item, made from the scene's row object.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Setting CellData replaces the rows: one clone of RowTemplate per item, under this object,
/// named Row1, Row2, ... and filled by its cell's UpdateContent.
/// </summary>
public abstract class BaseController<T> : UIBehaviour
{
    /// <summary>
    /// The scene's row object: inactive, carrying a BaseCell&lt;T&gt;.
    /// </summary>
    public GameObject RowTemplate;

    private readonly List<GameObject> rows = new List<GameObject>();
    private List<T> cellData;

    protected List<T> CellData
    {
        get { return cellData; }
        set
        {
            cellData = value;
            foreach (GameObject row in rows)
            {
                DestroyImmediate(row);
            }
            rows.Clear();
            for (int i = 0; i < value.Count; i++)
            {
                GameObject row = Instantiate(RowTemplate);
                row.transform.SetParent(transform, false);
                row.name = "Row" + (i + 1);
                row.SetActive(true);
                rows.Add(row);
                row.GetComponent<BaseCell<T>>().UpdateContent(value[i]);
            }
        }
    }
}

public abstract class BaseCell<T> : UIBehaviour
{
    public abstract void UpdateContent(T item);
}
