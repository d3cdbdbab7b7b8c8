using VALNEVIK.Huxley.API.Services.PayrollNZ;

namespace VALNEVIK.Huxley.Services.PayrollNZ
{
    /// <summary>
    /// Implementation of <see cref="INZEmployeeAllocation"/>
    /// </summary>
    public class NZEmployeeAllocation : INZEmployeeAllocation
    {
        /// <inheritdoc />
        public string BankReference { get; set; }

        /// <inheritdoc />
        public string AccountNumber { get; set; }

        /// <inheritdoc />
        public string AccountName { get; set; }

        /// <inheritdoc />
        public int AllocationIndex { get; set; }

        /// <inheritdoc />
        public VALNEVIK.Huxley.API.Entities.AllocationType AllocationType { get; set; }

        /// <inheritdoc />
        public decimal AllocationAmount { get; set; }
    }
}
