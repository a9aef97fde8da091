// Stand-in for FingerGestures 2 (William Ravaine): the pinch events and the toolbox tap components.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);

    public static event PinchEventHandler OnPinchBegin;
    public static event PinchEventHandler OnPinchEnd;

    /// Host part: a pinch by two fingers begins (or ends).
    public static void RaisePinch(bool begin, Vector2 fingerPos1, Vector2 fingerPos2)
    {
        PinchEventHandler handler = begin ? OnPinchBegin : OnPinchEnd;
        if (handler != null)
            handler(fingerPos1, fingerPos2);
    }
}

public class TBComponent : MonoBehaviour
{
    public delegate void EventHandler<T>(T sender) where T : TBComponent;
}

public class TBTap : TBComponent
{
    public event EventHandler<TBTap> OnTap;
}

public class TBFingerDown : TBComponent
{
    public event EventHandler<TBFingerDown> OnFingerDown;
}
