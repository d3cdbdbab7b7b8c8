/*
 * Event type names, as string constants, for invoice and payment notifications: updates and
 * deletions of invoices, and receipt and deletion of payments.
 */
namespace VALNEVIK.Huxley.Services.Core
{
	public static class PopeyeInvoicesEventTypes
	{
		public const string InvoicesUpdated = "InvoicesUpdated";
		public const string InvoicesDeleted = "InvoicesDeleted";
		public const string PaymentsReceived = "PaymentsReceived";
		public const string PaymentsDeleted = "PaymentsDeleted";

	}
}
