/*
 * Matches cards that have an assigned currency id; the criterion takes no parameters.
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
    /// Cards that deal in a currency of their own.
    /// </summary>
    public class ForeignCurrencyCriterion : ICardCriterion
    {

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Any assigned id counts, whatever currency it is; cards with a null
            // AssignedCurrencyId do not match.
            return c.AssignedCurrencyId.HasValue;
        }
    }
}
