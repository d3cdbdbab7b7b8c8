using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A part of an employee's pay that goes to one bank account: a percentage or an amount.
    /// </summary>
    public interface IEmployeePayAllocation : IDomainObject
    {
        IBankingDetails BankingDetails { get; set; }

        AllocationType AllocationType { get; set; }

        decimal AllocationAmount { get; set; }
    }
}
