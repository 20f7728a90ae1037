using System.Collections.Generic;

/// <summary>
/// Callable types that the Boo compiler generates.
/// </summary>
public static class CompilerGenerated
{
    public delegate IEnumerator<Autotile> AutotileEnumeratorCallable();
}
