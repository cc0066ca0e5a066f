/*
 * A dictionary keyed by T1 whose values are inner dictionaries keyed by T2, so entries are reached
 * by two keys.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// The indexer has only a getter and creates an empty inner dictionary on first access, so
    /// dict[a][b] = c works without setup. Reading it for an unknown key still adds that key.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key] {
        get {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }
            TryGetValue(key, out Dictionary<T2, T3> result);
            return result;
        }
    }
    
    public bool ContainsKey(T1 key1, T2 key2) {
        // Unlike the indexer, this check adds nothing. A missing first key simply gives false.
        TryGetValue(key1, out Dictionary<T2, T3> result);
        if (result == null)
        {
            return false;
        }
        else {
            return result.ContainsKey(key2);
        }
    }
}
