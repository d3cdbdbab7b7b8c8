/*
 * Joins the internal time billing register service with the business-object service for registers.
 * It adds two lookups that take a session: one lists the registers of a task by its id, and one
 * finds a single register by its key type.
 */
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Services.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the time billing registers.
    /// </summary>
    public interface ISAPITimeBillingTaskRegistersService : IIntTimeBillingTaskRegistersService, ISAPIBusinessObjectService<ITimeBillingTaskRegisters>
    {
        /// <summary>
        /// Can return more than one register for a single task id.
        /// </summary>
        IEnumerable<ITimeBillingTaskRegisters> GetRegistersByTimeBillingTask(IDataSession ds, int timeBillingTaskId);

        /// <summary>
        /// Takes the composite key type rather than an int id.
        /// </summary>
        ITimeBillingTaskRegisters GetItemByKey(IDataSession ds, TimeBillingTaskRegistersKey key);
    }
}
