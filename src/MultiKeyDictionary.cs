/*
 * Two-level map: an outer key selects an inner dictionary, which an inner key then indexes.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// Reading an absent outer key adds and returns an empty inner dictionary, so d[a][b] = c
    /// works.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }

            TryGetValue(key, out var value);
            return value;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        if (TryGetValue(key1, out var value))
        {
            return value == null ? false : value.ContainsKey(key2);
        }

        return false;
    }
}
