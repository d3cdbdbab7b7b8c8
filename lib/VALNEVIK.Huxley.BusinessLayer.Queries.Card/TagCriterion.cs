/*
 * Matches a card whose tag ids contain the given tag id.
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
    /// Cards that have this tag.
    /// </summary>
    public class TagCriterion : ICardCriterion
    {
        private readonly int _tagId;

        public TagCriterion(int tagId)
        {
            _tagId = tagId;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Membership is by id only; a card with several tags matches as long as one of them
            // equals this id.
            return c.Tags.Contains(_tagId);
        }
    }
}
