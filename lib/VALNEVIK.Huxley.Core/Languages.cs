namespace VALNEVIK.Huxley.Core
{
    /// <summary>
    /// The texts the services write into the records they make (memos, statement text).
    /// </summary>
    public static class Languages
    {
        /// <summary>{0}: the id of the received items reversed.</summary>
        public static string ReceiveItem_ReversalMemoText => "Reversal of received items {0}";

        /// <summary>{0}: the id of the transaction reversed; {1}: its date.</summary>
        public static string ReversalMemoText => "Reversal of {0} dated {1}";

        public static string ReceivePayment_MemoText => "Payment received";

        /// <summary>{0}: the payment date.</summary>
        public static string EmployeePaymentEventService_StatementDateText => "Pay {0}";
    }
}
