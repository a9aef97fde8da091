/*
 * Keeps at most one object per runtime type in a static map; a later Add for a type already stored
 * is ignored.
 */
using System;
using System.Collections.Generic;

public class InstancePool {
    private static Dictionary<Type, object> objects = new Dictionary<Type, object>();

    /// <summary>
    /// The lookup is keyed by typeof(T) while Add uses the runtime type, so T must be the stored
    /// object's exact class.
    /// </summary>
    public static T Get<T>() {
        Type type = typeof(T);
        if (objects.ContainsKey(type)) {
            return (T)objects[type];
        }
        return default(T);
    }

    public static object Get(Type type) {
        if (objects.ContainsKey(type)) {
            return objects[type];
        }
        return null;
    }

    public static void Add<T>(T obj) {
        if (Get(obj.GetType()) != null) {
            return;
        }
        objects[obj.GetType()] = obj;
    }

    public static void Remove<T>(T obj) {
        objects.Remove(obj.GetType());
    }
}
