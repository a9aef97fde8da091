// Stand-in for the game's image-effect components (Standard Assets style): settings holders, nothing drawn.
using UnityEngine;

public class Blur : MonoBehaviour
{
    public float blurSize;
}

public class GrayscaleEffect : MonoBehaviour
{
    public float strength;
}

public class ReflectionFx : MonoBehaviour
{
    public bool isActive;
}
