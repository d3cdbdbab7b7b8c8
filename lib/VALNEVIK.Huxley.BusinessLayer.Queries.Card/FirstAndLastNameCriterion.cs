/*
 * Matches only individual cards, requiring both name fields to equal the given pair by ordinal
 * ignore-case comparison.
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
    /// Individuals with this first name (Name2) and last name (Name), in any letter case.
    /// </summary>
    public class FirstAndLastNameCriterion : ICardCriterion
    {
        private readonly string _firstName;
        private readonly string _lastName;

        public FirstAndLastNameCriterion(string firstName, string lastName)
        {
            _firstName = firstName;
            _lastName = lastName;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // IsIndividual is tested first, so companies never match even with equal names; both
            // names must match, so a correct last name with a different first name fails.
            return c.IsIndividual && string.Equals(c.Name2, _firstName, StringComparison.OrdinalIgnoreCase) && string.Equals(c.Name, _lastName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
