using UnityEngine;

/// <summary>
/// A placed tile; AutotileConnections links it to its twelve neighbours.
/// </summary>
[System.Serializable]
public class Autotile : MonoBehaviour
{
}
