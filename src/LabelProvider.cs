/*
 * Exposes a UILabel and an Animation as public fields, with no behavior of its own.
 */
using UnityEngine;

public class LabelProvider : MonoBehaviour
{
    public UILabel label;
    public Animation anim;
}
