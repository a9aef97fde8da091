// Stand-in for Parse's ParseCloud (Parse Unity SDK): cloud function calls answered by CloudServer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseCloud
    {
        /// <summary>
        /// The cloud runs the named function at once, so calls are served in the order made; the
        /// answer comes on a worker thread, as a network answer would. The parameters travel as
        /// JSON would carry them (long, double, lists, dictionaries). An unknown function faults the
        /// task.
        /// </summary>
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            object result = null;
            Exception error = null;
            try
            {
                result = CloudServer.Call(name, (Dictionary<string, object>)Encode(parameters ?? new Dictionary<string, object>()));
            }
            catch (Exception e)
            {
                error = e;
            }
            return Task.Run(() => error == null ? As<T>(result) : throw error);
        }

        /// <summary>Clears everything the cloud keeps.</summary>
        public static void Reset()
        {
            CloudServer.Reset();
        }

        private static T As<T>(object value)
        {
            return value == null || value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
        }

        private static object Encode(object value)
        {
            if (value == null || value is string || value is bool || value is ParseObject)
            {
                return value;
            }
            if (value is float || value is double || value is decimal)
            {
                return Convert.ToDouble(value);
            }
            if (value.GetType().IsPrimitive)
            {
                return Convert.ToInt64(value);
            }
            if (value is IDictionary dictionary)
            {
                var result = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    result[(string)entry.Key] = Encode(entry.Value);
                }
                return result;
            }
            if (value is IEnumerable list)
            {
                var result = new List<object>();
                foreach (object item in list)
                {
                    result.Add(Encode(item));
                }
                return result;
            }
            return value;
        }
    }
}
