/*
 * Stores an int-keyed map of AutotileCenterSet values in two parallel serialized lists, where
 * keys[i] pairs with values[i]. A non-serialized Dictionary is rebuilt from those lists for
 * lookups whenever its count differs from the key list, such as after the lists were filled by
 * serialization. The rebuild also recomputes the cached smallest key. The indexer setter and
 * Remove edit the dictionary and both lists together, and they update _smallestKey or reset it to
 * int.MaxValue so that smallestKey rescans.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AutotileCenterSetDatabase : IEnumerable<KeyValuePair<int, AutotileCenterSet>> {
    [SerializeField]
    List<int> keys;
    [SerializeField]
    List<AutotileCenterSet> values;
    /// <summary>
    /// int.MaxValue marks the cached smallest key as unknown.
    /// </summary>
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
            // A cached value is returned without scanning; otherwise the key list is scanned, so
            // keys {5, 2, 9} give 2.
            if (_smallestKey != int.MaxValue)
                return _smallestKey;

            foreach (var key in keys)
            {
                if (key < _smallestKey)
                    _smallestKey = key;
            }

            //if it found a key smaller than what was set, return it
            if (_smallestKey != int.MaxValue)
                return _smallestKey;

            // Reached when the list is empty, giving 0, or when every key equals int.MaxValue,
            // giving the first key.
            return keys.Count == 0 ? 0 : keys[0];
        }
    }


    [System.NonSerialized]
    Dictionary<int, AutotileCenterSet> _backingDictionary;
    Dictionary<int, AutotileCenterSet> backingDictionary
    {
        get
        {
            if (_backingDictionary.Count != keys.Count)
            {
                _backingDictionary.Clear();

                _smallestKey = int.MaxValue;

                // Loops by values.Count but indexes keys, relying on both lists having the same
                // length.
                for (int i = 0, max = values.Count; i < max; i++)
                {
                    if (keys[i] < _smallestKey)
                        _smallestKey = keys[i];

                    _backingDictionary[keys[i]] = values[i];
                }
            }


            return _backingDictionary;
        }
    }

    public bool Remove(int key)
    {
        _backingDictionary.Remove(key);

        bool removed = false;

        foreach (object[] pair in Boo.Lang.Builtins.enumerate(keys))
        {
            int i = (int)pair[0];
            int k = (int)pair[1];

            if (k == key)
            {
                keys.RemoveAt(i);
                values.RemoveAt(i);
                removed = true;
                break;
            }
        }

        // Removing the cached minimum forces a rescan; if the list is now empty it stays
        // int.MaxValue and smallestKey then returns 0.
        if (_smallestKey == key)
        {
            _smallestKey = int.MaxValue;

            for (int i = 0, max = values.Count; i < max; i++)
            {
                if (keys[i] < _smallestKey)
                    _smallestKey = keys[i];
            }

        }

        return removed;
    }

    public AutotileCenterSet this[int key]
    {
        get
        {
            return backingDictionary[key];
        }
        set
        {
            if (key < _smallestKey)
                _smallestKey = key;

            _backingDictionary[key] = value;

            // An existing key is overwritten in place; a new key is appended to both lists so
            // their indexes stay aligned.
            for (int i = 0, max = values.Count; i < max; i++)
            {
                if (keys[i] == key)
                {
                    values[i] = value;
                    return;
                }
            }
            keys.Add(key);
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
