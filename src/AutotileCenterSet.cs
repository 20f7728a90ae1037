/// <summary>
/// One center set of an autotile set, kept by id in AutotileCenterSetDatabase.
/// </summary>
[System.Serializable]
public class AutotileCenterSet
{
}
