using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll list whose rows come from its delegate; rows go under content (this object if unset)
/// and a UIGrid there lays them out.
/// </summary>
public class DynamicScrollView : MonoBehaviour
{
    public ScrollViewDelegate scrollDelegate;
    public Transform content;

    private readonly List<GameObject> rows = new List<GameObject>();

    /// <summary>Destroys the rows made before and makes one for each of the delegate's items.</summary>
    public void Init()
    {
        foreach (GameObject row in rows)
            Destroy(row);
        rows.Clear();

        Transform parent = content != null ? content : transform;
        int count = scrollDelegate.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject row = scrollDelegate.ObjectAtIndex(i);
            row.transform.SetParentAndReset(parent);
            rows.Add(row);
        }

        UIGrid grid = parent.GetComponent<UIGrid>();
        if (grid != null)
            grid.Reposition();
    }
}
