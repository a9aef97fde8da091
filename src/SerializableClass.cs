/*
 * Save turns each public instance field into a dictionary entry through FromValue, which recurses
 * into nested objects, vectors and lists. Load reverses this: it looks up each key as a field and
 * converts the value to the field's type through ToType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Copies public fields to and from a dictionary by name, as the cloud and the JSON readers give
/// them: nested SerializableClass objects and lists of them, Vector3 and Quaternion as x, y, z (w)
/// dictionaries, enums and ObscuredInt from their text.
/// </summary>
[Serializable]
public class SerializableClass
{
    public void Load(Dictionary<string, object> data)
    {
        // Fields with no key in data keep their current values.
        foreach (KeyValuePair<string, object> pair in data)
        {
            // Keys with no public field of that name are skipped.
            FieldInfo field = GetType().GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
                field.SetValue(this, ToType(pair.Value, field.FieldType));
        }
    }

    public Dictionary<string, object> Save()
    {
        // A digit count of -1 leaves floats unrounded.
        return SimpleSerialize(-1);
    }

    /// <summary>Like Save, with floats rounded to digits decimals (a negative count keeps them).</summary>
    public Dictionary<string, object> SimpleSerialize(int digits)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Each field goes through FromValue, so nested objects, vectors and lists also become
        // dictionaries and lists.
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            data[field.Name] = FromValue(field.GetValue(this), digits);
        return data;
    }

    private static object FromValue(object value, int digits)
    {
        // With digits 2, 1.2345f is stored as 1.23f.
        if (value is float)
            return digits < 0 ? value : (float) Math.Round((float) value, digits);
        if (value is SerializableClass)
            return ((SerializableClass) value).SimpleSerialize(digits);
        if (value is Vector3)
        {
            Vector3 v = (Vector3) value;
            return Axes(digits, v.x, v.y, v.z);
        }
        if (value is Quaternion)
        {
            Quaternion q = (Quaternion) value;
            return Axes(digits, q.x, q.y, q.z, q.w);
        }
        // Each list becomes a List<object> whose items are converted in turn, so a list of Vector3
        // becomes a list of dictionaries.
        if (value is IList)
        {
            List<object> list = new List<object>();
            foreach (object item in (IList) value)
                list.Add(FromValue(item, digits));
            return list;
        }
        return value;
    }

    /// <summary>Vector parts keyed x, y, z and w.</summary>
    private static Dictionary<string, object> Axes(int digits, params float[] values)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Index i picks the i-th letter of "xyzw", so three values give x, y and z, and four also
        // give w.
        for (int i = 0; i < values.Length; i++)
            data["xyzw".Substring(i, 1)] = FromValue(values[i], digits);
        return data;
    }

    private static object ToType(object value, Type type)
    {
        // Null, and values that already have the field's type, pass through unchanged.
        if (value == null || type.IsInstanceOfType(value))
            return value;
        // The value's text is parsed, so "Red" becomes RaceColor.Red.
        if (type.IsEnum)
            return Enum.Parse(type, value.ToString());
        if (type == typeof(Vector3))
        {
            IDictionary v = (IDictionary) value;
            return new Vector3(Float(v["x"]), Float(v["y"]), Float(v["z"]));
        }
        if (type == typeof(Quaternion))
        {
            IDictionary q = (IDictionary) value;
            return new Quaternion(Float(q["x"]), Float(q["y"]), Float(q["z"]), Float(q["w"]));
        }
        // A nested type needs a parameterless constructor, and its value must be a
        // Dictionary<string, object>.
        if (typeof(SerializableClass).IsAssignableFrom(type))
        {
            SerializableClass item = (SerializableClass) Activator.CreateInstance(type);
            item.Load((Dictionary<string, object>) value);
            return item;
        }
        if (typeof(IList).IsAssignableFrom(type) && value is IEnumerable)
        {
            IList list = (IList) Activator.CreateInstance(type);
            // The item type is the first generic argument, so this path needs a generic list type
            // such as List<T>.
            Type itemType = type.GetGenericArguments()[0];
            foreach (object item in (IEnumerable) value)
                list.Add(ToType(item, itemType));
            return list;
        }
        if (type == typeof(ObscuredInt))
            return (ObscuredInt) Convert.ToInt32(value, CultureInfo.InvariantCulture);
        // Anything else, such as a double read for an int field, is converted with the invariant
        // culture.
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    private static float Float(object value)
    {
        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }
}
