/*
 * Finds activity slips by card, activity, identifier or a customer, card and job filter, and
 * supplies a card's hourly cost and the next event id.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The activity slips of time billing.
    /// </summary>
    public interface IActivitySlipService : IBusinessObjectService<IActivitySlip>
    {
        IEnumerable<IActivitySlip> GetActivitySlipByCardId(int cardid);

        IEnumerable<IActivitySlip> GetActivitySlipsByActivityId(int activityId);

        IEnumerable<IActivitySlip> GetActivitySlipByFilterParam(int customerid, int cardid, int jobid, bool workindollar);

        IActivitySlip GetActivitySlipByIdentifier(string identifier);

        decimal GetCostPerHourByCardId(int cardId);

        /// <summary>
        /// The id comes back as a string, not an int.
        /// </summary>
        string GetNextEventId();
    }
}
