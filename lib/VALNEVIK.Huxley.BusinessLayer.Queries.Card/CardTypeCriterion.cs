/*
 * Matches a card when its Type equals the type given to the constructor.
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
    /// Cards of one type.
    /// </summary>
    public class CardTypeCriterion : ICardCriterion
    {
        private readonly CardType _cardType;

        public CardTypeCriterion(CardType cardType)
        {
            _cardType = cardType;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            // The cast throws for items that are not the business-layer Card; a null item gets
            // through the cast and fails on the Type read.
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            return c.Type == _cardType;
        }
    }
}
