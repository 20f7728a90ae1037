using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Name-keyed sets kept in parallel serialized lists; the non-serialized dictionary is rebuilt from
/// them.
/// </summary>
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
            // The dictionary is null after deserialization, so it is created lazily and rebuilt
            // whenever the counts differ.
            if (_backingDictionary == null || _backingDictionary.Count != keys.Count)
            {
                _backingDictionary = new Dictionary<string, AutotileSet>();

                int index;
                for (int i = 0, max = values.Count; i < max; i++)
                {
                    index = i;
                    _backingDictionary[keys[index]] = values[index];
                }
            }


            return _backingDictionary;
        }
    }

    public bool Remove(string index)
    {
        // Goes through the property so the dictionary exists before removing from it.
        backingDictionary.Remove(index);

        int i;
        for (int x = 0, max = values.Count; x < max; x++)
        {
            i = x;
            // String == compares contents, not references.
            if (keys[i] == index)
            {
                keys.RemoveAt(i);
                values.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    public AutotileSet this[string index]
    {
        get
        {
            return backingDictionary[index];
        }
        set
        {

            // Writing through the property first ensures the dictionary is built; the lists then
            // receive the same pair.
            backingDictionary[index] = value;

            int i;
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
    /// Throws when empty. Index 0 is the earliest surviving insertion, matching FirstKey.
    /// </summary>
    public AutotileSet First()
    {
        return values[0];
    }

    public string FirstKey()
    {
        return keys[0];
    }

    public bool ContainsKey(string index)
    {
        return backingDictionary.ContainsKey(index);
    }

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
