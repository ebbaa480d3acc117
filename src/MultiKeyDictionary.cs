/*
 * A two-level dictionary keyed by an outer and an inner key, whose indexer creates an empty inner
 * dictionary the first time an outer key is read.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> dict;
            TryGetValue(key, out dict);

            return dict;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> dict;
        TryGetValue(key1, out dict);

        // A missing outer key leaves dict null, so this returns false without adding the key.
        if (dict == null)
            return false;

        return dict.ContainsKey(key2);
    }
}
