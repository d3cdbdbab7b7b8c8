/*
 * Holds the budgeted amount of one account for one month of one year; Clone returns a copy typed
 * by the service interface.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountBudget : EntityBase, ISAPIAccountBudget
    {
        public int Year { get; set; }

        public int AccountId { get; set; }

        public int Month { get; set; }

        public decimal Amount { get; set; }

        public ISAPIAccountBudget Clone()
        {
            return CloneAs<ISAPIAccountBudget>();
        }
    }
}
