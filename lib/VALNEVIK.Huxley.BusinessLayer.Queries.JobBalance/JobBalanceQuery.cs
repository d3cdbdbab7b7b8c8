/*
 * Keeps its own list of the criteria added while also passing each one to the base query, so the
 * criteria can be enumerated. Implementing IEnumerable together with Add also lets callers build
 * it with a collection initializer.
 */
using System.Collections;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JobBalance
{
    /// <summary>
    /// The job balances that meet every criterion given.
    /// </summary>
    public class JobBalanceQuery : Query<ISAPIJobBalance>, IEnumerable<IQueryCriterion<ISAPIJobBalance>>
    {
        private readonly List<IQueryCriterion<ISAPIJobBalance>> _criteria = new List<IQueryCriterion<ISAPIJobBalance>>();

        /// <summary>
        /// This hides the base Add rather than overriding it: a call through a
        /// Query&lt;ISAPIJobBalance&gt; reference skips the local list, so that criterion is
        /// applied but not enumerated.
        /// </summary>
        public new void Add(IQueryCriterion<ISAPIJobBalance> criterion)
        {
            _criteria.Add(criterion);
            base.Add(criterion);
        }

        public IEnumerator<IQueryCriterion<ISAPIJobBalance>> GetEnumerator()
        {
            return _criteria.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
