using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IEmployee : ICard
    {
        PayMethod PaymentMethod { get; set; }

        /// <summary>The bank accounts the pay goes to, by their index (1 to 3).</summary>
        IDictionary<int, IEmployeePayAllocation> PayAllocations { get; }
    }
}
