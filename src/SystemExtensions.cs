using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Extensions used across the game: null-safe callbacks, text formats, hashing and transforms.
/// </summary>
public static class SystemExtensions
{
    /// <summary>Calls callback unless it is null; the same for the overloads below.</summary>
    public static void CallCallback(this Action callback)
    {
        if (callback != null)
            callback();
    }

    public static void CallCallback<T>(this Action<T> callback, T arg)
    {
        if (callback != null)
            callback(arg);
    }

    public static void CallCallback<T1, T2>(this Action<T1, T2> callback, T1 arg1, T2 arg2)
    {
        if (callback != null)
            callback(arg1, arg2);
    }

    /// <summary>Race time text: 75.5 seconds gives "1:15.50".</summary>
    public static string FormatFloatToTime(this float seconds)
    {
        int hundredths = (int) Math.Round(seconds * 100);
        return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}.{2:00}",
            hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
    }

    /// <summary>A multiplier as a bonus: 1.25 gives "+25%".</summary>
    public static string PlusPercent(this float multiplier)
    {
        return "+" + Math.Round((multiplier - 1) * 100) + "%";
    }

    /// <summary>The lowercase hex MD5 digest of the text's UTF-8 bytes.</summary>
    public static string MD5Hash(this string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                hex.Append(b.ToString("x2"));
            return hex.ToString();
        }
    }

    public static void WriteAllLines(this IEnumerable<string> lines, string path)
    {
        File.WriteAllLines(path, lines);
    }

    /// <summary>Parents the component's object and zeroes its local position, rotation and scale to 1.</summary>
    public static void SetParentAndReset(this Component component, Transform parent)
    {
        Transform transform = component.transform;
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /// <summary>Destroys every child of the transform.</summary>
    public static void RemoveChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
    }
}
