/*
 * Matches a card whose selling details name the given salesperson id.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Queries.Card;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Card
{
    /// <summary>
    /// Customers whose salesperson is this employee.
    /// </summary>
    public class SalesPersonCriterion : ICardCriterion
    {
        /// <summary>
        /// This id is compared only with SellingDetails.SalesPersonId; buying details are not
        /// consulted.
        /// </summary>
        private readonly int _salesPersonId;

        public SalesPersonCriterion(int salesPersonId)
        {
            _salesPersonId = salesPersonId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Cards without selling details, such as those with only buying details, never match.
            return c.SellingDetails != null && c.SellingDetails.SalesPersonId == _salesPersonId;
        }
    }
}
