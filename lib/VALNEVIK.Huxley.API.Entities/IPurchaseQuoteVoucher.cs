/*
 * A purchase-quote voucher kind that adds no members to IEventVoucher.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IPurchaseQuoteVoucher : IEventVoucher
    {
    }
}
