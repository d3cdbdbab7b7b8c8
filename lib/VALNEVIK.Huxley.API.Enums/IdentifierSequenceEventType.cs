namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>The running number sequences of a company file, one row each in IdentifierSequence. A new company file gets a row for each type from JournalTransaction to Invoice, so those come first, in that order.</summary>
    public enum IdentifierSequenceEventType
    {
        JournalTransaction = 1,
        TransferMoney,
        Spend,
        Receive,
        EmployeePayment,
        Customer,
        Employee,
        Supplier,
        EmployeeLeave,
        Sales,
        Purchase,
        AccountPayableDebitMemo,
        AccountReceivableCreditMemo,
        PayrollMemorisation,
        Item,
        Account,
        Quote,
        SalesOrder,
        // The payment events number their receipts and payments from sequences a new company file creates.
        ReceivePaymentEvent,
        ReallocateReceivePayment,
        JournalBillPayment,
        ReallocatePayBill,
        PayCreditNoteOrHand,
        PayRefundReversal,
        ReceiveRefund,
        SettlePR,
        CashReceipt,
        TMBActivitySlip,
        // Bills and purchase orders are numbered from sequences a new company file creates; a deleted bill gives its number back.
        PurchaseBill,
        PurchaseOrderNumber,
        // The sales are numbered from sequences a new company file creates.
        IncSale,
        InvSale,
        MiscInvSale,
        // Transfers of money are numbered from a sequence a new company file creates, and the end-of-year adjustments of
        // an event dated in a closed year from another.
        SpendReceiveMoney,
        AccountingEvent,
        Invoice,
        SaleInvoice,
        SaleInvoiceNumber,
        SaleOrder,
        SaleOrderNumber,
        SaleQuoteNumber,
        SaleQuoteSeparated,
        SaleQuoteTransfer,
        SaleReturnNumber,
        SaleReceiveMoneyNumber,
        MiscSale,
        ApplicationEvent,
        PurchaseInvoice,
        PurchaseQuote,
        PurchaseMiscellaneous,
        MiscPurchase,
        PurchaseApplicationEvent,
        PayableBillNumber,
        PayableReturnNumber,
        PayablePaymentNumber,
        MiscellaneousTransfer,
        CashPaymentEFT,
        CashPaymentReversal,
        BankAccount,
        Reversing,
        ReversingJournalTransaction,
        EmployeeReversal,
        EmployeeWage,
        PayLiabilityEventElectronicPayment,
        PayLiabilityEventReversal,
        PaySuperannuationEvent,
        // The pays paid by electronic payment are numbered from their own sequence.
        EmployeeCashPayment,
        ManualBilling,

        /// <summary>Inventory adjustments and auto-builds are numbered in the inventory journal (IJ).</summary>
        InventoryAdjustment = Item,

        /// <summary>General journal entries are numbered in the general journal (GJ).</summary>
        GeneralAccountingEvent = JournalTransaction,

        BuildItem = Item
    }
}
