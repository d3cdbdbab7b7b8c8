/*
 * The kind of journal or event that a transaction came from. The values run 0 to 21 with no gaps
 * or aliases, so each stored number reads back as exactly one name.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public enum SourceJournalType
    {
        GeneralJournal = 0,
        Banking = 1,
        SaleJournal = 2,
        Purchase = 3,
        PayBill = 4,
        PaymentReceived = 5,
        Inventory = 6,
        InventoryAdjustment = 7,
        ReceiveItems = 8,
        CashPayments = 9,
        Receipt = 10,
        Payment = 11,
        ReceiveRefund = 12,
        SettlePurchaseReturnEvent = 13,
        ReallocatePayBill = 14,
        ReallocateReceivePayment = 15,
        EmployeePayment = 16,
        PayLiability = 17,
        HistoricalAdjustment = 18,
        EventTransaction = 19,
        AR = 20,
        ARViceInvoice = 21
    }
}
