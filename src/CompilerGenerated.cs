using System.Collections.Generic;

/// <summary>
/// Callable types, as the Boo compiler names them.
/// </summary>
public static class CompilerGenerated
{
    public delegate IEnumerator<Autotile> ct();
}
