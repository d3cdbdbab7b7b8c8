using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API.Services.PayrollNZ;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.Services.PayrollNZ
{
    /// <summary>
    /// Static class handling mappings for related events 
    /// </summary>
    public static class NZEmployeePaymentAllocationMapper
    {
        /// <summary>
        /// Adds employee payment event allocations to the employee payment event.
        /// </summary>
        /// <param name="from">The from.</param>
        /// <param name="to">The employee payment event to add allocations to.</param>
        public static void AddEmployeePaymentEventAllocations(IEnumerable<INZEmployeeAllocation> from,
            EmployeePaymentEvent to)
        {
            // Nothing is added for an empty input, so the event keeps whatever allocations it
            // already had.
            if (from.IsEmpty())
            {
                return;
            }
            foreach (var allocation in from)
            {
                // Null entries are skipped rather than failing the whole mapping.
                if (allocation == null)
                {
                    continue;
                }
                // BankReference is stored as Detail1 of the banking details.
                var res = new EmployeePaymentEventAllocation
                {
                    BankingDetails = new BankingDetails()
                    {
                        AccountName = allocation.AccountName,
                        Detail1 = allocation.BankReference,
                        AccountNumber = allocation.AccountNumber
                    },
                    AllocationIndex = allocation.AllocationIndex,
                    AllocationAmount = allocation.AllocationAmount,
                    AllocationType = allocation.AllocationType
                };

                // Allocations are appended in input order; AllocationIndex is copied as given, not
                // renumbered.
                to.EmployeePaymentEventAllocation.Add(res);
            }
        }
    }
}
