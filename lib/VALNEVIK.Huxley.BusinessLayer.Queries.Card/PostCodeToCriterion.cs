/*
 * Matches cards with at least one address whose postcode sorts at or before the given one.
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
    /// Cards with an address whose postcode is this one or comes before it.
    /// </summary>
    public class PostCodeToCriterion : ICardCriterion
    {
        private readonly string _postCode;

        public PostCodeToCriterion(string postCode)
        {
            _postCode = postCode;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // This is also text order: with "2000" given, "10000" matches because '1' sorts before
            // '2'. A card matches if any single address qualifies, and a null bound matches
            // nothing, since every string sorts after null.
            return c.AddressItems.Any(a => !string.IsNullOrEmpty(a.PostalCode) && string.Compare(a.PostalCode, _postCode, StringComparison.OrdinalIgnoreCase) <= 0);
        }
    }
}
