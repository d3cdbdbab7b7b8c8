namespace VALNEVIK.Huxley.API.Services.PayrollNZ
{
    /// <summary>A journal line of a pay recorded by the NZ payroll: its account, amount and side.</summary>
    public interface INZEmployeePaymentEventLine
    {
        decimal Amount { get; set; }

        string Description { get; set; }

        int AccountId { get; set; }

        bool IsCredit { get; set; }
    }
}
