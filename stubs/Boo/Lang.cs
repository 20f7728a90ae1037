// Stand-in for the Boo language runtime (Boo.Lang, Boo.Lang.Runtime): only the members that
// the game's scripts and macros call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }

    public static class Builtins
    {
        /// <summary>Yields {index, item} pairs, the index boxed as an int.</summary>
        public static IEnumerable<object[]> enumerate(IEnumerable enumerable)
        {
            int index = 0;
            foreach (object item in enumerable)
                yield return new object[] { index++, item };
        }
    }

    public abstract class GenericGenerator<T> : IEnumerable<T>
    {
        public abstract IEnumerator<T> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Base of the state machines that generators hand out.</summary>
    public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
    {
        protected int _state;
        protected T _current;

        public T Current { get { return _current; } }

        object IEnumerator.Current { get { return _current; } }

        public abstract bool MoveNext();

        protected bool Yield(int state, T value)
        {
            _state = state;
            _current = value;
            return true;
        }

        protected bool YieldDefault(int state)
        {
            _state = state;
            _current = default(T);
            return false;
        }

        public void Reset()
        {
            _state = 0;
        }

        public void Dispose()
        {
        }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Boo's slice s[begin:end]: negative positions count from the end.</summary>
        public static string Mid(string s, int begin, int end)
        {
            begin = Clamp(begin, s.Length);
            end = Clamp(end, s.Length);
            return end <= begin ? string.Empty : s.Substring(begin, end - begin);
        }

        static int Clamp(int index, int length)
        {
            if (index < 0)
                index += length;
            return Math.Max(0, Math.Min(index, length));
        }

        public static long UnboxInt64(object value)
        {
            return Convert.ToInt64(value);
        }

        public static string op_Addition(string lhs, string rhs)
        {
            return lhs + rhs;
        }
    }

    public class AssertionFailedException : Exception
    {
        public AssertionFailedException(string condition) : base(condition)
        {
        }
    }
}
