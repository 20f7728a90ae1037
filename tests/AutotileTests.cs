/*
 * Checks three autotile containers: a set database keyed by name, which also reads each set's guid
 * from its texture's .meta file; a center-set database keyed by id, which tracks its smallest key;
 * and the twelve links of a tile. Loaded imitates scene loading by copying only the private keys
 * and values fields into a fresh instance. The asserts on the loaded copies therefore show that
 * lookups and smallestKey are rebuilt from those two fields alone.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AutotileTests
{
    /// <summary>A new database given the serialized lists, as loading a scene leaves it.</summary>
    static T Loaded<T>(T saved) where T : new()
    {
        // Field values are assigned as they stand, so any reference-typed ones are shared between
        // saved and loaded.
        T loaded = new T();
        foreach (string name in new[] { "keys", "values" })
        {
            FieldInfo field = typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(loaded, field.GetValue(saved));
        }
        return loaded;
    }

    [Fact]
    public void SetDatabaseKeepsSetsByNameAndReadsTheirGuids()
    {
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Tiles"));
        AutotileSetDatabase db = new AutotileSetDatabase();
        foreach (string name in new[] { "grass", "sand", "rock" })
        {
            // The meta text gives sand the guid sand0123, which ReadGUIDS must find through the
            // set's texturePath.
            File.WriteAllText(Path.Combine(Application.dataPath, "Tiles", name + ".png.meta"), "fileFormatVersion: 2\nguid: " + name + "0123\n");
            db[name] = new AutotileSet { texturePath = "Tiles/" + name + ".png" };
        }
        AutotileSet sand = new AutotileSet { texturePath = "Tiles/sand.png" };
        // Replacing sand keeps its place: once grass is removed, enumeration still yields sand
        // before rock.
        db["sand"] = sand;

        Assert.True(db.Remove("grass"));
        Assert.False(db.Remove("water"));
        db.ReadGUIDS();

        Assert.Equal(2, db.Count);
        Assert.Same(sand, db["sand"]);
        Assert.Equal("sand", db.FirstKey());
        Assert.Same(sand, db.First());
        Assert.Equal(new[] { "sand0123", "rock0123" }, db.Select(pair => pair.Value.guid));
        AutotileSetDatabase loaded = Loaded(db);
        Assert.True(loaded.ContainsKey("rock"));
        Assert.False(loaded.ContainsKey("grass"));
        Assert.Same(sand, loaded["sand"]);
    }

    [Fact]
    public void CenterSetDatabaseKeepsSetsByIdAndTracksTheSmallestKey()
    {
        AutotileCenterSetDatabase db = new AutotileCenterSetDatabase();
        Assert.Equal(0, db.smallestKey);
        AutotileCenterSet five = new AutotileCenterSet();
        db[5] = new AutotileCenterSet();
        db[3] = new AutotileCenterSet();
        db[9] = new AutotileCenterSet();
        db[5] = five;
        // Keys 5, 3 and 9 give 3 as the smallest key, and rewriting key 5 doesn't change that.
        Assert.Equal(3, db.smallestKey);

        Assert.True(db.Remove(3));
        Assert.False(db.Remove(4));

        Assert.Equal(5, db.smallestKey);
        Assert.Equal(2, db.Count);
        Assert.Same(five, db[5]);
        Assert.Equal(new[] { 5, 9 }, db.Select(pair => pair.Key));
        AutotileCenterSetDatabase loaded = Loaded(db);
        Assert.Equal(5, loaded.smallestKey);
        Assert.True(loaded.ContainsKey(9));
        Assert.Same(five, loaded[5]);
        Assert.True(loaded.Remove(5));
        Assert.True(loaded.Remove(9));
        // With both keys removed the database is empty, and smallestKey goes back to 0, as on a
        // new instance.
        Assert.Equal(0, loaded.smallestKey);
    }

    [Fact]
    public void ConnectionsIndexAndEnumerateTheTwelveLinks()
    {
        AutotileConnections connections = new AutotileConnections();
        Autotile[] tiles = Enumerable.Range(0, 12)
            .Select(i => new GameObject("tile " + i, typeof(Autotile)).GetComponent<Autotile>()).ToArray();
        for (int i = 0; i < 12; i++)
            connections[i] = tiles[i];
        // Slot 12 is out of range: writing it changes no link and reading it gives null, while
        // negative indices reach slot 0, left.
        connections[12] = tiles[5];

        Assert.Same(tiles[0], connections.left);
        Assert.Same(tiles[6], connections.up);
        Assert.Same(tiles[11], connections.downRight);
        Assert.Same(tiles[0], connections[-1]);
        Assert.Null(connections[12]);
        Assert.Equal(tiles, connections.ToArray());
        Assert.Equal(tiles, ((IEnumerable)connections).Cast<Autotile>());
        connections[-3] = tiles[7];
        Assert.Same(tiles[7], connections.left);
    }
}
