using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ids and sets live in parallel serialized lists, paired by index; the dictionary is a cache
/// rebuilt from them.
/// </summary>
[System.Serializable]
public class AutotileCenterSetDatabase : IEnumerable<KeyValuePair<int, AutotileCenterSet>> {
    [SerializeField]
    List<int> keys;
    [SerializeField]
    List<AutotileCenterSet> values;
    [SerializeField]
    int _smallestKey = int.MaxValue;

    public AutotileCenterSetDatabase()
    {
        keys = new List<int>();
        values = new List<AutotileCenterSet>();
        _backingDictionary = new Dictionary<int, AutotileCenterSet>();
    }

    public int smallestKey
    {
        get
        {
            // int.MaxValue means the smallest key has not been computed yet.
            if (_smallestKey != int.MaxValue)
                return _smallestKey;

            int k;
            foreach (var key in keys)
            {
                k = key;
                if (k < _smallestKey)
                    _smallestKey = k;
            }

            //if it found a key smaller than what was set, return it
            if (_smallestKey != int.MaxValue)
                return _smallestKey;

            // Only reached with no keys (gives 0) or when every key equals int.MaxValue.
            return keys.Count == 0 ? 0 : keys[0];
        }
    }


    [System.NonSerialized]
    Dictionary<int, AutotileCenterSet> _backingDictionary;
    Dictionary<int, AutotileCenterSet> backingDictionary
    {
        get
        {
            // A count mismatch is the only staleness test. After loading, the empty dictionary
            // forces a rebuild, which also recomputes the smallest key.
            if (_backingDictionary.Count != keys.Count)
            {
                _backingDictionary.Clear();

                _smallestKey = int.MaxValue;

                int index;
                for (int i = 0, max = values.Count; i < max; i++)
                {
                    index = i;
                    if (keys[index] < _smallestKey)
                        _smallestKey = keys[index];

                    _backingDictionary[keys[index]] = values[index];
                }
            }


            return _backingDictionary;
        }
    }

    public bool Remove(int index)
    {
        _backingDictionary.Remove(index);

        bool removed = false;

        // enumerate yields {index, item} object arrays, hence the casts.
        foreach (object[] key in Boo.Lang.Builtins.enumerate(keys))
        {
            var i = key[0];
            int k = (int)key[1];

            if (k == index)
            {
                keys.RemoveAt((int)i);
                values.RemoveAt((int)i);
                removed = true;
                // Stop here: the lists just shrank, and the setter keeps keys unique.
                break;
            }
        }

        // Rescan only if the smallest key was removed; with no keys left it stays int.MaxValue.
        if (_smallestKey == index)
        {
            _smallestKey = int.MaxValue;

            int i2;
            for (int x = 0, max2 = values.Count; x < max2; x++)
            {
                i2 = x;
                if (keys[i2] < _smallestKey)
                    _smallestKey = keys[i2];
            }

        }

        return removed;
    }

    public AutotileCenterSet this[int index]
    {
        get
        {
            return backingDictionary[index];
        }
        set
        {
            if (index < _smallestKey)
                _smallestKey = index;

            _backingDictionary[index] = value;

            int i;
            // An existing id is replaced in place so both lists stay aligned.
            for (int x = 0, max = values.Count; x < max; x++)
            {
                i = x;
                if (keys[i] == index)
                {
                    values[i] = value;
                    return;
                }
            }
            keys.Add(index);
            values.Add(value);
        }
    }

    public int Count
    {
        get
        {
            return backingDictionary.Count;
        }
    }

    public bool ContainsKey(int k)
    {
        return backingDictionary.ContainsKey(k);
    }

    public virtual IEnumerator<KeyValuePair<int, AutotileCenterSet>> GetEnumerator()
    {
        foreach(var pair in backingDictionary)
        {
            yield return pair;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

}
