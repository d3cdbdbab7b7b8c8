/*
 * Matches a card on one name field, chosen by whether the card is an individual, ignoring letter
 * case.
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
    /// Companies with this company name and individuals with this last name, in any letter case.
    /// </summary>
    public class CompanyOrLastNameCriterion : ICardCriterion
    {
        private readonly string _name;

        public CompanyOrLastNameCriterion(string name)
        {
            _name = name;
        }

        public bool IsMatch(IDataSession ds, ISAPICard item)
        {
            var c = (VALNEVIK.Huxley.BusinessLayer.Entities.Card)item;
            // Individuals are compared by Name and all other cards by CompanyName, so a company
            // whose Name happens to equal the search text does not match.
            return c.IsIndividual ? string.Equals(c.Name, _name, StringComparison.OrdinalIgnoreCase) : string.Equals(c.CompanyName, _name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
