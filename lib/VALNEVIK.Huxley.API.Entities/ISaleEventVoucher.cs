/*
 * Marks the voucher of a sale event; adds nothing to IEventVoucher.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface ISaleEventVoucher : IEventVoucher
    {
    }
}
