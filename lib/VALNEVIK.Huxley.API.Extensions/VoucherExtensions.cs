using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Extensions
{
    public static class VoucherExtensions
    {
        /// <summary>A miscellaneous voucher (a sale or purchase without lines of items or services) numbers apart.</summary>
        public static bool IsMiscellaneousVoucher(this IEventVoucher voucher)
        {
            return voucher.Layout == SaleLayoutType.Miscellaneous;
        }
    }
}
