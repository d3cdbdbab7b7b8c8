namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The kind of transaction that a schedule's action creates from its template.
    /// </summary>
    public enum ActionTemplateType
    {
        CreateSaleEvent = 1,
        CreatePurchaseEvent = 2,
        CreateCashPaymentEvent = 3,
        CreateCashReceiptEvent = 4,
        CreateGeneralAccountingEvent = 5,
        CreateTransferMoneyEvent = 6,
        CreateSaleOrder = 7,
        CreateSaleQuote = 8,
        CreatePurchaseOrder = 9,
        CreatePurchaseQuote = 10
    }
}
