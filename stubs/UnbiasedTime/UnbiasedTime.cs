// Stand-in for Unbiased Time (a cheat-proof clock asset): the device's local time.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    public static DateTime NowTime { get { return DateTime.Now; } }
}
