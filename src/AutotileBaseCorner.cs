/// <summary>
/// Single-bit flags that combine by OR, e.g. Left|Top is 9.
/// </summary>
[System.Serializable]
public enum AutotileBaseCorner 
{
	Left   = 1 << 0, 
			  Right  = 1 << 1, 
			  Bottom = 1 << 2, 
			  Top	 = 1 << 3, 
}
