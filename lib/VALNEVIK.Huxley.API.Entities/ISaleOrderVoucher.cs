/*
 * Marks the voucher of a sale order; adds nothing to IEventVoucher.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ISaleOrderVoucher : IEventVoucher
    {
    }
}
