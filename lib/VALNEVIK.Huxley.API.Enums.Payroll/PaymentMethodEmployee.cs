namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>How an employee is paid.</summary>
    public enum PaymentMethodEmployee
    {
        Cash = 0,
        Cheque = 1,
        Bank = 2,
        ElectronicPayment = 2
    }
}
