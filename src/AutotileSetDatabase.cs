/*
 * Keeps a string-keyed map of AutotileSet values in parallel serialized key and value lists, with
 * a non-serialized Dictionary built lazily from them for lookups, counting and enumeration. Writes
 * and removals update the dictionary and the lists together so both views hold the same entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class AutotileSetDatabase : IEnumerable<KeyValuePair<string, AutotileSet>>
{
    public bool show;

    [SerializeField]
    List<string> keys;
    [SerializeField]
    List<AutotileSet> values;

    public AutotileSetDatabase()
    {
        keys = new List<string>();
        values = new List<AutotileSet>();
    }

    [System.NonSerialized]
    Dictionary<string, AutotileSet> _backingDictionary;
    Dictionary<string, AutotileSet> backingDictionary
    {
        get
        {
            // The dictionary is null after construction or deserialization, and it is rebuilt from
            // the lists whenever its count no longer matches the key list.
            if (_backingDictionary == null || _backingDictionary.Count != keys.Count)
            {
                _backingDictionary = new Dictionary<string, AutotileSet>();

                for (int i = 0, max = values.Count; i < max; i++)
                {
                    _backingDictionary[keys[i]] = values[i];
                }
            }


            return _backingDictionary;
        }
    }

    public bool Remove(string key)
    {
        backingDictionary.Remove(key);

        for (int i = 0, max = values.Count; i < max; i++)
        {
            if (keys[i] == key)
            {
                keys.RemoveAt(i);
                values.RemoveAt(i);
                // Returns true only when the key was found in the list; the dictionary removal
                // above does not affect the result.
                return true;
            }
        }

        return false;
    }

    public AutotileSet this[string key]
    {
        get
        {
            return backingDictionary[key];
        }
        set
        {

            backingDictionary[key] = value;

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

    /// <summary>
    /// Calls ReadGUID on every stored set, in list order.
    /// </summary>
    public void ReadGUIDS()
    {
        foreach (AutotileSet set in values)
            set.ReadGUID();
    }

    public int Count
    {
        get
        {
            return backingDictionary.Count;
        }
    }

    /// <summary>
    /// First and FirstKey read index 0 of the lists, which is the earliest inserted entry still
    /// present, and they throw ArgumentOutOfRangeException when the lists are empty.
    /// </summary>
    public AutotileSet First()
    {
        return values[0];
    }

    public string FirstKey()
    {
        return keys[0];
    }

    public bool ContainsKey(string key)
    {
        return backingDictionary.ContainsKey(key);
    }

    /// <summary>
    /// Enumeration follows the dictionary's order, not the order of the lists.
    /// </summary>
    public virtual IEnumerator<KeyValuePair<string, AutotileSet>> GetEnumerator()
    {
        foreach (var pair in backingDictionary)
        {
            yield return pair;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
