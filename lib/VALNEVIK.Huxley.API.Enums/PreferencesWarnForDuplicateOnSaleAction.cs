namespace VALNEVIK.Huxley.API.Enums
{
    public enum PreferencesWarnForDuplicateOnSaleAction
    {
        NoWarning = 0,
        WarnBeforeSaving = 1,
        WarnBeforeSavingPromptToChange = 2,
        WarnAfterSaving = 3,
        WarnAfterSavingPromptToChange = 4,

        // What the duplicate warning searches (the names that the versions of the product use for each choice).
        InvoiceNumber = 5,
        CheckEvents = InvoiceNumber,
        SearchForDuplicateInvoices = InvoiceNumber,
        CustomerPO = 6,
        CheckCustomerPO = CustomerPO,
        SearchForDuplicatePurchases = CustomerPO,
        InvoiceNumberOrCustomerPO = 7,
        CheckEventsAndCustomerPO = InvoiceNumberOrCustomerPO,
        SearchForInvoicesThenPurchases = InvoiceNumberOrCustomerPO
    }
}
