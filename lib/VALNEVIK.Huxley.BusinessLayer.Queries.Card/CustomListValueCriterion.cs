/*
 * Matches a card whose custom list values contain the given value id, unlike the nullable variant,
 * which rejects every card when no id is set.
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
    /// Cards that have this custom list value.
    /// </summary>
    public class CustomListValueCriterion : ICardCriterion
    {
        private readonly int _valueId;

        public CustomListValueCriterion(int valueId)
        {
            _valueId = valueId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // The id is a plain int, so there is no empty case to guard and the card's list is
            // searched directly.
            return c.CustomListValues.Contains(_valueId);
        }
    }
}
