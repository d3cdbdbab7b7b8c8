namespace VALNEVIK.Huxley.API.Services.PayrollNZ
{
    /// <summary>The part of an employee's net pay paid into one bank account.</summary>
    public interface INZEmployeeAllocation
    {
        string BankReference { get; set; }

        string AccountNumber { get; set; }

        string AccountName { get; set; }

        int AllocationIndex { get; set; }

        VALNEVIK.Huxley.API.Entities.AllocationType AllocationType { get; set; }

        decimal AllocationAmount { get; set; }
    }
}
