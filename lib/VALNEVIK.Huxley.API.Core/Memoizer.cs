/*
 * Caches results of calls made through it, and holds at most one stored value per type. Each
 * GetOrAddResult overload wraps its call in a closure and passes it to GetOrAdd, which runs the
 * call only when no result is cached under the same key.
 */
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// What a data session remembers while it lives: the results of calls already made in it (by function and
    /// arguments), and values stored by type.
    /// </summary>
    public class Memoizer
    {
        private readonly Dictionary<object, object> _results = new Dictionary<object, object>();
        private readonly Dictionary<Type, object> _properties = new Dictionary<Type, object>();

        /// <summary>
        /// Returns null when nothing was stored under exactly typeof(T).
        /// </summary>
        public T GetProperty<T>() where T : class
        {
            return _properties.TryGetValue(typeof(T), out var value) ? (T)value : null;
        }

        /// <summary>
        /// Keyed by the generic argument T, not the value's runtime type; setting again replaces
        /// the earlier value, null included.
        /// </summary>
        public void SetProperty<T>(T value) where T : class
        {
            _properties[typeof(T)] = value;
        }

        public TResult GetOrAddResult<T1, TResult>(Func<T1, TResult> function, T1 arg1)
        {
            return GetOrAdd(function, () => function(arg1), arg1);
        }

        public TResult GetOrAddResult<T1, T2, TResult>(Func<T1, T2, TResult> function, T1 arg1, T2 arg2)
        {
            return GetOrAdd(function, () => function(arg1, arg2), arg1, arg2);
        }

        public TResult GetOrAddResult<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> function, T1 arg1, T2 arg2, T3 arg3)
        {
            return GetOrAdd(function, () => function(arg1, arg2, arg3), arg1, arg2, arg3);
        }

        public TResult GetOrAddResult<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            return GetOrAdd(function, () => function(arg1, arg2, arg3, arg4), arg1, arg2, arg3, arg4);
        }

        private TResult GetOrAdd<TResult>(Delegate function, Func<TResult> call, params object[] args)
        {
            var key = Tuple.Create(function.Method, string.Join("\u001f", Array.ConvertAll(args, a => a is IDataSession ? "" : Convert.ToString(a))));
            if (_results.TryGetValue(key, out var cached))
            {
                return (TResult)cached;
            }
            // Runs only on a miss; the result, null included, is stored and returned for the same
            // key later.
            var result = call();
            _results[key] = result;
            return result;
        }
    }
}
