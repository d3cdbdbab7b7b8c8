/*
 * Extends the pay run contract with members keyed by employment classification and custom list
 * value ids, which add or remove them across pay run filters. It also adds a lookup of pay runs
 * for one employee and a removal of an employee from one pay run.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the PayRun service.
    /// </summary>
    public interface ISAPIPayRunService : IIntPayRunService, ISAPIBusinessObjectService<IPayRun>
    {

        /// <summary>
        /// Takes an array, so several classification ids are handled in one call.
        /// </summary>
        void HandleNewEmploymentClassifications(IDataSession ds, int[] employmentClassificationIds);

        void RemoveReferenceToEmploymentClassificationForAllFilters(IDataSession ds, int employmentClassificationId);

        /// <summary>
        /// Single-id removal, the counterpart of HandleNewCustomListValues below, which takes an
        /// array.
        /// </summary>
        void RemoveReferenceToCustomListValueIdForAllFilters(IDataSession dataSession, int valueId);

        void HandleNewCustomListValues(IDataSession dataSession, int[] customListValueIds);

        IEnumerable<IPayRun> GetPayRunsByEmployee(IDataSession ds, int employeeId);

        /// <summary>
        /// Acts on a pay run object the caller already holds, not on a pay run id.
        /// </summary>
        void RemoveEmployee(IDataSession ds, IPayRun p, int employeeId);
    }
}
