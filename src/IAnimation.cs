using System;
using UnityEngine;

/// <summary>
/// An animation component: StartAnimation starts it, AnimationFinished reports its end.
/// </summary>
public abstract class IAnimation : MonoBehaviour
{
    public abstract event Action<IAnimation> AnimationFinished;

    public abstract void StartAnimation();
}
