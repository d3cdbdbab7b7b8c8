using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace VALNEVIK.Huxley.BusinessLayer.Queries
{
    /// <summary>
    /// The items that meet every criterion added (and none of those added as "not").
    /// </summary>
    public class Query<T> : IExecutableQuery<T>, System.Collections.IEnumerable
    {
        private readonly List<Func<IDataSession, T, bool>> _tests = new List<Func<IDataSession, T, bool>>();

        /// <summary>The criteria's tests (lets a query be written with a collection initializer of criteria).</summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _tests.GetEnumerator();
        }

        public void Add(IQueryCriterion<T> criterion)
        {
            _tests.Add(criterion.IsMatch);
        }

        public void AddNot(IQueryCriterion<T> criterion)
        {
            _tests.Add((ds, item) => !criterion.IsMatch(ds, item));
        }

        public IEnumerable<T> Execute(IDataSession ds, IEnumerable<T> items)
        {
            return items.Where(item => _tests.All(test => test(ds, item))).ToList();
        }
    }
}
