/*
 * Holds twelve Autotile references named by direction. Each can be read or written by name, by
 * integer index or by enumeration, and all three use the same order: left, leftUp, leftDown,
 * right, rightUp, rightDown, up, upLeft, upRight, down, downLeft, downRight. Non-generic
 * enumeration goes through a delegate field that the constructor points at the generic enumerator.
 * Unity serializes the named slots and reverse, but not that delegate.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class AutotileConnections : IEnumerable<Autotile>
{
    public Autotile left;
    public Autotile leftUp;
    public Autotile leftDown;
    public Autotile right;
    public Autotile rightUp;
    public Autotile rightDown;
    public Autotile up;
    public Autotile upLeft;
    public Autotile upRight;
    public Autotile down;
    public Autotile downLeft;
    public Autotile downRight;
    /// <summary>
    /// Holds twelve entries, one per slot in index order, each starting at -1; the field is hidden
    /// in the Inspector but, being public, is still serialized.
    /// </summary>
    [HideInInspector]
    public int[] reverse = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

    #region IEnumerable implementation

    /// <summary>
    /// Always yields twelve items, null slots included, so the nth item equals this[n].
    /// </summary>
    public virtual IEnumerator<Autotile> GetEnumerator()
    {
        yield return left;
        yield return leftUp;
        yield return leftDown;
        yield return right;
        yield return rightUp;
        yield return rightDown;
        yield return up;
        yield return upLeft;
        yield return upRight;
        yield return down;
        yield return downLeft;
        yield return downRight;
    }

    /// <summary>
    /// Relies on the constructor having assigned autotileGetEnumerator, so foreach over the
    /// non-generic interface ends up in the generic enumerator above.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return autotileGetEnumerator.Invoke();
    }

    /// <summary>
    /// Kept out of serialized data, so it has no saved value and gets its target only from the
    /// constructor.
    /// </summary>
    [NonSerialized]
    public CompilerGenerated.AutotileEnumeratorCallable autotileGetEnumerator = null;

    #endregion

    public AutotileConnections()
    {
        autotileGetEnumerator = GetEnumerator;
    }

    /// <summary>
    /// A negative index is clamped to 0, so this[-3] reads left. An index above 11 matches no case,
    /// so get returns null.
    /// </summary>
    public Autotile this[int i]
    {
        get
        {
            switch (i < 0 ? 0 : i)
            {
                case 0:
                    return left;
                case 1:
                    return leftUp;
                case 2:
                    return leftDown;
                case 3:
                    return right;
                case 4:
                    return rightUp;
                case 5:
                    return rightDown;
                case 6:
                    return up;
                case 7:
                    return upLeft;
                case 8:
                    return upRight;
                case 9:
                    return down;
                case 10:
                    return downLeft;
                case 11:
                    return downRight;
            }
            return null;
        }
        set
        {
            // Uses the same clamp, so this[-1] = x overwrites left, while an index above 11
            // changes nothing.
            switch (i < 0 ? 0 : i)
            {
                case 0:
                    left = value;
                    break;
                case 1:
                    leftUp = value;
                    break;
                case 2:
                    leftDown = value;
                    break;
                case 3:
                    right = value;
                    break;
                case 4:
                    rightUp = value;
                    break;
                case 5:
                    rightDown = value;
                    break;
                case 6:
                    up = value;
                    break;
                case 7:
                    upLeft = value;
                    break;
                case 8:
                    upRight = value;
                    break;
                case 9:
                    down = value;
                    break;
                case 10:
                    downLeft = value;
                    break;
                case 11:
                    downRight = value;
                    break;
            }
        }
    }
}
