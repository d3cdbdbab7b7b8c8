namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The action types of recurring transactions that the no-entry periodic service runs.
    /// </summary>
    public enum RecurringActionType
    {
        CreateInvoice = 1,
        CreateBill = 2,
        CreateCreditNote = 3,
        CreateDebitNote = 4,
        EmailInvoice = 5,
        EmailBill = 6,
        EmailCreditNote = 7,
        EmailDebitNote = 8,
        PrintInvoice = 9,
        PrintCreditNote = 10
    }
}
