using System.IO;
using UnityEngine;

/// <summary>
/// An autotile set, kept by name in AutotileSetDatabase.
/// </summary>
[System.Serializable]
public class AutotileSet
{
    /// <summary>
    /// The set's texture, relative to the Assets folder.
    /// </summary>
    public string texturePath;
    public string guid;

    /// <summary>
    /// Reads the texture's GUID from the "guid:" line of the .meta file the editor keeps beside it.
    /// </summary>
    public void ReadGUID()
    {
        foreach (string line in File.ReadAllLines(Path.Combine(Application.dataPath, texturePath + ".meta")))
        {
            if (line.StartsWith("guid:"))
                guid = line.Substring("guid:".Length).Trim();
        }
    }
}
