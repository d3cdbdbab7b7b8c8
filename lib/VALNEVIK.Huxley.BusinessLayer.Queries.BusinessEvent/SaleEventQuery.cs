/*
 * A query over sale events that can also take on the criteria of a general business event query,
 * by wrapping that query as one of its own criteria.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>A query over the sales (invoices).</summary>
    public class SaleEventQuery : Query<ISAPISaleEvent>
    {
        public SaleEventQuery()
        {
        }

        /// <summary>The sales that also meet every criterion of the business event query.</summary>
        public SaleEventQuery(BusinessEventQuery businessEventQuery)
        {
            Add(new BusinessEventQueryCriterion(businessEventQuery));
        }

        private sealed class BusinessEventQueryCriterion : IQueryCriterion<ISAPISaleEvent>
        {
            private readonly BusinessEventQuery _query;

            public BusinessEventQueryCriterion(BusinessEventQuery query)
            {
                _query = query;
            }

            public bool IsMatch(IDataSession ds, ISAPISaleEvent item)
            {
                // Runs the wrapped query over a one-item sequence holding only this sale; the sale
                // matches when it comes back out. This reruns that query for every sale tested.
                return _query.Execute(ds, new ISAPIBusinessEvent[] { item }).Count() == 1;
            }
        }
    }
}
