using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// MonoBehaviour with a destroy event, a typed clone, re-parenting and waiting coroutines.
/// </summary>
public class MonoBehaviourExt : MonoBehaviour
{
    /// <summary>
    /// How SetParent resets the local transform: Default resets position, rotation and scale,
    /// NoRotation keeps the object's own rotation.
    /// </summary>
    public enum ParentType
    {
        Default,
        NoRotation
    }

    public event Action<MonoBehaviourExt> OnDestroyEvent;

    protected virtual void OnDestroy()
    {
        OnDestroyEvent.CallCallback(this);
    }

    /// <summary>
    /// A clone of original of its own type (Unity 4.6's Instantiate returns Object).
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object
    {
        return (T) Object.Instantiate(original);
    }

    public void SetParent(Transform parent, ParentType parentType = ParentType.Default)
    {
        Quaternion rotation = transform.rotation;
        this.SetParentAndReset(parent);
        if (parentType == ParentType.NoRotation)
            transform.rotation = rotation;
    }

    /// <summary>
    /// Waits delay seconds of game time, then calls action.
    /// </summary>
    public IEnumerator WaitAndCall(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action.CallCallback();
    }

    /// <summary>
    /// Waits delay seconds of real time, so a paused game (time scale 0) does not hold it up.
    /// </summary>
    public IEnumerator WaitForSecondsFixed(float delay)
    {
        for (float passed = 0; passed < delay; passed += Time.unscaledDeltaTime)
            yield return null;
    }
}
