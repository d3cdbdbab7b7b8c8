/*
 * Marks the voucher of a sale quote; adds nothing to IEventVoucher.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ISaleQuoteVoucher : IEventVoucher
    {
    }
}
