// Stand-in for Parse's ParseObject (Parse Unity SDK): a keyed row as the cloud answers it.
using System;
using System.Collections.Generic;

namespace Parse
{
    public class ParseObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<string> Keys
        {
            get { return values.Keys; }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>The value as T; stored numbers (long, double) convert to the asked number type.</summary>
        public T Get<T>(string key)
        {
            object value = values[key];
            if (value == null || value is T)
            {
                return (T)value;
            }
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
