namespace VALNEVIK.Huxley.API.Enums
{
    public enum PreferencesWarnForDuplicateOnPurchasesAction
    {
        NoWarning = 0,
        WarnBeforeSaving = 1,
        WarnBeforeSavingPromptToChange = 2,
        WarnAfterSaving = 3,
        WarnAfterSavingPromptToChange = 4,

        // What the duplicate check of purchases looks at (the names the code uses for each are aliases): the
        // purchase number only, the supplier's invoice number only, or both.
        EventIdOnly = 5,
        Invoices = EventIdOnly,
        WarnForPurchaseOrders = EventIdOnly,
        SupplierInvoiceOnly = 6,
        Supplier = SupplierInvoiceOnly,
        WarnForPurchaseBills = SupplierInvoiceOnly,
        EventIdandSupplierInvoice = 7,
        All = EventIdandSupplierInvoice,
        WarnForDuplicates = EventIdandSupplierInvoice
    }
}
