using UnityEngine;

/// <summary>
/// Supplies the rows of a DynamicScrollView: Count of them, each a new object.
/// </summary>
public abstract class ScrollViewDelegate : MonoBehaviour
{
    public abstract int Count { get; }

    public abstract GameObject ObjectAtIndex(int index);
}
