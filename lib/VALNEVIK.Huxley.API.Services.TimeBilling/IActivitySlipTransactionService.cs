/*
 * Builds activity slip transactions from lines made one at a time, each line tied to an activity
 * slip with an amount and units.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The activity slip transactions (time billed on sales).
    /// </summary>
    public interface IActivitySlipTransactionService : IBusinessObjectService<IActivitySlipTransaction>
    {
        /// <summary>
        /// Takes lines built by GetNewLine, so the lines have to be built first.
        /// </summary>
        IActivitySlipTransaction GetNewItem(IEnumerable<IActivitySlipTransactionLine> lines);

        IActivitySlipTransactionLine GetNewLine(int activitySlipId, decimal amount, decimal units);
    }
}
