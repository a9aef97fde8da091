using UnityEngine;

/// <summary>
/// A scroll list whose rows come from its delegate; rows go under this object and its UIGrid, if
/// any, lays them out.
/// </summary>
public class DynamicScrollView : MonoBehaviour
{
    public ScrollViewDelegate scrollDelegate;

    private void Start()
    {
        Init();
    }

    /// <summary>Destroys the rows made before and makes one for each of the delegate's items.</summary>
    public void Init()
    {
        transform.RemoveChildren();
        int count = scrollDelegate.Count;
        for (int i = 0; i < count; i++)
            scrollDelegate.ObjectAtIndex(i).transform.SetParentAndReset(transform);

        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null)
            grid.Reposition();
    }
}
