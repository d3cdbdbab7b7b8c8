namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>How an employee is paid.</summary>
    public enum PayMethod
    {
        None,
        Cash,
        Cheque,
        ElectronicFunds,
        DepositIntoMultipleBankAccounts
    }
}
