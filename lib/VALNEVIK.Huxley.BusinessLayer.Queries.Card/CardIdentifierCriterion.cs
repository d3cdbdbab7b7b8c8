/*
 * Matches a card when its identifier equals the stored one, ignoring letter case by ordinal
 * comparison.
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
    /// Cards whose identifier is this one, in any letter case.
    /// </summary>
    public class CardIdentifierCriterion : ICardCriterion
    {
        private readonly string _identifier;

        public CardIdentifierCriterion(string identifier)
        {
            _identifier = identifier;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            // The item must be the business-layer Card; any other ISAPICard implementation makes
            // this cast throw.
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Ordinal ignore-case treats two null identifiers as equal, so a criterion built with
            // null matches cards that have no identifier.
            return string.Equals(c.Identifier, _identifier, StringComparison.OrdinalIgnoreCase);
        }
    }
}
