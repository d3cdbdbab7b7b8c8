/*
 * Matches a card whose custom list values include the given value id; with no id, nothing matches.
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
    public class CustomListCriterion : ICardCriterion
    {
        private readonly int? _customListValueId;

        public CustomListCriterion(int? customListValueId)
        {
            _customListValueId = customListValueId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // HasValue is checked first, so a null id short-circuits before the list is searched
            // and every card is rejected.
            return _customListValueId.HasValue && c.CustomListValues.Contains(_customListValueId.Value);
        }
    }
}
